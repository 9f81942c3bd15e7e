/*
 * Fills one thumbnail slot of the party edit list from a character entry. SetInfo stores the entry
 * and refreshes the thumbnail, the party-position label and the gray-out. It hides the thumbnail
 * when the entry is null. Taps send the stored entry, which may be null, to the callback given in
 * Init.
 */
using Peldaria;
using Jalvezo.Common;
using System;
using UnityEngine;

public class SelectItemController : MonoBehaviour
{
    public PartyEditCharacterInfo Info
    {
        get { return info; }
    }
    [SerializeField]
    private UILabel usedLabel;
    private PartyEditCharacterInfo info;
    [SerializeField]
    private CharacterThumbnailController thumbnail;

    public CharacterThumbnailController Thumbnail
    {
        get { return thumbnail; }
    }
    private System.Action<PartyEditCharacterInfo> onClick;

    /// <summary>
    /// Suffix for member indexes 1 and 2. Slot 0 is empty because index 0 takes the leader branch,
    /// so Index must stay between 0 and 2 here.
    /// </summary>
    private static readonly string[] IndexNumberStr = new[] {string.Empty, "①", "②" };

    public void Init(Action<PartyEditCharacterInfo> onClick)
    {
        this.info = null;
        this.onClick = onClick;
    }

    public void SetInfo(PartyEditCharacterInfo info)
    {
        this.info = info;
        UpdateTumbnail();
        ShowSelectedUI();
        thumbnail.gameObject.SetActive(info != null);
    }

    public void onClickThumbnail()
    {
        // Init must run first, or onClick is null.
        onClick(info);
    }

    // 情報更新
    private void UpdateTumbnail()
    {
        if (info == null)
        {
            return;
        }

        thumbnail.SetData(info.PersonCharacter, info.CurrentJob);
        
    }

    private void HideWasteUI()
    {
        if (thumbnail == null)
        {
            return;
        }

        // 不要なUIを非表示にする
        thumbnail.HideRarity();
        thumbnail.HideText();
    }

    // 現在編成中、装備中のコストUI
    private void ShowSelectedUI()
    {
        bool isParty = false;
        if (info != null)
        {
            // 表示する必要がある場合
            // ①現在編成中 かつ 現在装備中
            isParty = info.IsCurrentPartyMember && info.IsCurrentJob;

            if (info.Index == 0)
            {
                usedLabel.text = Localizer.Translate(DictionaryKeys.Party.Leader);
            }
            else
            {
                usedLabel.text = Localizer.Translate(DictionaryKeys.Party.Member) + IndexNumberStr[info.Index];
            }
        }
        
        usedLabel.gameObject.SetActive(isParty);

        // Itemが無かったら何もしない
        if (thumbnail == null || info == null)
        {
            return;
        }


        // The same character with the same job as the current selection is grayed out; every other
        // entry is drawn normally.
        if (info.IsCurrentCharacter && info.IsCurrentJob)
        {// ②グレースケール
            thumbnail.SetColor(CharacterThumbnailController.ColorType.Grayout);
        }
        else
        {
            thumbnail.SetColor(CharacterThumbnailController.ColorType.Normal);
        }
    }

    // Use this for initialization
    void Awake()
    {
    }
}
