/*
 * Replaces the yaw of each incoming rotation with the device compass heading plus a calibration
 * offset, keeping the incoming pitch and roll; positions pass through. Start turns the compass on.
 * Update separately derives a roll angle from the device rotation, which the debug readout shows.
 * configByString and Reset only set referencePoint.
 */
using ARM.transform.filters.abstracts;
using UnityEngine;

namespace ARM.transform.filters { 
    /// <summary>
    /// Rotaciona o objeto de acordo com a Bussola.
    /// </summary>
    public class BussolaFilter : TransformPositionAngleFilterAbstract, ConfigurableListenerEventInterface {

        public bool debugMode = false;
        public float busolaDebugAngle = 0f;
        public float outRotationAngle = 0f;
        public float outInclinationAngle = 0f;
        
        public float calibration = 0;
        
        protected float _resetCalibration = 0f;
        public float roll = 0f;
        public float magneticHeading = 0f;
        public Vector3 referencePoint = Vector3.zero;

        public Vector3 DebugPositionNext;

        void Start() {
            this._resetCalibration = this.calibration;
            Input.compass.enabled = true;
            this._init();
        }

        void Update() {
            
            Quaternion referenceRotation = Quaternion.identity;

            Quaternion Deviceref = DeviceRotation.Get();

            // Builds the rotation that turns the device's forward axis back onto the reference
            // forward. Applying it to the device rotation leaves only the twist about forward,
            // whose euler z is stored as roll.
            Quaternion deltaRotation = Quaternion.Inverse(
                Quaternion.FromToRotation(
                    referenceRotation * Vector3.forward,
                    Deviceref * Vector3.forward
                )
                );

            Quaternion eliminateRotation = deltaRotation * Deviceref;
            roll = eliminateRotation.eulerAngles.z;
        }

        protected override Quaternion _doFilter(Quaternion last, Quaternion nextValue) {

            Vector3 newAngle = nextValue.eulerAngles;

            // busolaDebugAngle is the heading used only while the compass reports not enabled.
            newAngle.y = this.busolaDebugAngle;

            if (Input.compass.enabled) {
                
                newAngle.y = Input.compass.magneticHeading;
                
            }
            // magneticHeading keeps the uncalibrated value for inspection, while outRotationAngle
            // holds the value actually applied.
            this.magneticHeading = newAngle.y;
            // Example: heading 350 and calibration 20 give a yaw of 370, which Quaternion.Euler
            // treats the same as 10.
            this.outRotationAngle = newAngle.y + this.calibration;
            newAngle.y = this.outRotationAngle;

            return Quaternion.Euler(newAngle);
        }
        protected override Vector3 _doFilter(Vector3 last, Vector3 nextValue) {
            return nextValue;
        }
        /// <summary>
        /// Get Camera Inclination by compass
        /// Dependency Input.compass.enabled = true;
        /// </summary>
        /// <returns>quaternion with y euler angle with the compass magneticHeading angle</returns>
        public Quaternion getCameraInclination() {
            
            this.outInclinationAngle = Input.compass.magneticHeading;
            Debug.Log("... outInclinationAngle " + this.outInclinationAngle);
            // Pitch and roll are zero here, unlike _doFilter, which keeps those of the incoming
            // value.
            return Quaternion.Euler(0, Input.compass.magneticHeading, 0);
        }

        void OnGUI() {
            if (!this.debugMode) return;

            // Lists raw gyro, compass and accelerometer values alongside the roll computed in
            // Update.
            GUILayout.Label(
                "gyro.gravity: " + Input.gyro.gravity +
                "\n gyro.rotationRate: " + Input.gyro.rotationRate +
                "\n gyro.attitude > " + Input.gyro.attitude +
                "\n compass.enabled:" + Input.compass.enabled +
                "\n compass.magneticHeading:" + Input.compass.magneticHeading +
                "\n gyro.Enabled:" + Input.gyro.enabled +
                "\n timestamp:" + new Compass().timestamp +
                "\n compass.rawVector: " + Input.compass.rawVector.ToString() +
                "\n acceleration.magnitude: " + Input.acceleration.magnitude +
                "\n acceleration.normalized: " + Input.acceleration.normalized +
                "\n acceleration.sqrMagnitude: " + Input.acceleration.sqrMagnitude +
                "\n acceleration: " + Input.acceleration +
                "\n roll : " + roll
                );
        }

        /// <summary>
        /// Configura o plugin pelo Script.
        /// </summary>
        /// <param name="metadata"></param>
        public void configByString(string metadata) {
            // A null result means the text did not parse to a vector, and referencePoint keeps its
            // old value.
            Vector3? theMetaData = PipeToVector3.Parse(metadata);
            if(theMetaData != null) {
                this.referencePoint = (Vector3)theMetaData;
            }
        }
        public void Reset(){
            // Only referencePoint is reset; calibration and the debug angle keep their current
            // values.
            this.referencePoint = Vector3.zero;
        }
    }
}
