/*
 * Drives a three-button difficulty picker. Initialize stores the current difficulty and a
 * selection callback and decides which buttons are usable. Each button handler then records its
 * choice and reports it through that callback.
 */
using Peldaria;
using Jalvezo.Common;
using System;
using System.Linq;
using UnityEngine;

namespace Jalvezo.Common
{
	public class DifficultySelecterView : MonoBehaviour
	{
		public const string PrefabPath = "Default/Prefabs/UI/Common/DifficultySelecterView";

		[SerializeField]
		private ButtonAction normal;
		[SerializeField]
		private UISprite normalLockIcon;
		[SerializeField]
		private ButtonAction hard;
		[SerializeField]
		private UISprite hardLockIcon;
		[SerializeField]
		private ButtonAction veryHard;
		[SerializeField]
		private UISprite veryHardLockIcon;

		private DifficultyCode currentDifficulty;
		private Action<DifficultyCode> onSelect;

		/// <summary>
		/// Only difficulties in the area's unlocked list get an enabled button; every other one is
		/// disabled and shows its lock icon, so an empty list locks all three.
		/// </summary>
		public void Initialize(int areaId, DifficultyCode currentDifficulty, Action<DifficultyCode> onSelect)
		{
			this.currentDifficulty = currentDifficulty;
			this.onSelect = onSelect;

			var unlocked = User.Instance.QuestStatusService.GetUnlockedDifficulties(areaId);
			normal.Enabled = unlocked.Any(difficulty => difficulty == DifficultyCode.normal);
			normalLockIcon.gameObject.SetActive(!normal.Enabled);
			hard.Enabled = unlocked.Any(difficulty => difficulty == DifficultyCode.hard);
			hardLockIcon.gameObject.SetActive(!hard.Enabled);
			veryHard.Enabled = unlocked.Any(difficulty => difficulty == DifficultyCode.veryhard);
			veryHardLockIcon.gameObject.SetActive(!veryHard.Enabled);
		}

		public void Initialize(DifficultyCode currentDifficulty, Action<DifficultyCode> onSelect)
		{
			this.currentDifficulty = currentDifficulty;
			this.onSelect = onSelect;
			normal.Enabled = true;
			normalLockIcon.gameObject.SetActive(false);
			hard.Enabled = true;
			hardLockIcon.gameObject.SetActive(false);
			veryHard.Enabled = true;
			veryHardLockIcon.gameObject.SetActive(false);
		}

		/// <summary>
		/// The handlers invoke onSelect without a null check, so one of the Initialize overloads
		/// must run before any button is pressed.
		/// </summary>
		public void OnNormal()
		{
			currentDifficulty = DifficultyCode.normal;
			onSelect(DifficultyCode.normal);
		}

		public void OnHard()
		{
			currentDifficulty = DifficultyCode.hard;
			onSelect(DifficultyCode.hard);
		}

		public void OnVeryHard()
		{
			currentDifficulty = DifficultyCode.veryhard;
			onSelect(DifficultyCode.veryhard);
		}

		/// <summary>
		/// Reports the difficulty already held, from Initialize or the last button, without
		/// changing it.
		/// </summary>
		public void OnMask()
		{
			onSelect(currentDifficulty);
		}
	}
}
