/*
 * Draws an on-screen, paged list of the track names in fileInfo while active is true. Pressing a
 * name stops the last presentation and starts that track through PresentationController. A toggle
 * switches between a collapsed show button and the open menu. The on/off interface methods let
 * another component switch the whole display on and off.
 */
using UnityEngine;
using MagicTV.processes;
using MagicTV.abstracts.device;

public class DebugTracks : MonoBehaviour, OnOffListenerEventInterface
{
	public static DebugTracks Instance;
	
	public bool active = false;
	public bool showMenu = false;
	
	public DeviceFileInfoAbstract fileInfo;
	
	public int currentPage = 0;
	public int totalButtonsPerPage = 7;

	/// <summary>
	/// Instance always points at the most recently constructed object.
	/// </summary>
	private DebugTracks ()
	{
		Instance = this;
	}

	void OnGUI ()
	{		
		if (active && fileInfo != null && fileInfo.tracks.Count > 0) {
			
			if (showMenu) {
				drawMenu ();
				drawBackButton ();	
			} else {
				drawShowButton ();
			}
		}
	}

	void drawMenu ()
	{
		// Page p covers indices p*totalButtonsPerPage up to but not including
		// (p+1)*totalButtonsPerPage; with 7 per page, page 1 shows tracks 7 to 13, and slots past
		// the last track draw nothing.
		int localMax = totalButtonsPerPage * (currentPage + 1);
		int localMin = totalButtonsPerPage * currentPage;
		int posIndex = 0;
		for (int i = localMin; i < localMax; i++) {
			posIndex++;
			if (fileInfo.tracks.Count > i) {
				if (GUI.Button (new Rect (Screen.width / 4, (Screen.height / 10) * posIndex + (Screen.height / 10), Screen.width / 2, Screen.height / 10), fileInfo.tracks [i])) {
					PresentationController.Instance.StopLastPresentation ();
					PresentationController.Instance.OnTrackingFound (fileInfo.tracks [i]);
				}
			}
		}
		
		GUI.Button (new Rect (Screen.width / 2 - (Screen.width / 4 / 2), Screen.height / 10, Screen.width / 4, Screen.height / 10), "[" + currentPage + "]");      
		
		if (currentPage > 0) {
			if (GUI.Button (new Rect (0, Screen.height / 10, Screen.width / 4, Screen.height / 10), "<")) {
				currentPage--;
			}
		}
		// Integer division gives the last page index: 15 tracks at 7 per page gives 14/7 = 2, so
		// '>' is hidden once page 2 is reached.
		if (currentPage < Mathf.FloorToInt ((fileInfo.tracks.Count - 1) / totalButtonsPerPage)) {
			if (GUI.Button (new Rect (Screen.width - Screen.width / 4, Screen.height / 10, Screen.width / 4, Screen.height / 10), ">")) {
				currentPage++;
			}
		}
	}

	void drawShowButton ()
	{
		if (GUI.Button (new Rect (0, 0, Screen.width / 4, Screen.height / 10), "MOSTRAR")) {
			showMenu = true;
		}
	}
	
	void drawBackButton ()
	{
		if (GUI.Button (new Rect (0, 0, Screen.width / 4, Screen.height / 10), "FECHAR")) {
			showMenu = false;
		}
	}

	#region DEBUG_METHODS

	public string getUniqueName ()
	{
		return gameObject.name;
	}

	public  void turnOn ()
	{
		active = true;
	}

	public void turnOff ()
	{
		active = false;
	}
	
	public void ResetOnOff ()
	{

	}
	
	public bool isActive ()
	{
		return active;
	}

	public GameObject getGameObjectReference ()
	{
		return gameObject;
	}
	#endregion
}
