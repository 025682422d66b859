/*
 * Drives the menu and load screens through a GUILoader built over a fresh WindowControlListScript,
 * clicking buttons by label and checking what the host reports as drawn. Gui builds the loader,
 * can prepare the load and menu screens before the loader itself, and steps once so the windows
 * settle. Press clicks each label with a step in between, so each click's window change is in
 * place before the next label is looked up, then steps once more. Drawn matches a drawn entry by
 * kind and label up to the " @" that follows the label, so a label that is only a prefix of a
 * longer one does not count.
 */
using System.Collections.Generic;
using System.Linq;
using MagicTV.abstracts.screens;
using MagicTV.globals.events;
using MagicTV.gui;
using MagicTV.gui.screens;
using UnityEngine;
using Xunit;

namespace MagicTV.Tests
{
	/// <summary>
	/// The menu's buttons, the PIN in the About window and the load screens' progress bars, through GUILoader
	/// and the windows of WindowControlListScript.
	/// </summary>
	public class MenuScreenTests : EngineTest
	{
		static GUILoader Gui(bool screensReady = false)
		{
			// Created before the loader so its windows exist before any screen is prepared; the
			// tests later read them through WindowControlListScript.Instance.
			new GameObject("Windows").AddComponent<WindowControlListScript>();
			GameObject gui = new GameObject("GUI");
			GUILoader loader = gui.AddComponent<GUILoader>();
			loader._initialSplashScreen = gui.AddComponent<InitialSplashScreen>();
			loader._loadScreen = gui.AddComponent<LoadScreenCircle>();
			loader._menuScreen = gui.AddComponent<MelneRaGUIScreen>();
			// With screensReady true the load and menu screens are prepared before the loader, so
			// the theory checks that the loader reaches ready either way.
			if (screensReady) {
				loader._loadScreen.prepare();
				loader._menuScreen.prepare();
			}
			loader.prepare();
			Host.Step();
			return loader;
		}

		static void Press(params string[] buttons)
		{
			foreach (string button in buttons) {
				Host.Click(button);
				Host.Step();
			}
			Host.Step();
		}

		static bool Drawn(string kindAndLabel)
		{
			return Host.Gui.Any(g => g.StartsWith(kindAndLabel + " @"));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void MenuButtonsReachTheContentAndDeviceEventsAndAboutShowsThePin(bool screensReady)
		{
			GUILoader loader = Gui(screensReady);
			Assert.True(loader.isComponentIsReady());
			List<string> heard = new List<string>();
			// Handlers on the global event singletons record the order in which the menu's buttons
			// raise their events.
			ContentEvents.GetInstance().onUpdate += () => heard.Add("update");
			DeviceEvents.GetInstance().onWantToClearCache += () => heard.Add("clear cache");
			DeviceEvents.GetInstance().onResetClicked += () => heard.Add("reset");
			ScreenEvents.GetInstance().onGoBackCalled += () => heard.Add("back");
			loader.getMenuScreen().show();
			// Update leaves an Updating box drawn until ContentEvents reports completion below;
			// Clear cache and Reset follow in the same press sequence.
			Press("Menu", "Update", "Clear cache", "Reset");
			Assert.True(Drawn("Box Updating..."));
			ContentEvents.GetInstance().RaiseUpdateComplete();
			Host.Step();
			Assert.True(Drawn("Box Content updated"));

			// The PIN reaches the About window through the device event, raised before About is
			// opened.
			DeviceEvents.GetInstance().RaiseDoPinRecived("1234");
			Press("About");
			Assert.True(Drawn("Label PIN: 1234"));
			// OK closes About and Back raises onGoBackCalled; afterwards the PIN label is gone,
			// and the Menu button stays until the menu screen is hidden.
			Press("OK", "Back");
			Assert.Equal(new[] { "update", "clear cache", "reset", "back" }, heard);
			Assert.False(Drawn("Label PIN: 1234"));
			Assert.True(Drawn("Button Menu"));
			loader.getMenuScreen().hide();
			Host.Step();
			Assert.False(Drawn("Button Menu"));
		}

		[Fact]
		public void LoadScreensDrawTheirProgressAndTheDownloadCancelButtonCancelsThem()
		{
			GUILoader loader = Gui();
			// The bar screen is added beside the loader rather than assigned to it, so the
			// loader's own screens stay the splash and the circle.
			LoadScreenBar bar = loader.gameObject.AddComponent<LoadScreenBar>();
			List<string> canceled = new List<string>();
			loader.getInitialSplashScreen().onLoadCanceled += () => canceled.Add("splash");
			loader.getLoadScreen().onLoadCanceled += () => canceled.Add("circle");
			Assert.True(Drawn("Box MagicTV"));

			// The splash writes its fraction straight into the shared download-progress window, so
			// 0.5 is readable there before any frame runs, and the bar, shown next, draws it as
			// 50%.
			loader.getInitialSplashScreen().setPercentLoaded(0.5f);
			Assert.Equal(0.5f, WindowControlListScript.Instance.WindowDownloadProgress.Progress);
			bar.show();
			Host.Step();
			Assert.True(Drawn("Box Loading 50%"));
			// Setting 0.25 on the bar changes the same shown percent; hiding the splash removes
			// its MagicTV box but not the bar's.
			bar.setPercentLoaded(0.25f);
			loader.getInitialSplashScreen().hide();
			Host.Step();
			Assert.True(Drawn("Box Loading 25%"));
			Assert.False(Drawn("Box MagicTV"));
			bar.hide();

			// Once the bar is hidden, the circle screen labels the same window Downloading instead
			// of Loading.
			loader.getLoadScreen().show();
			loader.getLoadScreen().setPercentLoaded(0.75f);
			Host.Step();
			Assert.False(Drawn("Box Loading 25%"));
			Assert.True(Drawn("Box Downloading 75%"));
			// One Cancel raises onLoadCanceled on both the splash and the circle, in that order,
			// even though the splash is hidden.
			Press("Cancel");
			Assert.Equal(new[] { "splash", "circle" }, canceled);
			loader.getLoadScreen().HideNow();
			Host.Step();
			Assert.False(Drawn("Box Downloading 75%"));
		}
	}
}
