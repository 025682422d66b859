/*
 * Adjusts a SmoothPlugin's angle and position tween speeds from accelerometer movement. Each move
 * event turns the largest absolute axis of the reported movement into a speed of min plus
 * magnitude times ratio, capped at the max field. A move-end event restores the speeds the plugin
 * had when Start ran. Listeners are registered only if both the plugin and the dispatcher are
 * assigned, and they are removed on destroy.
 */
using UnityEngine;

using ARM.device;
using ARM.device.abstracts;
using ARM.transform.filters;
using System.Collections.Generic;
using System.Linq;

namespace ARM.transform.filters
{
    public class SmoothLevelController : MonoBehaviour
    {
        public SmoothPlugin smoothFollowToControl;

        public float angleRatio = 1f;
        public float positionRatio = 1f;

        public float angleMinSmooth = 0.1f;
        public float angleMaxSmooth = 0.01f;
        public float positionMinSmooth = 0.1f;
        public float positionMaxSmooth = 0.01f;

        public AccelerometerEventDispacher accelerometerEventDispatcher;

        private bool _hasAccelerometer = false;
        private bool _hasSmooth = false;

        protected float _difMinMaxPosition = 0f;
        protected float _difMinMaxAngle = 0f;

        /// <summary>
        /// Speeds read from the plugin in Start; ReturnDefaultEventHandler writes them back.
        /// </summary>
        private float _defaultSpeedPosition;
        private float _defaultSpeedAngle;

        public float debugMag;

        #region Start
        void Start()
        {
            this._hasSmooth = this.smoothFollowToControl != null;
            this._hasAccelerometer = this.accelerometerEventDispatcher != null;

            // Without both references no listener is added, so the handlers below never run, and
            // they use smoothFollowToControl without a null check.
            if (this._hasSmooth && this._hasAccelerometer)
            {
                this.accelerometerEventDispatcher.addOnMoveListener(this.OnDeviceMoveEventHandler);
                this.accelerometerEventDispatcher.addOnMoveEndListener(this.ReturnDefaultEventHandler);

                this._defaultSpeedAngle = this.smoothFollowToControl.tweenSpeedAngle;
                this._defaultSpeedPosition = this.smoothFollowToControl.tweenSpeedPosition;
            }
            this._difMinMaxPosition = Mathf.Abs(this.positionMaxSmooth - this.positionMinSmooth);
            this._difMinMaxAngle = Mathf.Abs(this.angleMaxSmooth - this.angleMinSmooth);
        }
        #endregion

        void OnDestroy()
        {
            if (this.accelerometerEventDispatcher != null)
            {
                this.accelerometerEventDispatcher.removeOnMoveListener(this.OnDeviceMoveEventHandler);
                this.accelerometerEventDispatcher.removeOnMoveEndListener(this.ReturnDefaultEventHandler);
            }
        }

        #region Acelerometer devent handler
        private void ReturnDefaultEventHandler()
        {
            this.smoothFollowToControl.tweenSpeedAngle = _defaultSpeedAngle;
            this.smoothFollowToControl.tweenSpeedPosition =  _defaultSpeedPosition;
        }

        private void OnDeviceMoveEventHandler(Vector3 totalMove)
        {
            List<float> values = new List<float>();

            values.Add(Mathf.Abs(
                totalMove.x
            ));
            values.Add(Mathf.Abs(
                totalMove.y
            ));
            values.Add(Mathf.Abs(
                totalMove.z
            ));
            
            // Worked example: totalMove (0.2, -0.5, 0.1) gives absolute values 0.2, 0.5 and 0.1,
            // so mag is 0.5.
            float mag = (from x in values
                  select x).Max();

            this.debugMag = mag;
            float angleResult = mag * this.angleRatio;
            float positionResult = mag * this.positionRatio;

            // With angleMinSmooth 0.1, angleRatio 1 and mag 0.5, this gives 0.6. It is then
            // lowered to angleMaxSmooth if that is smaller, so a cap of 0.3 yields 0.3 and a cap
            // of 1.0 keeps 0.6.
            float _newAng = this.angleMinSmooth + angleResult;
            
            if (_newAng > this.angleMaxSmooth)
            {
                _newAng = this.angleMaxSmooth;
            }
            this.smoothFollowToControl.tweenSpeedAngle = _newAng;

            // Same rule as the angle speed, using the position minimum, ratio and cap.
            float _newPos = this.positionMinSmooth + positionResult;

            if(_newPos > this.positionMaxSmooth)
            {
                _newPos = this.positionMaxSmooth;
            }

            this.smoothFollowToControl.tweenSpeedPosition = _newPos;
        }
        #endregion

        #region Update
        void Update()
        {
            return;
        }
        #endregion
    }
}
