/*
 * Tests of the pose filters that a SlotFilterPlugin runs in component order after it on the same
 * GameObject. Each filter reads the pose the previous one produced, and the final result is
 * written back to the transform. Chain builds that object, Feed sets a world pose and steps one
 * frame, and Near compares positions by distance and rotations by angle. The tests cover ordering
 * and bypass rules, each filter's effect on a fed pose, its configByString format and what Reset
 * restores. They also cover the standalone copy and paste components that move another object.
 */
using ARM.device;
using ARM.transform.filters;
using UnityEngine;
using Xunit;

namespace MagicTV.Tests
{
	/// <summary>
	/// The filter chain a SlotFilterPlugin runs each LateUpdate, each filter's rule, config string and Reset.
	/// </summary>
	public class FilterChainTests : EngineTest
	{
		// An object whose pose is filtered: the SlotFilterPlugin comes first, the filters are added after it.
		static GameObject Chain(Vector3 pos)
		{
			GameObject go = new GameObject("chained");
			go.transform.position = pos;
			go.AddComponent<SlotFilterPlugin>();
			return go;
		}

		/// <summary>
		/// Positions must match within 0.001 units by distance and rotations within 0.1 degree by
		/// angle.
		/// </summary>
		static void Near(Vector3 e, Vector3 a, float tol = 0.001f) { Assert.True(Vector3.Distance(e, a) < tol, "expected " + e + " got " + a); }

		static void Near(Quaternion e, Quaternion a, float tol = 0.1f) { Assert.True(Quaternion.Angle(e, a) < tol, "expected " + e.eulerAngles + " got " + a.eulerAngles); }

		// A child at local pos, turned 90 degrees about Y, of a parent at (10,0,0).
		static GameObject Child(Vector3 pos)
		{
			GameObject parent = new GameObject("parent");
			parent.transform.position = new Vector3(10, 0, 0);
			GameObject child = new GameObject("child");
			child.transform.SetParent(parent.transform, false);
			child.transform.localPosition = pos;
			child.transform.localRotation = Quaternion.Euler(0, 90, 0);
			return child;
		}

		/// <summary>
		/// Sets a world pose from an X position and a Y angle, then runs one frame so the chain
		/// filters it.
		/// </summary>
		static void Feed(GameObject go, float x, float angleY)
		{
			go.transform.position = new Vector3(x, 0, 0);
			go.transform.rotation = Quaternion.Euler(0, angleY, 0);
			Host.Step();
		}

		/// <summary>
		/// Enabled, the fixed filter gives (1,2,3) and 30 degrees about X, and BussolaFilter after
		/// it sets Y to the heading 90. Bypassed or disabled, only the heading applies to the start
		/// pose. Placed after BussolaFilter, the fixed filter overwrites the compass turn, leaving
		/// 30,0.
		/// </summary>
		[Theory]
		[InlineData("on", 1, 2, 3, 30, 90)]
		[InlineData("byPass", 0, 0, 5, 0, 90)]
		[InlineData("disabled", 0, 0, 5, 0, 90)]
		[InlineData("reversed", 1, 2, 3, 30, 0)]
		public void Chain_RunsFiltersInComponentOrder_SkippingOffOrBypassedOnes(string mode, float px, float py, float pz, float rx, float ry)
		{
			Input.compass.magneticHeading = 90;
			GameObject go = Chain(new Vector3(0, 0, 5));
			if (mode == "reversed") go.AddComponent<BussolaFilter>();
			FixedPositionAngleFilter fix = go.AddComponent<FixedPositionAngleFilter>();
			fix.positionToLock = new Vector3(1, 2, 3);
			fix.rotationToLock = new Vector3(30, 0, 0);
			fix.byPass = mode == "byPass";
			fix.enabled = mode != "disabled";
			if (mode != "reversed") go.AddComponent<BussolaFilter>();
			Host.Step();
			Near(new Vector3(px, py, pz), go.transform.position);
			Near(Quaternion.Euler(rx, ry, 0), go.transform.rotation);
		}

