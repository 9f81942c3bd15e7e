using System.Collections.Generic;
using Jackpot;
using Jalvezo.Common;
using UnityEngine;

/// <summary>
/// The list of chat words to choose from, one selector a word: on the custom tab the custom words,
/// on the favourite tab the fixed words and the chosen custom words. A tap on a selector goes to the
/// view; each row's check follows the view model's WordSelectList.
/// </summary>
public class ChatCustomizeScrollViewController : MonoBehaviour
{
    private static readonly string SelectorPrefabPath = "Default/Prefabs/UI/ChatCustomize/ChatWordSelector";

    [SerializeField]
    private UIGrid grid;

    [SerializeField]
    private UIScrollView scrollView;

    private readonly List<ChatWordSelectorController> selectors = new List<ChatWordSelectorController>();

    private ChatCustomizeViewModel viewModel;

    private ChatCustomizeView view;

    public void Init(ChatCustomizeViewModel viewModel, ChatCustomizeView view)
    {
        this.viewModel = viewModel;
        this.view = view;
        viewModel.WordSelectList.Bind(this.OnChangeWordSelectList);
    }

    private void OnChangeWordSelectList(object sender, ListChangedEventArgs<bool> e)
    {
        var status = (sender as BindableList<bool>).AsList();
        if (e.Kind == ListChangedEventKind.Edit)
        {
            var keys = this.viewModel.IsShowFavorite.Value ? FavoriteKeys() : CustomKeys();
            this.Fill(keys);
            this.grid.Reposition();
            this.scrollView.ResetPosition();
        }
        for (int i = 0; i < status.Count && i < this.selectors.Count; i++)
        {
            this.selectors[i].SetSelectStatus(status[i]);
        }
    }

    private void Fill(List<string> keys)
    {
        while (this.selectors.Count < keys.Count)
        {
            var obj = Jalvezo.Utils.Unity.LoadPrefab(SelectorPrefabPath);
            Jalvezo.Utils.Unity.AddChild(this.grid.gameObject, obj);
            var selector = obj.GetComponent<ChatWordSelectorController>();
            selector.SetIndex(this.selectors.Count);
            selector.SetClickHandler(this.view.OnClickSelector);
            this.selectors.Add(selector);
        }
        for (int i = 0; i < this.selectors.Count; i++)
        {
            this.selectors[i].SetText(i < keys.Count ? keys[i] : string.Empty);
        }
    }

    /// <summary>The custom words, in the order of GetSelectStatusCustom.</summary>
    private static List<string> CustomKeys()
    {
        var keys = new List<string>();
        for (int i = 0; i < ChatCustomizeData.CustomWordCount; i++)
        {
            keys.Add(DictionaryKeys.ChatCustomize.ChatWordPrefix + (i + ChatCustomizeData.CustomWordTopIndex));
        }
        return keys;
    }

    /// <summary>The fixed words, then the chosen custom words, in the order of GetSelectStatusFavorite.</summary>
    private static List<string> FavoriteKeys()
    {
        var keys = new List<string>();
        for (int i = 1; i <= ChatCustomizeData.FixedWordCount; i++)
        {
            keys.Add(DictionaryKeys.ChatCustomize.ChatWordPrefix + i);
        }
        keys.AddRange(ChatCustomizeData.Instance.GetSelectedCustomWord().FindAll(key => !string.IsNullOrEmpty(key)));
        return keys;
    }
}
