/*
 * Tests of the app state events raised by host focus and pause calls, of DeviceInfo values kept in
 * PlayerPrefs across a reload, and of InternetInfo's wifi flag for each network reachability.
 */
using System.Collections.Generic;
using ARM.abstracts.internet;
using ARM.device.internet;
using GARMETRA.device;
using UnityEngine;
using Xunit;

namespace MagicTV.Tests
{
	/// <summary>App pause, resume and awake events; DeviceInfo in PlayerPrefs; InternetInfo.
	/// (Vibrate is covered where a recognised image plays: DebugToolsTests.)</summary>
	public class DeviceTests : EngineTest
	{
		[Fact]
		public void App_state_events_follow_pause_resume_and_regained_focus()
		{
			var log = new List<string>();
			DeviceAppStateMachineEvents.AddPauseEventHandler(() => log.Add("pause"));
			DeviceAppStateMachineEvents.AddResumeEventHandler(() => log.Add("resume"));
			DeviceAppStateMachineEvents.AddAwakeEventHandler(() => log.Add("awake"));
			Host.Step();

			// Only the first focus gain gives awake. Pause gives pause, the focus loss while
			// paused adds nothing, unpause gives resume, and the next focus gain gives awake
			// again.
			Host.Focus(true);
			Host.Focus(true);
			Host.Pause(true);
			Host.Focus(false);
			Host.Pause(false);
			Host.Focus(true);
			Assert.Equal(new[] { "awake", "pause", "resume", "awake" }, log);
		}

		[Fact]
		public void DeviceInfo_keeps_pin_token_and_saved_version_id_in_PlayerPrefs()
		{
			var info = new GameObject("device").AddComponent<DeviceInfo>();
			Assert.False(info.hasNotificationToken());
			Assert.Equal(0, info.GetCurrentInfoVersionControlId());
			info.SetCurrentInfoVersionControlId(0);
			info.SaveCurrentInfoVersionControlId();
			Assert.Equal(0, info.GetCurrentInfoVersionControlId());

			info.setPin("1234");
			Assert.Equal("1234", info.getPin());
			info.setPin("4321");
			Assert.Equal("4321", info.getPin());
			info.setNotificationToken("");
			// Set alone does not change what Get returns; only after Save and the reload below
			// does Get read 12.
			info.SetCurrentInfoVersionControlId(12);
			Assert.Equal(0, info.GetCurrentInfoVersionControlId());
			info.SaveCurrentInfoVersionControlId();

			Host.DataPath = DataPath;   // reloads PlayerPrefs from the file
			var again = new GameObject("device2").AddComponent<DeviceInfo>();
			Assert.Equal("4321", again.getPin());
			// An empty token still counts as set once it has been stored.
			Assert.True(again.hasNotificationToken());
			Assert.Equal("", again.getNotificationToken());
			Assert.Equal(12, again.GetCurrentInfoVersionControlId());
		}

		[Theory]
		[InlineData(NetworkReachability.NotReachable, false)]
		[InlineData(NetworkReachability.ReachableViaCarrierDataNetwork, false)]
		[InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, true)]
		public void InternetInfo_reports_wifi_only_on_a_local_network_and_becomes_ready(NetworkReachability reachability, bool wifi)
		{
			var before = Host.Reachability;   // Host.Reset keeps it
			Host.Reachability = reachability;
			// isWifi is static and starts opposite to the expected value, so the last assert shows
			// that prepare wrote it.
			InternetInfoAbstract.isWifi = !wifi;
			var internet = new GameObject("internet").AddComponent<InternetInfo>();
			var ready = false;
			internet.AddCompoentIsReadyEventHandler(() => ready = true);
			try {
				internet.prepare();
			} finally {
				// Restored in finally so that a failing prepare cannot leave this reachability in
				// place for later tests.
				Host.Reachability = before;
			}
			Assert.True(ready);
			Assert.Equal(wifi, internet.hasWifi());
			Assert.Equal(wifi, InternetInfoAbstract.isWifi);
		}
	}
}
