using System;
using UnityEngine;

/// <summary>
/// リストアイテム
/// </summary>
public class ScenarioListItemController : ScenarioListItemBaseController
{
    /// <summary>
    /// アイテムサブテキスト
    /// </summary>
    [SerializeField]
    [ObjectLabel("サブテキスト", typeof(UILabel))]
    private UILabel sublabel;

    /// <summary>
    /// Calls the base Init first for the main text, data and callback, then sets the subtitle.
    /// </summary>
    public void Init(string mainText, string subText, object data, Action<object> clickEvent)
    {
        Init(mainText, data, clickEvent);
        sublabel.text = subText;
    }
}
