// Stand-in for Vuforia (Vuforia.TrackerManager): the single tracker manager, holding one ObjectTracker.
namespace Vuforia
{
	public class TrackerManager
	{
		private static TrackerManager _instance;
		private readonly ObjectTracker _objectTracker = new ObjectTracker();

		public static TrackerManager Instance
		{
			get
			{
				if (_instance == null) _instance = new TrackerManager();
				return _instance;
			}
		}

		/// <summary>The ObjectTracker; null for other tracker types.</summary>
		public T GetTracker<T>() where T : Tracker
		{
			return _objectTracker as T;
		}

		/// <summary>Called by Host.Reset: forget the trackers and their data sets.</summary>
		internal static void Reset()
		{
			_instance = null;
		}
	}
}
