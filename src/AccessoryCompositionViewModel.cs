/*
 * Holds the bindable state for the combining step itself: the effect view status, the base and
 * material accessories being combined, and the detail of the result. All four wrappers are created
 * empty in the constructor, and their references cannot change afterwards because the setters are
 * private.
 */
using UnityEngine;

using Jackpot;

/// <summary>
/// アクセサリ合成用のビューモデル
/// </summary>
public class AccessoryCompositionViewModel
{
	public BindableObject< AccessoryCompositionEffectController.EffectViewStatus > EffectViewStatus { get; private set; }
	public BindableObject< Peldaria.PersonAccessory > CompositionBase { get; private set; }
	public BindableObject< Peldaria.PersonAccessory > CompositionMaterial { get; private set; }
	public BindableObject< AccessoryCompositionEffectController.CompositionDetailParam > CompositionResult { get; private set; }
	public AccessoryCompositionViewModel()
	{
		this.EffectViewStatus = new BindableObject<AccessoryCompositionEffectController.EffectViewStatus>();
		this.CompositionBase = new BindableObject<Peldaria.PersonAccessory>();
		this.CompositionMaterial = new BindableObject<Peldaria.PersonAccessory>();
		this.CompositionResult = new BindableObject<AccessoryCompositionEffectController.CompositionDetailParam>();
	}
}
