using System;

namespace MagicTV.globals.events
{
	/// <summary>
	/// Device hub: the notification token on its way to the server and back, the PIN, and the
	/// menu's clear-cache and reset requests (answered by AppRoot). The PIN received here is passed
	/// on to ScreenEvents' SetPIN handlers.
	/// </summary>
	public class DeviceEvents
	{
		private static DeviceEvents _instance;

		public event Action<string> _onSendTokenToServer;
		public event Action<string> onTokenSavedIntoServer;
		public event Action<string> onPinRecived;
		public event Action onResetClicked;
		public event Action onWantToClearCache;

		public static DeviceEvents GetInstance()
		{
			if(_instance == null)
				_instance = new DeviceEvents();
			return _instance;
		}

		public static void ClearInstance()
		{
			_instance = null;
		}

		/// <summary>
		/// Asks for the token to be sent to the content server (UpdateProcessController sends it).
		/// </summary>
		public void RaiseSendTokenToServer(string token)
		{
			if(_onSendTokenToServer != null)
				_onSendTokenToServer(token);
		}

		public void RaiseTokenSavedIntoServer(string token)
		{
			if(onTokenSavedIntoServer != null)
				onTokenSavedIntoServer(token);
		}

		public void RaiseDoPinRecived(string pin)
		{
			if(onPinRecived != null)
				onPinRecived(pin);
			ScreenEvents.GetInstance().RaiseSetPIN(pin);
		}

		public void RaiseResetClicked()
		{
			if(onResetClicked != null)
				onResetClicked();
		}

		public void RaiseWantToClearCache()
		{
			if(onWantToClearCache != null)
				onWantToClearCache();
		}
	}
}
