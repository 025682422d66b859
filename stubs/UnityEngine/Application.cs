// Stand-in for the Unity engine (UnityEngine.Application, NetworkReachability, Handheld, Caching): data folder,
// reachability and scene loading come from the Host; opened URLs and vibrations are recorded and printed.
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(Host.DataPath);
				return Host.DataPath;
			}
		}

		public static NetworkReachability internetReachability { get { return Host.Reachability; } }
		public static string loadedLevelName { get; internal set; } = Host.DefaultLevelName;

		public static void OpenURL(string url)
		{
			Host.OpenedUrls.Add(url);
			Host.Print("OpenURL " + url);
		}

		/// <summary>Destroys every object now and runs Host.SceneBuilder again.</summary>
		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			Host.DestroyAll();
			Host.SceneBuilder?.Invoke();
		}
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			Host.Vibrations++;
			Host.Print("Vibrate");
		}
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }

		/// <summary>WWW.LoadFromCacheOrDownload keeps no cache in this stand-in, so there is nothing to delete.</summary>
		public static bool CleanCache() { return true; }
	}
}
