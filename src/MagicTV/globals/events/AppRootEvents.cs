using UnityEngine;

namespace MagicTV.globals.events
{
	/// <summary>
	/// Root hub of the application events. GetAR, GetScreen and GetDevice give the same hubs as
	/// AREvents, ScreenEvents and DeviceEvents.GetInstance.
	/// </summary>
	public class AppRootEvents
	{
		public delegate void OnVoidEventHandler();

		private static AppRootEvents _instance;

		public event OnVoidEventHandler onRaiseStopPresentation;

		public static AppRootEvents GetInstance()
		{
			if(_instance == null)
				_instance = new AppRootEvents();
			return _instance;
		}

		/// <summary>
		/// Drops every hub with its listeners (used when the scene is torn down, so handlers of
		/// destroyed objects are not called by the next scene).
		/// </summary>
		public static void ClearInstances()
		{
			_instance = null;
			AREvents.ClearInstance();
			ScreenEvents.ClearInstance();
			DeviceEvents.ClearInstance();
			ContentEvents.ClearInstance();
			TransformEvents.Clear();
		}

		public static void LogError(string origin, string message)
		{
			Debug.LogError("[" + origin + "] " + message);
		}

		public void RaiseStopPresentation()
		{
			if(onRaiseStopPresentation != null)
				onRaiseStopPresentation();
		}

		public AREvents GetAR()
		{
			return AREvents.GetInstance();
		}

		public ScreenEvents GetScreen()
		{
			return ScreenEvents.GetInstance();
		}

		public DeviceEvents GetDevice()
		{
			return DeviceEvents.GetInstance();
		}
	}
}
