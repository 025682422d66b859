using UnityEngine;

/// <summary>
/// Registry of the interface's windows. A window not set in the scene is taken from this object,
/// or added to it.
/// </summary>
public class WindowControlListScript : MonoBehaviour
{
	public static WindowControlListScript Instance;

	public WindowDownloadProgressScript WindowDownloadProgress;
	public WindowSplashDownloadProgressScript WindowSplashDownloadProgress;
	public WindowMelneRaListWaitingScript WindowMelneRaListWaiting;
	public WindowScreenCloseScript WindowScreenClose;
	public WindowAboutScript WindowAbout;
	public WindowMelneRaGUIScript WindowMelneRaGUI;

	void Awake()
	{
		Instance = this;
		WindowDownloadProgress = getWindow(WindowDownloadProgress);
		WindowSplashDownloadProgress = getWindow(WindowSplashDownloadProgress);
		WindowMelneRaListWaiting = getWindow(WindowMelneRaListWaiting);
		WindowScreenClose = getWindow(WindowScreenClose);
		WindowAbout = getWindow(WindowAbout);
		WindowMelneRaGUI = getWindow(WindowMelneRaGUI);
	}

	private T getWindow<T>(T window) where T : Component
	{
		if(window != null)
			return window;
		T found = gameObject.GetComponent<T>();
		if(found != null)
			return found;
		return gameObject.AddComponent<T>();
	}
}
