/*
 * Fills one side of the party-edit comparison panel with a character's name, job, stats, rarity,
 * thumbnail and skill icon, and switches that side between a status panel and a skill panel.
 * SetInfo ignores null and otherwise runs its four setters in sequence, each reading from the same
 * PartyEditCharacterInfo. The thumbnail is built on the first SetInfo and reused on later calls.
 * SwitchPage shows one of the two panels for Status or Skill and leaves both untouched for any
 * other value.
 */
using UnityEngine;

public class CompareItemController : MonoBehaviour
{
    [SerializeField] private GameObject statusCompareItem;
    [SerializeField] private GameObject thumbnailContainer;
    [SerializeField] private UILabel characterNameLabel_state;
    [SerializeField] private UILabel jobNameLabel;
    [SerializeField] private RarityViewController rarityViewController;
    [SerializeField] private GameObject crownIcon;
    [SerializeField] private UILabel levelLabel;
    [SerializeField] private UILabel atkLabel;
    [SerializeField] private UILabel hpLabel;
    [SerializeField] private UILabel luckLabel;

    [SerializeField, Space(30)] private GameObject skillCompareItem;
    [SerializeField] private UILabel characterNameLabel_skill;
    [SerializeField] private UILabel manaLabel;
    [SerializeField] private UILabel actionSkillLabel;
    [SerializeField] private UILabel autoSkillLabel;
    [SerializeField] private SkillIconController skillIcon;

    /// <summary>
    /// Stays null until the first SetInfo, then holds the single thumbnail this class creates
    /// inside thumbnailContainer.
    /// </summary>
    private CharacterThumbnailController thumbnail;

    public void Init(PartyEditViewModel viewModel)
    {
    }
    
    public void SetInfo(PartyEditCharacterInfo info)
    {
        // A null info returns before any label changes, so the panel keeps showing the previous
        // character.
        if(info == null) return;
        SetNames(info);
        SetStatusValues(info);
        SetThumbnail(info);
        SetIcons(info);
    }

    public void SwitchPage(PartyEditEnum.ComparePage currentPage)
    {
        switch(currentPage){
            case PartyEditEnum.ComparePage.Status:
                statusCompareItem.SetActive(true);
                skillCompareItem.SetActive(false);
                break;
            case PartyEditEnum.ComparePage.Skill:
                statusCompareItem.SetActive(false);
                skillCompareItem.SetActive(true);
                break;
        }
    }

    private void SetNames(PartyEditCharacterInfo info){
        // The name goes to both the status and the skill panel labels, so it is visible whichever
        // page is active.
        this.characterNameLabel_skill.text = this.characterNameLabel_state.text = info.Name;
        this.jobNameLabel.text = info.JobName;
        this.actionSkillLabel.text = info.ActionSkillName;
        this.autoSkillLabel.text = info.AutoSkillName;
    }

    private void SetStatusValues(PartyEditCharacterInfo info){
        this.levelLabel.text = info.LevelValue;
        this.atkLabel.text = info.AtkValue;
        this.hpLabel.text = info.HpValue;
        this.luckLabel.text = info.LuckValue;
        this.manaLabel.text = info.ManaValue;
    }

    private void SetThumbnail(PartyEditCharacterInfo info){
        // Later calls only push the new character and job into the existing thumbnail instead of
        // adding another one to the container.
        if(this.thumbnail == null){
            this.thumbnail = CharacterThumbnailController.Create(
                info.PersonCharacter,
                info.CurrentJob,
                CharacterThumbnailController.ThumbnailType.Large,
                thumbnailContainer,
                5
            );
        } else{
            thumbnail.SetData(info.PersonCharacter, info.CurrentJob);
        }
        // Runs after both creation and reuse, so the thumbnail's text is hidden every time the
        // data changes.
        this.HideWasteUI();
    }

    private void SetIcons(PartyEditCharacterInfo info){
        this.rarityViewController.SetRarity(info.Rarity);
        // The crown is shown only when the character is at max level and is hidden again
        // otherwise.
        this.crownIcon.SetActive(info.IsLevelMax);
        // Reads the action skill through CurrentJob, so an info without a current job fails here.
        this.skillIcon.Init(info.CurrentJob.character_parameter.ActionSkill);
    }

    private void HideWasteUI(){
        if(this.thumbnail == null) return;
        this.thumbnail.HideText();
    }

    private void Awake()
    {
    }
}
