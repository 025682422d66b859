using UnityEngine;

namespace ARM.transform.filters.abstracts.histories
{
    /// <summary>
    /// Rotation filter that keeps a history of samples: save adds one, reset clears them.
    /// </summary>
    public abstract class HistoryAngleFilterAbstract : TransformPositionAngleFilterAbstract
    {
        public abstract void reset();

        public abstract void save(Quaternion rotation);
    }
}
