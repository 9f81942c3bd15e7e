using Peldaria;
using UnityEngine;

/// <summary>
/// A job's skills: its action skill (icon, trigger count, name, description) and its auto skill
/// (name, description).
/// </summary>
public class JobSkillView : MonoBehaviour
{
	[SerializeField]
	private SkillIconController skillIcon;
	[SerializeField]
	private UILabel skillTriggerCount;
	[SerializeField]
	private UILabel actionSkillTitle;
	[SerializeField]
	private UILabel actionSkillDescription;
	[SerializeField]
	private UILabel autoSkillTitle;
	[SerializeField]
	private UILabel autoSkillDescription;

	public void Setup(Job job)
	{
		var actionSkill = job.character_parameter.ActionSkill;
		skillIcon.Init(actionSkill);
		skillTriggerCount.text = actionSkill.trigger_count.ToString();
		actionSkillTitle.text = actionSkill.Name;
		actionSkillDescription.text = actionSkill.SkillDescription;

		var autoSkill = job.character_parameter.AutoSkill;
		autoSkillTitle.text = autoSkill.Name;
		autoSkillDescription.text = autoSkill.SkillDescription;
	}
}
