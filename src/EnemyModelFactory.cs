/*
 * Creates an enemy from its JSON model file. The path entry names a prefab and a texture, and the
 * prefab is instantiated. Every skinned renderer then gets one copy of the enemy material carrying
 * a copy of that texture. A MotionPlayable initialised with the ModelInfo and a QuestEnemyUnit are
 * added before the enemy is returned.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using Jalvezo.ModelManage;

/// <summary>
/// 3Dモデルエネミーのインスタンス作成をサポート
/// </summary>
public class EnemyModelFactory
{
    public EnemyModelFactory()
    {
    }
    public static GameObject Instantiate(string enemyID)
    {
        // エネミーIDからモデル情報を取得(JSONファイルを読み込む)
        var file = Resources.Load("Default/ModelManage/" + enemyID) as TextAsset;
        var json = Json.Deserialize(file.text) as Dictionary<string, object>;
        var info = new ModelInfo(json);

        string mesh = info.path.bodyObject;
        string texture = info.path.bodyTexture;

        // EnemyまたはBossのプレハブをロードし、生成する
        var enemy = GameObject.Instantiate(Resources.Load<GameObject>(mesh));
        var properTexture = GameObject.Instantiate(Resources.Load<Texture2D>(texture));
        var originalMaterial = Resources.Load<Material>("Default/3D/Models/Enemy/Materials/Enemy");
        
        var material = GameObject.Instantiate(originalMaterial);

        material.mainTexture = properTexture;

        // メッシュを調整する
        
        enemy.name = enemy.name.Replace("(Clone)", string.Empty);
        // All renderers share the single material instance made above, so changing it later
        // affects every part of this enemy but no other enemy.
        foreach (var mesh_skin in enemy.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            mesh_skin.material = material;
        }

        // エネミー用Motion
        var motion = enemy.AddComponent<MotionPlayable>();
        motion.Initialize(info, null, null);

        // QuestEnemyの属性をアタッチすると。。
        enemy.AddComponent<QuestEnemyUnit>();

        return enemy;
    }
}
