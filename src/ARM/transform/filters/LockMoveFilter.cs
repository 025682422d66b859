/*
 * Freezes position and rotation while active: once a value has been recorded, an active filter
 * returns it on every call instead of the new input. While inactive, the inherited filter result
 * is passed out and remembered, so switching on locks whatever was returned last. The filter
 * starts inactive.
 */
using UnityEngine;
using ARM.transform.filters.abstracts;

namespace ARM.transform.filters
{
    public class LockMoveFilter : TransformPositionAngleFilterAbstract
    {

        protected bool _lastAngleHasValue = false;
        protected Quaternion _lastAngleValue;
        protected bool _lastPositionHasValue = false;
        protected Vector3 _lastPositionValue;
        public bool isWorking = false;

        /// <summary>
        /// Setting either property also marks it as holding a value; nothing here clears those
        /// marks again.
        /// </summary>
        protected Quaternion _lastAngle
        {
            get
            {
                return this._lastAngleValue;
            }
            set
            {
                this._lastAngleHasValue = true;
                this._lastAngleValue = value;
            }
        }
        protected Vector3 _lastPosition
        {
            get
            {
                return this._lastPositionValue;
            }
            set
            {
                this._lastPositionHasValue = true;
                this._lastPositionValue = value;
            }
        }

        protected override void _init(){
            // Set before base._init runs, so the inherited setup sees this value.
            this.activeByDefault = false;
            base._init();
        }

        protected override void _On()
        {
            base._On();
        }
        protected override void _Off()
        {
            base._Off();
        }

        public override Quaternion filter(Quaternion currentValue, Quaternion nextValue)
        {
            // Both conditions are needed: before any rotation has been recorded, even an active
            // lock lets the input through once and records it.
            if (this._active && this._lastAngleHasValue) {
                this.isWorking = false;
                return this._lastAngle;
            }
            // isWorking tracks only the rotation path: it is true when the input is passed through
            // and false while the lock holds.
            this.isWorking = true;
            this._lastAngle = base.filter(currentValue, nextValue);

            return this._lastAngle;
        }

        public override Vector3 filter(Vector3 currentValue, Vector3 nextValue)
        {
            if (this._active && this._lastPositionHasValue) {
                return this._lastPosition;
            }
            this._lastPosition = base.filter(currentValue, nextValue);
            return this._lastPosition;
        }

        protected override Vector3 _doFilter(Vector3 last, Vector3 nextValue)
        {
            return nextValue;
        }

        protected override Quaternion _doFilter(Quaternion last, Quaternion nextValue)
        {
            return nextValue;
        }
    }
}
