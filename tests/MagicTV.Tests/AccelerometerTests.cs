/*
 * Drives the accelerometer components by setting Input.acceleration and running the host for one
 * 0.1 s frame per sample. A dispatcher's move and shake start and end events, its per-sample move
 * factors and its change values are collected into lists and compared with expected sequences. The
 * toggles built on it (move, inverted, delay, change, track-in and inverted-filter) are wired to a
 * dispatcher or a source, and their on and off callbacks are logged through Listen.
 * SmoothLevelController is checked against the tween speeds it writes into a SmoothPlugin.
 */
using System.Collections.Generic;
using System.Linq;
using ARM.abstracts;
using ARM.device;
using ARM.device.accelerometer;
using ARM.transform.filters;
using MagicTV.globals;
using SELRODOR.events;
using UnityEngine;
using Xunit;

namespace MagicTV.Tests
{
	/// <summary>Accelerometer move and shake events, the toggles built on them, SmoothLevelController.</summary>
	public class AccelerometerTests : EngineTest
	{
		/// <summary>
		/// The reading treated as still; X(x) keeps its y and z and only sets x, so X(0.1f) differs
		/// from it by 0.1 on x alone.
		/// </summary>
		static readonly Vector3 Rest = new Vector3(0, 0, -1);

		// Each 0.1 s frame is one accelerometer sample.
		static void Sample(Vector3 acceleration, int frames = 1)
		{
			// The input stays set for every frame of the run, so Sample(v, 5) feeds five equal
			// samples.
			Input.acceleration = acceleration;
			Host.Run(frames, 0.1f);
		}

		static Vector3 X(float x) { return new Vector3(x, 0, -1); }

		/// <summary>
		/// Each listener appends a fixed word, so one list records the order of move and shake
		/// starts and ends together.
		/// </summary>
		static AccelerometerEventDispacher Dispatcher(List<string> log)
		{
			var d = new GameObject("accel").AddComponent<AccelerometerEventDispacher>();
			d.addOnMoveInitListener(() => log.Add("move"));
			d.addOnMoveEndListener(() => log.Add("moveEnd"));
			d.addOnShakeInitListener(() => log.Add("shake"));
			d.addOnShakeEndListener(() => log.Add("shakeEnd"));
			return d;
		}

		static List<string> Listen(ToggleOnOffAbstract toggle)
		{
			var log = new List<string>();
			toggle.addTurnOnChange(() => log.Add("on"));
			toggle.addTurnOffChange(() => log.Add("off"));
			return log;
		}

		static T Add<T>(string name) where T : Component
		{
			return new GameObject(name).AddComponent<T>();
		}

		[Fact]
		public void Move_and_shake_start_and_end_once_per_episode_and_shake_needs_movement()
		{
			var log = new List<string>();
			var d = Dispatcher(log);
			// Still samples raise nothing.
			Sample(Rest, 5);
			Assert.Empty(log);
			// A 0.1 change on x starts a move but no shake; 0.3 then also starts a shake, and the
			// return to rest ends both, shake first.
			Sample(X(0.1f), 2);
			Assert.Equal(new[] { "move" }, log);
			Sample(X(0.3f));
			Assert.Equal(new[] { "move", "shake" }, log);
			Sample(Rest);
			Assert.Equal(new[] { "move", "shake", "shakeEnd", "moveEnd" }, log);

			// With every movement tolerance at 1, a 0.3 change is not a movement, so no shake
			// starts either, because a shake needs a move.
			d.movementToleranceX = d.movementToleranceY = d.movementToleranceZ = 1f;
			Sample(X(0.3f));
			Assert.Equal(4, log.Count);
		}

