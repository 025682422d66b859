using UnityEngine;

/// <summary>
/// About window showing the device's PIN; OK closes it.
/// </summary>
public class WindowAboutScript : WindowScriptAbstract
{
	private string _pin = string.Empty;

	public void SetPINText(string pin)
	{
		_pin = pin;
	}

	void OnGUI()
	{
		if(!visible)
			return;
		float w = Screen.width / 2f;
		float h = Screen.height / 10f;
		float x = (Screen.width - w) / 2f;
		GUI.Box(new Rect(x, 2 * h, w, 4 * h), "About");
		GUI.Label(new Rect(x, 3 * h, w, h), "PIN: " + _pin);
		if(GUI.Button(new Rect(x, 5 * h, w, h), "OK"))
			Hide();
	}
}
