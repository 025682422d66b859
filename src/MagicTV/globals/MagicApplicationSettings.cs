using UnityEngine;

namespace MagicTV.globals
{
	/// <summary>
	/// Settings of the application, set in the scene: the app name sent to the content server, its
	/// URLs ("$type" in them is replaced by the platform) and how long a request may take before the
	/// user is asked to retry.
	/// </summary>
	public class MagicApplicationSettings : MonoBehaviour
	{
		public static MagicApplicationSettings Instance;

		public string app = "MagicTV";
		public string urlToGetInfo = string.Empty;
		public string urlToGetPing = string.Empty;
		public string urlToRegisterDevice = string.Empty;
		public int timeoutToleranceMiliseconds = 10000;

		void Awake()
		{
			Instance = this;
		}
	}
}