		[Fact]
		public void Move_factors_go_out_while_moving_and_change_is_measured_from_the_first_sample_capped_at_1()
		{
			var d = Dispatcher(new List<string>());
			var factors = new List<Vector3>();
			var changes = new List<float>();
			d.addOnMoveListener(f => factors.Add(f));
			d.addChangeEventListener(c => changes.Add(c));
			// Only changes above 0.02 reach the change list: the 0.14 sample gives 0.04/6, about
			// 0.0067, and is dropped, while 8.1 gives 8/6 and is capped to 1.
			d.toleranceChangePercent = 0.02f;
			Sample(Rest, 10);
			Sample(X(0.1f));   // first move sample: stored only
			Sample(X(0.3f));   // (0.2/2)/3 from the first
			Sample(X(0.14f));  // 0.04/6 from the first: under the tolerance
			Sample(X(8.1f));   // 8/6 capped at 1
			Sample(Rest, 3);

			// Every moving sample yields a factor equal to the raw x value, and the closing rest
			// samples add none.
			Assert.Equal(new[] { 0.1f, 0.3f, 0.14f, 8.1f }, factors.Select(f => f.x).ToArray(), new FloatEq(1e-4f));
			Assert.Equal(new[] { 0.2f / 6f, 1f }, changes.ToArray(), new FloatEq(1e-4f));
		}

		[Fact]
		public void ConfigByString_sets_tolerances_and_debug_and_Reset_restores_the_start_values()
		{
			var log = new List<string>();
			var d = Dispatcher(log);
			Sample(Rest, 5);
			// The first field is the shake tolerance, as the later "0.3" call shows; with these
			// values a 0.12 change on x starts no move, and the debug GUI's +shake button is
			// drawn.
			d.configByString("0.5|0.2|0.2|0.2|0.1|10|1");
			Sample(X(0.12f));
			Assert.Empty(log);
			Assert.Contains(Host.Gui, g => g.StartsWith("RepeatButton +shake"));

			// Reset brings back the start values, so the same 0.12 change now starts a move and
			// the debug buttons are gone.
			d.Reset();
			Sample(X(0.12f));
			Assert.Equal(new[] { "move" }, log);
			Assert.DoesNotContain(Host.Gui, g => g.StartsWith("RepeatButton +shake"));

			// A single field changes only the shake tolerance, and an empty string changes
			// nothing; X keeps its start value of 0.0662.
			d.configByString("0.3");
			d.configByString("");
			Assert.Equal(0.3f, d.shakeTolerance);
			Assert.Equal(0.0662f, d.movementToleranceX);
		}

		[Fact]
		public void Debug_gui_shows_the_state_and_held_buttons_tune_the_tolerances()
		{
			var d = Dispatcher(new List<string>());
			d.onGUIDebug = true;
			Sample(Rest, 5);
			Sample(X(0.1f));
			// After a 0.1 change, the label reads IS MOVING but not IS SHAKING.
			Assert.Contains(Host.Gui, g => g.StartsWith("Label") && g.Contains("IS MOVING") && !g.Contains("IS SHAKING"));

			Host.Hold("+shake");
			Host.Hold("-mov X");
			Host.Run(3);
			Host.Release("+shake");
			Host.Release("-mov X");
			Host.Run(2);
			// Holding the buttons over three frames takes movementToleranceX from its start value
			// of 0.0662 down to 0.0659.
			Assert.Equal(0.1465f, d.shakeTolerance, 4);
			Assert.Equal(0.0659f, d.movementToleranceX, 4);
		}

