/*
 * Fills the profile's party panel in two variants: PersonCharacter for another player and
 * PartyCharacter for the player's own party. UpdateView caches the list, sums each member's MaxHp
 * and Attack into the total labels, and creates large thumbnails under the grid before requesting
 * a relayout. UpdateLeaderCharacter sets the battle type sprite, the rarity stars, the name and
 * the level from the leader's job data. LoadLeaderModel loads the leader's 3D model into
 * modelContainer; on success it positions the container and then runs the callback, and on failure
 * it returns to the title.
 */
using System;
using System.Collections.Generic;
using Peldaria;
using UnityEngine;
using Jalvezo.Common;
using Jalvezo.Utils;

public class ProfilePartyView : MonoBehaviour
{
    /// <summary> 戦闘タイプのスプライト. </summary>
    private class SpriteName
    {
        /// <summary> Attacker. </summary>
        public static readonly string Attacker = "com_icon_11";

        /// <summary> Nuker. </summary>
        public static readonly string Nuker = "com_icon_12";

        /// <summary> Shooter. </summary>
        public static readonly string Shooter = "com_icon_13";
    }

    [SerializeField]
	private UILabel leaderName;

    [SerializeField]
    private UILabel leaderLevel;

    [SerializeField]
    private UISprite leaderType;

    /// <summary> リーダーのレアリティを表示する星のリスト. </summary>
    [SerializeField]
    private List<GameObject> rarityStarList;

    [SerializeField]
    private UIGrid partyGrid;

    [SerializeField]
    private Transform modelCharacterPivot;

    [SerializeField]
    private UILabel partyTotalHp;

    [SerializeField]
    private UILabel partyTotalAttack;

    [SerializeField]
    private Transform modelContainer;

    [SerializeField]
    private UnityEngine.Camera camera3D;

    #region 表示用変数
    private List<PersonCharacter> personCharacterList;
    private List<PartyCharacter> partyCharacterList;
    private List<CharacterThumbnailController> thumbnailList;
    #endregion

    // version API Responseと互換があるときは、上の表示用変数一つに情報を入れた方が処理が楽だが、
    // partyの中身が異なるためそれぞれ対応した引数を用意した
    public void UpdateView(List<PersonCharacter> party)
    {
        // cacheに値保存
        this.personCharacterList = party;

        // Recreated on each call; only the other-player path adds thumbnails to it.
        this.thumbnailList = new List<CharacterThumbnailController>();

        // 合計HPを設定
        this.SetPartyTotalHp(party.ConvertAll(p => p.MaxHp));

        // 合計ATKを設定
        this.SetPartyTotalAttack(party.ConvertAll(p => p.Attack));

        // パーティーのサムネイル表示
        this.SetPartyThumbnailOthers();
    }

    public void UpdateView(List<PartyCharacter> party)
    {
        this.partyCharacterList = party;

        this.thumbnailList = new List<CharacterThumbnailController>();

        // 合計HPを設定
        this.SetPartyTotalHp(partyCharacterList.ConvertAll(p => p.MaxHp));

        // 合計ATKを設定
        this.SetPartyTotalAttack(partyCharacterList.ConvertAll(p => p.Attack));

        // The own-party path builds thumbnails from each member's CharacterInfo and JobInfo
        // instead of a PersonCharacter.
        this.SetPartyThumbnail();
    }

    /// <summary> 主人公の名前を変更. </summary>
    public void ChangeLeaderName(string name)
    {
        // Also called from the profile command after a rename, so the label can change without
        // reloading the leader.
        this.leaderName.text = name;
    }

    /// <summary> パーティーのサムネイルを設定(他人). </summary>
    private void SetPartyThumbnailOthers()
    {
        foreach (var d in this.personCharacterList)
        {
            var controller = CharacterThumbnailController.Create(d, CharacterThumbnailController.ThumbnailType.Large, this.partyGrid.gameObject,true);

            this.thumbnailList.Add(controller);
        }

        // Tells the NGUI grid to lay out its children again, which is needed after adding the new
        // thumbnails.
        this.partyGrid.repositionNow = true;
    }

    /// <summary> パーティーのサムネイルを設定(自分). </summary>
    private void SetPartyThumbnail()
    {
        foreach (var d in this.partyCharacterList)
        {
            var controller = CharacterThumbnailController.Create(d.CharacterInfo, d.JobInfo, CharacterThumbnailController.ThumbnailType.Large, this.partyGrid.gameObject);
        }

        this.partyGrid.repositionNow = true;
    }

    /// <summary> リーダー変更(他人) . </summary>
    public void UpdateLeaderCharacter(PersonCharacter leader)
    {
        // Type, rarity and level come from the current job's data, while the name comes from the
        // character master.
        SetBattleType(leader.CurrentJob.master.kind);

        SetRarity(leader.CurrentJob.master.rarity);

        this.ChangeLeaderName(leader.master.Name);

        leaderLevel.text = leader.CurrentJob.level.ToString();
    }

