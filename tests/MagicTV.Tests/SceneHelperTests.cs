/*
 * Checks small scene helpers by building GameObjects in code, stepping the test host and asserting
 * transforms, material colours, render and physics settings, and opened URLs. MainCamera and Cube
 * set up a camera and a box with a renderer and a collider for the helpers to act on. Host.Step
 * and Host.Run advance frames with a given delta time, and that delta drives the time-based
 * helpers such as RotateObject, ColorChange and ClickableBehaviour.
 */
using System.Collections.Generic;
using ARM.animation.utils;
using SELRODOR.display;
using UnityEngine;
using Xunit;

namespace MagicTV.Tests
{
	/// <summary>SimpleView, RotateObject, ColorChange, LookAtLockAxis, AmIVisible, ClickableBehaviour,
	/// EnableClothController, GravityConfig, RenderSettiongsConfig.</summary>
	public class SceneHelperTests : EngineTest
	{
		const string Link = "http://127.0.0.1/more";

		// A camera at the origin looking along +z; the screen centre sees (0, 0, 10).
		static void MainCamera(Vector3 position)
		{
			var cam = new GameObject("MainCamera");
			cam.transform.position = position;
			cam.AddComponent<Camera>();
		}

		static GameObject Cube(string name, Vector3 position)
		{
			var go = new GameObject(name);
			go.transform.position = position;
			go.AddComponent<MeshRenderer>();
			go.AddComponent<BoxCollider>();
			return go;
		}

		[Fact]
		public void SimpleView_hides_and_shows_renderers_and_colliders_also_of_inactive_children_and_switches_activity()
		{
			var root = Cube("root", Vector3.zero);
			var child = Cube("child", Vector3.zero);
			child.transform.parent = root.transform;
			// The child is inactive, so the test shows Hide and Show also reaching inactive
			// children; the child's activeSelf stays false throughout.
			child.SetActive(false);

			SimpleView.Hide(root);
			Assert.False(child.GetComponent<Renderer>().enabled || child.GetComponent<Collider>().enabled
				|| root.GetComponent<Renderer>().enabled || root.GetComponent<Collider>().enabled);
			SimpleView.Show(root);
			Assert.True(child.GetComponent<Renderer>().enabled && child.GetComponent<Collider>().enabled
				&& root.GetComponent<Renderer>().enabled && root.GetComponent<Collider>().enabled);
			Assert.False(child.activeSelf);

			// setChildrenOnOff switches the activity of the given object itself, while Hide and
			// Show only enable or disable its components.
			SimpleView.setChildrenOnOff(false, root);
			Assert.False(root.activeSelf);
			SimpleView.setChildrenOnOff(true, root);
			Assert.True(root.activeSelf);
		}

		[Fact]
		public void EnableClothController_turns_its_cloth_on()
		{
			var go = new GameObject("flag");
			var cloth = go.AddComponent<Cloth>();
			cloth.enabled = false;
			var controller = go.AddComponent<EnableClothController>();
			controller.cloth = cloth;
			controller.EnableCloth();
			Assert.True(cloth.enabled);
		}

		[Fact]
		public void RotateObject_turns_about_y_and_each_full_turn_steps_ColorChange_to_the_next_colour()
		{
			var go = new GameObject("spin");
			go.transform.localRotation = Quaternion.Euler(30, 0, 0);
			var rotate = go.AddComponent<RotateObject>();
			// The steps below show 200 degrees of y per second of delta: after 0.1 s y is 20, and
			// after 1.1 s it is 220.
			rotate.speedy = 200f;
			var material = new Material { color = Color.black };
			var change = go.AddComponent<ColorChange>();
			change.materialToChangeColor = material;
			change.objetctToRotate = rotate;
			// The colour eases toward the current target entry. The target moves to the next entry
			// each time y wraps past 360, and starts over after the last one: colors[1], then
			// colors[2], then colors[0].
			change.colors = new[] { new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 1) };

			Host.Step(0.1f);   // eases 3 * 0.1 of the way to colors[1]
			AssertColor(0, 0.3f, 0, material.color);
			Host.Step(1f);     // y 220
			AssertColor(0, 1, 0, material.color);
			Host.Step(1f);     // y 420 wraps to 60: next colour
			AssertColor(0, 0, 1, material.color);
			Assert.Equal(30f, go.transform.localRotation.eulerAngles.x, 3);
			Assert.Equal(60f, go.transform.localRotation.eulerAngles.y, 3);
			Host.Run(2, 1f);   // y 460 wraps to 100: back to colors[0]
			AssertColor(1, 0, 0, material.color);
		}

		/// <summary>
		/// The camera is at -x and the target at +x of the origin, so facing the target gives y 90
		/// and facing the camera gives 270. A calibration of -120 gives 90 - 120 = -30, wrapped to
		/// 330, and lockY keeps y at 0 whatever the calibration.
		/// </summary>
		[Theory]
		[InlineData(false, false, 0f, 90f)]
		[InlineData(false, false, -120f, 330f)]
		[InlineData(false, true, 45f, 0f)]
		[InlineData(true, false, 0f, 270f)]
		public void LookAtLockAxis_faces_its_target_with_calibration_wrapped_and_locked_axes_kept(bool lookToCamera, bool lockY, float calibrationY, float expectedY)
		{
			MainCamera(new Vector3(-10, 0, 0));
			var target = new GameObject("target");
			target.transform.position = new Vector3(10, 0, 0);
			var look = new GameObject("look").AddComponent<LookAtLockAxis>();
			look.targetToLook = target;
			look.lookToCamera = lookToCamera;
			look.lockY = lockY;
			look.calibrationY = calibrationY;
			Host.Run(2);
			Assert.Equal(expectedY, look.transform.localRotation.eulerAngles.y, 2);
		}