		[Fact]
		public void SlotFilterPlugin_ReturnThisValuesFreezesThePose_UnlessNotAppliedHere()
		{
			GameObject go = Chain(new Vector3(1, 0, 0));
			SlotFilterPlugin slot = go.GetComponent<SlotFilterPlugin>();
			Host.Step();
			// After one frame, returnThisValues keeps giving the pose seen then, (1,0,0) unturned,
			// even though (9,0,0) at 45 degrees is fed.
			slot.returnThisValues = true;
			Feed(go, 9, 45);
			Near(new Vector3(1, 0, 0), go.transform.position);
			Near(Quaternion.identity, go.transform.rotation);

			// With applyInThisObject off, the result is not written back, so the fed (5,0,0)
			// stays.
			slot.applyInThisObject = false;
			Feed(go, 5, 45);
			Near(new Vector3(5, 0, 0), go.transform.position);
		}

		[Theory]
		[InlineData(false, 12f, 9.85f)]
		[InlineData(true, 20f, 50f)]
		public void SmoothPlugin_PassesThroughDuringToleranceTime_ThenLerps_AShakeOrTurningItOnAgainRestartsTheTolerance(bool shake, float x, float angle)
		{
			Input.acceleration = new Vector3(0, -1, 0);
			AccelerometerEventDispacher acc = new GameObject("accelerometer").AddComponent<AccelerometerEventDispacher>();
			GameObject go = Chain(Vector3.zero);
			SmoothPlugin smooth = go.AddComponent<SmoothPlugin>();
			smooth.accelerationShakeEvent = acc;
			smooth.initialToleranceTime = 0.75f;
			go.transform.position = new Vector3(10, 0, 0);
			// Inside the 0.75 s tolerance, the fed pose passes through unchanged.
			Host.Step(0.25f);
			Assert.Equal(10f, go.transform.position.x, 3);
			// The change of acceleration counts as a shake and restarts the tolerance.
			if (shake) Input.acceleration = new Vector3(1, -1, 0);
			Host.Run(2, 0.25f);
			go.transform.position = new Vector3(20, 0, 0);
			go.transform.rotation = Quaternion.Euler(0, 50, 0);
			Host.Step(0.25f);
			// At 1.0 s without a shake, the tolerance is over: the position moves a fifth of the
			// gap, 10 to 12, and the angle reaches 9.85 of 50 degrees. After a shake it is still
			// inside the restarted tolerance, so 20 and 50 pass through.
			Assert.Equal(x, go.transform.position.x, 3);
			Near(Quaternion.Euler(0, angle, 0), go.transform.rotation);

			smooth.enabled = false;
			// Turning the plugin off and on also restarts the tolerance, so 30 passes through.
			smooth.enabled = true;
			Input.acceleration = new Vector3(0, -1, 0);
			go.transform.position = new Vector3(30, 0, 0);
			Host.Step(0.25f);
			Assert.Equal(30f, go.transform.position.x, 3);
			Host.Run(5, 0.25f);
			go.transform.position = new Vector3(40, 0, 0);
			Host.Step(0.25f);
			// By 1.5 s after the restart the tolerance is over again, and 40 is lerped a fifth of
			// the gap from 30, giving 32.
			Assert.Equal(32f, go.transform.position.x, 3);
		}

		[Fact]
		public void SmoothPlugin_ConfigByStringSetsToleranceAndSpeeds_ResetRestoresEachSetting()
		{
			GameObject go = Chain(Vector3.zero);
			SmoothPlugin smooth = go.AddComponent<SmoothPlugin>();
			smooth.initialToleranceTime = 0.25f;
			smooth.tweenSpeedAngle = 0.3f;
			smooth.tweenSpeedPosition = 0.1f;
			Host.Step(0.25f);
			// The string sets tolerance 0 and both speeds to 0.5, so 10 is halved to 5 and 40
			// degrees to 20.
			smooth.configByString("0|0.5|0.5");
			go.transform.position = new Vector3(10, 0, 0);
			go.transform.rotation = Quaternion.Euler(0, 40, 0);
			Host.Step(0.25f);
			Near(new Vector3(5, 0, 0), go.transform.position);
			Near(Quaternion.Euler(0, 20, 0), go.transform.rotation);

			// Reset restores the values held before configByString, here tolerance 0.25 and
			// position speed 0.1, so moving from 5 toward 15 gives 6.
			smooth.Reset();
			Assert.Equal(0.25f, smooth.initialToleranceTime);
			go.transform.position = new Vector3(15, 0, 0);
			Host.Step(0.25f);
			Near(new Vector3(6, 0, 0), go.transform.position);
		}

