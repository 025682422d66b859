/*
 * Drives the debug widgets through the host's GUI record. Each test reads Host.Gui as the controls
 * drawn in the last frame, written as "Kind label" strings with an " @x,y,w,h" rect where the
 * widget sets one, and clicks controls by label with Press. Covers DebugsConfigGui's on/off and
 * config windows, opened by tracking the "debug" image; DebugTracks paging tracks from a
 * FakeDeviceFileInfo; DebugMedianVector3; the orbiting debug camera; and LoadScreenFake's bar.
 */
using System.Collections.Generic;
using System.Linq;
using ARM.device;
using MagicTV.abstracts;
using MagicTV.abstracts.screens;
using MagicTV.globals;
using MagicTV.in_apps;
using MagicTV.processes;
using MagicTV.vo;
using SELRODOR.events;
using UnityEngine;
using Xunit;

namespace MagicTV.Tests
{
	/// <summary>DebugsConfigGui, DebugTracks, DebugMedianVector3, CameraOrbitDebugController, LoadScreenFake.</summary>
	public class DebugToolsTests : EngineTest
	{
		// The click is taken in the next frame; the window it opens is drawn in the frame after.
		static void Press(string label)
		{
			Host.Click(label);
			Host.Run(2);
		}

		static T Child<T>(GameObject parent, string name) where T : Component
		{
			var go = new GameObject(name);
			// The children are parented so that a panel given the root object finds their
			// components in its tree.
			go.transform.parent = parent.transform;
			return go.AddComponent<T>();
		}

		[Fact]
		public void DebugsConfigGui_opens_on_the_debug_image_and_walks_the_on_off_windows_with_history()
		{
			var tools = new GameObject("tools");
			var accel = Child<AccelerometerEventDispacher>(tools, "accel");
			Child<DelayToggleEvent>(tools, "delay");
			Child<GravityConfig>(tools, "gravity");
			// Inside the searched tree: the panel leaves itself out of its lists.
			var panel = Child<DebugsConfigGui>(tools, "panel");
			panel.gameObjectsToFind = new[] { tools };
			Host.Step();
			// Tracking any image other than "debug" leaves the panel closed.
			AREvents.GetInstance().RaiseTrackIn("other");
			Host.Step();
			Assert.Empty(Host.Gui);

			AREvents.GetInstance().RaiseTrackIn("debug");
			Host.Step();
			// There are two on/off components, accel and delay, since the panel leaves itself out,
			// and three configurables: accel, delay and gravity.
			Assert.Equal(new[] { "Label [ panel ]", "Button OnOffs (2) ", "Button Configs (3) " }, Host.Gui);

			Press("OnOffs (2) ");
			Assert.Equal(new[] { "Label [ onOffs ]", "Button VOLTAR", "SelectionGrid accel|delay" }, Host.Gui);
			Press("accel");
			Assert.Contains("Button accel[TURN OFF]", Host.Gui);
			// The button turns accel off and its label changes to TURN ON.
			Press("accel[TURN OFF]");
			Assert.False(accel.isActive());
			Assert.Contains("Button accel[TURN ON]", Host.Gui);

			// VOLTAR goes back one window at a time: from accel to the on/off list, then to the
			// main panel.
			Press("VOLTAR");
			Assert.Contains("SelectionGrid accel|delay", Host.Gui);
			Press("VOLTAR");
			Assert.Contains("Button OnOffs (2) ", Host.Gui);

			Press("Configs (3) ");
			Assert.Equal(new[] { "Label [ configs ]", "Button VOLTAR", "Button accel [conf]", "Button delay [conf]", "Button gravity [conf]" }, Host.Gui);

			// Once the panel is turned off, the next frame draws nothing.
			panel.turnOff();
			Host.Step();
			Assert.Empty(Host.Gui);
		}

		[Fact]
		public void DebugsConfigGui_without_on_offs_lists_the_configurables_and_goes_back_step_by_step()
		{
			var tools = new GameObject("tools");
			Child<GravityConfig>(tools, "gravity");
			// Outside the searched tree: the panel is an on/off component itself.
			var panel = new GameObject("panel").AddComponent<DebugsConfigGui>();
			panel.gameObjectsToFind = new[] { tools };
			panel.turnOn();
			Host.Step();
			// Without on/off components in the tree, no OnOffs button is drawn.
			Assert.Equal(new[] { "Label [ panel ]", "Button Configs (1) " }, Host.Gui);
			Press("Configs (1) ");
			Assert.Equal(new[] { "Label [ configs ]", "Button VOLTAR", "Button gravity [conf]" }, Host.Gui);
			Press("gravity [conf]");
			Assert.Equal(new[] { "Label [ gravity ]", "Button VOLTAR" }, Host.Gui);
			Press("VOLTAR");
			Assert.Equal("Label [ configs ]", Host.Gui[0]);
			Press("VOLTAR");
			Assert.Equal("Label [ panel ]", Host.Gui[0]);
		}

