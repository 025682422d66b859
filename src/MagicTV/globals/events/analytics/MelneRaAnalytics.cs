namespace MagicTV.globals.events.analytics
{
	/// <summary>
	/// Analytics of one bundle, sent to the analytics service under the bundle's tracking id: a
	/// session from init to stop, and within it open and close of the presentation and custom events.
	/// </summary>
	public class MelneRaAnalytics
	{
		protected string _bundleName;
		protected string _trackingID;
		protected bool _started;

		protected MelneRaAnalytics(string bundleName, string trackingID)
		{
			_bundleName = bundleName;
			_trackingID = trackingID;
		}

		/// <summary>
		/// Null when the bundle has no tracking id.
		/// </summary>
		public static MelneRaAnalytics GetAnalytics(string bundleName, string googleAnalyticsID)
		{
			if(string.IsNullOrEmpty(googleAnalyticsID))
				return null;
			return new MelneRaAnalytics(bundleName, googleAnalyticsID);
		}

		public void init()
		{
			if(_started)
				return;
			_started = true;
			AnalyticsService.StartSession(_trackingID);
		}

		public void stop()
		{
			if(!_started)
				return;
			_started = false;
			AnalyticsService.StopSession(_trackingID);
		}

		public void Open()
		{
			if(!_started)
				return;
			AnalyticsService.SendEvent(_trackingID, _bundleName, "open", string.Empty);
		}

		public void Close()
		{
			if(!_started)
				return;
			AnalyticsService.SendEvent(_trackingID, _bundleName, "close", string.Empty);
		}

		public void CustomEvent(string eventName, string value)
		{
			if(!_started)
				return;
			AnalyticsService.SendEvent(_trackingID, _bundleName, eventName, value);
		}
	}
}
