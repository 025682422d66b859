// Stand-in for the native pop-up plug-in (MobileNativeMessage): a message with one button; it is printed and recorded.
using System.Collections.Generic;
using UnityEngine;

public class MobileNativeMessage
{
	/// <summary>Every message shown, oldest first.</summary>
	public static readonly List<MobileNativeMessage> Shown = new List<MobileNativeMessage>();

	public string Title { get; private set; }
	public string Message { get; private set; }
	public string Ok { get; private set; }

	public MobileNativeMessage(string title, string message, string ok)
	{
		Title = title;
		Message = message;
		Ok = ok;
		Shown.Add(this);
		Host.Print("MESSAGE " + title + ": " + message + " [" + ok + "]");
	}
}
