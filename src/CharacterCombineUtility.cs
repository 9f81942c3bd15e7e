/*
 * Builds one skinned character from head, face, body and weapon parts by packing their textures
 * into a single 768×512 atlas and merging their meshes into one mesh whose UVs point into that
 * atlas. CombineParts runs the flow. CombineTexture fills the atlas, and CombineMesh copies each
 * part through GetMeshInChildren, rewrites its UVs and merges the parts. The result goes onto the
 * target's SkinnedMeshRenderer with the atlas as its texture. The UV formulas in CombineMesh and
 * the pixel rectangles in CombineTexture describe one layout, so a change to either needs the
 * matching change in the other.
 */
using UnityEngine;

public static class CharacterCombineUtility
{
    /// <summary>
    /// テクスチャとメッシュを合成して対象のオブジェクトに割り当てます。
    /// </summary>
    /// <param name="target">当てるオブジェクト</param>
    /// <param name="headObject">頭メッシュが割り当てられているオブジェクト</param>
    /// <param name="faceObject">顔メッシュが割り当てられているオブジェクト</param>
    /// <param name="bodyObject">体メッシュが割り当てられているオブジェクト</param>
    /// <param name="weaponObject">武器メッシュが割り当てられているオプジェクト</param>
    /// <param name="headTexture">かつらのテクスチャ</param>
    /// <param name="faceTexture">顔のテクスチャ</param>
    /// <param name="bodyTexture">体のテクスチャ</param>
    /// <param name="weaponTexture">武器のテクスチャ</param>
    public static void CombineParts(GameObject target, GameObject headObject, GameObject faceObject, GameObject bodyObject, GameObject weaponObject, Texture2D headTexture, Texture2D faceTexture, Texture2D bodyTexture, Texture2D weaponTexture)
    {
        Texture2D combinedTexture = CombineTexture(headTexture, faceTexture, bodyTexture, weaponTexture);
        Mesh combinedMesh = CombineMesh(headObject, faceObject, bodyObject, weaponObject);

        SkinnedMeshRenderer renderer = target.GetComponent<SkinnedMeshRenderer>();
        renderer.sharedMesh = combinedMesh; /* 合成メッシュを割り当てる */
        target.transform.gameObject.SetActive(true);

        Material material = renderer.material;
        var context = ReplaceTextureContext.Of(target, material, false);

        context.Apply(combinedTexture); /* 新テクスチャを割り当てる */
    }

    /// <summary>
    /// 受け取ったゲームオブジェクトからメッシュを取り出し合成します。
    /// </summary>
    /// <param name="headObject">頭メッシュが割り当てられているオブジェクト</param>
    /// <param name="faceObject">顔メッシュが割り当てられているオブジェクト</param>
    /// <param name="bodyObject">体メッシュが割り当てられているオブジェクト</param>
    /// <param name="weaponObject">武器メッシュが割り当てられているオプジェクト</param>
    /// <returns>合成結果のメッシュ</returns>
    public static Mesh CombineMesh(GameObject headObject, GameObject faceObject, GameObject bodyObject, GameObject weaponObject)
    {
        Mesh headMesh = GetMeshInChildren(headObject);
        Mesh faceMesh = GetMeshInChildren(faceObject);
        Mesh bodyMesh = GetMeshInChildren(bodyObject);
        Mesh weaponMesh = GetMeshInChildren(weaponObject);

        return CombineMesh(headMesh, faceMesh, bodyMesh, weaponMesh);
    }

