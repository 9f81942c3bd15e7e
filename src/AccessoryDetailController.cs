/*
 * Fills an accessory detail view and drives one effect row per slot through the effectController
 * array. Both Init overloads and SetEmpty run the base setup first and then reset every row. Only
 * the owned-accessory path goes on to write each slot's effect text. The per-slot setters forward
 * to the row at slotPos, which must be a valid index into the array.
 */
using UnityEngine;
public class AccessoryDetailController : AccessoryDetailBaseController
{
	/// <summary>
	/// 覚醒状態の制御コンポーネント
	/// </summary>
	[ObjectLabelAttribute("覚醒状態の制御コンポーネント", typeof(AccessoryEffectDetailController))]
	[SerializeField]
	protected AccessoryEffectDetailController[] effectController = new AccessoryEffectDetailController[AccessoryThumbnailController.MaxSlot];

	/* ------- public method ------ */
	public void Init(Peldaria.PersonAccessory accessory)
	{
		base.Init(accessory);
		SetSlot();
	}

	public void Init(Peldaria.AccessoryMaster master)
	{
		base.Init(master);
		SetSlotEmpty();
	}

	public void SetEmpty()
	{
		base.SetEmpty();
		SetSlotEmpty();
	}

	public void ShowExtendObject(int slotPos)
	{
		effectController[slotPos].ShowExtendObject();
	}

	public void HideExtendObject(int slotPos)
	{
		effectController[slotPos].HideExtendObject();
	}

	public void SetText(int slotPos, string text)
	{
		effectController[slotPos].SetText(text);
	}

	public void SetColor(int slotPos, Color color)
	{
		effectController[slotPos].SetColor(color);
	}

	public void SetEffect(int slotPos, UILabel.Effect effect)
	{
		effectController[slotPos].SetTextEffect(effect);
	}

	/* ------- protected method ------ */
	protected void SetSlot()
	{
		// 覚醒効果下の枠領域を空にする
		SetSlotEmpty();

		if (accessory == null) {
			return;
		}

		// Rows are addressed by each effect's SlotPosition, so a slot without an effect keeps the
		// reset state from SetSlotEmpty.
		foreach (var slot in accessory.slot_effects) {
			effectController[slot.SlotPosition].Set(slot.EffectDescription);
		}
	}

	protected void SetSlotEmpty()
	{
		// Resets text, colour, label effect and extension object, which undoes any earlier
		// per-slot styling.
		foreach (var controller in effectController) {
			controller.Empty();
			controller.SetColor(Jalvezo.Common.Colors.Base.White);
			controller.SetTextEffect(UILabel.Effect.None);
			controller.HideExtendObject();
		}
	}
}
