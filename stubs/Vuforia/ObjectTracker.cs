// Stand-in for Vuforia (Vuforia.ObjectTracker): makes data sets and (de)activates them; an active data set's image
// targets are active GameObjects. Recognition itself is the device's and is not simulated.
using System.Collections.Generic;

namespace Vuforia
{
	public class ObjectTracker : Tracker
	{
		private readonly List<DataSet> _active = new List<DataSet>();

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
			if (!_active.Contains(dataSet)) _active.Add(dataSet);
			return true;
		}

		public bool DeactivateDataSet(DataSet dataSet)
		{
			if (!_active.Remove(dataSet)) return false;
			foreach (ImageTargetBehaviour target in dataSet.Targets) {
				if (target) target.gameObject.SetActive(false);
			}
			return true;
		}

		public IEnumerable<DataSet> GetActiveDataSets()
		{
			return _active;
		}

		public bool PersistExtendedTracking(bool on)
		{
			ExtendedTrackingPersisted = on;
			return true;
		}
	}
}