    /// <summary> リーダー変更(自分) . </summary>
    public void UpdateLeaderCharacter(PartyCharacter leader)
    {
        // 戦闘タイプ
        SetBattleType(leader.JobInfo.master.kind);

        // レアリティ
        SetRarity(leader.JobInfo.master.rarity);

        // リーダーの名前
        ChangeLeaderName(leader.CharacterInfo.master.Name);

        // リーダーのlevel
        leaderLevel.text = leader.JobInfo.level.ToString();
    }

    // リーダーの戦闘タイプ
    private void SetBattleType(JobKind kind)
    {
        // wizard maps to the Nuker sprite; any other kind clears the sprite name, so no type icon
        // shows.
        switch (kind)
        {
            case JobKind.attacker:
                leaderType.spriteName = SpriteName.Attacker;
            break;

            case JobKind.wizard:
                leaderType.spriteName = SpriteName.Nuker;
            break;

            case JobKind.shooter:
                leaderType.spriteName = SpriteName.Shooter;
            break;

            default:
                leaderType.spriteName = string.Empty;
            break;
        }
    }

    private void SetRarity(int rarity)
    {
        // Clamping keeps at least one star lit; for example, rarity 0 shows one star.
        if(rarity <= 0)
        {
            //rarityが0以下(キャラデータがない)なら、リーダーの星は最低一つ立たせる
            rarity = 1;
        }

        // Stars with index below rarity are shown and the rest are hidden; with 5 stars and rarity
        // 3, indices 0 to 2 show and 3 to 4 hide, and a rarity above the star count shows all of
        // them.
        for (int i = 0; i < rarityStarList.Count; i++)
        {
            if (i < rarity)
            {
                this.rarityStarList[i].SetActive(true);
            }
            else
            {
                this.rarityStarList[i].SetActive(false);
            }
        }
    }

    // 自身のパーティー総HPを設定
    private void SetPartyTotalHp(List<int> hpList)
    {
        int total = 0;
        // The lambda adds each entry to total; an empty party shows 0.
        hpList.ForEach(hp => { total += hp; });

        partyTotalHp.text = total.ToString();
    }

    // 自身のパーティー総ATKを設定
    private void SetPartyTotalAttack(List<int> atkList)
    {
        int total = 0;
        // Same summing as for HP; an empty party shows 0 attack.
        atkList.ForEach(atk => { total += atk; });

        partyTotalAttack.text = total.ToString();
    }

    /// <summary> 主人公3Dモデルのロード(他人) . </summary>
    public void LoadLeaderModel(PersonCharacter character, Action callBack)
    {
        // Both layer arguments are the index of the layer named "3D". On load, the model is
        // positioned before callBack runs, so the callback sees it in place; a load failure sends
        // the game back to the title.
        var loadSeq = LoadSequence.Create(Daughters.LifeTimeEnum.OnLevelChange, Daughters.CategoryEnum.Profile);
        loadSeq.AddLoadItem(LoadItemHelper.GetPersonCharacterLoadItem(ResourceFormat.Bundle,
            character, this.modelContainer, true, LayerMask.NameToLayer("3D"), LayerMask.NameToLayer("3D"),
            (obj, chara) =>
            {
                SettingCharacterModel();
                callBack();
            },
            () => { SceneManager.GoBackTitle(); })
        );

        loadSeq.ExecLoad();
    }

    /// <summary> 主人公3Dモデルのロード(自分) . </summary>
    public void LoadLeaderModel(PartyCharacter character, Action callBack)
    {
        // Mirrors the other-player loader but builds the load item from a PartyCharacter.
        var loadSeq = LoadSequence.Create(Daughters.LifeTimeEnum.OnLevelChange, Daughters.CategoryEnum.Profile);
        loadSeq.AddLoadItem(LoadItemHelper.GetPartyCharacterLoadItem(ResourceFormat.Bundle,
            character, this.modelContainer, true, LayerMask.NameToLayer("3D"), LayerMask.NameToLayer("3D"),
            (obj, chara) =>
            {
                SettingCharacterModel();
                callBack();
            },
            () => { SceneManager.GoBackTitle(); })
        );

        loadSeq.ExecLoad();
    }

    // 主人公の位置を固定
    private void SettingCharacterModel()
    {
        // The pivot's local position is converted through camera3D by the helper, and the result
        // becomes the container's local position.
        Vector3 characterPivot = Unity.GetWorldPositionByNGUI(modelCharacterPivot.localPosition, camera3D, 0f, 640f);
        this.modelContainer.localPosition = characterPivot;
    }
}
