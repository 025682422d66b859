// Stand-in for Vuforia (Vuforia.ObjectTracker): makes data sets and activates them; an active data set's image
// targets are active GameObjects. Recognition itself is the device's and is not simulated.
namespace Vuforia
{
	public class ObjectTracker : Tracker
	{
		/// <summary>The last value given to PersistExtendedTracking.</summary>
		public bool ExtendedTrackingPersisted { get; private set; }

		public DataSet CreateDataSet()
		{
			return new DataSet();
		}

		public bool ActivateDataSet(DataSet dataSet)
		{
			if (dataSet == null) return false;
			foreach (ImageTargetBehaviour target in dataSet.Targets) {
				if (target) target.gameObject.SetActive(true);
			}
			return true;
		}

		public bool PersistExtendedTracking(bool on)
		{
			ExtendedTrackingPersisted = on;
			return true;
		}
	}
}
