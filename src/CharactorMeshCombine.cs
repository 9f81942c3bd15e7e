using System;
using System.Collections.Generic;
using UnityEngine;

public class CharactorMeshCombine : MonoBehaviour
{
	public Mesh headMesh;
	public Mesh faceMesh;
	public Mesh bodyMesh;
	public Mesh rightItemMesh;
	public Mesh leftItemMesh;
	public Texture2D headTexture;
	public Texture2D faceTexture;
	public Texture2D bodyTexture;
	public MeshFilter leftArmMeshFilter;
	public MeshFilter rightArnMeshFilter;
	/// <summary>
	/// Collects head, face and body bone weights in that order, which matches the vertex order
	/// CombineMeshes produces for the array below.
	/// </summary>
	private List<BoneWeight> boneWeight = new List<BoneWeight>();

	private void Start()
	{
		// The atlas is built first because the UV remapping in Combine assumes its layout.
		Texture2D tex = CombineTexture(this.headTexture, this.faceTexture, this.bodyTexture);
		this.Combine(tex);
		this.EquipmentItem();
	}

	public void Combine(Texture2D tex)
	{
		CombineInstance[] array = new CombineInstance[3];
		List<Matrix4x4> list = new List<Matrix4x4>();
		array[0].mesh = UnityEngine.Object.Instantiate<Mesh>(this.headMesh);
		array[0].transform = Matrix4x4.identity;
		array[0].subMeshIndex = 0;
		this.boneWeight.AddRange(array[0].mesh.boneWeights);
		Vector2[] uv = array[0].mesh.uv;
		for (int i = 0; i < uv.Length; i++)
		{
			// Head UVs move to the right column's lower half: u becomes u/5 + 0.8 (0.5 → 0.9) and
			// v is halved, matching the 128x256 block at x 512 in CombineTexture.
			uv[i] = new Vector2(uv[i].x % 1f / 5f + 0.8f, uv[i].y / 2f);
		}
		array[0].mesh.uv = uv;
		array[1].mesh = UnityEngine.Object.Instantiate<Mesh>(this.faceMesh);
		array[1].transform = Matrix4x4.identity;
		array[1].subMeshIndex = 0;
		this.boneWeight.AddRange(array[1].mesh.boneWeights);
		uv = array[1].mesh.uv;
		for (int j = 0; j < uv.Length; j++)
		{
			// Face UVs land at u 0.8–1 and v 0.5–0.75, which is the 128x128 block at (512, 256).
			uv[j] = new Vector2(uv[j].x % 1f / 5f + 0.8f, uv[j].y / 4f + 0.5f);
		}
		array[1].mesh.uv = uv;
		array[2].mesh = UnityEngine.Object.Instantiate<Mesh>(this.bodyMesh);
		array[2].transform = Matrix4x4.identity;
		array[2].subMeshIndex = 0;
		this.boneWeight.AddRange(array[2].mesh.boneWeights);
		uv = array[2].mesh.uv;
		for (int k = 0; k < uv.Length; k++)
		{
			// Body UVs are squeezed into u 0–0.8 (0.5 → 0.4), the 512x512 block on the left.
			uv[k] = new Vector2(uv[k].x % 1f / 5f * 4f, uv[k].y);
		}
		array[2].mesh.uv = uv;
		// Only the head's bind poses are used, so the bone indices in all three meshes must refer
		// to the head's bone list.
		list.AddRange(this.headMesh.bindposes);
		SkinnedMeshRenderer component = base.GetComponent<SkinnedMeshRenderer>();
		Mesh mesh = new Mesh();
		mesh.name = "body";
		// Passing true merges every part into one submesh, so a single material with the atlas
		// covers them.
		mesh.CombineMeshes(array, true);
		mesh.bindposes = list.ToArray();
		mesh.boneWeights = this.boneWeight.ToArray();
		component.sharedMesh = mesh;
		base.transform.gameObject.SetActive(true);
		Material sharedMaterial = component.material;
		ReplaceTextureContext.Of(base.gameObject, sharedMaterial, false).Apply(tex);
	}

	private void EquipmentItem()
	{
		this.EquipmentItem(this.leftArmMeshFilter, this.leftItemMesh);
		this.EquipmentItem(this.rightArnMeshFilter, this.rightItemMesh);
	}

	private void EquipmentItem(MeshFilter filter, Mesh item)
	{
		if (item == null || filter == null)
		{
			return;
		}
		// Instantiating gives the filter its own copy rather than the shared asset.
		filter.mesh = (Mesh)UnityEngine.Object.Instantiate(item);
	}

	public static Texture2D CombineTexture(Texture2D headTex, Texture2D faceTex, Texture2D bodyTex)
	{
		Texture2D texture2D = new Texture2D(640, 512);
		// Each source's pixel count must equal its block size: body 512x512, head 128x256 and face
		// 128x128.
		texture2D.SetPixels(0, 0, 512, 512, bodyTex.GetPixels());
		texture2D.SetPixels(512, 0, 128, 256, headTex.GetPixels());
		texture2D.SetPixels(512, 256, 128, 128, faceTex.GetPixels());
		texture2D.Apply();
		return texture2D;
	}
}