		/// <summary>
		/// One move (two 0.1 samples, then rest) makes the plain toggle log on then off and the
		/// invert kind off then on; InvertToggleEvent mirrors whichever toggle it wraps.
		/// </summary>
		[Theory]
		[InlineData(false, "on,off", "off,on")]
		[InlineData(true, "off,on", "on,off")]
		public void Move_toggles_follow_move_start_and_end_and_InvertToggleEvent_reverses_them(bool invert, string expected, string inverted)
		{
			var d = Dispatcher(new List<string>());
			ToggleOnOffAbstract toggle, alone;
			if (invert) {
				var t = Add<AccelerometerInvertEventToggleOnOff>("t");
				t.accelerometerEvent = d;
				toggle = t;
				alone = Add<AccelerometerInvertEventToggleOnOff>("alone");
			} else {
				var t = Add<AccelerometerEventToggleOnOff>("t");
				t.accelerometerEvent = d;
				toggle = t;
				alone = Add<AccelerometerEventToggleOnOff>("alone");
			}
			var inv = Add<InvertToggleEvent>("inv");
			inv.toggle = toggle;
			var log = Listen(toggle);
			var invLog = Listen(inv);
			var aloneLog = Listen(alone);

			Sample(Rest, 5);
			Sample(X(0.1f), 2);
			Sample(Rest, 2);

			Assert.Equal(expected, string.Join(",", log));
			Assert.Equal(inverted, string.Join(",", invLog));
			// The toggle with no accelerometerEvent set logs a single on and never changes, for
			// either kind.
			Assert.Equal(new[] { "on" }, aloneLog);
		}

		[Fact]
		public void DelayToggleEvent_fires_after_its_delay_and_a_new_request_cancels_the_pending_one()
		{
			var src = Add<DebugToggleOnOff>("src");
			var delay = Add<DelayToggleEvent>("delay");
			delay.toggle = src;
			delay._active = true;
			delay.delayToOn = delay.delayToOff = 0.5f;
			var srcLog = Listen(src);
			var log = Listen(delay);
			// src never changes on its own, so nothing is logged.
			Host.Run(3, 0.1f);
			Assert.Empty(srcLog);

			// With a 0.5 s delay and 0.1 s frames, three frames after src turns on are too few,
			// and by eight the delayed on has arrived.
			src.ligado = true;
			Host.Run(3, 0.1f);
			Assert.Empty(log);
			Host.Run(5, 0.1f);
			Assert.Equal(new[] { "on" }, log);

			// src goes off and back on within two frames, before the 0.5 s off delay ends, so the
			// pending off is dropped and only a second on comes through, while src itself logs on,
			// off, on.
			src.ligado = false;
			Host.Run(2, 0.1f);
			src.ligado = true;
			Host.Run(10, 0.1f);
			Assert.Equal(new[] { "on", "on" }, log);
			Assert.Equal(new[] { "on", "off", "on" }, srcLog);
		}

		[Fact]
		public void DelayToggleEvent_freezes_while_off_and_Reset_restores_the_inspector_delays()
		{
			var src = Add<DebugToggleOnOff>("src");
			var delay = Add<DelayToggleEvent>("delay");
			delay.toggle = src;
			delay._active = true;
			delay.delayToOn = delay.delayToOff = 0.5f;
			var log = Listen(delay);
			Host.Step(0.1f);

			// While the delay component is off, src turning on is not passed on even after a full
			// second; after turnOn, the delayed on arrives within eight frames.
			delay.turnOff();
			src.ligado = true;
			Host.Run(10, 0.1f);
			Assert.Empty(log);
			delay.turnOn();
			Host.Run(8, 0.1f);
			Assert.Equal(new[] { "on" }, log);

			// With both delays at 0, the off passes in the same frame.
			delay.configByString("0|0");
			src.ligado = false;
			Host.Step(0.1f);
			Assert.Equal(new[] { "on", "off" }, log);

			// Reset brings back the 0.5 s delays, so three frames are not enough but eight are.
			delay.Reset();
			src.ligado = true;
			Host.Run(3, 0.1f);
			Assert.Equal(2, log.Count);
			Host.Run(5, 0.1f);
			Assert.Equal(new[] { "on", "off", "on" }, log);
		}

