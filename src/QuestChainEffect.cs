/*
 * Draws a line between two objects set by SetTarget, rebuilding its points every frame and
 * stepping its texture offset to animate it.
 */
using UnityEngine;

public class QuestChainEffect : MonoBehaviour {

	private LineRenderer lineRenderer;
	private GameObject srcObject;
	private GameObject dstObject;

	private float delta;
	private float offsetX;

	private float timer = 0.05f;

	public void SetTarget( GameObject src, GameObject dst )
	{
		srcObject = src;
		dstObject = dst;
	}

	void Start () 
	{
		lineRenderer = GetComponent<LineRenderer>();
	}
	
	void Update ()
	{
		if( srcObject == null || dstObject == null )	
		{
			return ;
		}

		float dist = Vector3.Distance( srcObject.transform.position, dstObject.transform.position ); 
		// Truncates the distance: 3.7 units gives 3 segments and 4 vertices.
		int num = (int)dist / 1;	
		
		float distX = srcObject.transform.position.x - dstObject.transform.position.x;
		float offsetZ = srcObject.transform.position.z - dstObject.transform.position.z;

		lineRenderer.SetVertexCount( num + 1 );
		for( int i = 0; i < num + 1; ++i )
		{
			// Points are evenly spaced from src to dst at a fixed height of 1.
			lineRenderer.SetPosition( i, new Vector3( srcObject.transform.position.x - distX / num * i, 1f, srcObject.transform.position.z - offsetZ / num * i ) ); 
		}

		delta += Time.deltaTime;
		if( timer < delta )
		{
			delta = 0f;
			// Every 0.05 s the vertical offset cycles 0.25, 0.5, 0.75, 0, which scrolls the
			// texture.
			offsetX += 0.25f;
			if( 1 <= offsetX )
			{
				offsetX = 0f;
			}
			lineRenderer.GetComponent<Renderer>().material.mainTextureOffset = new Vector2( 0, offsetX );
		}
	}
}