		[Fact]
		public void PositionMedianFilter_GivesTheMedianOnceFull_HistorySituationCameraClearsItWhenSwitchedOff()
		{
			GameObject go = Chain(Vector3.zero);
			HistorySituationCamera history = go.AddComponent<HistorySituationCamera>();
			PositionMedianFilter median = new GameObject("history").AddComponent<PositionMedianFilter>();
			median.maxSizeCache = 3;
			history.positionFilter = median;
			// Until the cache of 3 is full, the input passes through. Then 1,2,100 gives the
			// median 2, and 2,100,200 gives 100.
			float[] inputs = { 1, 2, 100, 200 };
			float[] outputs = { 1, 2, 2, 100 };
			for (int i = 0; i < inputs.Length; i++) {
				Feed(go, inputs[i], 0);
				Assert.Equal(outputs[i], go.transform.position.x, 3);
			}
			history.enabled = false;
			// Switching HistorySituationCamera off and on clears the history, so 300 passes
			// through.
			history.enabled = true;
			Feed(go, 300, 0);
			Assert.Equal(300f, go.transform.position.x, 3);
		}

		[Fact]
		public void AngleMedianFilter_GivesTheMedianOnceFull_ConfigByStringResizes_ResetRestoresTheSize()
		{
			GameObject go = Chain(Vector3.zero);
			AngleMedianFilter median = go.AddComponent<AngleMedianFilter>();
			median.maxSizeCache = 3;
			float[] inputs = { 10, 20, 90 };
			float[] outputs = { 10, 20, 20 };
			for (int i = 0; i < inputs.Length; i++) {
				Feed(go, 0, inputs[i]);
				Near(Quaternion.Euler(0, outputs[i], 0), go.transform.rotation);
			}
			// "2" shrinks the cache to two and the next angle, 10, passes through. With 10 and 50
			// held, the result is their midpoint, 30.
			median.configByString("2");
			Feed(go, 0, 10);
			Near(Quaternion.Euler(0, 10, 0), go.transform.rotation);
			Feed(go, 0, 50);
			Near(Quaternion.Euler(0, 30, 0), go.transform.rotation);
			// After Reset, 70 passes through, as it does while the cache fills.
			median.Reset();
			Feed(go, 0, 70);
			Near(Quaternion.Euler(0, 70, 0), go.transform.rotation);
		}

		/// <summary>
		/// Turns of 0, 0 and 90 average to 29.28, the angle of the normalized quaternion sum, not
		/// 30. 350's quaternion has the opposite w sign to 10's, and flipping it to -q, the same
		/// turn, before summing gives 0 instead of 180. With only two of three angles fed the cache
		/// is not full, so the last, 80, passes.
		/// </summary>
		[Theory]
		[InlineData(3, new float[] { 0, 0, 90 }, 29.28f)]
		[InlineData(2, new float[] { 10, 350 }, 0f)]
		[InlineData(3, new float[] { 40, 80 }, 80f)]
		public void AngleMeanFilter_GivesTheMeanOnceFull_TakingQAndMinusQAsOne(int size, float[] inputs, float expected)
		{
			GameObject go = Chain(Vector3.zero);
			go.AddComponent<AngleMeanFilter>().maxSizeCache = size;
			foreach (float angle in inputs) Feed(go, 0, angle);
			Near(Quaternion.Euler(0, expected, 0), go.transform.rotation);
		}

