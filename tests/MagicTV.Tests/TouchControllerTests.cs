/*
 * Drives PinchToutchController and ARMMZGuiToutchController with scripted touches, mouse buttons
 * and scroll on the test host. It asserts the model's position, rotation and scale, and which
 * object is selected. Both controllers keep the selection in a static SelectedObject, so the
 * constructor clears it before each test. A model is selected by a click or a first touch on it at
 * the screen centre, and later input acts only on the selected one. Finger builds a touch with a
 * phase and a delta, and Near compares results within a distance or angle tolerance.
 */
using UnityEngine;
using Xunit;

namespace MagicTV.Tests
{
	/// <summary>
	/// PinchToutchController and ARMMZGuiToutchController driven by touches, mouse and scroll.
	/// A main camera at (0,0,-10) looks at the model, a unit box at the origin, through the screen centre.
	/// </summary>
	public class TouchControllerTests : EngineTest
	{
		/// <summary>
		/// This is the screen centre, where the main camera's view meets the model at the origin.
		/// </summary>
		static readonly Vector3 Centre = new Vector3(640, 360, 0);

		public TouchControllerTests()
		{
			// Without this, a static selection would carry over from an earlier test.
			PinchToutchController.SelectedObject = null;
			ARMMZGuiToutchController.SelectedObject = null;
		}

		static GameObject Scene(bool cameraBehind = false)
		{
			GameObject cam = new GameObject("MainCamera");
			cam.AddComponent<Camera>();
			// With cameraBehind the camera sits at z 10, turned 180 degrees, so moving right on
			// screen points along world -x.
			cam.transform.position = new Vector3(0, 0, cameraBehind ? 10 : -10);
			cam.transform.rotation = Quaternion.Euler(0, cameraBehind ? 180 : 0, 0);
			return new GameObject("model");
		}

		// A model with a PinchToutchController, selected by a click on it.
		static PinchToutchController SelectedPinch(bool cameraBehind = false)
		{
			PinchToutchController pinch = Scene(cameraBehind).AddComponent<PinchToutchController>();
			pinch.canPan = pinch.canRotate = pinch.canZoom = true;
			// Mouse down and up on the centre select this model before the test gives its own
			// input.
			Host.MouseDown(0, Centre);
			Host.Step();
			Host.MouseUp(0, Centre);
			Host.Step();
			return pinch;
		}

		static Touch Finger(float x, float y, TouchPhase phase, float dx = 0, float dy = 0)
		{
			return new Touch { position = new Vector2(x, y), phase = phase, deltaPosition = new Vector2(dx, dy) };
		}

		static void Near(Vector3 e, Vector3 a, float tol = 0.001f) { Assert.True(Vector3.Distance(e, a) < tol, "expected " + e + " got " + a); }

		static void Near(Quaternion e, Quaternion a, float tol = 0.1f) { Assert.True(Quaternion.Angle(e, a) < tol, "expected " + e.eulerAngles + " got " + a.eulerAngles); }

		[Theory]
		[InlineData(false, false, false, 1, 0.5f)]
		[InlineData(true, false, false, 1, 0)]
		[InlineData(false, true, false, 0, 0.5f)]
		[InlineData(false, false, true, -1, 0.5f)]
		public void Pinch_ClickSelects_DragPansTheSelectedOne_FixedAxesStay(bool fixVertical, bool fixHorizontal, bool cameraBehind, float x, float y)
		{
			// other can pan but is never clicked, so it must stay at (3,0,0).
			PinchToutchController other = new GameObject("other").AddComponent<PinchToutchController>();
			other.transform.position = new Vector3(3, 0, 0);
			other.canPan = true;
			PinchToutchController pinch = SelectedPinch(cameraBehind);
			pinch.fixAxisVertical = fixVertical;
			pinch.fixAxisHorizontal = fixHorizontal;
			Host.MouseDown(0, Centre);
			Host.Step();
			// A drag of (300,150) pixels at a depth of 10 moves the model by (1,0.5).
			// fixAxisVertical keeps y at 0, fixAxisHorizontal keeps x at 0, and seen from behind
			// the x move becomes -1.
			Input.mousePosition = Centre + new Vector3(300, 150, 0);
			Host.Step();
			Near(new Vector3(x, y, 0), pinch.transform.position);
			Near(new Vector3(3, 0, 0), other.transform.position);
			Host.MouseUp(0, Input.mousePosition);
			Host.Step();
			Assert.Equal(TouchControllerState.Idle, pinch.currentState);
		}

