/*
 * Returns a bundle load item for the texture named BgName; its callback places the loaded texture
 * on bg.
 */
using UnityEngine;
using Jalvezo.Common;

public class SpecialQuestBgView : MonoBehaviour
{
	#region Constant
	public const string BgName = "que_bg_base_01";

	#endregion

	#region Field

	[SerializeField]
	private UITexture bg;

	#endregion

	#region PublicMethod

	public ILoadItem Initialize()
	{
		return new QuestMapTextureLoadItem(ResourceFormat.Bundle, BgName, texture =>{
			bg.mainTexture = texture;
		});
	}
	#endregion
}
