/*
 * Draws one job node's thumbnail: the portrait, the job name, a laurel for a level-max job, and
 * the master-bonus rate with an HP or ATK icon. It also holds the effect objects for the evolvable
 * marker, the selection halo, linking and growing. Initialize stores the character, job and
 * command, draws everything, and subscribes to the view model's selected job. Each selection
 * change re-checks the evolvable marker and toggles the halo. Selecting this node's job replaces
 * the stored Job with the selected copy and redraws. The evolvable check reads the current user's
 * jobs, items and coin through the tree command.
 */
using System.Linq;
using Jalvezo.Common;
using UnityEngine;
using Jackpot;
using Peldaria;

public class JobNodeThumbnailView : MonoBehaviour
{
    const string MasterBonusRateFormat = "(+{0}%)";
    static Color IconGrayoutColor = new Color(0.454f, 0.454f, 0.454f);

    [SerializeField]
    CharacterThumbnailController thumbnail = null;
    [SerializeField]
    GameObject laurelWreath = null;
    [SerializeField]
    GameObject halo = null;
    [SerializeField]
    GameObject evolvableEffect = null;
    [SerializeField]
    UILabel jobName = null;
    [SerializeField]
    UISprite hpIcon = null;
    [SerializeField]
    UISprite atkIcon = null;
    [SerializeField]
    UILabel masterBonusRate = null;
    [SerializeField]
    GameObject linkEffect = null;
    [SerializeField]
    GameObject growEffect = null;

    public Job Job { get; private set; }

    PersonCharacter chara;
    JobTreeCommand treeCommand;

    /// <summary>
    /// Must run before any other member, because InitView, the selection handler and the evolvable
    /// check all use chara, Job and treeCommand.
    /// </summary>
    public void Initialize(PersonCharacter chara, Job job, JobTreeViewModel treeVM, JobTreeCommand treeCommand)
    {
        this.chara = chara;
        Job = job;
        this.treeCommand = treeCommand;

        InitView();
        UpdateEvolvabeStatus();

        // Listen select job
        treeVM.SelectJob.Bind(OnUpdatedSelectJob);
    }

    public void StartLinkEffect(System.Action callback)
    {
        thumbnail.SetColor(CharacterThumbnailController.ColorType.Normal);
        EffectManager.Instance.Play(linkEffect, callback);
    }

    public void StartGrowEffect(System.Action callback)
    {
        gameObject.SetActive(true);

        // The grow effect reveals the node, and only a held job gets the normal colour; any other
        // status is greyed.
        var thumbnailColor = (Job.status == JobStatus.having) ? CharacterThumbnailController.ColorType.Normal : CharacterThumbnailController.ColorType.Grayout;
        thumbnail.SetColor(thumbnailColor);

        EffectManager.Instance.Play(growEffect, callback);
    }

    void InitView()
    {
        InitThumbnailView(chara, Job);
        InitMasterBonusView(Job);

        // Redrawing after a selection also hides both effect objects again.
        linkEffect.SetActive(false);
        growEffect.SetActive(false);
    }

    /// <summary>
    /// Init Thumbnail area.
    /// </summary>
    void InitThumbnailView(PersonCharacter chara, Job job)
    {
        thumbnail.SetData(chara, job);
        jobName.text = job.JobModel.Name;
        laurelWreath.SetActive(job.is_levelmax);

        // A status other than these two leaves the thumbnail colour as it was before.
        switch (job.status)
        {
            case JobStatus.not_having:
                thumbnail.SetColor(CharacterThumbnailController.ColorType.Grayout);
                break;
            case JobStatus.having:
                thumbnail.SetColor(CharacterThumbnailController.ColorType.Normal);
                break;
        }
    }

    /// <summary>
    /// Init MasterBonus area.
    /// </summary>
    void InitMasterBonusView(Job job)
    {
        var masterBonus = job.master.master_bonus;
        hpIcon.gameObject.SetActive(masterBonus.RateType == JobMasterBonus.EffectRateType.Hp);
        atkIcon.gameObject.SetActive(masterBonus.RateType == JobMasterBonus.EffectRateType.Atk);
        // A passive_effect_value of 10 gives "(+10%)".
        masterBonusRate.text = string.Format(MasterBonusRateFormat, masterBonus.passive_effect_value);

        // At level max the rate text is coloured by bonus type and both icons are white; below max
        // the text and icons are greyed.
        if (job.is_levelmax)
        {
            switch (masterBonus.RateType)
            {
                case JobMasterBonus.EffectRateType.Hp:
                    masterBonusRate.color = Colors.Base.Pink;
                    break;
                case JobMasterBonus.EffectRateType.Atk:
                    masterBonusRate.color = Colors.Base.SoftAqua;
                    break;
            }
            hpIcon.color = Color.white;
            atkIcon.color = Color.white;
        }
        else
        {
            masterBonusRate.color = Colors.Base.Gray;
            hpIcon.color = IconGrayoutColor;
            atkIcon.color = IconGrayoutColor;
        }
    }

    void OnUpdatedSelectJob(object sender, PropertyChangedEventArgs<Job> e)
    {
        // Only an unowned job can show the evolvable marker; an owned job always hides it.
        if (Job.status == JobStatus.not_having)
        {
            UpdateEvolvabeStatus();
        }
        else
        {
            evolvableEffect.SetActive(false);
        }

        // The selected job is a clone (see JobTreeCommand.UpdateSelectJob), so matching is done by
        // master id and not by reference.
        if (e.NewValue.master.id != Job.master.id)
        {
            // Non select.
            halo.SetActive(false);
        }
        else
        {
            // Select.
            halo.SetActive(true);
            Job = e.NewValue;
            InitView();
        }
    }

    void UpdateEvolvabeStatus()
    {
        // First throws if the user has no character with this stack id.
        var personJobs = User.Instance.Characters.First(c => c.stack_id == chara.stack_id).jobs;

        var personItems = User.Instance.Items;
        var personCoin = User.Instance.PersonInfo.coin;
        var evolvableStatus = treeCommand.CanEvolve(Job, personJobs, personItems, personCoin);
        evolvableEffect.SetActive(evolvableStatus == JobTree.EvolvableStatus.Evolvable);
    }
}
