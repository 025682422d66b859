/*
 * Lets one object with a collider be dragged over the ground plane, pinched or scrolled to scale,
 * and twisted or right-dragged to rotate, by touch or mouse. Each frame Update raycasts the
 * current pointer and, on hitting this object, makes it the static SelectedObject and, through
 * Click, starts a drag with a grab offset. Only the selected instance goes on: two touches choose
 * scaling or rotating from pinch distance and twist angle, the right mouse button forces rotating,
 * and the chosen state drives Move, Rotate or a scale step clamped by CheckScaleTolerance.
 * Releasing every touch and button returns to Idle and clears the selection.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ARMMZGuiToutchController : MonoBehaviour
{

		private TouchControllerState _currentState;
		private Vector2 _startClick;
		private Vector2 _start1Click;
		private Vector2 _start2Click;
		private Vector2 _startRotationClick;
		private Vector3 _screenPoint;
		private Vector3 _offset;
		public bool TapToSelect;
		
		/// <summary>
		/// Shared by every instance, so at most one object reacts to gestures at a time; the others
		/// stop in Update once they see they are not selected.
		/// </summary>
		public static ARMMZGuiToutchController SelectedObject;
		
		
		private float _angle2Touches;
		private int _touchCount;
		/// <summary>
		/// Per-frame multiplier applied to localScale while scaling; 1 means no change.
		/// </summary>
		private float _scaleAcurracy = 1f;
		public float RotationAngleTolerance = 55f;
		/// <summary>
		/// Upper and lower bounds applied to each axis of localScale separately after every scale
		/// step.
		/// </summary>
		public float ScaleMaximumTolerance = 4f;
		public float ScaleMinimumTolerance = .5f;
	
		// Use this for initialization
		void Start ()
		{
				_currentState = TouchControllerState.Idle;
		}
		
		void CheckTouchObject(Vector2 pos){
			// An object already selected skips the raycast, so Click does not reset the drag start
			// and offset on every frame of an ongoing drag.
			if(SelectedObject==this) return;
			Ray ray = Camera.main.ScreenPointToRay(pos);
			RaycastHit hit = new RaycastHit();
		
			if(Physics.Raycast(ray, out hit)){
				
				// Only a hit on this object's own GameObject selects it; the nearest collider
				// wins, so another collider in front blocks selection.
				if(hit.collider.gameObject == gameObject){
				
					Debug.DrawLine(ray.origin, hit.point);
				
					OnSelect();
					Click();
				}
			}
		}
		
		// Update is called once per frame
		void Update ()
		{
				if (CheckTouching()) {
						CheckTouchObject (GetLastTouch ());
			}
		// With no touch and no held button (this includes the frame a button is released) the
		// gesture ends and the selection is dropped.
		if (Input.touchCount <= 0 && !Input.GetMouseButton(0) && !Input.GetMouseButton(1)) {
						_currentState = TouchControllerState.Idle;
						_scaleAcurracy = 1f;
						if(SelectedObject == this){
							SelectedObject = null;
						}
		}
		
		if(SelectedObject!=this) return;
		
		// A scroll sets the scale factor to 1 plus the wheel delta, e.g. 0.1 grows the object by
		// 10% in that frame.
		float scrooll = Input.GetAxis ("Mouse ScrollWheel");
		if(scrooll!=0){
			OnScroll(scrooll);	
		}
		if (Input.touchCount == 2) {
			
			// On the frame the second finger lands, both start points are seeded with the current
			// positions, so the first pinch step measures no distance change instead of one from
			// stale points.
			if (_touchCount == 1) {
				_start1Click = Input.GetTouch (0).position;
				_start2Click = Input.GetTouch (1).position;
			}
			_angle2Touches = CalculateAngleBetweenTouchs ();
			CalculateScaleRate(Input.GetTouch (0).position, Input.GetTouch (1).position);
			// Scaling starts only when the factor is at least 5% away from 1: a finger gap growing
			// 20 px in a 0.02 s frame gives 1 + 20 * 0.02 * 0.25 = 1.1.
			if (_scaleAcurracy >= 1.05f || _scaleAcurracy <= .95f) {
					_currentState = TouchControllerState.Scalling;
			}
			// Checked after the scale test, so a twist this large overrides scaling in the same
			// frame.
			if (Mathf.Abs (_angle2Touches) >= 30f) {
					_currentState = TouchControllerState.Rotating;
			}
		}
		
		if(Input.GetMouseButton(1) && Input.touchCount == 0){
			_currentState = TouchControllerState.Rotating;
		}

		if (_currentState == TouchControllerState.Moving) {
			Move ();
		}
		if (_currentState == TouchControllerState.Rotating) {
			Rotate (_angle2Touches);
		}
		if (_currentState == TouchControllerState.Scalling) {
			transform.localScale = transform.localScale * _scaleAcurracy;
			CheckScaleTolerance ();
			// Applied once: a pinch sets the factor again each frame, a scroll step only in its frame.
			_scaleAcurracy = 1f;
		}
		
		
		// Kept for the next frame, where a change from one to two touches reseeds the pinch start
		// points.
		_touchCount = Input.touchCount;
		

		}
		
		private bool CheckTouching(){
			// True for exactly one touch or any left or right button held, pressed or released
			// this frame; two touches alone do not count, so a pinch never triggers the raycast.
			return (Input.touchCount > 0 && Input.touchCount < 2) || Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1);
		}
		
		private void CheckScaleTolerance ()
		{
				float xScale = transform.localScale.x;
				float yScale = transform.localScale.y;
				float zScale = transform.localScale.z;
				// Each axis is clamped on its own, e.g. (5, 2, 0.3) with the defaults becomes (4,
				// 2, 0.5), which can change the object's proportions.
				xScale = xScale < ScaleMinimumTolerance ? ScaleMinimumTolerance : xScale > ScaleMaximumTolerance ? ScaleMaximumTolerance : xScale;
				yScale = yScale < ScaleMinimumTolerance ? ScaleMinimumTolerance : yScale > ScaleMaximumTolerance ? ScaleMaximumTolerance : yScale;
				zScale = zScale < ScaleMinimumTolerance ? ScaleMinimumTolerance : zScale > ScaleMaximumTolerance ? ScaleMaximumTolerance : zScale;
				Vector3 newScale = new Vector3 (xScale, yScale, zScale);
				transform.localScale = newScale;
		}
	
		private void Click ()
		{
		
			if(!TapToSelect){
				OnSelect();
			}
		
		if(SelectedObject!=this) return;
		
				// Only the left button or a single touch starts a drag; a right-click selection
				// stays Idle until Update sets Rotating.
				if (Input.GetMouseButton (0) || Input.touchCount == 1) {
						_currentState = TouchControllerState.Moving;
						_startClick = GetLastTouch ();
						// The object's screen depth is kept so the pointer is projected at that
						// depth, and the offset from that projected point to the object keeps the
						// grabbed spot under the pointer.
						_screenPoint = Camera.main.WorldToScreenPoint (this.gameObject.transform.position);
						_offset = transform.position - Camera.main.ScreenToWorldPoint (new Vector3 (_startClick.x, _startClick.y, _screenPoint.z));
				}
		}
	
		private float CalculateAngleBetweenTouchs ()
		{
				DetectTouchMovement.Calculate();
				// The twist is scaled by ten and its sign flipped before Update compares it with
				// 30.
				return -DetectTouchMovement.turnAngleDelta*10;
		}
		
		private void Rotate (float angle)
		{
			
			if(!CheckTouching()) return;
			
			
			if(Input.GetMouseButton(1)){
						// Dragging the mouse left gives a positive angle; the start is taken when the
						// button goes down and reset each frame, so only that frame's movement counts.
						if(Input.GetMouseButtonDown(1)) _startRotationClick = GetLastTouch();
						// Example: the mouse moves 10 px left in a 0.02 s frame, giving 10 * 0.02
						// * 40 = 8, which the rotate call below turns into 8 * 0.02 * 25 = 4
						// degrees.
						angle = (_startRotationClick.x - GetLastTouch().x) * Time.deltaTime * 40f;
						
						_startRotationClick = GetLastTouch();
						
			}
			
			
			
			
			// Rotates about the object's own up axis, since Rotate defaults to local space.
			transform.Rotate(Vector3.up, angle * Time.deltaTime * 25);
			
		}
		
		private void CalculateScaleRate (Vector2 newPoint1, Vector2 newPoint2)
		{
				// Start points are moved to the new ones right after, so the factor reflects the
				// change since the last frame, not since the pinch began.
				float startDistance = Vector2.Distance (_start2Click, _start1Click) ;
				float endDistance = Vector2.Distance (newPoint2, newPoint1);
				_scaleAcurracy = 1f + (endDistance - startDistance) * Time.deltaTime * .25f;
				_start1Click = newPoint1;
				_start2Click = newPoint2;
		}
		
		private void OnScroll(float delta){
			_currentState = TouchControllerState.Scalling;
			_scaleAcurracy = 1f + delta;
			
		}
		
		private void Move ()
		{
				// No movement until the pointer has left the point where the drag began, and only
				// while a single touch or the left button is down.
				if (_startClick == GetLastTouch () || !(_currentState==TouchControllerState.Moving) || (Input.touchCount != 1 && !Input.GetMouseButton(0)))
						return;
				Vector2 touch = GetLastTouch();
				Vector3 cursorPoint = new Vector3 (touch.x, touch.y, _screenPoint.z);
				Vector3 cursorPosition = Camera.main.ScreenToWorldPoint (cursorPoint);
				cursorPosition += _offset;
				// The object keeps its current height, so dragging moves it only in X and Z.
				cursorPosition = new Vector3 (cursorPosition.x, transform.position.y, cursorPosition.z);
				transform.position = cursorPosition;
		}
		
		/// <summary>
		/// Gives the mouse position while the left or right button is held, replaced by the touch
		/// position when exactly one touch exists, and (0,0) otherwise, including with two touches.
		/// </summary>
		public static Vector2 GetLastTouch(){
			Vector2 touch = new Vector2(0f,0f);
		if(Input.GetMouseButton(0) || Input.GetMouseButton(1)){
			touch = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
		}

		if(Input.touchCount > 0 && Input.touchCount < 2)
						touch = Input.touches[Input.touchCount - 1].position;
		
		return touch;
		}
		
		private void OnSelect(){
			if(SelectedObject == this) return;
			SelectedObject = this;
			// A new selection starts Idle with a neutral factor, so no state from an earlier
			// gesture carries over.
			_currentState = TouchControllerState.Idle;
			_scaleAcurracy = 1f;
		}
	
}