		[Fact]
		public void LockMoveFilter_StartsOff_WhenOnHoldsTheLastPoseItPassed()
		{
			GameObject go = Chain(Vector3.zero);
			LockMoveFilter lockMove = go.AddComponent<LockMoveFilter>();
			// The filter starts off, so 1 passes. Re-enabled, it holds the last pose it passed,
			// (1,0,0) unturned, against (5,0,0) at 45.
			Feed(go, 1, 0);
			Near(new Vector3(1, 0, 0), go.transform.position);
			lockMove.enabled = false;
			lockMove.enabled = true;
			Feed(go, 5, 45);
			Near(new Vector3(1, 0, 0), go.transform.position);
			Near(Quaternion.identity, go.transform.rotation);
			lockMove.enabled = false;
			Feed(go, 5, 45);
			Near(new Vector3(5, 0, 0), go.transform.position);
		}

		[Fact]
		public void FixedPositionAngleFilter_ConfigByStringSetsPositionThenRotation_ResetZeroes()
		{
			GameObject go = Chain(new Vector3(0, 0, 5));
			FixedPositionAngleFilter fix = go.AddComponent<FixedPositionAngleFilter>();
			fix.configByString("1|2|3|0|90|0");
			Host.Step();
			Near(new Vector3(1, 2, 3), go.transform.position);
			Near(Quaternion.Euler(0, 90, 0), go.transform.rotation);
			// Three values set the position only and keep the rotation. An empty or non-numeric
			// string changes nothing, and Reset zeroes both.
			fix.configByString("4|5|6");
			fix.configByString("");
			fix.configByString("x|y");
			Host.Step();
			Near(new Vector3(4, 5, 6), go.transform.position);
			Near(Quaternion.Euler(0, 90, 0), go.transform.rotation);
			fix.Reset();
			Host.Step();
			Near(Vector3.zero, go.transform.position);
			Near(Quaternion.identity, go.transform.rotation);
		}

		// The CameraZoomFilterButton after them gives back (zoom 0) the current value it is handed.
		[Theory]
		[InlineData(false, false, 0f)]
		[InlineData(false, true, 5f)]
		[InlineData(true, false, 0f)]
		[InlineData(true, true, 5f)]
		public void FixedAndZeroFilter_KeepHistoryHandsThePreviousInputOnAsCurrent(bool zero, bool keep, float z)
		{
			new GameObject("point").AddComponent<RelativePositionOfPoint>();
			GameObject go = Chain(new Vector3(0, 0, 5));
			if (zero) {
				ZeroFilter filter = go.AddComponent<ZeroFilter>();
				filter.arCamera = new GameObject("arCamera");
				if (keep) filter.configByString("true");
			} else {
				go.AddComponent<FixedPositionAngleFilter>().keepHistory = keep;
			}
			go.AddComponent<CameraZoomFilterButton>();
			Host.Step();
			go.transform.position = new Vector3(7, 0, 0);
			Host.Step();
			// Both filters output the origin. With keepHistory, the previous input, the start
			// (0,0,5), is handed on as current, so the zoom-0 result is z 5; without it, z is 0.
			Near(new Vector3(0, 0, z), go.transform.position);
		}

		[Fact]
		public void ZeroFilter_GivesTheCameraPose_OnlyTrueTurnsKeepHistoryOn_ResetTurnsItOff()
		{
			GameObject cam = new GameObject("arCamera");
			cam.transform.position = new Vector3(0, 1, 2);
			cam.transform.rotation = Quaternion.Euler(0, 30, 0);
			GameObject go = Chain(new Vector3(0, 0, 5));
			ZeroFilter zero = go.AddComponent<ZeroFilter>();
			zero.arCamera = cam;
			Host.Step();
			// The pose is replaced by arCamera's, (0,1,2) at 30 degrees.
			Near(new Vector3(0, 1, 2), go.transform.position);
			Near(Quaternion.Euler(0, 30, 0), go.transform.rotation);
			zero.configByString("True");
			zero.configByString("false");
			zero.configByString(null);
			// "True" turns keepHistory on, and the later "false" and null do not turn it off; only
			// Reset does.
			Assert.True(zero.keepHistory);
			zero.Reset();
			Assert.False(zero.keepHistory);
		}

