using UnityEngine;

/// <summary>
/// Creates one enemy model on scene start to try the factory.
/// </summary>
public class CharacterModelFactoryTest : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // キャラクターの作成
        EnemyModelFactory.Instantiate("EN_S_0004");
    }

    // Update is called once per frame
    void Update()
    {
    }
}
