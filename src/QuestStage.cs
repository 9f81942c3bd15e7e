using UnityEngine;

/// <summary>
/// Stage tile that removes itself once scrolled behind the camera, notifying its owner first so a
/// replacement can be spawned.
/// </summary>
public class QuestStage : MonoBehaviour
{
	private const float DESTROY_BORDER_Z = -30f;

	private Vector3 originalPosition;

    /// <summary>
    /// Gets or sets the index of the stage.
    /// </summary>
    /// <value>The index of the stage.</value>
    public int StageIndex { get; set; }

    /// <summary>
    /// The destroy handler.
    /// </summary>
    public System.Action<GameObject> DestroyHandler;

	void Start()
	{
		this.originalPosition = this.gameObject.transform.position;
	}
	
	void Update()
	{
		// The tile moves because its parent scroller moves; once past -30 on world z it is
		// notified and destroyed in the same frame.
		if (this.transform.position.z < DESTROY_BORDER_Z)
		{
            if (this.DestroyHandler != null)
            {
                this.DestroyHandler(this.gameObject);
            }

			Destroy(this.gameObject);
		}
	}
}
