using UnityEngine;

/// <summary>
/// The splash shown while the app starts; hidden once the content is open.
/// </summary>
public class WindowMelneRaListWaitingScript : MonoBehaviour
{
	public bool visible = true;

	public void Hide()
	{
		visible = false;
	}

	void OnGUI()
	{
		if(!visible)
			return;
		GUI.Box(new Rect(0, 0, Screen.width, Screen.height), "MagicTV");
		GUI.Label(new Rect(Screen.width / 4f, Screen.height / 2f, Screen.width / 2f, Screen.height / 10f), "Please wait...");
	}
}
