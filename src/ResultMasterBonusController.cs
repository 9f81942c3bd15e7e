/*
 * Opens the master bonus modal scene for each mastered job in turn. Init pairs each character's
 * stack id with a model container by list position and stores the mastered jobs. ShowStart opens
 * the first scene, and that scene's callback, NextOrEnd, advances the index after a delay and
 * waits for any fade before opening the next. IsEnd becomes true once the index reaches the count
 * of mastered jobs.
 */
using Peldaria;
using Jalvezo.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエスト結果でのマスターボーナスの処理を制御します
/// </summary>
public class ResultMasterBonusController : MonoBehaviour
{
    /// <summary>次のマスターボーナスに移行するまでの遅延時間</summary>
    private static readonly float ShowDelay = 0.6f;

    /// <summary>
    /// モデルの格納
    /// inspecter用
    /// </summary>
    [ObjectLabel("モデルの格納", typeof(GameObject))]
    [SerializeField]
    private List<GameObject> modelContainer = new List<GameObject>();

    /// <summary>マスターしたジョブがあるかどうかの判定</summary>
    public bool IsExistMasterBonus
    {
        // Reading this before Init fails because masterBonus is not yet set.
        get { return masterBonus.Count > 0; }
    }

    /// <summary>マスターわ終了したかどうか</summary>
    public bool IsEnd { get { return showIndex == masterBonus.Count; } }

    /// <summary>今マスターボーナスをもらっているジョブ</summary>
    private List<JobMastered> masterBonus;
    /// <summary>マスターが終了したキャラクター</summary>
    private List<QuestCharacterData> characters;
    /// <summary>对应stackID和模型的字典</summary>
    private Dictionary<long, GameObject> characterModelPear = new Dictionary<long, GameObject>();
    /// <summary>表示しているのはどのモードかを示すインデックス</summary>
    private int showIndex;


    /// <summary>
    /// マスターしたジョブの情報を登録
    /// </summary>
    /// <param name="characters">経験値反映が完了したキャラクターリスト</param>
    /// <param name="masterBonus">マスターリストのジョブ</param>
    public void Init(List<QuestCharacterData> characters, List<JobMastered> masterBonus)
    {
        this.characters = characters;
        int i = 0;
        foreach (var character in characters)
        {
            // A duplicate StackId makes Add throw, and modelContainer needs at least as many
            // entries as there are characters.
            characterModelPear.Add(character.StackId, modelContainer[i]);
            i++;
        }
        this.masterBonus = masterBonus;
    }

    /// <summary>
    /// マスターボーナスを表示するシーンの呼び出し
    /// </summary>
    public void ShowStart()
    {
        // With an empty list, indexing the first entry throws, so IsExistMasterBonus is the check
        // to make first.
        Show();
    }

    /// <summary>
    /// マスターボーナスを次のキャラクターに移動させていく
    /// </summary>
    private void Show()
    {
        JobMastered masterInfo = masterBonus[showIndex];
        // Find returns null when no character matches the stack id, and the next line then
        // dereferences it.
        QuestCharacterData character = characters.Find((data) =>
        {
            return data.StackId == masterInfo.character_stack_id;
        });
        MasterBonusSceneController.MasterBonusSceneParam param = MasterBonusSceneController.CreateParams(character.CharacterId, character.Job.master, characterModelPear[character.StackId], NextOrEnd);
        SceneManager.OpenModalScene(SceneName.MasterBonus, param);
    }

    /// <summary>
    /// 次のキャラクターにアニメーションシーンを遷移させる
    /// </summary>
    private void NextOrEnd()
    {
        TimeManager.Instance.Add(ShowDelay, () =>
        {
            // The index also advances after the last entry, which is what makes IsEnd true.
            showIndex++;
            if (masterBonus.Count > showIndex)
            {
                // The next scene opens only after the fade, if one is running, has finished.
                StartCoroutine(FadeWait(Show));
            }
        });
    }

    /// <summary>
    /// フェードが終わるまで待機
    /// </summary>
    /// <param name="action">フェードが終わった時のイベント</param>
    private IEnumerator FadeWait(Action action)
    {
        // Polls once per frame until the fade manager reports no fade.
        while (FadeManager.Instance.IsFade)
        {
            yield return null;
        }
        action();
    }
}
