// Stand-in for the push-notification service: registering hands back this device's token.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The token is the MAGICTV_PUSH_TOKEN environment variable when set; otherwise one is generated
/// the first time and kept in push_token.txt in the data folder (outside the app's PlayerPrefs, as
/// the service keeps it on its own), so it stays the same across runs.
/// </summary>
public static class PushNotificationService
{
	public const string TOKEN_FILE = "push_token.txt";

	public static void Register(Action<string> onTokenReceived)
	{
		string token = Environment.GetEnvironmentVariable("MAGICTV_PUSH_TOKEN");
		if(string.IsNullOrEmpty(token))
		{
			string path = Path.Combine(Application.persistentDataPath, TOKEN_FILE);
			if(File.Exists(path))
				token = File.ReadAllText(path).Trim();
			if(string.IsNullOrEmpty(token))
			{
				token = Guid.NewGuid().ToString("N");
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(path, token);
			}
		}
		Debug.Log("PUSH registered, token " + token);
		onTokenReceived(token);
	}
}