		[Theory]
		[InlineData(10, 16.667f)]
		[InlineData(1, 0)]
		[InlineData(30, 0)]
		[InlineData(-30, 0)]
		public void Pinch_TwoFingersTurning_RotateFromTheMinimum_AJumpPastTheToleranceIsReset(float turn, float angle)
		{
			PinchToutchController pinch = SelectedPinch();
			// The fingers start 280 px apart on a line, and the second then turns about the first
			// by the given degrees at the same distance. A 10-degree turn rotates the model 16.667
			// degrees about y. A 1-degree turn is below the minimum, and 30 degrees either way is
			// past the jump tolerance, so both leave the model unturned.
			Input.touches = new[] { Finger(500, 360, TouchPhase.Began), Finger(780, 360, TouchPhase.Began) };
			Host.Step();
			float a = turn * Mathf.Deg2Rad;
			Input.touches = new[] { Finger(500, 360, TouchPhase.Moved), Finger(500 + 280 * Mathf.Cos(a), 360 + 280 * Mathf.Sin(a), TouchPhase.Moved) };
			Host.Step();
			Near(Quaternion.Euler(0, angle, 0), pinch.transform.rotation);
		}

		[Fact]
		public void Pinch_AFingerLandingAfterAnEarlierDragPansFromWhereItLands()
		{
			PinchToutchController pinch = SelectedPinch();
			// The touch lands 300,150 px away from where the selecting click ended. Its Began
			// frame alone doesn't move the model, and the pan is then measured from this landing
			// point.
			Input.touches = new[] { Finger(940, 510, TouchPhase.Began) };
			Host.Step();
			Near(Vector3.zero, pinch.transform.position);
			Input.touches = new[] { Finger(1240, 660, TouchPhase.Moved) };
			Host.Step();
			Near(new Vector3(1, 0.5f, 0), pinch.transform.position);
		}

		[Fact]
		public void Pinch_PinchAndScrollScaleTheModel_WithinTheScaleTolerances()
		{
			PinchToutchController pinch = SelectedPinch();
			// The fingers start 300 px apart. Spreading them to 340 scales the model to 2.28, and
			// spreading further to 380 stops at the upper bound of 4.
			Input.touches = new[] { Finger(300, 360, TouchPhase.Began), Finger(600, 360, TouchPhase.Began) };
			Host.Step();
			Input.touches = new[] { Finger(300, 360, TouchPhase.Moved), Finger(640, 360, TouchPhase.Moved) };
			Host.Step();
			Near(Vector3.one * 2.28f, pinch.transform.localScale);
			Input.touches = new[] { Finger(300, 360, TouchPhase.Moved), Finger(680, 360, TouchPhase.Moved) };
			Host.Step();
			Near(Vector3.one * 4, pinch.transform.localScale);

			// Touches are cleared for one frame before scrolling, so the pinch no longer applies.
			// A scroll of -30 takes the scale from 4 to 1.6, and a scroll of -40 stops at the
			// lower bound of 0.5.
			Input.touches = new Touch[0];
			Host.Step();
			Host.Scroll = -30;
			Host.Step();
			Near(Vector3.one * 1.6f, pinch.transform.localScale);
			Host.Scroll = -40;
			Host.Step();
			Near(Vector3.one * 0.5f, pinch.transform.localScale);
		}

		[Fact]
		public void Pinch_ControlledCameraFollowsTheReferenceScaledByTheirDistances_ScrollZoomsItUpToTheMaximum()
		{
			GameObject reference = new GameObject("reference");
			reference.transform.position = new Vector3(0, 0, -10);
			// The zoom filter names the reference object that the controlled object follows.
			new GameObject("zoom").AddComponent<StaticPinchCameraZoomFilter>().CameraToPinchControl = reference;
			GameObject controlled = new GameObject("controlled");
			controlled.transform.position = new Vector3(0, 0, -5);
			PinchToutchController pinch = Scene().AddComponent<PinchToutchController>();
			pinch.canZoom = true;
			pinch.cameraToControl = controlled;
			pinch.camerasMaxDistance = 1;
			Host.MouseDown(0, Centre);
			Host.Step();
			Host.MouseUp(0, Centre);
			// The reference is 10 from the model and the controlled object is 5, so the
			// reference's rise of 4 moves the controlled object by 4 × 5/10 = 2; its rotation is
			// copied as it is.
			reference.transform.position = new Vector3(0, 4, -10);
			reference.transform.rotation = Quaternion.Euler(0, 30, 0);
			Host.Step();
			Near(new Vector3(0, 2, -5), controlled.transform.position);
			Near(Quaternion.Euler(0, 30, 0), controlled.transform.rotation);

			// The reference is put back first so that its movement doesn't mix with the scroll. A
			// scroll of 19.5 moves the controlled object 0.1 toward the model and leaves the
			// model's scale alone; a scroll of 1950 moves it 10, to z 5.
			reference.transform.position = new Vector3(0, 0, -10);
			reference.transform.rotation = Quaternion.identity;
			Host.Scroll = 19.5f;
			Host.Step();
			Near(new Vector3(0, 0, -4.9f), controlled.transform.position);
			Near(Vector3.one, pinch.transform.localScale);
			Host.Scroll = 1950;
			Host.Step();
			Near(new Vector3(0, 0, 5), controlled.transform.position);
		}

