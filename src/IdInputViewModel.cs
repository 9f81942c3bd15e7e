/*
 * Exposes an id string as a bindable value, created at construction and read-only from outside.
 */
using UnityEngine;
using Jackpot;

public class IdInputViewModel {
	public IdInputViewModel() {
		Id = new BindableObject<string>();
	}
	public BindableObject<string> Id { get; private set; }
}
