using System;
using UnityEngine;

/// <summary>
/// Close button shown over a presentation; clicking it hides the button and raises onHide.
/// </summary>
public class WindowScreenCloseScript : WindowScriptAbstract
{
	public event Action onHide;

	void OnGUI()
	{
		if(!visible)
			return;
		float size = Screen.height / 10f;
		if(GUI.Button(new Rect(Screen.width - 2 * size, 0, 2 * size, size), "Close")){
			Hide();
			if(onHide != null)
				onHide();
		}
	}
}
