/*
 * Fills the status panel of the detail screen. Setup writes the names and rarity, picks the icon
 * by job kind, and initializes the job status view. Init binds the luck label to the view model,
 * so every change to Luck rewrites the label text.
 */
using Peldaria;
using UnityEngine;

using Jackpot;

public class CharacterDetailStatusController : MonoBehaviour
{
    private static readonly string IconSpriteNameSword = "com_icon_11";
    private static readonly string IconSpriteNameCane = "com_icon_12";
    private static readonly string IconSpriteNameBow = "com_icon_13";

    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UILabel jobNameLabel;
    [SerializeField]
    private RarityViewController rarityController;
    [SerializeField]
    private UIGrid rarityGrid;
    [SerializeField]
    private JobStatusView statusView;
    [SerializeField]
    private UILabel luckLabel;

    public void Init(CharacterDetailViewModel viewModel)
    {
        viewModel.Luck.Bind(LuckUpdate);
    }

    public void Setup(CharacterMaster chara, Job job, CharacterDetailSceneController.DetailType type)
    {
        SetIconSprite(job);
        nameLabel.text = chara.Name;
        jobNameLabel.text = job.JobModel.Name;

        rarityController.SetRarity(job.master.rarity);
        // Re-lays out the grid after the rarity view has been changed.
        rarityGrid.Reposition();

        // The first flag is true only for StillJob.
        statusView.Initialize(job, type == CharacterDetailSceneController.DetailType.StillJob, true, true);
    }

    private void SetIconSprite(Job job)
    {
        string spriteName = string.Empty;
        // Kinds not listed here, such as full, fall back to the sword icon, the same as attacker.
        switch(job.master.kind) {
        case JobKind.attacker:
            spriteName = IconSpriteNameSword;
            break;

        case JobKind.wizard:
            spriteName = IconSpriteNameCane;
            break;

        case JobKind.shooter:
            spriteName = IconSpriteNameBow;
            break;
        
        default:
            spriteName = IconSpriteNameSword;
            break;
        }

        icon.spriteName = spriteName;
    }

    private void LuckUpdate(object sender, PropertyChangedEventArgs<int> args)
    {
        // The value is printed as is, so the lowered luck from the command's Setup shows until the
        // popup closes.
        luckLabel.text = args.NewValue.ToString();
    }
}