		[Fact]
		public void DebugTracks_pages_the_tracks_and_plays_the_chosen_one()
		{
			var info = new GameObject("info").AddComponent<FakeDeviceFileInfo>();
			info.commit(new ResultRevisionVO { bundles = new BundleVO[0] });
			// Nine tracks, t0 to t8, are shown seven per page: page 0 holds t0 to t6 with a ">"
			// button, and page 1 holds t7 and t8 with a "<" button.
			info.tracks = Enumerable.Range(0, 9).Select(i => "t" + i).ToList();
			var manager = new GameObject("manager").AddComponent<MelneRaManager>();
			manager.MelneRaTypes = new MelneRaAbstract[0];
			manager.deviceFileInfo = info;
			manager.prepare();
			new GameObject("presentation").AddComponent<PresentationController>().melneRaManager = manager;
			var tracked = new List<string>();
			AREvents.GetInstance().onTrackIn += s => tracked.Add(s);
			var debug = new GameObject("tracks").AddComponent<DebugTracks>();
			debug.fileInfo = info;
			Host.Step();
			Assert.Empty(Host.Gui);

			debug.turnOn();
			Host.Step();
			// While closed, the view draws only the MOSTRAR button, in a 320 by 72 rect at the
			// origin.
			Assert.Equal(new[] { "Button MOSTRAR @0,0,320,72" }, Host.Gui);
			Press("MOSTRAR");
			var labels = Host.Gui.Select(g => g.Substring(0, g.IndexOf(" @"))).ToArray();
			Assert.Equal(new[] { "Button t0", "Button t1", "Button t2", "Button t3", "Button t4", "Button t5", "Button t6",
				"Button [0]", "Button >", "Button FECHAR" }, labels);
			// Track buttons sit at x 320 with width 640 and height 72, starting at y 144 for t0.
			Assert.Equal("Button t0 @320,144,640,72", Host.Gui[0]);

			Press(">");
			labels = Host.Gui.Select(g => g.Substring(0, g.IndexOf(" @"))).ToArray();
			Assert.Equal(new[] { "Button t7", "Button t8", "Button [1]", "Button <", "Button FECHAR" }, labels);

			// canTrack is set only around the click and reset in finally, together with
			// PresentationController.tracking, so these static values do not carry into other
			// tests.
			AppRoot.canTrack = true;
			try {
				Press("t8");
			} finally {
				AppRoot.canTrack = false;
				PresentationController.tracking = false;
			}
			// Choosing t8 raises one track-in for it and one vibration.
			Assert.Equal(new[] { "t8" }, tracked);
			Assert.Equal(1, Host.Vibrations);

			Press("FECHAR");
			Assert.Equal(new[] { "Button MOSTRAR @0,0,320,72" }, Host.Gui);
		}

		[Fact]
		public void DebugMedianVector3_shows_the_median_and_the_mean_of_its_four_rotations()
		{
			var debug = new GameObject("median").AddComponent<DebugMedianVector3>();
			debug.vec1 = new Vector4(0, 10, 0, 0);
			debug.vec2 = new Vector4(0, 20, 0, 0);
			debug.vec3 = new Vector4(0, 30, 0, 0);
			debug.vec4 = new Vector4(0, 100, 0, 0);
			Host.Run(2);
			// The median of 10, 20, 30 and 100 is the average of the middle pair, 25; the expected
			// mean of 39.41 is not the plain mean of the y values, which is 40.
			Assert.Equal(25f, debug.median.y, 2);
			Assert.Equal(39.41f, debug.mean.y, 2);
		}

		[Fact]
		public void CameraOrbitDebugController_turns_by_degrees_per_frame_around_the_pivot_and_looks_at_it()
		{
			var orbit = new GameObject("cam").AddComponent<CameraOrbitDebugController>();
			orbit.transform.position = new Vector3(0, 0, -10);
			orbit.upAngle = 90f;
			orbit.leftAngle = 0f;
			// A 0.5 s frame turns the camera 90 degrees around the origin, and a second frame of
			// only 0.01 s turns it another 90, so the turn is per frame and not scaled by time;
			// forward always points back at the origin.
			Host.Step(0.5f);
			AssertNear(new Vector3(-10, 0, 0), orbit.transform.position);
			AssertNear(Vector3.right, orbit.transform.forward);
			Host.Step(0.01f);
			AssertNear(new Vector3(0, 0, 10), orbit.transform.position);
			AssertNear(Vector3.back, orbit.transform.forward);
		}

		[Fact]
		public void LoadScreenFake_draws_the_percent_and_an_easing_bar_while_shown()
		{
			var screen = new GameObject("load").AddComponent<LoadScreenFake>();
			screen.setPercentLoaded(0.456f);
			Host.Step();
			// setPercentLoaded alone draws nothing until show is called.
			Assert.Empty(Host.Gui);

			screen.show();
			Host.Step(0.5f);
			Assert.Equal(new[] { "Box LoadScreenFake UNSPECIFIC @100,10,600,30", "Box mensagem do sistema: @100,100,600,30",
				"Box porcentagem: 46% @100,200,600,30", "Box  @100,230,138,10" }, Host.Gui);
			Host.Step(0.5f);
			Assert.Equal("Box  @100,230,207,10", Host.Gui[3]);

			screen.hide();
			Host.Step();
			Assert.Empty(Host.Gui);
		}

		static void AssertNear(Vector3 expected, Vector3 actual)
		{
			// The failure message shows both vectors through Vector3.ToString, rounded to one
			// decimal place.
			Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " got " + actual);
		}
	}
}