		[Fact]
		public void BussolaFilter_TurnsToCompassHeadingPlusCalibration_DebugAngleWhileCompassOff()
		{
			GameObject go = Chain(Vector3.zero);
			go.transform.rotation = Quaternion.Euler(30, 0, 0);
			BussolaFilter bussola = go.AddComponent<BussolaFilter>();
			bussola.calibration = 20;
			bussola.busolaDebugAngle = 45;
			Input.compass.magneticHeading = 350;
			Host.Step();
			Assert.True(Input.compass.enabled);
			// Heading 350 plus calibration 20 wraps to 10 degrees about Y, while the 30 about X is
			// kept. The filter has also switched the compass on.
			Near(Quaternion.Euler(30, 10, 0), go.transform.rotation);
			Input.compass.enabled = false;
			Host.Step();
			// With the compass off, the debug angle is used instead: 45 + 20 = 65.
			Near(Quaternion.Euler(30, 65, 0), go.transform.rotation);

			bussola.configByString("1|2|3");
			// Three values set referencePoint, and the two-value string is ignored.
			bussola.configByString("4|5");
			Assert.Equal(new Vector3(1, 2, 3), bussola.referencePoint);
			bussola.Reset();
			Assert.Equal(Vector3.zero, bussola.referencePoint);
		}

		[Fact]
		public void DeviceInclinationCameraFilter_UpFollowsTheMovingAverageOfGravity_PlusCalibration()
		{
			GameObject go = Chain(Vector3.zero);
			go.transform.rotation = Quaternion.Euler(0, 90, 0);   // the start pose does not enter the average
			DeviceInclinationCameraFilter tilt = go.AddComponent<DeviceInclinationCameraFilter>();
			Input.acceleration = new Vector3(1, -1, 0);
			Host.Step();
			// Up follows the average acceleration with Y and Z negated, so (1,-1,0) gives up along
			// (1,1,0).
			Near(new Vector3(1, 1, 0).normalized, go.transform.up);
			Input.acceleration = new Vector3(0, -1, -1);
			Host.Step();
			// After adding (0,-1,-1), the average points along (1,-2,-1), so up is along (1,2,1).
			Near(new Vector3(0.3536f, 0.7071f, 0.3536f).normalized, go.transform.up);
			Host.Run(9);
			// Nine frames later, the first sample has left the average.
			Near(new Vector3(0, 1, 1).normalized, go.transform.up);

			tilt.configByString("0|90|0|True");
			Host.Step();
			// "0|90|0|True" adds 90 degrees about Y to the 45 tilt and turns on a GUI box; Reset
			// removes both.
			Near(Quaternion.Euler(45, 90, 0), go.transform.rotation);
			Assert.Contains(Host.Gui, e => e.StartsWith("Box"));
			tilt.Reset();
			Host.Step();
			Near(Quaternion.Euler(45, 0, 0), go.transform.rotation);
			Assert.DoesNotContain(Host.Gui, e => e.StartsWith("Box"));
		}

		// Two fingers land 300 px apart, then the second lands again at the given distance (dpi 160).
		static CameraZoomFilter Pinch(GameObject go, float distance)
		{
			CameraZoomFilter zoom = go.AddComponent<CameraZoomFilter>();
			Host.Step();
			Input.touches = new[] { Finger(300, TouchPhase.Began), Finger(600, TouchPhase.Began) };
			Host.Step();
			Input.touches = new[] { Finger(300, TouchPhase.Moved), Finger(300 + distance, TouchPhase.Began) };
			go.transform.position = new Vector3(0, 0, -10);
			Host.Step();
			return zoom;
		}

		static Touch Finger(float x, TouchPhase phase) { return new Touch { position = new Vector2(x, 360), phase = phase }; }

		[Theory]
		[InlineData(340, 0.064f)]
		[InlineData(315, 0f)]
		[InlineData(380, 0f)]
		public void CameraZoomFilter_PinchZoomsTowardThePoint_WhenTheDeltaIsWithinMinimumAndMaximum(float distance, float percent)
		{
			new GameObject("point").AddComponent<RelativePositionOfPoint>();
			GameObject go = Chain(new Vector3(0, 0, -10));
			Pinch(go, distance);
			// A 40 px change zooms 6.4% toward the point at the origin, taking -10 to -9.36. A 15
			// px change is under the minimum and an 80 px change is over the maximum, so nothing
			// moves.
			Near(new Vector3(0, 0, -10 * (1 - percent)), go.transform.position);
		}

