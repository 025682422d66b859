using UnityEngine;

namespace ARM.transform.filters {

    /// <summary>
    /// Scene plugin that the zoom filters ask for. It stands at the reference point (for example the
    /// target the camera zooms to); GetRelativePoint moves a point along the line from this
    /// reference: percent 1 keeps the point, 0.2 puts it at a fifth of its distance, above 1 moves it
    /// away.
    /// </summary>
    public class RelativePositionOfPoint : MonoBehaviour {

        private static RelativePositionOfPoint _instance;

        public static RelativePositionOfPoint GetInstance() {
            // A destroyed plugin compares equal to null: give a real null then.
            if (_instance == null) return null;
            return _instance;
        }

        void Awake() {
            _instance = this;
        }

        void OnDestroy() {
            if (_instance == this) _instance = null;
        }

        public Vector3 GetRelativePoint(Vector3 point, float percent) {
            Vector3 reference = this.transform.position;
            return reference + (point - reference) * percent;
        }
    }
}
