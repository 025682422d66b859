/*
 * Applies the same relative-point zoom as the pinch filter, but percentZoom is driven by two
 * on-screen buttons instead of touches. Each click changes percentZoom by 0.01, and _doFilter
 * applies 1 - percentZoom through the RelativePositionOfPoint singleton. Rotations pass through.
 */
using UnityEngine;
using ARM.transform.filters.abstracts;

namespace ARM.transform.filters {
    
    public class CameraZoomFilterButton : TransformPositionAngleFilterAbstract {

        /// <summary>
        /// Posição do Objeto que será controlado pelo Filtro Zoom
        /// </summary>
        public Vector3 positionToZoom;

        public float percentZoom = 0;
        public Vector3 DebugResultVector;

        
        void Start() {
            this._init();
            this.percentZoom = 0;
        }

        protected override Vector3 _doFilter(Vector3 last, Vector3 nextValue) {
            Vector3 returnValue = this.filtroComPlugin(last);

            // The result is also kept in DebugResultVector so it can be watched in the inspector.
            DebugResultVector = returnValue;
            return returnValue;
        }
        void OnGUI() {
            
            // The left half of the top quarter of the screen zooms out and the right half zooms
            // in. percentZoom has no limit here, so ten clicks of + give a factor of 0.9.
            if(GUI.Button(new Rect(0,0,Screen.width/2,Screen.height/4),"-" )) {
                this.percentZoom = this.percentZoom - 0.01f;
            }
            if (GUI.Button(new Rect( Screen.width / 2, 0, Screen.width / 2, Screen.height / 4), "+")) {
                this.percentZoom = this.percentZoom + 0.01f;
            }
        }
        private Vector3 filtroComPlugin(Vector3 nextValue) {
            if (RelativePositionOfPoint.GetInstance() != null) {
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
