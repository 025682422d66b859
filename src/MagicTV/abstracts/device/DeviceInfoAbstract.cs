using ARM.abstracts.components;

namespace MagicTV.abstracts.device
{
	/// <summary>
	/// Values kept on the device: user agent, PIN, notification token and content version id.
	/// </summary>
	public abstract class DeviceInfoAbstract : GeneralComponentsAbstract
	{
		public abstract string GetUserAgent();

		public abstract string getPin();

		public abstract void setPin(string value);

		public abstract bool hasNotificationToken();

		public abstract string getNotificationToken();

		public abstract void setNotificationToken(string token);

		public abstract int GetCurrentInfoVersionControlId();

		public abstract void SetCurrentInfoVersionControlId(int val);

		public abstract void SaveCurrentInfoVersionControlId();
	}
}
