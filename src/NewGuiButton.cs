/*
 * Turns touch callbacks on a GUI object into C# events and upward messages. Each of OnGUIDown,
 * OnGUIUp and OnGUIMoved first raises its matching event, then sends a named message carrying this
 * button to this object and its parents. A missing receiver is not treated as an error.
 */
using System;

using UnityEngine;


public class NewGuiButton : MonoBehaviour
{
	private void OnGUIDown(Touch touch) {
		OnGuiDown(System.EventArgs.Empty);
		SendMessageUpwards("NewGuiButtonDown", this, SendMessageOptions.DontRequireReceiver);
	}

	private void OnGUIUp(Touch touch) {
		OnGuiUp(System.EventArgs.Empty);
		SendMessageUpwards("NewGuiButtonUp", this, SendMessageOptions.DontRequireReceiver);
	}

	private void OnGUIMoved(Touch touch) {
		OnGuiMoved(System.EventArgs.Empty);
		SendMessageUpwards("NewGUiButtonMoved", this, SendMessageOptions.DontRequireReceiver);
	}

	#region ButtonEvent Implementation
	public event EventHandler GuiDown;
	public event EventHandler GuiUp;
	public event EventHandler GuiMoved;
	#endregion
	
	protected virtual void OnGuiDown (System.EventArgs e)
	{
		// With no subscribers the event is null, so the check avoids a NullReferenceException.
		if (GuiDown != null) GuiDown(this, e);
	}
	
	protected virtual void OnGuiUp (System.EventArgs e)
	{
		if (GuiUp != null) GuiUp(this, e);
	}
	
	protected virtual void OnGuiMoved (System.EventArgs e)
	{
		if (GuiMoved != null) GuiMoved(this, e);
	}
}
