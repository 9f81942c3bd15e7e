/*
 * Places four character models taken from ModelCache into the Left through Right containers in
 * Start, keeps each model's Animator, and moves their constant effects onto the ConstantEffect
 * layer. PlayGlad later triggers the glad motion on the kept animators and plays each character's
 * voice in turn. GetPositions projects the four containers to NGUI positions through targetCamera.
 */
using System.Collections.Generic;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

/// <summary>
/// クエストリザルトシーンで3Dのキャラクターを管理するコンポーネント
/// </summary>
public class Result3DController : MonoBehaviour
{
    /// <summary>表示するモデルのポジション種別</summary>
    public enum CharacterPosition
    {
        /// <summary>左端</summary>
        Left = 0,
        /// <summary>左中央</summary>
        LeftCenter = 1,
        /// <summary>右中央</summary>
        RightCenter = 2,
        /// <summary>右端</summary>
        Right = 3,
        
        /// <summary>ポジションの最大数</summary>
        Max = 4,
    }

    /// <summary>
    /// 3Dキャラクターを配置するオブジェクトのリスト
    /// パーティに配置した順番で表示されるので、アニメーションのタイミングを制御するために
    /// ここで参照する順番もパーティの順番としているが、変える可能性があります。
    /// </summary>
    [SerializeField,
     ObjectLabel("モデルの格納位置", typeof(GameObject))]
    GameObject[] characterContainer = new GameObject[4];
    
    /// <summary>
    /// 3D表示を行うカメラ
    /// </summary>
    [SerializeField,
     ObjectLabel("3Dカメラ", typeof(Camera))]
    Camera targetCamera;

    /// <summary>
    /// Indexed by CharacterPosition. An entry stays null when its model has no Animator, and
    /// PlayGlad skips such entries.
    /// </summary>
    private Animator[] animators = new Animator[4];

    /// <summary>
    /// モーションアニメーション再生時に、何秒後に再生命令を送るかという遅延時間
    /// </summary>
    private static readonly float MotionDelayTime = 0.7f;

    /// <summary>
    /// 再生するモーションのトリガー名
    /// </summary>
    private static readonly string MotionName = "glad";
    
    /// <summary>
    /// glad モーションの時に再生されるボイスが被ってあまり聞こえないのを防ぐために
    /// 何秒間隔でボイスを再生するか遅延させるかの時間
    /// </summary>
    private static readonly float VoicePlayMargin = 0.75f;
    
    /// <summary>
    /// ConstantEffectレイヤーのName
    /// </summary>
    private static readonly string ConstantEffectLayerName = "ConstantEffect";
    
    /// <summary>
    /// gladモーションであるを再生する(リザルトで喜んでるアニメーション。キャラに配置キャラごとに違う)
    /// </summary>
    /// <param name="characterIds">パーティに設定されて3D上に表示されているキャラクターのマスターIDの配列</param>
    public void PlayGlad(List<int> characterIds)
    {
        // モーション再生時に結果発表の紙が出現してくるアニメーションがあり、邪魔にならないように遅延で再生する
        TimeManager.Instance.Add(MotionDelayTime, () =>
        {
            // All four slots get the trigger at once, 0.7 seconds after PlayGlad is called.
            foreach (var animator in animators)
            {
                if (animator != null) {
                    animator.SetTrigger(MotionName);
                }
            }
            
            // ボイス再生
            float delay = 0.0f;
            
            // Voices follow the order of characterIds, not the slots. With three ids they play 0,
            // 0.75 and 1.5 seconds after the motions start.
            foreach (var characterId in characterIds)
            {
                TimeManager.Instance.Add(delay, (int ID) =>
                {
                    CharacterVoiceManager.Instance.Play(CharacterVoiceManager.CommonEvents.Glad, ID);
                }, characterId);
                delay += VoicePlayMargin;
            }
        });
    }
    
    /// <summary>
    /// 各キャラクターのレイアウト用のテキストボックスの位置を返す
    /// </summary>
    public Vector3[] GetPositions()
    {
        // Always returns four entries in Left through Right order, so characterContainer needs at
        // least four elements.
        Vector3[] positions = new Vector3[]
        {
            Unity.GetNGUIPosition(characterContainer[0], targetCamera),
            Unity.GetNGUIPosition(characterContainer[1], targetCamera),
            Unity.GetNGUIPosition(characterContainer[2], targetCamera),
            Unity.GetNGUIPosition(characterContainer[3], targetCamera)
        };

        return positions;
    }

    /// <summary>
    /// 生成したCharacterの管理のためにセット
    /// </summary>
    private void SetObject(GameObject obj, CharacterPosition position)
    {
        // The model is parented under its slot's container, and its Animator is stored at the same
        // index so PlayGlad can reach it.
        Unity.AddChild(characterContainer[(int)position], obj);
		animators[(int)position] = obj.GetComponent<Animator>();
        QuestCharacterUnit unit = obj.GetComponent<QuestCharacterUnit>();
        // Only when the unit has a Container; each of the two effects is moved to the layer only
        // if it exists.
        if(unit.Container != null)
        {
            if(unit.Container.ConstantEffect != null)
            {
                unit.Container.ConstantEffect.transform.SetLayer(LayerMask.NameToLayer(ConstantEffectLayerName));
            }
            if(unit.Container.SubConstantEffect != null)
            {
                unit.Container.SubConstantEffect.transform.SetLayer(LayerMask.NameToLayer(ConstantEffectLayerName));
            }
        }
    }

    private void Start()
    {
        // The dequeue order decides the slot: the first model goes Left and the fourth goes Right.
        // The cache is released after all four are taken.
        SetObject(ModelCache.Instance.Dequeue(), CharacterPosition.Left);
        SetObject(ModelCache.Instance.Dequeue(), CharacterPosition.LeftCenter);
        SetObject(ModelCache.Instance.Dequeue(), CharacterPosition.RightCenter);
        SetObject(ModelCache.Instance.Dequeue(), CharacterPosition.Right);

        ModelCache.Release();
    }
}
