/*
 * Wraps one dialog in the popup stack. Initialize parents it, assigns a depth band and layer, and
 * stores the open, close and escape actions. CallOpen, OnOpen, CallClose and OnClose then step the
 * state from Opening to Closed.
 */
using System;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

public class StackablePopup : MonoBehaviour 
{
	public GameObject Dialog { get; private set; }

	public bool IsClosed { get; private set; }

	public void Initialize(GameObject dialog, int depth, int layer, 
						   Action<GameObject> openHandler, Action<GameObject> closeHandler, Action escapeEvent)
	{
		Unity.AddChild(gameObject, dialog);
		this.Dialog = dialog;
		
		SetDepth(depth);
		Unity.SetLayer(transform, layer);

		this.openHandler  = openHandler;
		this.closeHandler = closeHandler;
		this.IsClosed = false;
		
		if (escapeEvent == null) {
			// The default escape closes the top stack popup only once this popup is fully opened,
			// so Back during a transition does nothing.
			escapeEvent = () => {
				if (state == State.Opened) {
					CustomStackPopupManager.Instance.Close();
				}
			};
		}
		
		this.escapeEvent = escapeEvent;
	}

	public void CallOpen()
	{
		state = State.Opening;
	}

	public void CallClose()
	{
		state = State.Closing;
	}

	public void OnOpen()
	{
		state = State.Opened;	
		if (openHandler == null) {
			return;
		}
		openHandler(Dialog);
	}

	public void OnClose()
	{
		BackKeyManager.Instance.UnregisterStackPopup();

		state = State.Closed;
		IsClosed = true;
		if (closeHandler == null) {
			return;
		}
		closeHandler(Dialog);
	}

	private  void SetDepth(int depth)
	{
		// Each stack level gets a band of 10 depths: at depth 2 this panel gets 20 and a child
		// panel at depth 3 moves to 23. Child depths of 10 or more therefore reach into the next
		// level's band.
		this.gameObject.AddComponent<UIPanel>().depth = depth * 10;

		var	uiPanels = Dialog.GetComponentsInChildren<UIPanel>();
		foreach (UIPanel uiPanel in uiPanels)
		{
			uiPanel.depth += depth * 10;
		}
	}

	private void OnEscape()
	{
		if (escapeEvent == null) {
			return;
		}

		escapeEvent();
	}

	private	void Awake()
	{
		BackKeyManager.Instance.RegisterStackPopup(this);
	}
	
	private	void OnDestroy()
	{
		// Only during level loading, because a normal close has already unregistered in OnClose.
		if (Application.isLoadingLevel){  BackKeyManager.Instance.UnregisterStackPopup();     }
	}

	private System.Action<GameObject> openHandler;

	private System.Action<GameObject> closeHandler;

	private System.Action escapeEvent;

	private State state;

	private enum State {
		None,
		Opening,
		Opened,  
		Closing, 
		Closed,  
	}
}
