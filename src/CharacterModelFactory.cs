/*
 * Assembles a player character for a character ID and job ID. The job's JSON from Resources
 * becomes a ModelInfo. Hair and face assets come from the character's folder and a shared face
 * model, and body and weapon assets come from the job's path entry. CharacterCombineUtility merges
 * them onto the prefab's character_mesh child. The instance is then renamed to the job ID and
 * given a MotionPlayable initialised with the same ModelInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using Jalvezo.ModelManage;

/// <summary>
/// キャラクター用 3Dモデルのフィクスチャ
/// </summary>
public class CharacterModelFactory
{
    const string CharacterPrefabPath = "Default/3D/Character/Character";
    const string FaceModel = "Default/3D/Character/face";

    public CharacterModelFactory()
    {
        
    }

    /// <summary>
    /// キャラクターのインスタンスを取得
    /// </summary>
    public static GameObject Instantiate(string characterID, string jobID)
    {
        // ジョブIDからキャラクター情報を取得
        var file = Resources.Load("Default/ModelManage/" + jobID) as TextAsset;
        var json = Json.Deserialize(file.text) as Dictionary<string, object>;
        var info = new ModelInfo(json);

        string characterPath = "Default/3D/Character/" + characterID;

        var hairMesh = Resources.Load<GameObject>(characterPath + "/fbx/hair");
        var faceMesh = Resources.Load<GameObject>(FaceModel);
        var hairTexture = Resources.Load<Texture2D>(characterPath + "/tex/hair");
        var faceTexture = Resources.Load<Texture2D>(characterPath + "/tex/face");

        // The as-cast yields null when the JSON's model type is not Job, and the next dereference
        // then throws, so job files need the Job type.
        var jobPathInfo = info.path as JobPath;  // これが装備を意味してる

        Debug.Log("BodyPath:" + jobPathInfo.bodyObject);

        var bodyMesh = Resources.Load<GameObject>(jobPathInfo.bodyObject);
        var weaponMesh = Resources.Load<GameObject>(jobPathInfo.weaponObject);
        var bodyTexture = Resources.Load<Texture2D>(jobPathInfo.bodyTexture);
        var weaponTexture = Resources.Load<Texture2D>(jobPathInfo.weaponTexture);

        GameObject instance = GameObject.Instantiate(Resources.Load(CharacterPrefabPath)) as GameObject;

        // The prefab needs a direct child named character_mesh; the hair mesh and texture fill the
        // head slot of the combine.
        GameObject target = instance.transform.FindChild("character_mesh").gameObject;

        // 全パーツを合成する
        CharacterCombineUtility.CombineParts(target, hairMesh, faceMesh, bodyMesh, weaponMesh, hairTexture, faceTexture, bodyTexture, weaponTexture);

        // リネーム
        instance.name = jobID;

        // Controller
        var controller = instance.AddComponent<MotionPlayable>();
        controller.Initialize(info, null, null);
        return instance;
    }

    public GameObject Create(string characterID, string jobID, string avatarID)
    {
        return null;
    }
}