    /// <summary>
    /// 受け取ったメッシュを合成します。
    /// </summary>
    /// <param name="headMesh">頭</param>
    /// <param name="faceMesh">顔</param>
    /// <param name="bodyMesh">体</param>
    /// <param name="weaponMesh">武器</param>
    /// <returns>合成されたメッシュ</returns>
    public static Mesh CombineMesh(Mesh headMesh, Mesh faceMesh, Mesh bodyMesh, Mesh weaponMesh)
    {
        CombineInstance[] combine = new CombineInstance[4];
        var bindposes = new System.Collections.Generic.List<Matrix4x4>();
        var weights = new System.Collections.Generic.List<BoneWeight>();

        combine[0].mesh = Object.Instantiate(headMesh) as Mesh;
        combine[0].mesh.bindposes = headMesh.bindposes;
        combine[0].transform = Matrix4x4.identity;
        combine[0].subMeshIndex = 0;
        // Bone weights are appended in the same order as the combine array (head, face, body,
        // weapon). CombineMeshes places vertices in that order, so each weight lines up with its
        // vertex in the merged mesh.
        weights.AddRange(headMesh.boneWeights);
        // 合成したテクスチャにテクスチャのUVを修正して詰めるための計算
        Vector2[] uv = combine[0].mesh.uv;
        for (int i = 0; i < uv.Length;i++)
        {
            // Head region: u = frac(x)/6 + 2/3 spans [2/3, 5/6) and v = y/2 spans [0, 0.5), which
            // is atlas pixels 512–639 by 0–255, where the head texture is written. For example,
            // (0.5, 0.5) becomes (0.75, 0.25), and x = 1.0 wraps to the left edge.
            uv[i] = new Vector2((uv[i].x % 1.0f) / 6.0f + (1.0f / 1.5f), uv[i].y / 2.0f);
        }
        combine[0].mesh.uv = uv;

        combine[1].mesh = Object.Instantiate(faceMesh) as Mesh;
        combine[1].transform = Matrix4x4.identity;
        combine[1].mesh.bindposes = faceMesh.bindposes;
        combine[1].subMeshIndex = 0;
        weights.AddRange(faceMesh.boneWeights);
        uv = combine[1].mesh.uv;
        for (int i = 0; i < uv.Length; i++)
        {
            // Face region: same u band, with v = y/4 + 0.5 spanning [0.5, 0.75), matching pixels
            // 256–383 in height; (0.5, 1.0) becomes (0.75, 0.75).
            uv[i] = new Vector2((uv[i].x % 1.0f) / 6.0f + (1.0f / 1.5f), uv[i].y / 4.0f + (1.0f / 2.0f));
        }
        combine[1].mesh.uv = uv;

        combine[2].mesh = Object.Instantiate(bodyMesh) as Mesh;
        combine[2].transform = Matrix4x4.identity;
        combine[2].mesh.bindposes = bodyMesh.bindposes;
        combine[2].subMeshIndex = 0;
        weights.AddRange(bodyMesh.boneWeights);
        uv = combine[2].mesh.uv;
        for(int i = 0;i < uv.Length;i++)
        {
            // Body region: u = frac(x)·4/6 spans [0, 2/3), the left 512 pixel columns, and v is
            // kept because the body fills the full height; x = 0.75 becomes 0.5.
            uv[i] = new Vector2(uv[i].x % 1.0f / 6.0f * 4.0f, uv[i].y);
        }
        combine[2].mesh.uv = uv;

        combine[3].mesh = Object.Instantiate(weaponMesh) as Mesh;
        combine[3].transform = Matrix4x4.identity;
        combine[3].mesh.bindposes = weaponMesh.bindposes;
        combine[3].subMeshIndex = 0;
        weights.AddRange(weaponMesh.boneWeights);
        uv = combine[3].mesh.uv;
        for (int i = 0; i < uv.Length; i++)
        {
            // Weapon region: u = frac(x)/6 + 5/6 spans [5/6, 1), pixels 640–767, with v halved
            // into the lower 256 rows like the head.
            uv[i] = new Vector2((uv[i].x % 1.0f) / 6.0f + (5.0f / 6.0f), uv[i].y / 2.0f);
        }
        combine[3].mesh.uv = uv;

        // Only the body's bind poses are kept, so the bone indices in every part's weights are
        // read against the body's bone list, and all four parts need to share that indexing.
        bindposes.AddRange(bodyMesh.bindposes);

        var mesh = new Mesh();
        mesh.name = "body";
        mesh.CombineMeshes(combine, true /* マージ */);
        mesh.bindposes = bindposes.ToArray();
        mesh.boneWeights = weights.ToArray();

        return mesh;
    }

    /// <summary>
    /// textureの情報をコピーして、合成後に利用するテクスチャを作る
    /// </summary>
    public static Texture2D CombineTexture(Texture2D headTexture, Texture2D faceTexture, Texture2D bodyTexture, Texture2D weaponTexture)
    {
        // Each SetPixels block takes a source's whole GetPixels array. The body, face, head and
        // weapon textures therefore need exactly 512×512, 128×128, 128×256 and 128×256 pixels, and
        // they must be readable; rows count from the bottom.
        Texture2D combinedTexture = new Texture2D(768, 
            512, TextureFormat.ARGB32, false);
        combinedTexture.filterMode = FilterMode.Bilinear;
        combinedTexture.wrapMode = TextureWrapMode.Clamp;
        combinedTexture.anisoLevel = 4;

        combinedTexture.SetPixels(0, 0, 512, 512, bodyTexture.GetPixels());
        combinedTexture.SetPixels(512, 256,
            128, 128, faceTexture.GetPixels());
        combinedTexture.SetPixels(512, 0,
            128, 256, headTexture.GetPixels());
        combinedTexture.SetPixels(640, 0,
            128, 256, weaponTexture.GetPixels());

        combinedTexture.Apply();

        return combinedTexture;
    }

    public static Mesh GetMeshInChildren(GameObject obj)
    {
        // The whole object is instantiated only to reach the first SkinnedMeshRenderer in its
        // hierarchy, which must exist with a mesh. The mesh is copied before the instance is
        // destroyed.
        GameObject instant = Object.Instantiate(obj);
        Mesh mesh = Object.Instantiate(instant.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh) as Mesh;
        Object.Destroy(instant);

        return mesh;
    }
}
