/*
 * Replaces every incoming position and rotation with fixed values, a point and Euler angles set in
 * the inspector or by configByString. When keepHistory is on, the incoming values are stored, and
 * filterCurrent hands them back in place of the value it is given, so callers can still see the
 * real last input.
 */
using UnityEngine;
using ARM.transform.filters.abstracts;

namespace ARM.transform.filters
{
    public class FixedPositionAngleFilter : TransformPositionAngleFilterAbstract, ConfigurableListenerEventInterface
    {

        protected Quaternion _lastHistoryRotation;
        protected Vector3 _lastHistoryPosition;

        public Vector3 positionToLock = Vector3.zero;
        public Vector3 rotationToLock = Vector3.zero;
        public bool keepHistory = false;

        private void Start()
        {
            this._init();
        }

        #region Filter

        protected override Vector3 _doFilter(Vector3 last, Vector3 nextValue)
        {
            if (this.keepHistory) {
                this._lastHistoryPosition = nextValue; // para manter o historico
            }

            return this.positionToLock;
        }

        protected override Quaternion _doFilter(Quaternion last, Quaternion nextValue)
        {

            if (this.keepHistory) {
                this._lastHistoryRotation = nextValue; // para manter o historico
            }

            return Quaternion.Euler(this.rotationToLock);
        }

        /// <summary>
        /// Until a rotation has passed through _doFilter with keepHistory on, this returns the
        /// field's default, an all-zero quaternion.
        /// </summary>
        public override Quaternion filterCurrent(Quaternion cur)
        {
            if (keepHistory == false) return cur;
            return this._lastHistoryRotation;
        }

        public override Vector3 filterCurrent(Vector3 cur)
        {
            if (keepHistory == false) return cur;
            return this._lastHistoryPosition;
        }

        #endregion

        #region Configurable Implementation 

        public void configByString(string metadata)
        {
            if (metadata == string.Empty) return;

            // The first parsed vector becomes the locked position and the second the locked Euler
            // rotation. Missing entries leave the current values, and an empty string changes
            // nothing.
            Vector3[] properties = PipeToArrayOfVector3.Parse(metadata);

            if (properties.Length > 0) {
                this.positionToLock = properties[0];
            }
            if (properties.Length > 1) {
                this.rotationToLock = properties[1];
            }
        }
        #endregion

        #region Resetable

        /// <summary>
        /// keepHistory and the stored history are left as they are.
        /// </summary>
        public void Reset()
        {
            this.positionToLock = Vector3.zero;
            this.rotationToLock = Vector3.zero;
            
        }
        #endregion

    }
}
