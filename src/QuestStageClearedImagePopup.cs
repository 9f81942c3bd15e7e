/*
 * Shows a popup for a cleared quest stage, with the stage master's cleared_image texture, its
 * translated ClearedMessage and a jingle played on setup. CreateDownloadItem builds the bundle
 * load item for the same image that Initialize later loads by path through TextureLoader. The
 * close button runs the callback that Initialize stored.
 */
using System;
using Peldaria;
using UnityEngine;
using Jalvezo.Common;

public class QuestStageClearedImagePopup : MonoBehaviour
{
	#region Constant

	public const string PrefabPath = "Default/Prefabs/UI/SpecialQuestMap/QuestStageClearedImagePopup";

	#endregion

	#region Field

	[SerializeField]
	private UITexture clearedImage;

	[SerializeField]
	private UILabel clearedMessage;

	private Action onClose;

	#endregion

	#region PublicMethod

	public static QuestMapTextureLoadItem CreateDownloadItem(QuestStageModelMaster stageModelMaster)
	{
		return new QuestMapTextureLoadItem(ResourceFormat.Bundle, stageModelMaster.cleared_image, null);
	}

	public void Initialize(QuestStageModelMaster stageModelMaster, Action onClose)
	{
		this.onClose = onClose;

		clearedMessage.text = Localizer.Translate(stageModelMaster.ClearedMessage);
		clearedImage.mainTexture = TextureLoader.Load(TextureFileSystem.GetQuestMapTexturePath(ResourceFormat.Bundle, stageModelMaster.cleared_image));

		SoundManager.Instance.PostEvent(SoundEvents.Se.Gacha.PlayJingle5);
	}

	#endregion

	#region UnityEvent

	/// <summary>
	/// Runs the callback stored by Initialize, so Initialize must be called before the close button
	/// can be pressed.
	/// </summary>
	public void OnCloseBtn()
	{
		onClose();
	}

	#endregion
}