		/// <summary>
		/// The step from 0.1 to 0.3 raises a change of 0.2/6, above the 0.02 tolerance. With
		/// delayToOn at 0 the toggle turns on at once and goes off within six rest frames, past
		/// delayToOff 0.3; with delayToOn at 1 the on never arrives and only the off is logged.
		/// </summary>
		[Theory]
		[InlineData(0f, "on,off")]
		[InlineData(1f, "off")]
		public void ChangeEventToggleOnOff_turns_on_for_a_change_and_off_after_delayToOff(float delayToOn, string expected)
		{
			var d = Dispatcher(new List<string>());
			d.toleranceChangePercent = 0.02f;
			var t = Add<ChangeEventToggleOnOff>("change");
			t.PluginChange = d;
			t._active = true;
			t.delayToOn = delayToOn;
			t.delayToOff = 0.3f;
			var log = Listen(t);
			Sample(Rest, 10);
			Sample(X(0.1f));
			Sample(X(0.3f));
			Assert.Equal(delayToOn > 0 ? "" : "on", string.Join(",", log));
			Sample(Rest, 6);
			Assert.Equal(expected, string.Join(",", log));
		}

		/// <summary>
		/// With ResetOnTrackin, finding the image logs an off before the on; otherwise it logs just
		/// the on, and losing the image logs the off.
		/// </summary>
		[Theory]
		[InlineData(true, "off,on,off")]
		[InlineData(false, "on,off")]
		public void TrackInToggleOnOff_follows_the_image_tracking(bool resetOnTrackin, string expected)
		{
			var t = Add<TrackInToggleOnOff>("track");
			t.ResetOnTrackin = resetOnTrackin;
			var log = Listen(t);
			Host.Step();
			AREvents.GetInstance().RaiseTrackIn("img");
			AREvents.GetInstance().RaiseTrackOut("img");
			Assert.Equal(expected, string.Join(",", log));
		}

		[Fact]
		public void InvertFilterActiveToggleOnOff_is_off_while_its_filter_filters()
		{
			var filter = Add<ZeroFilter>("filter");
			var t = Add<InvertFilterActiveToggleOnOff>("inv");
			t.filterToInvertActive = filter;
			var log = Listen(t);
			Host.Run(2);
			Assert.Equal(new[] { "off" }, log);
			filter.byPass = true;
			Host.Run(2);
			filter.byPass = false;
			Host.Step();
			filter._active = false;
			Host.Step();
			// The toggle is off while the filter works; byPass or an inactive filter turns it on,
			// and clearing byPass turns it off again.
			Assert.Equal(new[] { "off", "on", "off", "on" }, log);
		}

		/// <summary>
		/// The tilted sample sets the angle speed to 0.6 when angleMaxSmooth is 1 and to 0.01 when
		/// it is 0.01, while the position speed is 0.35 in both cases; one rest sample puts both
		/// back to 0.2.
		/// </summary>
		[Theory]
		[InlineData(1f, 0.6f)]
		[InlineData(0.01f, 0.01f)]
		public void SmoothLevelController_scales_the_tween_speeds_while_moving_and_restores_them(float angleMax, float expectedAngle)
		{
			var d = Dispatcher(new List<string>());
			var smooth = Add<SmoothPlugin>("smooth");
			var c = Add<SmoothLevelController>("level");
			c.smoothFollowToControl = smooth;
			c.accelerometerEventDispatcher = d;
			c.angleMaxSmooth = angleMax;
			c.positionMaxSmooth = 1f;
			c.positionRatio = 0.5f;
			Sample(Rest, 10);
			Sample(new Vector3(0.2f, -0.5f, -0.9f));
			Assert.Equal(expectedAngle, smooth.tweenSpeedAngle, 4);
			Assert.Equal(0.35f, smooth.tweenSpeedPosition, 4);
			Sample(Rest);
			Assert.Equal(0.2f, smooth.tweenSpeedAngle);
			Assert.Equal(0.2f, smooth.tweenSpeedPosition);
		}

		/// <summary>
		/// A tolerant float comparer for the sequence asserts; the constant hash keeps near-equal
		/// values from being split by their hash codes.
		/// </summary>
		class FloatEq : IEqualityComparer<float>
		{
			readonly float _tolerance;
			public FloatEq(float tolerance) { _tolerance = tolerance; }
			public bool Equals(float a, float b) { return Mathf.Abs(a - b) <= _tolerance; }
			public int GetHashCode(float f) { return 0; }
		}
	}
}
