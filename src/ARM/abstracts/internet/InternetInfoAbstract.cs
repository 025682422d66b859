using ARM.abstracts.components;

namespace ARM.abstracts.internet{
	/// <summary>
	/// Tells whether the device is on Wi-Fi. testWifi() reads the connection and reports it through
	/// RaiseWifiInfo; isWifi holds the last value reported or set by the update process.
	/// </summary>
	public abstract class InternetInfoAbstract : GeneralComponentsAbstract {

		public static bool isWifi;

		protected bool _hasWifi;

		public abstract void testWifi();

		public bool hasWifi(){
			return _hasWifi;
		}

		protected void RaiseWifiInfo( bool hasWifi ){
			_hasWifi = hasWifi;
			isWifi = hasWifi;
		}
	}
}
