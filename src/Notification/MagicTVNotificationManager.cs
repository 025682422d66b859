using UnityEngine;
using MagicTV.globals;
using MagicTV.globals.events;

namespace Notification
{
	/// <summary>
	/// Registers the device with the push-notification service. A token the content server has not
	/// confirmed yet is handed on through DeviceEvents (UpdateProcessController sends it); once the
	/// server confirms it, it is saved in DeviceInfo and not sent again.
	/// </summary>
	public class MagicTVNotificationManager : MonoBehaviour
	{
		public static MagicTVNotificationManager Instance;

		void Awake()
		{
			Instance = this;
		}

		public void Play()
		{
			DeviceEvents.GetInstance().onTokenSavedIntoServer -= tokenSaved;
			DeviceEvents.GetInstance().onTokenSavedIntoServer += tokenSaved;
			PushNotificationService.Register(tokenReceived);
		}

		private void tokenReceived(string token)
		{
			if(string.IsNullOrEmpty(token))
				return;
			if(AppRoot.deviceInfo != null && AppRoot.deviceInfo.hasNotificationToken() && AppRoot.deviceInfo.getNotificationToken() == token)
				return;
			DeviceEvents.GetInstance().RaiseSendTokenToServer(token);
		}

		private void tokenSaved(string token)
		{
			if(AppRoot.deviceInfo != null)
				AppRoot.deviceInfo.setNotificationToken(token);
		}
	}
}
