/*
 * Turns a two-finger pinch into a zoom percentage and uses it to pull filtered positions toward a
 * relative point. Update tracks finger distance each frame, decides whether the pinch counts as
 * scaling, and accumulates percentZoom within zoomMin to zoomMax. _doFilter then hands the
 * position to the RelativePositionOfPoint singleton with the factor 1 - percentZoom. Rotations
 * pass through.
 */
using UnityEngine;
using ARM.transform.filters.abstracts;

namespace ARM.transform.filters {
    
    public class CameraZoomFilter : TransformPositionAngleFilterAbstract {

        /// <summary>
        /// Posição do Objeto que será controlado pelo Filtro Zoom
        /// </summary>
        public Vector3 positionToZoom;

        public float percentZoom = 0;

        public TouchControllerState currentState = TouchControllerState.Idle;

        public float touchDistance = 0f;

        public float deltaZoom = 0f;

        public float deltaZoomRatio = 1000f;

        public float zoomMax = 0.8f;
        public float zoomMin = 0;

        public float ScaleDeltaMinimum = 35f;
        public float ScaleDeltaMaximum = 100f;

        void Update() {
        // Keeps the clamp range valid when zoomMax is set below zoomMin.
        if (zoomMin > zoomMax ) {
                zoomMin = zoomMax;
            }
        if (Input.touchCount == 2) {
            Touch t1 = Input.touches[0];
            Touch t2 = Input.touches[1];

            this.deltaZoom = 0f;
            if (t1.phase == TouchPhase.Began || t2.phase == TouchPhase.Began || t1.phase == TouchPhase.Moved || t2.phase == TouchPhase.Moved) {
                float distance = Vector2.Distance(t1.position, t2.position);
                // The delta is taken when a finger lands or moves, against the distance of the
                // last such frame; it stays 0 in a frame where neither finger moves.
                this.deltaZoom = ((distance - this.touchDistance) * (Screen.dpi / 100));
                // Jumps of ScaleDeltaMaximum or more count as 0. With touchDistance reset to 0
                // while idle, a first contact 300 px apart on a 200 dpi screen gives 600 and is
                // discarded.
                if (Mathf.Abs(this.deltaZoom) >= this.ScaleDeltaMaximum)
                    this.deltaZoom = 0;
                this.touchDistance = distance;
            }            

                // Small moves only keep scaling going once it has started; starting needs at least
                // ScaleDeltaMinimum.
                if (Mathf.Abs(this.deltaZoom) >= this.ScaleDeltaMinimum || (Mathf.Abs(this.deltaZoom) > 0 && this.currentState == TouchControllerState.Scalling))
                    this.currentState = TouchControllerState.Scalling;
            }
        else {
            // Lifting a finger, or adding a third, ends scaling and clears the baseline distance.
            this.currentState = TouchControllerState.Idle;
            this.touchDistance = 0f;
            this.deltaZoom = 0f;
        }

        if (this.currentState == TouchControllerState.Scalling) {
            // Example: a delta of 40 with deltaZoomRatio 1000 adds 0.04 to percentZoom.
            this.percentZoom += this.deltaZoom / this.deltaZoomRatio;
        }
        this.percentZoom = Mathf.Clamp(this.percentZoom, this.zoomMin, this.zoomMax);
        }

        void Start() {
            this._init();
            this.percentZoom = 0;
        }

        protected override Vector3 _doFilter(Vector3 last, Vector3 nextValue) {
            return this.filtroComPlugin(nextValue);
        }

        private Vector3 filtroComPlugin(Vector3 nextValue) {
            if (RelativePositionOfPoint.GetInstance() != null) {
                // A percentZoom of 0.8 passes 0.2. Without the singleton, the position is returned
                // unchanged after an error is logged.
                return RelativePositionOfPoint.GetInstance().GetRelativePoint(nextValue, (1f - this.percentZoom));
            } else {
                Debug.LogError("Falta o plugin RelativePositionOfPoint na cena.");
            }
            return nextValue;
        }

        protected override Quaternion _doFilter(Quaternion last, Quaternion nextValue) {
            return nextValue;
        }

    }
}
