/*
 * Runs the example app's content update end to end against a local content server. The server's
 * folder holds content.json, and its state.json records registered devices, tokens and metadata.
 * Each test serves the content, optionally editing the bundles first, builds the scene with Start,
 * and steps frames until a condition holds. It then checks the load bar, logs, PlayerPrefs, files
 * under DataPath and the server state. Restart keeps DataPath and the stored scene builder, so a
 * second start sees the first start's files and prefs, while DeviceInfo's static is cleared as in
 * a new process. Dialogs raised by failed requests are answered through MobileNativeDialog.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using MagicTV.globals;
using MagicTV.update.comm;
using MagicTV.utils.chroma.vuforia;
using UnityEngine;
using Xunit;

namespace MagicTV.Tests
{
	/// <summary>
	/// The content update through the scene the example builds (Example.Scene.Build) and the content server on
	/// 127.0.0.1: first start, second start, content changes, the errors and their dialogs, the token and the metadata,
	/// the menu's Update; and the example's device actions.
	/// </summary>
	public class UpdateTests : EngineTest, IDisposable
	{
		/// <summary>A new process starts with the version to save at 0 (a static of DeviceInfo).</summary>
		class NewProcess : DeviceInfo
		{
			/// <summary>
			/// Resets the static that would otherwise carry the value from the first start into a
			/// restart.
			/// </summary>
			public static void Clear() { _lastInfoVersionControlIdToSave = 0; }
		}

		/// <summary>
		/// The server is stopped in Dispose. silent is a listener that is started but never
		/// answers.
		/// </summary>
		ContentServer.Server server;
		TcpListener silent;
		/// <summary>
		/// These are the load bar labels seen on every frame of Run, so a percentage drawn only
		/// briefly is still caught.
		/// </summary>
		readonly List<string> bar = new List<string>();

		public UpdateTests()
		{
			NewProcess.Clear();
			// Dialogs left open by an earlier test would make the Open.Count conditions true at
			// once.
			MobileNativeDialog.Open.Clear();
		}

		public new void Dispose()
		{
			if (server != null) server.Stop();
			if (silent != null) silent.Stop();
			base.Dispose();
		}

		string Folder { get { return Path.Combine(DataPath, "server"); } }

		/// <summary>The content server on its data folder (the sample, edited by edit before it starts).</summary>
		void Serve(int port = 0, Action<JsonArray> edit = null)
		{
			// Port 0 lets the server take any free port. Tests pass an earlier port to bring the
			// server back at the URLs the app already uses.
			server = new ContentServer.Server(Folder, port);
			if (edit != null) Edit(edit);
			server.Start();
		}

		/// <summary>
		/// Rewrites content.json in place. A change made while the server runs shows up at the
		/// app's next start as a new revision.
		/// </summary>
		void Edit(Action<JsonArray> bundles)
		{
			string path = Path.Combine(Folder, "content.json");
			JsonNode content = JsonNode.Parse(File.ReadAllText(path));
			bundles(content["bundles"].AsArray());
			File.WriteAllText(path, content.ToJsonString());
		}

		/// <summary>Builds the scene as the example does (and as LoadLevel builds it again) and runs until done,
		/// keeping the load bar's labels.</summary>
		void Start(string info = null, string ping = null, int timeout = 10000, Func<bool> done = null)
		{
			// The register URL is taken before info gets its default: from the server when there
			// is one, otherwise from the given info URL with /info replaced by /device.
			string register = server != null ? server.RegisterUrl : info.Replace("/info", "/device");
			info = info ?? server.InfoUrl;
			ping = ping ?? server.PingUrl;
			// The builder is kept on Host so that Restart, and a reload of the level, build the
			// same scene again.
			Host.SceneBuilder = () => Example.Scene.Build(info, ping, register, timeout);
			Host.SceneBuilder();
			Run(done ?? (() => AppRoot.canTrack));
		}

		void Run(Func<bool> done)
		{
			Assert.True(Host.RunUntil(() => {
				// Each frame's labels that start with Box Loading are kept before done is checked.
				bar.AddRange(Host.Gui.Where(g => g.StartsWith("Box Loading")));
				return done();
			}, 600));
		}

		/// <summary>The app starts again on the same data: a new process, PlayerPrefs read from the file.</summary>
		void Restart(Func<bool> done = null)
		{
			// Host.Reset clears the engine state. DataPath is then set again, so the files and
			// PlayerPrefs of the earlier start are read back.
			Host.Reset();
			Host.DataPath = DataPath;
			NewProcess.Clear();
			Host.SceneBuilder();
			Run(done ?? (() => AppRoot.canTrack));
		}

		string Local(string relative) { return Path.Combine(DataPath, relative); }

		JsonNode ServerState() { return JsonNode.Parse(File.ReadAllText(Path.Combine(Folder, "state.json"))); }

		static bool Drawn(string control) { return Host.Gui.Any(g => g.StartsWith(control + " @")); }

		int Logged(string text) { return Host.Logs.Count(l => l.Contains(text)); }

		static int FreePort()
		{
			// The OS picks a free port for the listener, and stopping it leaves a port where
			// connections are refused, which acts as a server that is down.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		void Press(params string[] labels)
		{
			// One step after each click lets the next screen appear before its label is clicked,
			// and a final step draws the last screen.
			foreach (string label in labels) {
				Host.Click(label);
				Host.Step();
			}
			Host.Step();
		}

		const string Zip = "bundles/tracking/1/1-1_tracking.zip";
		/// <summary>
		/// This write time is far in the past: if a file still has it after a restart, the file was
		/// not downloaded again.
		/// </summary>
		static readonly DateTime Old = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		[Fact]
		public void FirstStartFetchesTheRevisionDownloadsAndUnpacksTheDatasetRegistersOnceAndShowsThePin()
		{
			Serve();
			Start();

			Assert.Equal("1", AppRoot.revision);
			Assert.Contains("\"revision\":\"1\"", File.ReadAllText(Local("deviceInfo/revision.json")));
			Assert.Equal(1, PlayerPrefs.GetInt("current_request_version"));
			Assert.True(File.Exists(Local(Zip)));
			Assert.True(File.Exists(Local("tracks/track_1-1/magictv.xml")));
			// The bar showed some value between 0% and 100%, so download progress was reported.
			Assert.Contains(bar, l => !l.StartsWith("Box Loading 0%") && !l.StartsWith("Box Loading 100%"));
			// The device registered once: the server's last device id is 1, and the pin "1" is
			// saved and later shown in About.
			Assert.Equal(1, PlayerPrefs.GetInt("device_id_saved"));
			Assert.Equal(1, (int)ServerState()["lastDeviceId"]);
			Assert.Equal("1", PlayerPrefs.GetString("pin"));
			Run(() => Drawn("Button Menu"));
			Assert.Equal(2, GameObject.Find("tracks").transform.childCount);
			Press("Menu", "About");
			Assert.True(Drawn("Label PIN: 1"));
		}

		[Fact]
		public void SecondStartFindsNothingNewDownloadsNothingAndNeitherRegistersNorSendsTheTokenAgain()
		{
			Serve();
			Start();
			// Old marks the zip, so a download on restart would show as a new write time.
			File.SetLastWriteTimeUtc(Local(Zip), Old);
			Restart();

			// A second start with unchanged content only pings. There is no revision request, no
			// request string and no device call, and the zip keeps its Old time.
			Assert.Equal(1, Logged("PING:"));
			Assert.Equal(0, Logged("REQUEST DE APRESENTAÇÕES"));
			Assert.Equal(0, Logged("REQUEST String"));
			Assert.Equal(0, Logged("/info?method=device"));
			Assert.Equal(Old, File.GetLastWriteTimeUtc(Local(Zip)));
			Assert.Equal(1, (int)ServerState()["lastDeviceId"]);
			Assert.Equal("1", AppRoot.revision);
		}

		[Fact]
		public void ChangedContentIsFetchedAtTheNextStartAChangedFileDownloadedAgainAndARemovedOneDeleted()
		{
			// Bundle 7 is added before the first start, with its own copy of the dataset zip.
			Serve(0, bundles => {
				File.Copy(Path.Combine(Folder, "files/tracking.zip"), Path.Combine(Folder, "files/tracking7.zip"));
				bundles.Add(JsonNode.Parse("{\"id\":\"7\",\"name\":\"t7\",\"context\":\"tracking\",\"files\":[{\"type\":\"tracking.zip\",\"file\":\"tracking7.zip\"}],\"metadata\":[]}"));
			});
			Start();
			string zip7 = Local("bundles/tracking/7/7-1_tracking7.zip");
			Assert.True(File.Exists(zip7) && Directory.Exists(Local("tracks/track_7-1")));

			// Removing bundle 7 and adding an entry to tracking.zip changes the content. The next
			// start therefore gets revision 2, downloads the changed zip again and unpacks its new
			// entry. It also deletes bundle 7's zip, its folder and its revision entry.
			Edit(bundles => bundles.RemoveAt(bundles.Count - 1));
			using (ZipArchive zip = ZipFile.Open(Path.Combine(Folder, "files/tracking.zip"), ZipArchiveMode.Update))
				zip.CreateEntry("changed.txt");
			Restart();

			Assert.Equal("2", AppRoot.revision);
			Assert.Equal(File.ReadAllBytes(Path.Combine(Folder, "files/tracking.zip")), File.ReadAllBytes(Local(Zip)));
			Assert.True(File.Exists(Local("tracks/track_1-1/changed.txt")));
			Assert.False(File.Exists(zip7));
			Assert.False(Directory.Exists(Local("tracks/track_7-1")));
			Assert.DoesNotContain("tracking7", File.ReadAllText(Local("deviceInfo/revision.json")));
		}

		[Fact]
		public void MetadataSentIsStoredAndTheMenusUpdateFetchesItKeepingTheUnchangedDataset()
		{
			Serve();
			Start();
			File.SetLastWriteTimeUtc(Local(Zip), Old);
			int confirmed = 0;
			ServerCommunication.Instance.AddUpdateMetadataEventHandler(ok => confirmed += ok ? 1 : 0);
			GameObject model = new GameObject("model");
			model.transform.localPosition = new Vector3(1.5f, 2, 3);
			// A culture with a comma decimal separator is current while the values are sent, yet
			// the stored values use a dot.
			CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
			comma.NumberFormat.NumberDecimalSeparator = ",";
			CultureInfo.CurrentCulture = comma;
			ServerCommunication.Instance.sendTransformInfo(model, "3");
			ServerCommunication.Instance.sendVuforiaChromaquiInfo("material", "2", 1, 2, 3, 4.5f);
			CultureInfo.CurrentCulture = culture;
			// Each send raises the metadata update event, and the test waits until both sends are
			// confirmed with true.
			Run(() => confirmed == 2);
			JsonNode stored = ServerState()["bundleMetas"];
			Assert.Equal("1.5|2|3", (string)stored["3"]["TransformPosition"]);
			Assert.Equal("4.5", (string)stored["2"][VuforiaChromaKeyConfig.GetLabelFloat4()]);

			// The menu's Update fetches revision 2 with the new metadata. The zip keeps its Old
			// time because the dataset did not change.
			Press("Menu", "Update");
			Run(() => AppRoot.revision == "2");

			Assert.Contains(AppRoot.deviceFileInfo.getCurrentRevision().bundles.First(b => b.id == "3").metadata,
				m => m.key == "TransformPosition" && m.value == "1.5|2|3");
			Assert.Equal(Old, File.GetLastWriteTimeUtc(Local(Zip)));
			Assert.True(Drawn("Box Content updated"));
		}

		[Fact]
		public void TokenIsSavedOnlyOnceTheServerConfirmsIt()
		{
			Serve();
			Start();
			// After the confirmed send, the token from the token file is saved both in PlayerPrefs
			// and on the server.
			string token = File.ReadAllText(Local(PushNotificationService.TOKEN_FILE));
			string device = PlayerPrefs.GetString(AppRoot.DEVICE_ID_KEY);
			Assert.Equal(token, PlayerPrefs.GetString("notification_token"));
			Assert.Equal(token, (string)ServerState()["deviceMetas"][device]["token"]);

			// A new token while the server is down: sent, not confirmed, not saved.
			File.WriteAllText(Local(PushNotificationService.TOKEN_FILE), "new-token");
			int port = server.Port;
			server.Stop();
			// With the server down, the restart raises a dialog, and answering NO lets the app go
			// on. The device call was made once, and the old token stays saved.
			Restart(() => MobileNativeDialog.Open.Count > 0);
			MobileNativeDialog.Answer(MNDialogResult.NO);
			Run(() => AppRoot.canTrack);
			Assert.Equal(1, Logged("/info?method=device"));
			Assert.Equal(token, PlayerPrefs.GetString("notification_token"));

			// The server comes back on the same port, so the next restart sends the new token and
			// saves it once it is confirmed.
			Serve(port);
			Restart();
			Assert.Equal("new-token", PlayerPrefs.GetString("notification_token"));
			Assert.Equal("new-token", (string)ServerState()["deviceMetas"][device]["token"]);
		}

		[Fact]
		public void ClearCacheFetchesTheDatasetAgainAndHidesTheLoadBarWhileTheServerIsDownOnceItIsBack()
		{
			Serve();
			Start();
			Run(() => Drawn("Button Menu"));
			// With the server up, Clear cache downloads the dataset again, and once that is done
			// no load bar is drawn.
			Press("Menu", "Clear cache");
			Run(() => AppRoot.revision == "1");
			Assert.True(File.Exists(Local(Zip)));
			Assert.DoesNotContain(Host.Gui, g => g.StartsWith("Box Loading"));
			Press("Back");

			int port = server.Port;
			server.Stop();
			// With the server down, Clear cache has removed the zip. After answering NO it stays
			// removed until a later start, with the server back, unpacks the dataset again.
			Press("Menu", "Clear cache");
			Run(() => MobileNativeDialog.Open.Count > 0);
			MobileNativeDialog.Answer(MNDialogResult.NO);
			Host.Step();
			Assert.False(File.Exists(Local(Zip)));

			Serve(port);
			Restart();
			Assert.True(File.Exists(Local("tracks/track_1-1/magictv.xml")));
		}

		[Fact]
		public void TheExampleLogsAnExceptionThrownWhileAnImageIsReportedAndGoesOn()
		{
			// Cover's "light" makes bool.Parse throw; without files the images play at once, and on the second start (the
			// ping only) the app is ready well before frame 200.
			Serve(0, bundles => {
				// Every bundle after the first loses its files, and the second bundle's light
				// metadata becomes "yes".
				foreach (JsonNode bundle in bundles.Skip(1))
					bundle["files"] = new JsonArray();
				bundles[1]["metadata"].AsArray().First(m => (string)m["key"] == "light")["value"] = "yes";
			});
			Start();
			Host.Reset();
			NewProcess.Clear();
			// Main runs the example from command-line arguments on the same data. The run exits
			// with 0, logs the FormatException as an error and still creates melneRa_4.
			int exit = Example.Program.Main(new[] { "--info", server.InfoUrl, "--ping", server.PingUrl, "--register", server.RegisterUrl,
				"--data", DataPath, "--frames", "203", "--every", "1000", "--track", "cover@200", "--track", "poster@202" });

			Assert.Equal(0, exit);
			Assert.Contains(Host.Logs, l => l.StartsWith("ERROR System.FormatException"));
			Assert.NotNull(GameObject.Find("melneRa_4"));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ServerDownAsksToRetryNoGoesOnWithoutContentYesReloadsAndRetries(bool yes)
		{
			// Nothing listens on this port, so the first request fails and the retry dialog opens.
			int port = FreePort();
			string url = "http://127.0.0.1:" + port;
			Start(url + "/info", url + "/ping", done: () => MobileNativeDialog.Open.Count > 0);
			GameObject root = GameObject.Find("AppRoot");
			// For YES the server is started on that port before the answer is given, so the reload
			// finds it.
			if (yes)
				Serve(port);
			MobileNativeDialog.Answer(yes ? MNDialogResult.YES : MNDialogResult.NO);
			Run(() => AppRoot.canTrack && (!yes || AppRoot.revision == "1"));

			Host.Run(10);
			Assert.Empty(MobileNativeDialog.Open);
			// YES reloads the scene, so the first AppRoot is destroyed and tests false. With NO
			// the first AppRoot stays and no dataset is unpacked.
			Assert.Equal(yes, !root);
			Assert.Equal(yes, File.Exists(Local("tracks/track_1-1/magictv.xml")));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void AReplyThatIsNotJsonEndsTheUpdate(bool ping)
		{
			Serve();
			// This HTML page answers in place of the ping or the info request.
			File.WriteAllText(Path.Combine(Folder, "files/page.html"), "<html>not json</html>");
			string page = server.BaseUrl + "/files/page.html";
			Start(ping ? null : page, ping ? page : null);

			// A reply that is not JSON opens no dialog, saves no revision and leaves the request
			// version at 0; the menu still appears.
			Assert.Empty(MobileNativeDialog.Open);
			Assert.False(File.Exists(Local("deviceInfo/revision.json")));
			Assert.Equal(0, PlayerPrefs.GetInt("current_request_version"));
			Run(() => Drawn("Button Menu"));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void SlowReplyGivesTheTimeoutDialogYesAsksAgainNoEndsTheUpdate(bool ping)
		{
			Serve();
			// The listener is started but never answers, so a request sent to it runs into the
			// 6000 timeout.
			silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			string never = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/never";
			Start(ping ? null : never, ping ? never : null, 6000, () => MobileNativeDialog.Open.Count > 0);
			Assert.False(AppRoot.canTrack);

			// Counted from here: a cold first ping may itself time out before the request under test is made.
			int asked = Logged(ping ? "PING:" : "REQUEST DE APRESENTAÇÕES");
			MobileNativeDialog.Answer(MNDialogResult.YES);
			Run(() => MobileNativeDialog.Open.Count > 0);
			// YES makes the request exactly once more, which times out again and reopens the
			// dialog. NO then ends the update with no revision saved.
			Assert.Equal(asked + 1, Logged(ping ? "PING:" : "REQUEST DE APRESENTAÇÕES"));
			MobileNativeDialog.Answer(MNDialogResult.NO);
			Run(() => AppRoot.canTrack);
			Assert.False(File.Exists(Local("deviceInfo/revision.json")));
		}
	}
}
