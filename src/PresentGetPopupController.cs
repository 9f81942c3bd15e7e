/*
 * Fills the result popup label with one line per present name. Presents that share a name have
 * their amounts summed, so two of the same name with 100 and 50 become one line showing 150.
 * OnClickOK closes the popup.
 */
using Peldaria;
using Jalvezo.Common;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PresentGetPopupController: MonoBehaviour
{
    [SerializeField]
    private UILabel label;

    public void Init(PresentItemInfo[] infoArray)
    {
        var presentDic = new Dictionary<string, int>();
        foreach (var info in infoArray)
        {
            if (presentDic.ContainsKey(info.Name))
            {
                presentDic[info.Name] += info.Amount;
            }
            else
            {
                presentDic.Add(info.Name, info.Amount);
            }
        }

        var sb = new StringBuilder();
        foreach (var present in presentDic)
        {
            sb.Append(present.Key).Append("×").Append(present.Value).AppendLine();
        }

        // Skips the text when no label is assigned, using Unity's null check.
        if(label)
        {
            label.text = sb.ToString();
        }
    }

    public void OnClickOK()
    {
        CustomPopup.Close();
    }

    private void Awake()
    {
        this.enabled = false;
    }
}
