// Stand-in for the analytics service: it only prints and records the events.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every call is printed through Debug.Log and added to Events as one line:
/// "start ID", "stop ID" or "event ID category action label".
/// </summary>
public static class AnalyticsService
{
	public static readonly List<string> Events = new List<string>();

	public static void StartSession(string trackingID)
	{
		record("start " + trackingID);
	}

	public static void StopSession(string trackingID)
	{
		record("stop " + trackingID);
	}

	public static void SendEvent(string trackingID, string category, string action, string label)
	{
		record("event " + trackingID + " " + category + " " + action + " " + label);
	}

	private static void record(string line)
	{
		Events.Add(line);
		Debug.Log("ANALYTICS " + line);
	}
}