		[Fact]
		public void CameraZoomFilter_FollowsTheFingers_ClampedToZoomMax_WithoutThePointPassesThrough()
		{
			GameObject point = new GameObject("point");
			point.AddComponent<RelativePositionOfPoint>();
			GameObject go = Chain(new Vector3(0, 0, -10));
			CameraZoomFilter zoom = Pinch(go, 340);
			Input.touches = new[] { Finger(300, TouchPhase.Stationary), Finger(640, TouchPhase.Stationary) };
			Host.Run(5);
			// With both fingers held at the same distance, the zoom stays at 0.064.
			Assert.Equal(0.064f, zoom.percentZoom, 4);
			for (int i = 1; i <= 16; i++) {
				Input.touches = new[] { Finger(300, TouchPhase.Stationary), Finger(640 + 40 * i, TouchPhase.Moved) };
				Host.Step();
			}
			// Each 40 px step adds 0.064, which would reach 1.088 after sixteen steps, but the
			// zoom stops at 0.8.
			Assert.Equal(0.8f, zoom.percentZoom, 4);
			Input.touches = new[] { Finger(300, TouchPhase.Stationary), Finger(1240, TouchPhase.Moved) };
			Host.Step();
			// Closing by 40 px takes 0.064 off the cap at once, giving 0.736.
			Assert.Equal(0.736f, zoom.percentZoom, 4);
			zoom.zoomMin = 0.9f;
			Input.touches = new Touch[0];
			Host.Step();
			Assert.Equal(TouchControllerState.Idle, zoom.currentState);
			Assert.Equal(0.8f, zoom.zoomMin, 4);
			// When the fingers lift, a zoomMin above the 0.8 cap is brought down to it, and the
			// zoom is raised to 0.8.
			Assert.Equal(0.8f, zoom.percentZoom, 4);

			Object.Destroy(point);
			Host.Step();
			go.transform.position = new Vector3(0, 0, -10);
			Host.Step();
			Near(new Vector3(0, 0, -10), go.transform.position);
			// Without RelativePositionOfPoint, the pose passes through and an error is logged.
			Assert.Contains("ERROR Falta o plugin RelativePositionOfPoint na cena.", Host.Logs);
		}

		[Fact]
		public void CameraZoomFilterButton_ButtonsStepTheZoomUnclamped_AppliedToTheLastPose()
		{
			GameObject point = new GameObject("point");
			point.transform.position = new Vector3(0, 0, 10);
			point.AddComponent<RelativePositionOfPoint>();
			GameObject go = Chain(new Vector3(0, 0, -10));
			CameraZoomFilterButton zoom = go.AddComponent<CameraZoomFilterButton>();
			Host.Step();
			Near(Vector3.zero, go.transform.position);
			Assert.Contains("Button + @640,0,640,180", Host.Gui);
			Host.Click("+");
			Host.Step();
			go.transform.position = new Vector3(5, 5, 5);
			Host.Step();
			// One + click is 0.01, applied to the previous output, the origin, rather than the fed
			// (5,5,5). One percent of the way to the point at z 10 gives z 0.1.
			Near(new Vector3(0, 0, 0.1f), go.transform.position);
			for (int i = 0; i < 3; i++) {
				Host.Click("-");
				Host.Step();
			}
			// Three - clicks take the zoom to -0.02, below zero, because the buttons do not clamp
			// it.
			Assert.Equal(-0.02f, zoom.percentZoom, 4);
		}

