using UnityEngine;

/// <summary>
/// Progress bar of the downloads made at start-up, drawn at the bottom of the splash.
/// </summary>
public class WindowSplashDownloadProgressScript : WindowScriptAbstract
{
	public float Progress { get; set; }

	void OnGUI()
	{
		if(!visible)
			return;
		float h = Screen.height / 10f;
		float y = Screen.height - 2 * h;
		GUI.Box(new Rect(0, y, Screen.width, h), "Loading " + Mathf.RoundToInt(Progress * 100) + "%");
		GUI.Box(new Rect(0, y + h, Screen.width * Mathf.Clamp01(Progress), h / 4), string.Empty);
	}
}
