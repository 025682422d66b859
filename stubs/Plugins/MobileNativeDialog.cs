// Stand-in for the native pop-up plug-in (MobileNativeDialog): a yes/no dialog. It is printed and stays open until the
// user answers: the example or a test calls MobileNativeDialog.Answer, which completes the oldest open dialog.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MobileNativeDialog
{
	/// <summary>Dialogs shown and not answered yet, oldest first.</summary>
	public static readonly List<MobileNativeDialog> Open = new List<MobileNativeDialog>();

	public Action<MNDialogResult> OnComplete = delegate { };

	public string Title { get; private set; }
	public string Yes { get; private set; }
	public string No { get; private set; }

	public MobileNativeDialog(string title, string message, string yes, string no)
	{
		Title = title;
		Yes = yes;
		No = no;
		Open.Add(this);
		Host.Print("DIALOG " + title + ": " + message + " [" + yes + " / " + no + "]");
	}

	/// <summary>The user answers the oldest open dialog; false if none is open.</summary>
	public static bool Answer(MNDialogResult result)
	{
		if (Open.Count == 0) return false;
		MobileNativeDialog dialog = Open[0];
		Open.RemoveAt(0);
		Host.Print("DIALOG " + dialog.Title + " answered " + (result == MNDialogResult.YES ? dialog.Yes : dialog.No));
		if (dialog.OnComplete != null) dialog.OnComplete(result);
		return true;
	}
}
