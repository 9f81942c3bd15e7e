using System.Collections.Generic;
using System.Linq;
using Jackpot;
using UnityEngine;

/// <summary>
/// The words chosen on the active tab, one a line, with how many are chosen.
/// </summary>
public class ChatCustomizeSelectViewController : MonoBehaviour
{
    [SerializeField]
    private UILabel selectedWordLabel;

    [SerializeField]
    private UILabel countLabel;

    public void Init(ChatCustomizeViewModel viewModel)
    {
        viewModel.SelectedWord.Bind(this.OnChangeSelectedWord);
    }

    private void OnChangeSelectedWord(object sender, ListChangedEventArgs<string> e)
    {
        // The list is padded with empty keys up to the most that may be chosen.
        var words = (sender as BindableList<string>).AsList();
        var chosen = words.Where(key => !string.IsNullOrEmpty(key)).Select(key => Peldaria.Localizer.Translate(key)).ToList();
        this.selectedWordLabel.text = string.Join("\n", chosen.ToArray());
        this.countLabel.text = chosen.Count + "/" + words.Count;
    }
}
