/*
 * Estimates the device's tilt from the accelerometer and uses it as this filter's rotation output,
 * while positions pass through unchanged. Each rotation call averages the last ten normalized
 * acceleration samples, aims this object's up axis along the result, and returns that local
 * rotation plus a calibration offset. configByString sets the offset and can turn on an on-screen
 * compass readout that OnGUI draws; Reset clears both.
 */
using UnityEngine;
using ARM.transform.filters.abstracts;

namespace ARM.transform.filters {
    public class DeviceInclinationCameraFilter : TransformPositionAngleFilterAbstract , ConfigurableListenerEventInterface {

        #region Variables

        private Vector3[] _filters;
        private int posFilter = 0;
        private int sizeFilter = 10;
        private int countSamples = 0;

        private Vector3 _filtersum = Vector3.zero;
        private Vector3 lastSample = Vector3.zero;

        public Vector3 calibration = Vector3.zero;

        public Vector3 DebugRotationLast = new Vector3();
        public Vector3 DebugRotationNext = new Vector3();
        public Vector3 DebugRotationOut = new Vector3();

        #endregion

        #region Start

        private void Start()
        {
            this._init();
        }

        #endregion

        #region Helper

        /// <summary>
        /// Running mean over a ring buffer of sizeFilter samples. The sum gains the new sample
        /// minus the one it overwrites, which is zero while the buffer is still filling, and is
        /// divided by the number of filled slots. With sizeFilter 10, the third call divides by 3;
        /// from the tenth call on it divides by 10, and each new sample replaces the oldest.
        /// </summary>
        protected Vector3 MovAverage(Vector3 sample)
        {
            if (countSamples == 0)
            {
                this._filters = new Vector3[sizeFilter];
            }

            this._filtersum += sample - this._filters[posFilter];
            this._filters[posFilter++] = sample;

            if (posFilter > countSamples) countSamples = posFilter;
            posFilter = posFilter % sizeFilter;

            return this._filtersum / countSamples;
        }

        #endregion
       
        protected override Vector3 _doFilter(Vector3 currentValue, Vector3 nextValue)
        {

            return nextValue;
        }

        protected override Quaternion _doFilter(Quaternion last, Quaternion nextValue)
        {
            this.DebugRotationLast = last.eulerAngles;
            this.DebugRotationNext = nextValue.eulerAngles;

            // The incoming rotations do not affect the result. The averaged gravity direction is
            // negated, and x is flipped back, before it becomes this object's up axis, so this
            // object's own transform is rotated as a side effect.
            Vector3 filteredValue = -MovAverage(Input.acceleration.normalized);
            filteredValue.x = -filteredValue.x;
            
            this.transform.up = filteredValue;


            Vector3 localRotation = this.transform.localRotation.eulerAngles;
            Vector3 euler = localRotation + this.calibration;

            this.DebugRotationOut = euler;

            return Quaternion.Euler(euler);
        }

        #region CONFIGURABLE

        public void configByString(string metadata)
        {
            
            Vector3? offset = PipeToVector3.Parse(metadata);
            // If the metadata does not parse as a vector, this returns before the calibration or
            // the debug flag is touched.
            if (!offset.HasValue) return;

            this.calibration = offset.Value;

            System.Collections.Generic.List<string> parameters = PipeToList.Parse(metadata);
            // Only a fourth field equal to "True" changes the flag, and only to on.
            if (parameters.Count > 3 && parameters[3] == "True") this.DebugFiltering = true;
        }

        public void Reset()
        {
            this.calibration = Vector3.zero;
            this.DebugFiltering = false;
        }

        #endregion

        void OnGUI()
        {
            if (DebugFiltering == false) return;
            GUI.Box(new Rect(300, 200, 200, 200), " " + Input.compass.magneticHeading.ToString());
        }

    }
}
