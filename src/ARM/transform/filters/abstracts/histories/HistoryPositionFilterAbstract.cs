using UnityEngine;

namespace ARM.transform.filters.abstracts.histories
{
    /// <summary>
    /// Position filter that keeps a history of samples: save adds one, reset clears them.
    /// </summary>
    public abstract class HistoryPositionFilterAbstract : TransformPositionAngleFilterAbstract
    {
        public abstract void reset();

        public abstract void save(Vector3 position);
    }
}
