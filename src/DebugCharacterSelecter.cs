/*
 * A debug row shows one character's name, fills a popup list with that character's job names, and
 * uses a toggle to mark the row as chosen. Set fills both the list and a name-to-job lookup that
 * SelectJob reads back. Clear must run before the row is reused, because Set only adds entries.
 */
using System.Collections.Generic;
using Peldaria;
using UnityEngine;

public class DebugCharacterSelecter : MonoBehaviour
{
	[ObjectLabel("キャラクター名", typeof (UILabel))] [SerializeField]
	private UILabel characterNameLabel;

	[ObjectLabel("チェック", typeof (UIToggle))] [SerializeField]
	private UIToggle toggle;

	[SerializeField] [ObjectLabel("ジョブリスト", typeof (UIPopupList))]
	private UIPopupList list;

	[ObjectLabel("マスク", typeof (GameObject))] [SerializeField]
	private GameObject mask;

	private Dictionary<string, Job> jobs = new Dictionary<string, Job>();

	public PersonCharacter character { get; set; }

	public Job SelectJob
	{
		get
		{
			if (string.IsNullOrEmpty(list.value))
			{
				return null;
			}
			// This throws KeyNotFoundException if the list value is not one of the names that Set
			// added.
			return jobs[list.value];
		}
	}

	public bool IsSelect
	{
		get { return toggle.value; }
	}

	public void Clear()
	{
		jobs.Clear();
		list.Clear();
		toggle.value = false;
	}

	public void Set(PersonCharacter character)
	{
		this.character = character;
		mask.SetActive(false);
		characterNameLabel.text = character.master.Name;
		foreach (var job in character.jobs)
		{
			// Job names must be unique per character, because Dictionary.Add throws on a repeated
			// key.
			jobs.Add(job.JobModel.Name, job);
			list.AddItem(job.JobModel.Name);
		}
	}

	public void SetCurrent(string name)
	{
		list.value = name;
		toggle.value = true;
	}
}