		[Fact]
		public void Gui_TapOnTheModelSelects_DragMovesItAtItsHeight_ReleaseDeselects()
		{
			ARMMZGuiToutchController gui = Scene().AddComponent<ARMMZGuiToutchController>();
			Input.touches = new[] { Finger(640, 360, TouchPhase.Began) };
			Host.Step();
			Assert.Same(gui, ARMMZGuiToutchController.SelectedObject);
			Input.touches = new[] { Finger(704, 432, TouchPhase.Moved) };
			Host.Step();
			// The model follows the finger's world x at depth 10, the camera-to-model distance,
			// while y and z stay 0.
			Near(new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(704, 432, 10)).x, 0, 0), gui.transform.position);

			Input.touches = new Touch[0];
			Host.Step();
			Assert.Null(ARMMZGuiToutchController.SelectedObject);
			Vector3 before = gui.transform.position;
			// With nothing selected, a touch off the model selects nothing, and a drag then leaves
			// the model where it was.
			Input.touches = new[] { Finger(100, 100, TouchPhase.Began) };
			Host.Step();
			Input.touches = new[] { Finger(200, 100, TouchPhase.Moved) };
			Host.Step();
			Near(before, gui.transform.position);
		}

		// One finger selects; a second lands; then the second moves along the line by spread pixels (dt 1/30).
		[Theory]
		[InlineData(12, 1.1f)]
		[InlineData(3, 1)]
		[InlineData(600, 4)]
		[InlineData(-180, 0.5f)]
		public void Gui_TwoFingerSpreadScalesOutsideTheDeadBand_WithinTheScaleTolerances(float spread, float scale)
		{
			ARMMZGuiToutchController gui = Scene().AddComponent<ARMMZGuiToutchController>();
			Input.touches = new[] { Finger(640, 360, TouchPhase.Began) };
			Host.Step();
			Input.touches = new[] { Finger(540, 360, TouchPhase.Stationary), Finger(740, 360, TouchPhase.Began) };
			Host.Step();
			// A spread of 12 px scales the model to 1.1, and 3 px is inside the dead band, so the
			// scale stays 1. A spread of 600 px stops at 4, and -180 px stops at 0.5.
			Input.touches = new[] { Finger(540, 360, TouchPhase.Stationary), Finger(740 + spread, 360, TouchPhase.Moved, spread) };
			Host.Step();
			Near(Vector3.one * scale, gui.transform.localScale);
		}

		[Fact]
		public void Gui_TwoFingerTurnChoosesRotationOverScaling_TheTurnIsAppliedWhileOneFingerStays()
		{
			ARMMZGuiToutchController gui = Scene().AddComponent<ARMMZGuiToutchController>();
			Input.touches = new[] { Finger(640, 360, TouchPhase.Began) };
			Host.Step();
			Input.touches = new[] { Finger(540, 360, TouchPhase.Stationary), Finger(740, 360, TouchPhase.Began) };
			Host.Step();
			float a = 5 * Mathf.Deg2Rad;
			Vector2 end = new Vector2(540 + 230 * Mathf.Cos(a), 360 + 230 * Mathf.Sin(a));
			// The second finger turns 5 degrees about the first while its distance grows from 200
			// to 230 px, yet the gesture is taken as a rotation: the scale stays 1 and the turn is
			// held back.
			Input.touches = new[] { Finger(540, 360, TouchPhase.Stationary), Finger(end.x, end.y, TouchPhase.Moved, end.x - 740, end.y - 360) };
			Host.Step();
			Near(Vector3.one, gui.transform.localScale);
			Near(Quaternion.identity, gui.transform.rotation);
			// Lifting the moving finger applies the stored turn, -41.667 degrees about y.
			Input.touches = new[] { Finger(540, 360, TouchPhase.Stationary) };
			Host.Step();
			Near(Quaternion.Euler(0, -41.667f, 0), gui.transform.rotation);
		}

		[Fact]
		public void Gui_RightButtonDragRotatesTheModelByTheMouseMovement()
		{
			ARMMZGuiToutchController gui = Scene().AddComponent<ARMMZGuiToutchController>();
			Host.MouseDown(1, Centre);
			Host.Step();
			Assert.Same(gui, ARMMZGuiToutchController.SelectedObject);
			// With the right button held, a 30 px move to the left turns the model +33.333 degrees
			// about y.
			Input.mousePosition = Centre - new Vector3(30, 0, 0);
			Host.Step();
			Near(Quaternion.Euler(0, 33.333f, 0), gui.transform.rotation);
		}

		[Fact]
		public void Gui_ScrollScalesOnlyTheSelectedModel()
		{
			ARMMZGuiToutchController gui = Scene().AddComponent<ARMMZGuiToutchController>();
			Input.touches = new[] { Finger(640, 360, TouchPhase.Began) };
			Host.Step();
			// A scroll of 0.1 while the model is selected scales it to 1.1. Once the touch ends
			// and the selection is cleared, a scroll of 0.5 changes nothing.
			Host.Scroll = 0.1f;
			Input.touches = new[] { Finger(640, 360, TouchPhase.Stationary) };
			Host.Step();
			Host.Step();
			Near(Vector3.one * 1.1f, gui.transform.localScale);
			Input.touches = new Touch[0];
			Host.Step();
			Host.Scroll = 0.5f;
			Host.Step();
			Near(Vector3.one * 1.1f, gui.transform.localScale);
		}
	}
}
