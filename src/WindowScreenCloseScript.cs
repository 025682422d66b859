using System;
using UnityEngine;

/// <summary>
/// Close button shown over a presentation; clicking it hides the button and raises onHide.
/// </summary>
public class WindowScreenCloseScript : MonoBehaviour
{
	public event Action onHide;

	public bool visible;

	public void Show()
	{
		visible = true;
	}

	public void Hide()
	{
		visible = false;
	}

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
