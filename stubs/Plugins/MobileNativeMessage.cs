// Stand-in for the native pop-up plug-in (MobileNativeMessage): a message with one button; it is printed.
using UnityEngine;

public class MobileNativeMessage
{
	public MobileNativeMessage(string title, string message, string ok)
	{
		Host.Print("MESSAGE " + title + ": " + message + " [" + ok + "]");
	}
}
