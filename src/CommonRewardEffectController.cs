using System;
using UnityEngine;
using Peldaria;

/// <summary>
/// The reward shown when something is won (login bonus, mission, bingo, drops): the reward's
/// name and amount on its labels. Ids below AcceIdBorder are items (currencies included), the
/// rest accessories.
/// </summary>
public class CommonRewardEffectController : MonoBehaviour
{
	public const int AcceIdBorder = 1000000;

	private static readonly string PrefabPath = "Default/Prefabs/UI/Common/CommonRewardEffect";

	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel amountLabel;

	private Action endHandler;

	/// <summary>Loads the effect with the reward set on it.</summary>
	public static CommonRewardEffectController Create(int id, string name, int amount, Action endHandler)
	{
		var prefab = Resources.Load<GameObject>(PrefabPath);
		var obj = prefab != null ? (GameObject)UnityEngine.Object.Instantiate(prefab) : new GameObject("CommonRewardEffect");
		var controller = obj.GetComponent<CommonRewardEffectController>();
		if (controller == null)
			controller = obj.AddComponent<CommonRewardEffectController>();
		controller.endHandler = endHandler;
		controller.SetData(id, name, amount);
		return controller;
	}

	public void SetData(IncentiveMaster incentive, bool doubleText = false)
	{
		var content = incentive.Content;
		SetData(content.ContentId, content.Title, content.ContentAmount, doubleText);
	}

	/// <summary>
	/// Shows the name and the amount; doubleText puts them on two labels, otherwise both go on the
	/// title label.
	/// </summary>
	public void SetData(int id, string title, int amount, bool doubleText = false)
	{
		string amountText = "×" + amount;
		if (doubleText)
		{
			titleLabel.text = title;
			amountLabel.text = amountText;
		}
		else
		{
			titleLabel.text = title + " " + amountText;
			amountLabel.text = string.Empty;
		}
	}

	void OnDestroy()
	{
		if (endHandler != null)
			endHandler();
	}
}
