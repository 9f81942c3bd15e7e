/*
 * Shows one luck-up popup for a duplicate character. The static Open loads the prefab through
 * CustomPopup. Its setup callback fills the title, before and after luck, and medal labels, then
 * plays a sound.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class PresentBoxLuckupPopup : MonoBehaviour
{
    private const string PrefabPath = "Default/Prefabs/UI/PresentBox/PresentBoxLuckUpPopup";
    [SerializeField]
    private UILabel title;
    [SerializeField]
    private UILabel beforeLuckLabel;
    [SerializeField]
    private UILabel afterLuckLabel;
    [SerializeField]
    private UILabel medalLabel;
    
    public static void Open(string fullName, int beforeLuck, int afterLuck, int medal)
    {
        CustomPopup.Open(PrefabPath, (go) =>
        {
            go.GetComponent<PresentBoxLuckupPopup>().Initialize(fullName, beforeLuck, afterLuck, medal);
        });
    }

    public void Close()
    {
        CustomPopup.Close();
    }

    private void Initialize(string fullName, int beforeLuck, int afterLuck, int medal)
    {
        this.title.text = Localizer.Translate(DictionaryKeys.PresentBox.DuplicateCharacter, fullName);
        this.beforeLuckLabel.text = beforeLuck.ToString();
        this.afterLuckLabel.text = afterLuck.ToString();
        // A medal count of 0 leaves the label empty instead of showing zero.
        this.medalLabel.text = medal == 0 ? string.Empty : Localizer.Translate(DictionaryKeys.Gacha.RankupLuckMedal, medal);
        SoundManager.Instance.PostEvent(SoundEvents.Se.Common.PlayPopLuckup);
    }
}
