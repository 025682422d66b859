/*
 * While visible, draws a box half the screen wide and a tenth of its height, just above centre,
 * showing Progress as a rounded percentage (0.456 reads 46%). A Cancel button under the box raises
 * onClickCancelDownload.
 */
using System;
using UnityEngine;

/// <summary>
/// Download progress window with a cancel button.
/// </summary>
public class WindowDownloadProgressScript : WindowScriptAbstract
{
	public event Action onClickCancelDownload;

	public float Progress { get; set; }

	void OnGUI()
	{
		if(!visible)
			return;
		float w = Screen.width / 2f;
		float h = Screen.height / 10f;
		float x = (Screen.width - w) / 2f;
		float y = Screen.height / 2f - h;
		GUI.Box(new Rect(x, y, w, h), "Downloading " + Mathf.RoundToInt(Progress * 100) + "%");
		if(GUI.Button(new Rect(x, y + h, w, h), "Cancel") && onClickCancelDownload != null)
			onClickCancelDownload();
	}
}
