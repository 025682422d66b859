/*
 * Draws the menu with Unity's immediate-mode GUI, which redraws and checks every button on each
 * OnGUI call. Nothing shows unless visible is set. A closed menu draws only its Menu button, and
 * the open panel's buttons raise events. Update sets the status to "Updating..." until UpdateDone
 * replaces it.
 */
using System;
using UnityEngine;

/// <summary>
/// The menu: a "Menu" button opens a panel with Update, Clear cache, Reset, About and Back
/// (which closes the panel). The panel shows the update's state.
/// </summary>
public class WindowMelneRaGUIScript : MonoBehaviour
{
	public event Action onScreenShotComplete;
	public event Action onClickBack;
	public event Action onUpdateClick;
	public event Action onClickClearCache;
	public event Action onClickReset;

	public bool visible;
	public bool open;

	private string _status = string.Empty;

	public void Show()
	{
		visible = true;
	}

	public void Hide()
	{
		visible = false;
		// Closing the panel as well means the next Show starts with just the Menu button.
		open = false;
	}

	public void UpdateDone()
	{
		_status = "Content updated";
	}

	void OnGUI()
	{
		if(!visible)
			return;
		float w = Screen.width / 4f;
		// At a screen height of 1080, each row is 108 pixels and the box spans 7 rows, 756 pixels.
		float h = Screen.height / 10f;
		if(!open){
			if(GUI.Button(new Rect(0, 0, w, h), "Menu"))
				open = true;
			// Returning here keeps the panel from being drawn in the same pass that opened it.
			return;
		}
		GUI.Box(new Rect(0, 0, w, 7 * h), _status);
		if(GUI.Button(new Rect(0, h, w, h), "Update")){
			_status = "Updating...";
			raise(onUpdateClick);
		}
		if(GUI.Button(new Rect(0, 2 * h, w, h), "Clear cache"))
			raise(onClickClearCache);
		if(GUI.Button(new Rect(0, 3 * h, w, h), "Reset"))
			raise(onClickReset);
		if(GUI.Button(new Rect(0, 4 * h, w, h), "About") && WindowControlListScript.Instance != null)
			WindowControlListScript.Instance.WindowAbout.Show();
		if(GUI.Button(new Rect(0, 5 * h, w, h), "Back")){
			open = false;
			raise(onClickBack);
		}
	}

	private void raise(Action handler)
	{
		if(handler != null)
			handler();
	}
}
