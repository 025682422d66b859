/*
 * Lets the user pan, rotate and scale the selected object with mouse and touch. Only the instance
 * held in the static SelectedObject reacts, and OnMouseDown selects it, which is why a BoxCollider
 * is required. Each Update turns input into one currentState, runs the matching Move, Rotate or
 * Scale, and goes back to Idle once no finger or left button is down. When a control camera and a
 * reference camera are both set, zoom input changes camera values instead of the object's scale.
 * LateUpdate then places the control camera to mirror the reference camera around their pivots.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class PinchToutchController : MonoBehaviour {
    public float touchAngle = 0f;
    public float zoom = 0f;
    public float touchDistance = 0f;
    public float deltaAngle;
    /// <summary>
    /// Per-frame angle changes at or above this are replaced in Rotate by deltaAngleToleranceReset,
    /// which defaults to 0.
    /// </summary>
    public float deltaAngleTolerance = 20f;
    public float deltaAngleToleranceReset;
    public float deltaZoom;

    public bool fixAxisVertical;
    public bool fixAxisHorizontal;
    public bool fixAxisDepth;

    public bool canPan;
    public bool canZoom;
    public bool canRotate;

    private Vector2 _startClick;
    private Vector2 _startRotationClick;
    private Vector3 _screenPoint;
    private Vector3 _offset;

    private float _scaleAcurracy=1f;

    public float PanSpeedFactor = 10;
    public float RotateSpeedFactor = 50;
    public float RotateDeltaMinimum = 2f;
    public float ScaleDeltaMinimum = 65f;
    public float ScaleDeltaMaximum = 100f;
    public float ScaleSpeedFactor = 2f;
    public float ScaleMaximumTolerance = 4f;
    public float ScaleMinimumTolerance = .5f;

    public bool PanRelativeToWorld = true;

    public bool tapToSelect = false;
    /// <summary>
    /// Shared by all instances; only the instance stored here processes input in Update.
    /// </summary>
    public static PinchToutchController SelectedObject;

    public GameObject currentCamera;
    public GameObject cameraToControl;
    public GameObject cameraToReference;
    public Vector3 cameraToControlTargetPivot = Vector3.zero;
    public Vector3 cameraToReferenceTargetPivot = Vector3.zero;

    public float cameraToControlInitalTargetDistance = 0;
    public float cameraToReferenceInitalTargetDistance = 0;

    public float cameraToControlTargetDistance = 0;
    public float cameraToReferenceTargetDistance = 0;

    public float cameraToControlCurrentPercentage = 0;
    public float cameraToReferenceCurrentPercentage = 0;
    public float cameraCurrentZoom = 0;

    public float cameraZoom = 0;
    public float cameraZoomBonus = 0;
    public float cameraRelativeRatio;

    public float camerasDistance;
    public float camerasMinDistance = -10f;
    public float camerasMaxDistance;
    
    public TouchControllerState currentState = TouchControllerState.Idle;
    

    private float _angle2Touches = 0;
    private int _touchCount = 0;

    // Use this for initialization
    void Start () {
        // Falls back to the camera registered with StaticPinchCameraZoomFilter, or else to the
        // main camera.
        if (cameraToReference == null) {
            if (StaticPinchCameraZoomFilter.Instance != null && StaticPinchCameraZoomFilter.Instance.CameraToPinchControl != null) {
                this.cameraToReference = StaticPinchCameraZoomFilter.Instance.CameraToPinchControl;
            }
            else {
                this.cameraToReference = Camera.main.gameObject;
            }
        }
        currentCamera = (cameraToControl == null ? cameraToReference : cameraToControl);
        if(HasCameraToFollow() && cameraToControl != null) {

            camerasDistance = Vector3.Distance(cameraToReference.transform.position, cameraToControl.transform.position);

            this.cameraToControlInitalTargetDistance = Vector3.Distance(this.cameraToControl.transform.position, this.cameraToControlTargetPivot);
            this.cameraToReferenceInitalTargetDistance = Vector3.Distance(this.cameraToReference.transform.position, this.cameraToReferenceTargetPivot);
            if (this.cameraToControlInitalTargetDistance == 0) {
                this.cameraRelativeRatio = 1f;
                return;
            }
            else {
                // Example: a reference camera 10 units from its pivot and a control camera 5 units
                // from its pivot give a ratio of 2. CameraFollow uses it to shrink the reference
                // offset. A zero control distance or a non-positive ratio sets the ratio to 1.
                this.cameraRelativeRatio = this.cameraToReferenceInitalTargetDistance / this.cameraToControlInitalTargetDistance;
                if (this.cameraRelativeRatio <= 0) {
                    this.cameraRelativeRatio = 1f;
                }
            }
        }
        currentState = TouchControllerState.Idle;
        _startClick = Vector2.zero;
    }

    void LateUpdate() {
        this.CameraFollow();
    }
	// Update is called once per frame
	void Update () {
        if (SelectedObject != this) return;

        float scrollValue = Input.GetAxis("Mouse ScrollWheel");
		if(scrollValue != 0) {
			this.OnScroll (scrollValue);
		}

        if (SelectedObject != this && tapToSelect) return;

        // Deltas are per frame; they stay zero unless two fingers on the screen move this frame.
        deltaZoom = 0f;
        deltaAngle = 0f;

        if (Input.touchCount == 1)
        {
            Touch touch = Input.touches[0];

            // A new touch starts a pan from its own position. While not panning, the start point
            // is kept current so that a later switch to Moving does not jump.
            if (touch.phase == TouchPhase.Began)
            {
                currentState = TouchControllerState.Moving;
                _startClick = GetLastTouch();
            }
            else if (currentState != TouchControllerState.Moving)
                _startClick = GetLastTouch();
        }

        if(Input.GetMouseButton(0) && currentState != TouchControllerState.Moving)
        {
            currentState = TouchControllerState.Moving;
            _startClick = GetLastTouch();
        }

        if (Input.touchCount == 2)
        {
            Touch t1 = Input.touches[0];
            Touch t2 = Input.touches[1];

            // Distance and angle are taken as the start when a finger lands; after that deltaZoom and
            // deltaAngle compare each frame with the previous one.
            if(t1.phase == TouchPhase.Began|| t2.phase== TouchPhase.Began)
            {
                touchDistance = Vector2.Distance(t1.position, t2.position);
                touchAngle = Angle(t1.position, t2.position);
            }
            else
            {
                float distance = Vector2.Distance(t1.position, t2.position);
                deltaZoom = ((distance - touchDistance) * (Screen.dpi / 100));

                if(Mathf.Abs(deltaZoom) >= this.ScaleDeltaMaximum)
                    deltaZoom = 0;

                touchDistance = distance;

                float newangle = Angle(t1.position, t2.position);

                // DeltaAngle takes the shortest signed turn, so going from 350 to 10 degrees gives
                // +20, not -340.
                deltaAngle = Mathf.DeltaAngle(touchAngle, newangle);

                touchAngle = newangle;
            }

            // Rotation or scaling can only start from Idle or Moving, so once chosen it lasts
            // until release.
            if(currentState == TouchControllerState.Idle || currentState == TouchControllerState.Moving)
            {
                if(Mathf.Abs(deltaAngle) >= this.RotateDeltaMinimum)
                    currentState = TouchControllerState.Rotating;

                // This is checked after rotation, so a change of ScaleDeltaMinimum or more
                // switches to scaling even when rotation was just picked. A smaller nonzero change
                // scales only if rotation was not picked.
                if( Mathf.Abs(deltaZoom) >= this.ScaleDeltaMinimum || (Mathf.Abs(deltaZoom) > 0 && currentState != TouchControllerState.Rotating) )
                    currentState = TouchControllerState.Scalling;
            }
        }
        if (Input.GetMouseButton(1) && Input.touchCount ==0)
        {
            this.currentState = TouchControllerState.Rotating;
        }
        if (currentState == TouchControllerState.Moving) Move();
        if (currentState == TouchControllerState.Rotating) Rotate();
        if (currentState == TouchControllerState.Scalling) Scale();
        

        _touchCount = Input.touchCount;
        // With no finger and no left button down, the state returns to Idle, ending any pan,
        // rotation or scale.
        if(Input.touchCount == 0 && !Input.GetMouseButton(0))
        {
            OnMouseUp();
        }
    }

    private  bool HasCameraToFollow() {
        return cameraToControl != null && cameraToReference != null;
    }

    /// <summary>
    /// Places the control camera at the reference camera's offset from its pivot, divided by
    /// cameraRelativeRatio and measured from the control pivot. It then pushes the camera along the
    /// reference camera's forward by the clamped zoom times the reference distance, and copies the
    /// reference rotation. Example: with a ratio of 2, a reference camera at pivot + (0, 0, -10)
    /// puts the control camera at its pivot + (0, 0, -5) before the zoom push.
    /// </summary>
    void CameraFollow() {
        if (!HasCameraToFollow()) {
            return;
        }
        if (this.cameraRelativeRatio <= 0) return;
        this.cameraToControlTargetDistance = Vector3.Distance(this.cameraToControl.transform.position, this.cameraToControlTargetPivot);
        this.cameraToReferenceTargetDistance = Vector3.Distance(this.cameraToReference.transform.position, this.cameraToReferenceTargetPivot);
        // A reference camera sitting exactly on its pivot would otherwise zero the forward push
        // below.
        if ( this.cameraToReferenceTargetDistance == 0) {
            this.cameraToReferenceTargetDistance = 1;
        }
        
        this.cameraToControlCurrentPercentage = this.GetPercentage(this.cameraToControlInitalTargetDistance,this.cameraToControlTargetDistance);
        this.cameraToReferenceCurrentPercentage = this.GetPercentage(this.cameraToReferenceInitalTargetDistance, this.cameraToReferenceTargetDistance);
        this.cameraCurrentZoom = 1 - this.cameraToReferenceCurrentPercentage;
        
        float newX = (this.cameraToReference.transform.position.x - this.cameraToReferenceTargetPivot.x) / this.cameraRelativeRatio;
        float newY = (this.cameraToReference.transform.position.y - this.cameraToReferenceTargetPivot.y) / this.cameraRelativeRatio;
        float newZ = (this.cameraToReference.transform.position.z - this.cameraToReferenceTargetPivot.z) / this.cameraRelativeRatio;
        Vector3 newPosition = new Vector3(newX, newY, newZ) + this.cameraToControlTargetPivot;
        float newCameraZoom = this.cameraZoom + this.cameraZoomBonus;
        // With the field defaults, min -10 and max 0, the factor stays between -10 and 0.
        newCameraZoom = Mathf.Clamp(newCameraZoom, this.camerasMinDistance, this.camerasMaxDistance);
        
        this.cameraToControl.transform.position =  newPosition + ( this.cameraToReference.transform.forward * (newCameraZoom * this.cameraToReferenceTargetDistance));
        this.cameraToControl.transform.rotation = this.cameraToReference.transform.rotation;
    }


    /// <summary>
    /// Returns current over whole, never below 0; a zero whole gives 1. Example: 5 over 10 gives
    /// 0.5.
    /// </summary>
    float GetPercentage(float wholeNumber, float currentNumber) {
        if (wholeNumber == 0 ) {
            return 1;
        }
        return Mathf.Clamp(currentNumber /  wholeNumber,0,float.PositiveInfinity);
    }

    /// <summary>
    /// Returns the direction from pos1 to pos2 as a counter-clockwise angle from the +x axis, in
    /// [0, 360). Vector2.Angle alone gives 0 to 180. The cross product's z equals -from.y, so a
    /// downward direction such as (0, -1) turns 90 into 270.
    /// </summary>
    public static float Angle(Vector2 pos1, Vector2 pos2)
    {
        Vector2 from = pos2 - pos1;
        Vector2 to = new Vector2(1, 0);

        float result = Vector2.Angle(from, to);
        Vector3 cross = Vector3.Cross(from, to);

        if (cross.z > 0)
            result = 360f - result;

        return result;
    }

    /// <summary>
    /// Clamps each scale axis to the range from ScaleMinimumTolerance to ScaleMaximumTolerance;
    /// with the defaults, 5 becomes 4 and 0.3 becomes 0.5.
    /// </summary>
    void CheckScaleTolerance()
    {
        float newX = transform.localScale.x;
        float newY = transform.localScale.y;
        float newZ = transform.localScale.z;

        newX = (newX < ScaleMinimumTolerance) ? ScaleMinimumTolerance : ( (newX > ScaleMaximumTolerance) ? ScaleMaximumTolerance : newX); 
        newY = (newY < ScaleMinimumTolerance) ? ScaleMinimumTolerance : ( (newY > ScaleMaximumTolerance) ? ScaleMaximumTolerance : newY); 
        newZ = (newZ < ScaleMinimumTolerance) ? ScaleMinimumTolerance : ( (newZ > ScaleMaximumTolerance) ? ScaleMaximumTolerance : newZ); 

        Vector3 newScale = new Vector3(newX, newY, newZ);
        transform.localScale = newScale;
    }

    private void Rotate()
    {
        if (!canRotate) return;
        if (currentState != TouchControllerState.Rotating) return;

        if (Mathf.Abs(deltaAngle) > 0)
        {
            // Jumps at or above the tolerance either way are replaced by the reset value, with
            // the jump's sign.
            if(Mathf.Abs(deltaAngle) >= deltaAngleTolerance)
                deltaAngle = (deltaAngle > 0) ? deltaAngleToleranceReset : -deltaAngleToleranceReset;

            // Turns about world up. Example: a 5 degree change with deltaTime 0.016 and factor 50
            // rotates 4 degrees.
            transform.Rotate(Vector3.up, deltaAngle*Time.deltaTime * RotateSpeedFactor);
        }
    }
	
	/// <summary>
	/// Scales at once because Update zeroes deltaZoom right after this returns. With cameras set,
	/// the wheel value is multiplied by 5.
	/// </summary>
	public void OnScroll(float scrollValue) {
		
		currentState = TouchControllerState.Scalling;
		deltaZoom = scrollValue; 
        if (HasCameraToFollow()) {
            this.deltaZoom = this.deltaZoom*5f;
        }
			
		Scale();
	}
	
    private void Scale()
    {
        if (!canZoom) return;
        if (currentState != TouchControllerState.Scalling) return;

        // In camera mode only camerasDistance and cameraZoom change, and CameraFollow reads
        // cameraZoom. Example: a wheel value of 0.1, times 5, with factor 2 adds about 0.00005 to
        // cameraZoom.
        if (HasCameraToFollow()) {
            this.camerasDistance += this.deltaZoom * (ScaleSpeedFactor / 50);
            this.cameraZoom += this.deltaZoom * (ScaleSpeedFactor / 19500);

        }
        else {
            // Multiplies the scale by 1 + deltaZoom * factor / 100. Example: a wheel value of 0.1
            // with factor 2 gives 1.002, after which the axes are clamped.
            this._scaleAcurracy = 1 + (deltaZoom * (ScaleSpeedFactor / 100));

            transform.localScale = transform.localScale * _scaleAcurracy;
            CheckScaleTolerance();
        }
    }

    /// <summary>
    /// Moves by the pointer's screen movement since the last frame: vertical pixels along world up
    /// and horizontal pixels along world right, each times deltaTime / PanSpeedFactor. Example: 100
    /// pixels up at deltaTime 0.02 and factor 10 moves 0.2 units.
    /// </summary>
    private void Move() {
        if (!canPan) return;
        if(currentState != TouchControllerState.Moving) return;
        if(Input.touchCount != 1 && !Input.GetMouseButton(0)) return;
        Vector2 currentTouch = GetLastTouch();
        Vector3 position = transform.position + (Vector3.up * ((currentTouch.y - _startClick.y) * Time.deltaTime / (this.PanSpeedFactor)));

        // Flips horizontal panning when the camera's right points against world right, so the
        // object follows the finger on screen.
        int lookAt = (Vector3.Dot(Vector3.right, currentCamera.transform.right) < 0) ? -1 : 1;

        position += Vector3.right * ((currentTouch.x - _startClick.x) * Time.deltaTime / (this.PanSpeedFactor))*lookAt;
        // Updating the start point makes the next frame's move incremental.
        _startClick = currentTouch;

        // The new position is split into components along world axes or main-camera axes. This
        // lets the fixAxis flags keep the current value on locked axes before the components are
        // recombined.
        if (PanRelativeToWorld) {
            float currentY = Vector3.Dot(transform.position,Vector3.up);
            float currentX = Vector3.Dot(transform.position, Vector3.right);
            float currentZ = Vector3.Dot(transform.position, Vector3.forward);

            float newY = Vector3.Dot(position, Vector3.up);
            float newX = Vector3.Dot(position, Vector3.right);
            float newZ = Vector3.Dot(position, Vector3.forward);

            if (fixAxisVertical) newY = currentY;
            if (fixAxisHorizontal) newX = currentX;
            if (fixAxisDepth) newZ = currentZ;
            transform.position = (Vector3.up * newY) + (Vector3.right * newX) + (Vector3.forward * newZ);
        }
        else {
            float currentY = Vector3.Dot(transform.position, Camera.main.transform.up);
            float currentX = Vector3.Dot(transform.position, Camera.main.transform.right);
            float currentZ = Vector3.Dot(transform.position, Camera.main.transform.forward);

            float newY = Vector3.Dot(position, Camera.main.transform.up);
            float newX = Vector3.Dot(position, Camera.main.transform.right);
            float newZ = Vector3.Dot(position, Camera.main.transform.forward);

            if (fixAxisVertical) newY = currentY;
            if (fixAxisHorizontal) newX = currentX;
            if (fixAxisDepth) newZ = currentZ;
            transform.position = (Camera.main.transform.up * newY) + (Camera.main.transform.right * newX) + (Camera.main.transform.forward * newZ);
        }
    }

    /// <summary>
    /// Gives the mouse position while the left or right button is held, which exactly one touch
    /// overrides. Otherwise it returns (0, 0), including with two or more fingers and no button.
    /// </summary>
    public static Vector2 GetLastTouch()
    {
        Vector2 output = new Vector2(0, 0);

        if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
        {
            output = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }
        if (Input.touchCount > 0 && Input.touchCount < 2)
        {
            output = Input.touches[Input.touchCount - 1].position;
        }
        return output;
    }

    /// <summary>
    /// Unity calls this on a click over the collider, which selects this object.
    /// </summary>
    void OnMouseDown()
    {
        OnSelect();

        if (SelectedObject != this) return;
    }

    void OnMouseUp()
    {
        currentState = TouchControllerState.Idle;
    }

    /// <summary>
    /// Taking over the selection makes every other instance ignore input in Update; state and scale
    /// factor start fresh.
    /// </summary>
    void OnSelect()
    {
        if (SelectedObject == this) return;

        SelectedObject = this;
        currentState = TouchControllerState.Idle;
        _scaleAcurracy = 1;
    }
}