		[Theory]
		[InlineData(false, false, true, false, 1, 90)]
		[InlineData(false, true, true, false, 11, 90)]
		[InlineData(true, false, true, false, -1, -90)]
		[InlineData(false, false, false, false, 1, 0)]
		[InlineData(false, false, false, true, 1, 0)]
		public void CopyPositionAngleFilter_GivesTheOtherObjectsPose_ReversingGivesItsInverse(bool reversing, bool global, bool copyAngle, bool thisObjectToo, float x, float angle)
		{
			GameObject source = Child(new Vector3(1, 2, 3));
			GameObject go = Chain(Vector3.zero);
			CopyPositionAngleFilter copy = reversing ? go.AddComponent<CopyReversingPositionAngleFilter>() : go.AddComponent<CopyPositionAngleFilter>();
			copy.gameObjectToCopy = source;
			copy.readGlobalPosition = global;
			copy.copyAngle = copyAngle;
			copy.TransformThisObjectToo = thisObjectToo;
			Host.Step();
			// The source sits at local (1,2,3) and world (11,2,3), turned 90 degrees. A local read
			// gives x 1, a global read gives x 11, and the reversing subclass negates both
			// position and angle.
			Near(new Vector3(x, reversing ? -2 : 2, reversing ? -3 : 3), go.transform.position);
			Near(Quaternion.Euler(0, angle, 0), go.transform.rotation);
		}

		[Fact]
		public void MoveRotateFilter_GivesTheTargetsPosePlusOffsets_FollowingItselfByDefault()
		{
			GameObject go = Chain(Vector3.zero);
			MoveRotateFilter move = go.AddComponent<MoveRotateFilter>();
			move.forceToMovePosition = new Vector3(0, 1, 0);
			move.forceToRotate = new Vector3(0, 10, 0);
			Host.Run(3);
			// Each frame adds the offsets, so three frames give (0,3,0) and 30 degrees.
			Near(new Vector3(0, 3, 0), go.transform.position);
			Near(Quaternion.Euler(0, 30, 0), go.transform.rotation);
			GameObject target = new GameObject("target");
			target.transform.position = new Vector3(5, 0, 0);
			target.transform.rotation = Quaternion.Euler(0, 80, 0);
			move.gameObjectToMove = target;
			move.forceToMovePosition = Vector3.zero;
			move.moveAngle = false;
			Host.Step();
			Near(new Vector3(5, 0, 0), go.transform.position);
			// With a target set, its position is taken, while moveAngle off keeps this object's
			// own 30 degrees.
			Near(Quaternion.Euler(0, 30, 0), go.transform.rotation);
		}

		[Theory]
		[InlineData(true, true, 11, 90)]
		[InlineData(false, true, 1, 90)]
		[InlineData(true, false, 11, 0)]
		public void CopyPositionAngle_CopiesTheWorldOrLocalPose(bool global, bool copyAngle, float x, float angle)
		{
			GameObject source = Child(new Vector3(1, 0, 0));
			CopyPositionAngle copy = new GameObject("copy").AddComponent<CopyPositionAngle>();
			copy.gameObjectToCopy = source;
			copy.globalPosition = global;
			copy.copyAngle = copyAngle;
			Host.Step();
			// The child sits at world (11,0,0) turned 90 degrees. A global copy gives x 11, a
			// local copy gives 1, and without copyAngle the copy stays unturned.
			Near(new Vector3(x, 0, 0), copy.transform.position);
			Near(Quaternion.Euler(0, angle, 0), copy.transform.rotation);
		}

		[Theory]
		[InlineData(false, true, true, 11, 45)]
		[InlineData(true, true, true, 1, 45)]
		[InlineData(false, false, true, 10, 90)]
		[InlineData(false, true, false, 11, 90)]
		public void PastePositionAngleFilter_WritesThisPoseOntoTheOtherObject(bool global, bool active, bool copyAngle, float x, float angle)
		{
			GameObject target = Child(Vector3.zero);
			PastePositionAngleFilter paste = new GameObject("paste").AddComponent<PastePositionAngleFilter>();
			paste.transform.position = new Vector3(1, 2, 3);
			paste.transform.rotation = Quaternion.Euler(0, 45, 0);
			paste.objectToPaste = target;
			paste.writeGlobalPosition = global;
			paste._active = active;
			paste.copyAngle = copyAngle;
			Host.Step();
			// A local write puts (1,2,3) under the parent at x 10, giving 11, while a global write
			// gives (1,2,3). Inactive leaves the target at (10,0,0) and 90 degrees, and without
			// copyAngle only the position moves.
			Near(active ? new Vector3(x, 2, 3) : new Vector3(x, 0, 0), target.transform.position);
			Near(Quaternion.Euler(0, angle, 0), target.transform.rotation);
		}
	}
}
