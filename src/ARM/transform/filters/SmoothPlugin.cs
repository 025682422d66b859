using UnityEngine;

using ARM.device;
using ARM.device.abstracts;
using ARM.transform.filters.abstracts;
using System.Collections.Generic;

namespace ARM.transform.filters
{
    /// <summary>
    /// Lerps position and rotation toward the new value at a fixed fraction per call. Smoothing
    /// stays off for initialToleranceTime seconds after being turned on.
    /// </summary>
    public class SmoothPlugin : TransformPositionAngleFilterAbstract , ConfigurableListenerEventInterface
    {
        public AccelerometerEventDispacher accelerationShakeEvent;

        public float initialToleranceTime = 1.00f;
        public float tweenSpeedAngle = 0.20f;
        public float tweenSpeedPosition = 0.20f;

        private float _toleranceTimePassed = 0;

        protected bool _moveQuick = false;

        protected float _resetInitialToleranceTime = 0.20f;
        protected float _resetTweenSpeedAngle = 0.20f;
        protected float _resetTweenSpeedPosition = 1.00f;

        #region Start
        void Start()
        {
            // Check if we have an accelerometer event dispatcher
            if (this.accelerationShakeEvent != null)
            {
                // If we do, register to events dispatched
                this.accelerationShakeEvent.addOnShakeInitListener(this._shakeInit);
                this.accelerationShakeEvent.addOnShakeEndListener(this._shakeEnd);
            }

            // Reset restores each setting to its starting value.
            this._resetInitialToleranceTime = initialToleranceTime;
            this._resetTweenSpeedAngle = tweenSpeedAngle;
            this._resetTweenSpeedPosition = tweenSpeedPosition;

        }

        #endregion

        #region Interface Methods

        // Implement the _shakeInit method. This method is called everytime
        // the device has been shaken.
        protected void _shakeInit()
        {
            // Since we have moved quite a lot, we may have gone off track. To fix
            // this, reset _moveQuick and _toleranceTimePassed. This will turn
            // down-smoothing on, and start time counting again, so until the
            // timer hasn't ended, smoothing will stay off.

            _moveQuick = true;
            _toleranceTimePassed = 0;
        }

        // Implement the _shakeEnd method. This method is called everytime the
        // device has stopped being shaken. We can use this to decide when to
        // enable down-smoothing.
        protected void _shakeEnd()
        {
            // As soon as we notice that there was a shake end, we want to
            // start counting time, since this will be our basis for deciding
            // how long to turn off smoothing. Simply reset _toleranceTimePassed
            // to 0.
            _toleranceTimePassed = 0;
        }

        #endregion

        // Implement _On, which gets called every time this MonoBehaviour script
        // is turned on.
        protected override void _On()
        {
            // Reset _toleranceTimePassed and _active, so we will start the
            // tolerance timer and start out with the smoothing as off, until
            // the tolerance time has passed.
            _toleranceTimePassed = 0;
            // This does not call the base _On, so any base activation logic is skipped here.
            _active = false;
        }

        #region Methods

        // Implement Update, which will be called every Update cycle
        void Update()
        {
            // Deactivate moving faster quickly if necessary
            turnOffQuickMovement();
        }

        // Create a methods that turns off the quick movement if necessary
        protected void turnOffQuickMovement()
        {
            // First, check if we don't have smoothing active yet, _and_ that
            // we have a tolerance time. We also need to make sure that we
            // only do this as long as the _toleranceTimePassed is less than
            // the tolerance time (otherwise, we would be counting up _forever_!)
            if (!_active && initialToleranceTime > 0 && _toleranceTimePassed < initialToleranceTime)
            {

                // Add the time elapsed since the last Update cycle
                _toleranceTimePassed += Time.deltaTime;

                // Now, check if the tolerance time has passed
                if (_toleranceTimePassed >= initialToleranceTime)
                {
                    // If this is the case, we don't need the tolerance timer
                    // anymore: it has reached the tolerance time and smoothing
                    // is on, so it stops counting until _On starts it again.

                    // Turn up/down smoothing method on again, so we can start 
                    // smoothing slowly while everything is stable.
                    _active = true;

                    // Also make sure _moveQuick is set to false, so we stop
                    // moving quickly while everything is stable.
                    _moveQuick = false;
                }

                // initialToleranceTime is kept, so the timer runs again after _On turns
                // smoothing off.
                return;
            }
        }

        #endregion

        #region Filters

        protected override Quaternion _doFilter(Quaternion last, Quaternion newPosition)
        {
          
            // Compares Euler angles, so a wrap such as 359 to 1 counts as a large distance and is
            // still lerped.
            float distance = Vector3.Distance(last.eulerAngles, newPosition.eulerAngles);

            if (this.tweenSpeedAngle > 0 && distance > 0.01f)
                newPosition = Quaternion.Lerp(last, newPosition, this.tweenSpeedAngle);

            return newPosition;
        }

        protected override Vector3 _doFilter(Vector3 last, Vector3 newPosition)
        {
            float distance = Vector3.Distance(last, newPosition);
            // Changes under 0.01 units are applied directly, which stops endless tiny approach
            // steps.
            if (distance < 0.01f) return newPosition;

            // A speed of 0.2 moves 20 percent of the remaining gap per call, for example from 0
            // toward 10 gives 2.
            return Vector3.Lerp(last, newPosition, this.tweenSpeedPosition);
        }

        #endregion

        #region Configurable Implementation 

        /// <summary>
        /// Metadata is a pipe-separated list of floats: tolerance time, angle speed, position
        /// speed. Missing entries are left unchanged.
        /// </summary>
        public void configByString(string metadata)
        {

            List<float> values = PipeToList.ParseReturningFloats(metadata);
            if (values.Count > 0) this.initialToleranceTime = values[0];
            if (values.Count > 1) this.tweenSpeedAngle = values[1];
            if (values.Count > 2) this.tweenSpeedPosition = values[2];
        }
        #endregion

        #region Resetable

        public void Reset()
        {
            this.initialToleranceTime = this._resetInitialToleranceTime;
            this.tweenSpeedAngle = this._resetTweenSpeedAngle;
            this.tweenSpeedPosition = this._resetTweenSpeedPosition;
        }
        #endregion
    }

}
