/*
 * Feeds this object's own world position and rotation through the filter chain every LateUpdate,
 * writes the result back to the transform, and keeps it as the previous value for the next frame.
 * With returnThisValues on, _doFilter ignores the input and returns those stored values, holding
 * the object where it last was. The filteredNextValue fields record the last input that was passed
 * through.
 */
using UnityEngine;
using ARM.transform.filters.abstracts;

namespace ARM.transform.filters {

    public class SlotFilterPlugin : TransformPositionAngleFilterAbstract
    {
        public Vector3 _lastPosition;
        public Quaternion _lastAngle;
        public bool returnThisValues = false;
        public bool applyInThisObject = true;
        /// <summary>
        /// Set at the end of Start; before that, _doFilter always passes its input through.
        /// </summary>
        private bool _isLoaded = false;

        private Vector3 position;
        private Quaternion rotation;

        public Vector3 filteredNextValuePosition;
        public Quaternion filteredNextValueRotation;

        public Vector3 DebugRotationLast = new Vector3();
        public Vector3 DebugRotationNext = new Vector3();
        public Vector3 DebugRotationOut = new Vector3();

        public Vector3 DebugPositionLast = new Vector3();
        public Vector3 DebugPositionNew = new Vector3();

        private void Start()
        {
            this._init();
            this._isLoaded = true;
        }

        protected override Vector3 _doFilter(Vector3 last, Vector3 nextValue)
        {
            // The hold applies only when both flags are set.
            if (this.returnThisValues && this._isLoaded)
            {
                return this._lastPosition;
            }

            filteredNextValuePosition = nextValue;

            return nextValue;
        }

        protected override Quaternion _doFilter(Quaternion last, Quaternion nextValue)
        {
            if (this.returnThisValues && this._isLoaded)
            {
                return this._lastAngle;
            }

            filteredNextValueRotation = nextValue;
            return nextValue;
        }

        void LateUpdate()
        {
            if (this._isLoaded == false) return;
            // With applyInThisObject off, nothing is filtered or stored here.
            if (!applyInThisObject) return;

            DebugRotationLast = this._lastAngle.eulerAngles;
            DebugRotationNext = this.transform.localRotation.eulerAngles;

            DebugPositionLast = this._lastPosition;
            DebugPositionNew = this.transform.position;

            // The previous frame's results are the "last" arguments, so each frame filters against
            // what was written the frame before.
            this.position = this.filter(this._lastPosition, this.transform.position);
            this.rotation = this.filter(this._lastAngle, this.transform.rotation);

            if (applyInThisObject)
            {
                this.transform.position = this.position;
                this.transform.rotation = this.rotation;
            }
            
            this._lastPosition = new Vector3(this.position.x, this.position.y, this.position.z);
            this._lastAngle = new Quaternion(this.rotation.x, this.rotation.y, this.rotation.z, this.rotation.w);
        }

    }
}