		[Fact]
		public void AmIVisible_reports_when_the_camera_starts_and_stops_seeing_it()
		{
			MainCamera(Vector3.zero);
			var seen = new GameObject("thing").AddComponent<AmIVisible>();
			seen.transform.position = new Vector3(0, 0, 10);
			var changes = new List<string>();
			// The handler sees visible already updated, so each entry pairs the argument with the
			// field: True/True, then False/False once the object is behind the camera.
			seen.ChangeVisible = v => changes.Add(v + "/" + seen.visible);
			Host.Step();
			Assert.True(seen.visible);
			seen.transform.position = new Vector3(0, 0, -10);
			Host.Run(2);
			Assert.Equal(new[] { "True/True", "False/False" }, changes);
		}

		[Fact]
		public void ClickableBehaviour_opens_its_link_when_its_collider_is_tapped_then_stays_locked_for_3_seconds()
		{
			MainCamera(Vector3.zero);
			Cube("button", new Vector3(0, 0, 10)).AddComponent<ClickableBehaviour>()._externalLink = Link;
			var centre = new Vector3(640, 360, 0);

			// A press at (10,10) misses the box, which sits at the screen centre, so nothing
			// opens.
			Host.MouseDown(0, new Vector3(10, 10, 0));
			Host.Run(3, 0.1f);
			Assert.Empty(Host.OpenedUrls);

			Host.MouseDown(0, centre);
			// Holding the button for 2.5 s opens the link once. By 3.2 s the 3-second lock has run
			// out, and the still-held button opens it again.
			Host.Run(25, 0.1f);
			Assert.Equal(new[] { Link }, Host.OpenedUrls);
			Host.Run(7, 0.1f);
			Assert.Equal(2, Host.OpenedUrls.Count);

			// After release nothing opens in 4 s, while a new touch beginning at the centre opens
			// the link at once, just as a click does.
			Host.MouseUp(0, centre);
			Host.Run(40, 0.1f);
			Assert.Equal(2, Host.OpenedUrls.Count);
			Input.touches = new[] { new Touch { position = new Vector2(640, 360), phase = TouchPhase.Began } };
			Host.Step(0.1f);
			Assert.Equal(3, Host.OpenedUrls.Count);
		}

		[Fact]
		public void GravityConfig_sets_gravity_from_three_numbers_ignores_others_and_resets_to_earth()
		{
			var gravity = new GameObject("gravity").AddComponent<GravityConfig>();
			// Only a string of three bar-separated numbers changes gravity; "1|2" leaves the lunar
			// value in place.
			gravity.configByString("0|-1.62|0");
			gravity.configByString("1|2");
			Assert.Equal(new Vector3(0, -1.62f, 0), Physics.gravity);
			gravity.Reset();
			Assert.Equal(new Vector3(0, -9.81f, 0), Physics.gravity);
		}

		[Fact]
		public void RenderSettiongsConfig_sets_clamped_values_by_name_and_Reset_restores_the_scene_values()
		{
			RenderSettings.ambientIntensity = 0.4f;
			RenderSettings.reflectionBounces = 2;
			var config = new GameObject("render").AddComponent<RenderSettiongsConfig>();
			config.Reset();   // as the editor does when the component is added, before Start
			Host.Step();

			// The debug fields are applied on a later frame, which clears DebugSendNow; the value
			// 2 is clamped to the ambient maximum of 1.
			config.DebugMetadata = "ambientIntensity|2";
			config.DebugSendNow = true;
			Host.Run(2);
			Assert.Equal(1f, RenderSettings.ambientIntensity);
			Assert.False(config.DebugSendNow);

			// reflectionBounces is held between 1 and 5, and haloStrength is held at no less than
			// 0. A value that doesn't parse gives 0, while an unknown name or a missing value
			// changes nothing checked here.
			config.configByString("reflectionBounces|9");
			Assert.Equal(5, RenderSettings.reflectionBounces);
			config.configByString("reflectionBounces|0");
			Assert.Equal(1, RenderSettings.reflectionBounces);
			config.configByString("haloStrength|-3");
			config.configByString("reflectionIntensity|0.25");
			Assert.Equal(0f, RenderSettings.haloStrength);
			Assert.Equal(0.25f, RenderSettings.reflectionIntensity);
			config.configByString("ambientIntensity|dim");
			Assert.Equal(0f, RenderSettings.ambientIntensity);
			config.configByString("nothing|1");
			config.configByString("ambientIntensity");

			// Reset brings back the values recorded on its first call, 0.4 and 2, undoing every
			// configByString call since.
			config.Reset();
			Assert.Equal(0.4f, RenderSettings.ambientIntensity);
			Assert.Equal(2, RenderSettings.reflectionBounces);
		}

		static void AssertColor(float r, float g, float b, Color c)
		{
			// Each channel is compared within 1e-4, because the eased colours are floats.
			Assert.True(Mathf.Abs(c.r - r) < 1e-4f && Mathf.Abs(c.g - g) < 1e-4f && Mathf.Abs(c.b - b) < 1e-4f, "got " + c);
		}
	}
}
