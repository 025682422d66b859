/*
 * Builds the presentation part of the app inside the test engine and checks what a recognised
 * image plays. Bundle and AddFile make BundleVO records and write their files, already cached,
 * under DataPath. Scene commits those bundles as revision 1, points MelneRaManager at the three
 * prefabs and prepares a PresentationController, then builds the AR camera and its config objects.
 * Found calls OnTrackingFound and steps until the image's group is ready; Built finds a bundle's
 * presentation by the name melneRa_ plus its id. The constructor empties statics that outlive a
 * test.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ARM.components;
using ARM.transform.filters;
using MagicTV.abstracts;
using MagicTV.abstracts.screens;
using MagicTV.globals;
using MagicTV.globals.events;
using MagicTV.gui;
using MagicTV.gui.screens;
using MagicTV.in_apps;
using MagicTV.processes;
using MagicTV.processes.presentation;
using MagicTV.utils;
using MagicTV.vo;
using MelneRa;
using MelneRa.SimpleEvents;
using SELRODOR.events;
using UnityEngine;
using Xunit;

namespace MagicTV.Tests
{
	/// <summary>
	/// A recognised image plays its bundles (built by type, prepared in turn, run; files fetched on demand;
	/// Event metadata, light, close button; lost, found again, another image), the audio, image and asset-bundle
	/// presentations, and the scene behaviours the Event metadata drive.
	/// </summary>
	public class PresentationTests : EngineTest
	{
		/// <summary>The asset bundles the presentations keep loaded (a static of the app, kept across scenes).</summary>
		class LoadedBundles : MelneRaAssetBundlePresentation
		{
			/// <summary>
			/// Exposes the presentations' static asset-bundle library, creating it when it is null,
			/// so tests can clear it and seed a preloaded bundle before the scene exists.
			/// </summary>
			public static Dictionary<string, AssetBundle> All
			{
				get { return _AssetBundleLib ?? (_AssetBundleLib = new Dictionary<string, AssetBundle>()); }
			}
		}

		PresentationController controller;
		MelneRaManager manager;
		GameObject lights, configs, compass;
		Camera camera;
		/// <summary>
		/// Bundles are numbered 1, 2, 3 within a test; xUnit makes a new instance for each test, so
		/// the first bundle's id is always "1".
		/// </summary>
		int lastId;

		public PresentationTests()
		{
			LoadedBundles.All.Clear();
			AnalyticsService.Events.Clear();
			PlayMakerFSM.SentEvents.Clear();
		}

		static byte[] Wav(int dataBytes)
		{
			List<byte> b = new List<byte>();
			b.AddRange(Encoding.ASCII.GetBytes("RIFF"));
			// 36 counts the bytes written after this size field up to the samples: 8 for "WAVEfmt
			// ", 20 for the table, 4 for "data" and 4 for its length.
			b.AddRange(System.BitConverter.GetBytes(36 + dataBytes));
			b.AddRange(Encoding.ASCII.GetBytes("WAVEfmt "));
			b.AddRange(new byte[] { 16, 0, 0, 0, 1, 0, 1, 0, 100, 0, 0, 0, 100, 0, 0, 0, 1, 0, 8, 0 });
			b.AddRange(Encoding.ASCII.GetBytes("data"));
			b.AddRange(System.BitConverter.GetBytes(dataBytes));
			// The samples are all zero bytes; only their count changes between tests.
			b.AddRange(new byte[dataBytes]);
			return b.ToArray();
		}

		static byte[] Png(int width, int height)
		{
			// Only a header is built, with width and height cast to a byte in the last byte of
			// each four-byte field, so only sizes 0 to 255 come out as given; the tests read the
			// width back from the loaded texture.
			return new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R',
				0, 0, 0, (byte)width, 0, 0, 0, (byte)height, 8, 2, 0, 0, 0 };
		}

		/// <summary>A bundle of image `tracking` whose "type" is `type`, with metadata "key=value", and a file of
		/// `fileType` already cached (the url is a file:// copy of it).</summary>
		BundleVO Bundle(string tracking, string type, string fileType, byte[] content, params string[] meta)
		{
			// Metadata ids join the bundle id and the key, so they stay unique across bundles.
			string id = (++lastId).ToString();
			// Each entry is split at its first '=' only, so values may hold further '=' or '|';
			// "Event=Generic|Gravity|0|-5|0" gives key Event and value Generic|Gravity|0|-5|0.
			// Every entry needs an '='. TrackingID and type always come first.
			BundleVO bundle = new BundleVO { id = id, name = "bundle" + id, context = "ctx", files = new FileVO[0],
				metadata = new[] { "TrackingID=" + tracking, "type=" + type }.Concat(meta).Select(m => m.Split('=', 2))
					.Select(kv => new MetadataVO { id = id + kv[0], key = kv[0], value = kv[1] }).ToArray() };
			// A null fileType leaves the bundle with no files, as the external-url image test
			// needs.
			if (fileType != null)
				AddFile(bundle, fileType, content);
			return bundle;
		}

		void AddFile(BundleVO bundle, string fileType, byte[] content)
		{
			// File ids are the bundle id, an underscore and the file's index, so the first file of
			// bundle 3 is 3_0, with url id u3_0 and file id f3_0.
			string id = bundle.id + "_" + bundle.files.Length;
			// The source extension follows the file type: .png for image, .wav for audio.wav,
			// .unity3d for anything else.
			string source = Path.Combine(DataPath, "source", id + (fileType == "image" ? ".png" : fileType == "audio.wav" ? ".wav" : ".unity3d"));
			Directory.CreateDirectory(Path.GetDirectoryName(source));
			File.WriteAllBytes(source, content);
			// The url points at the source copy; STATUS_CACHED, with the persistent copy made
			// below, means the file is treated as already downloaded when the image is found.
			UrlInfoVO url = new UrlInfoVO { id = "u" + id, bundle_file_id = "f" + id, url = "file://" + source, md5 = "m", size = content.Length, status = DeviceCacheFileManager.STATUS_CACHED };
			// local_url comes from BundleHelper so the copy lands where the app will look; the
			// directory is created first because File.Copy does not create it.
			url.local_url = BundleHelper.GetFileDownloadPath(bundle, url);
			Directory.CreateDirectory(Path.GetDirectoryName(BundleHelper.GetPersistentPath(url.local_url)));
			File.Copy(source, BundleHelper.GetPersistentPath(url.local_url));
			// Append returns a new sequence, so the array is rebuilt, keeping files in the order
			// they were added.
			bundle.files = bundle.files.Append(new FileVO { id = "f" + id, bundle_id = bundle.id, type = fileType, urls = new[] { url } }).ToArray();
		}

		/// <summary>The presentation part of the scene with a committed revision of these bundles, the load screens and the
		/// AR camera whose behaviours the Event metadata drive (as example/Scene.cs builds them).</summary>
		void Scene(params BundleVO[] bundles)
		{
			new GameObject("Windows").AddComponent<WindowControlListScript>();
			GameObject gui = new GameObject("GUI");
			GUILoader loader = gui.AddComponent<GUILoader>();
			loader._loadScreen = gui.AddComponent<LoadScreenCircle>();
			loader._menuScreen = gui.AddComponent<MelneRaGUIScreen>();
			DeviceInfo device = gui.AddComponent<DeviceInfo>();
			device.prepare();
			// Pin 4321 is the value the external-url image test expects in place of {#pin}.
			device.setPin("4321");

			GameObject presentation = new GameObject("Presentation");
			presentation.AddComponent<MelneRaEventDispatcher>();
			DeviceFileInfoJson info = presentation.AddComponent<DeviceFileInfoJson>();
			info.prepare();
			// The bundles are committed and saved before the manager is given the info, so the
			// revision is already in place when tracking starts.
			info.commit(new ResultRevisionVO { revision = "1", bundles = bundles, metadata = new MetadataVO[0] });
			info.Save();
			manager = presentation.AddComponent<MelneRaManager>();
			manager.deviceFileInfo = info;
			manager.luzes = lights = new GameObject("Lights");
			// The prefab order audio, image, asset bundle matters: one test reaches the image
			// prefab as MelneRaTypes[1].
			manager.MelneRaTypes = Prefabs();
			controller = presentation.AddComponent<PresentationController>();
			controller.melneRaManager = manager;
			controller.guiLoader = loader;
			controller.openProcessComponent = presentation.AddComponent<OpenProcessComponent>();
			// prepare runs only after the manager, loader and open-process component are assigned.
			controller.prepare();
			ArCamera();
			new GameObject("AppRoot").AddComponent<AppRoot>();
			// One step lets the new components start before a test recognises an image.
			Host.Step();
		}

		static MelneRaAbstract[] Prefabs()
		{
			GameObject holder = new GameObject("Prefabs");
			// The holder is inactive, so the prefab objects under it never start themselves.
			holder.SetActive(false);
			MelneRaAudioPresentation audio = Child(holder, "Audio").AddComponent<MelneRaAudioPresentation>();
			MelneRaImagePresentation image = Child(holder, "Image").AddComponent<MelneRaImagePresentation>();
			// The image draws on a child Plane; Shown checks its renderer, and the tests read its
			// texture width.
			image._plane = Child(image.gameObject, "Plane");
			image._plane.AddComponent<MeshRenderer>();
			GameObject model = Child(holder, "Model");
			// The model prefab carries a PlayMakerFSM, so events sent to a built model are
			// recorded in PlayMakerFSM.SentEvents.
			model.AddComponent<PlayMakerFSM>();
			return new MelneRaAbstract[] { audio, image, model.AddComponent<MelneRaAssetBundlePresentation>() };
		}

		void ArCamera()
		{
			GameObject cameraObject = new GameObject("MainCamera");
			// The camera starts at (0, 0, -10); the detached tests take this as the tracked
			// position and check whether the lock overrides it.
			cameraObject.transform.position = new Vector3(0, 0, -10);
			camera = cameraObject.AddComponent<Camera>();
			cameraObject.AddComponent<SlotFilterPlugin>();
			FixedPositionAngleFilter fixedFilter = cameraObject.AddComponent<FixedPositionAngleFilter>();
			// The fixed, smoothing and compass filters start inactive, so only Event metadata turn
			// them on, and the next image's reset turns them off.
			fixedFilter.activeByDefault = false;
			SmoothPlugin smooth = cameraObject.AddComponent<SmoothPlugin>();
			smooth.activeByDefault = false;
			BussolaFilter bussola = cameraObject.AddComponent<BussolaFilter>();
			bussola.activeByDefault = false;
			FixedCameraBehavior fixedCamera = cameraObject.AddComponent<FixedCameraBehavior>();
			fixedCamera.fixedFilter = fixedFilter;
			fixedCamera.pluginSmoothOfSwing = smooth;
			fixedCamera._presentationController = controller;
			BussolaCameraBehavior bussolaBehavior = cameraObject.AddComponent<BussolaCameraBehavior>();
			bussolaBehavior.filterToOn = bussola;
			bussolaBehavior.objectToMove = compass = new GameObject("Compass");
			cameraObject.AddComponent<CameraDistanceConfig>().mainCamera = camera;

			// Config children are found by name: Event=Generic|Name|... entries name Gravity,
			// RenderSettings, Zero, Delay, OnOffs, Tracking or Zoom, and the camera's
			// GenericConfig is told to look under configs.
			configs = new GameObject("Configs");
			Child(configs, "Gravity").AddComponent<GravityConfig>();
			Child(configs, "RenderSettings").AddComponent<RenderSettiongsConfig>();
			Child(configs, "Zero").AddComponent<ZeroFilter>();
			DelayToggleEvent delay = Child(configs, "Delay").AddComponent<DelayToggleEvent>();
			// OnOffs is given the Delay object to switch, matching the
			// Event=Generic|OnOffs|Delay|false entry.
			Child(configs, "OnOffs").AddComponent<GenericOnOff>().gameObjectsToFind = new[] { delay.gameObject };
			// The tracking config moves a separate TrackingContainer, which the event test finds
			// by name.
			Child(configs, "Tracking").AddComponent<TrackingTransformConfig>().trackingContainer = new GameObject("TrackingContainer");
			GameObject zoom = Child(configs, "Zoom");
			zoom.AddComponent<ZoomConfig>().cameraZoomFilter = zoom.AddComponent<CameraZoomFilter>();
			cameraObject.AddComponent<GenericConfig>().gameObjectsToFind = new[] { configs };
		}

		static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			return child;
		}

		static T Built<T>(BundleVO bundle) where T : Component
		{
			// Null means the bundle was never built or has been destroyed.
			GameObject built = GameObject.Find("melneRa_" + bundle.id);
			return built == null ? null : built.GetComponent<T>();
		}

		/// <summary>Recognises the image and steps until its group of presentations is ready (or gives up).</summary>
		GroupMelneRaAbstractComponentsManager Found(string image)
		{
			controller.OnTrackingFound(image);
			GroupMelneRaAbstractComponentsManager group = null;
			// Up to 60 steps; the group is the component on the object named after the image, and
			// it stays null if no such object appears. One more step after readiness lets the
			// group run before the checks.
			Host.RunUntil(() => {
				GameObject go = GameObject.Find(image);
				group = go == null ? null : go.GetComponent<GroupMelneRaAbstractComponentsManager>();
				return group != null && group.isComponentIsReady();
			}, 60);
			Host.Step();
			return group;
		}

		static bool Shown(Component c)
		{
			// Inactive children are included, and an object with no renderers counts as shown.
			return c.GetComponentsInChildren<Renderer>(true).All(r => r.enabled);
		}

		[Fact]
		public void RecognisedImagePlaysItsBundlesBuiltByTypeWithLightEventsAndFirstBundleId()
		{
			// Two bundles share alvo1 and one is for alvo2, so only the first two are built and
			// parented to the group.
			BundleVO sound = Bundle("alvo1", "MelneRaAudioPresentation", "audio.wav", Wav(250), "light=True", "Event=Generic|Gravity|0|-5|0");
			BundleVO poster = Bundle("alvo1", "MelneRaImagePresentation", "image", Png(4, 3));
			BundleVO other = Bundle("alvo2", "MelneRaImagePresentation", "image", Png(4, 3));
			Scene(sound, poster, other);
			// Lights start off; the light=True metadata of a bundle of the found image turns them
			// on.
			Assert.False(lights.activeSelf);

			GroupMelneRaAbstractComponentsManager group = Found("alvo1");
			Assert.NotNull(group);
			Assert.Equal(1, Host.Vibrations);
			MelneRaAudioPresentation audio = Built<MelneRaAudioPresentation>(sound);
			MelneRaImagePresentation image = Built<MelneRaImagePresentation>(poster);
			Assert.Same(group.transform, audio.transform.parent);
			Assert.Same(group.transform, image.transform.parent);
			Assert.Null(GameObject.Find("melneRa_" + other.id));
			AudioSource source = audio.GetComponent<AudioSource>();
			Assert.True(source.isPlaying);
			Assert.Equal(2.5f, source.clip.length);
			Assert.True(Shown(image));
			Assert.Equal(4, image._plane.GetComponent<Renderer>().material.mainTexture.width);
			Assert.True(lights.activeSelf);
			// The Gravity event sets Physics.gravity from its three values.
			Assert.Equal(new Vector3(0, -5, 0), Physics.gravity);
			// bundleID 1 is the image's first bundle, the audio, because lastId restarts for each
			// test.
			Assert.Equal(1, TransformEvents.bundleID);
			Assert.Same(audio, TransformEvents.melneRa);

			audio.CustomAction("PlayOneShot");
			// Without a number PlayOneShot plays at 1; a number after '|' is the volume, giving 1
			// then 0.5, both with the presentation's own clip.
			audio.CustomAction("PlayOneShot|0.5");
			Assert.Equal(new[] { 1f, 0.5f }, source.OneShots.Select(s => s.Value));
			Assert.All(source.OneShots, s => Assert.Same(source.clip, s.Key));
		}

		[Fact]
		public void LostImageStopsFoundAgainResumesTheCachedGroupAndAnotherImageDisposesIt()
		{
			BundleVO first = Bundle("alvo1", "MelneRaAudioPresentation", "audio.wav", Wav(500), "light=True");
			BundleVO second = Bundle("alvo2", "MelneRaAudioPresentation", "audio.wav", Wav(500));
			Scene(first, second);
			// With luzes null, the light=True entry must not keep the group from being built.
			manager.luzes = null;
			GroupMelneRaAbstractComponentsManager group = Found("alvo1");
			AudioSource source = Built<AudioSource>(first);
			// Losing the image stops the audio but keeps the group and its objects.
			controller.OnTrackingLost("alvo1");
			Assert.False(source.isPlaying);

			// Finding the same image again reuses the cached group and the same AudioSource,
			// resuming play instead of rebuilding.
			Assert.Same(group, Found("alvo1"));
			Assert.True(source.isPlaying);
			Assert.Same(source, Built<AudioSource>(first));

			// Another image disposes the previous group; Unity's bool conversion is false for
			// destroyed objects.
			Found("alvo2");
			Assert.False(group);
			Assert.False(source);
			Assert.True(Built<AudioSource>(second).isPlaying);
		}
		static WindowDownloadProgressScript Progress()
		{
			return WindowControlListScript.Instance.WindowDownloadProgress;
		}

		/// <summary>The bundle's file is not cached: it is to be fetched from url.</summary>
		static UrlInfoVO Uncache(BundleVO bundle, string url)
		{
			// Deletes the persistent copy and clears local_url and status, so the file counts as
			// not cached and must be fetched from url.
			UrlInfoVO info = bundle.files[0].urls[0];
			File.Delete(BundleHelper.GetPersistentPath(info.local_url));
			info.local_url = "";
			info.status = 0;
			info.url = url;
			return info;
		}

		[Fact]
		public void MissingFilesAreFetchedFirstWithProgressOnTheCircleScreenAndTheNextRecognitionPlaysThem()
		{
			// The server serves files from DataPath/server and is disposed at the end of the test.
			using (ContentServer.Server server = new ContentServer.Server(Path.Combine(DataPath, "server"))) {
				server.Start();
				BundleVO sound = Bundle("alvo1", "MelneRaAudioPresentation", "audio.wav", Wav(100));
				Uncache(sound, server.BaseUrl + "/files/silence.wav");
				Scene(sound);
				// A missing file shows the download-progress window at once, before any frame
				// runs.
				controller.OnTrackingFound("alvo1");
				Assert.True(Progress().visible);
				// The download gets up to 300 steps; it ends with progress 1 and the window
				// hidden, but this recognition builds nothing.
				Assert.True(Host.RunUntil(() => !Progress().visible, 300));
				Assert.Equal(1f, Progress().Progress);
				Assert.Null(Built<AudioSource>(sound));
				string cached = BundleHelper.GetFileDownloadPath(sound, sound.files[0].urls[0]);
				Assert.Equal(File.ReadAllBytes(Path.Combine(server.DataFolder, "files", "silence.wav")), File.ReadAllBytes(BundleHelper.GetPersistentPath(cached)));
				// The cached path is written into revision.json, so the next recognition finds the
				// file cached.
				Assert.Contains(cached, File.ReadAllText(Path.Combine(DataPath, "deviceInfo", "revision.json")));

				controller.OnTrackingLost("alvo1");
				Found("alvo1");
				Assert.True(Built<AudioSource>(sound).isPlaying);
			}
		}

		[Fact]
		public void CancelOnTheCircleScreenStopsTheDownloadAndNothingPlays()
		{
			// A listener that never accepts on a free loopback port leaves the request pending, so
			// the download cannot finish before Cancel.
			TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			try {
				BundleVO sound = Bundle("alvo1", "MelneRaAudioPresentation", "audio.wav", Wav(100));
				Uncache(sound, "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/silence.wav");
				Scene(sound);
				controller.OnTrackingFound("alvo1");
				Host.Run(5);
				Assert.True(Progress().visible);
				// The download runs on an object named MelneRaOnDemandDownload, which Cancel
				// removes.
				Assert.NotNull(GameObject.Find("MelneRaOnDemandDownload"));
				Host.Click("Cancel");
				Host.Step();
				Assert.False(Progress().visible);
				Assert.Null(GameObject.Find("MelneRaOnDemandDownload"));
				Host.Run(5);
				// status stays 0, the uncached value Uncache set.
				Assert.Equal(0, sound.files[0].urls[0].status);
				Assert.Null(Built<AudioSource>(sound));
			} finally {
				// finally stops the listener even when an assertion fails.
				silent.Stop();
			}
		}

		[Fact]
		public void PresentationsAreBuiltFromThePrefabTheBundleTypeNamesAndOthersAreLeftOut()
		{
			BundleVO poster = Bundle("alvo1", "MelneRaImagePresentation", "image", Png(4, 3));
			// MelneRaVideoPresentation names no prefab and the empty type gives none; both are
			// logged as errors and skipped, while the image still builds.
			BundleVO unknown = Bundle("alvo1", "MelneRaVideoPresentation", "image", Png(4, 3));
			BundleVO untyped = Bundle("alvo1", "", "image", Png(4, 3));
			Scene(poster, unknown, untyped);
			Found("alvo1");
			Assert.True(Shown(Built<MelneRaImagePresentation>(poster)));
			Assert.Null(GameObject.Find("melneRa_" + unknown.id));
			Assert.Null(GameObject.Find("melneRa_" + untyped.id));
			Assert.Contains(Host.Logs, l => l.StartsWith("ERROR [MelneRaManager] tentou instanciar um prefab de nome (MelneRaVideoPresentation)"));
			Assert.Contains("ERROR [MelneRaManager] tentou encontrar o nome do prefab mas veio null .", Host.Logs);
		}

		/// <summary>A presentation that gets ready when the test says so and logs what is asked of it.</summary>
		class Step : MelneRaAbstract
		{
			/// <summary>
			/// Shared by every Step, the list records calls in order; ready is raised only when the
			/// test calls Ready.
			/// </summary>
			public List<string> log;
			public override void prepare() { log.Add("prepare " + name); }
			public void Ready() { RaiseComponentIsReady(); }
			public override void DoRun() { log.Add("run " + name); }
			public override void DoStop() { log.Add("stop " + name); }
			public override void Dispose() { log.Add("dispose " + name); }
			public override string GetMelneRaName() { return "Step"; }
		}

		[Fact]
		public void GroupPreparesItsPresentationsOneAfterAnotherAndRunsThemOnlyWhenAllAreReady()
		{
			List<string> log = new List<string>();
			Step a = new GameObject("a").AddComponent<Step>(), b = new GameObject("b").AddComponent<Step>();
			a.log = b.log = log;
			GroupMelneRaAbstractComponentsManager group = new GameObject("group").AddComponent<GroupMelneRaAbstractComponentsManager>();
			// The null entry is skipped.
			group.SetComponents(new MelneRaAbstract[] { a, null, b });
			group.prepare();
			// Run before all steps are ready does nothing: only "prepare a" is logged.
			group.Run();
			Assert.Equal(new[] { "prepare a" }, log);
			Assert.Same(group.transform, a.transform.parent);
			// b is prepared only after a reports ready, one at a time in list order.
			a.Ready();
			Assert.Equal(new[] { "prepare a", "prepare b" }, log);
			Assert.False(group.isComponentIsReady());
			b.Ready();
			Assert.True(group.isComponentIsReady());
			// Run, Stop and Dispose each reach both steps in list order, and Dispose also destroys
			// the group.
			group.Run();
			group.Stop();
			group.Dispose();
			Assert.Equal(new[] { "prepare a", "prepare b", "run a", "run b", "stop a", "stop b", "dispose a", "dispose b" }, log);
			Assert.False(group);
		}
		/// <summary>
		/// Each row gives the metadata, whether it plays on Run, whether the clip time is kept
		/// after stop, the volume after stop and loop. Without HideOnStop=False the volume drops to
		/// 0 on stop, and without ResetOnStop=False the time rewinds.
		/// </summary>
		[Theory]
		[InlineData("PlayOnRun=True", true, false, 0f, false)]
		[InlineData("ResetOnStop=False|HideOnStop=False|loop=True", true, true, 1f, true)]
		[InlineData("PlayOnRun=False", false, false, 0f, false)]
		public void AudioPlaysItsCachedClipOnRunAndOnStopRewindsOrPausesAndHidesPerMetadata(string meta, bool playsOnRun, bool keepsTime, float volumeAfterStop, bool loop)
		{
			// Split turns one row into separate metadata entries.
			BundleVO sound = Bundle("alvo1", "MelneRaAudioPresentation", "audio.wav", Wav(200), meta.Split('|'));
			Scene(sound);
			Found("alvo1");
			AudioSource source = Built<AudioSource>(sound);
			Assert.Equal(playsOnRun, source.isPlaying);
			Assert.Equal(1f, source.volume);
			Assert.Equal(loop, source.loop);
			Host.Run(10);
			controller.OnTrackingLost("alvo1");
			Assert.False(source.isPlaying);
			// Kept time is read as the clip time staying above 0.3 after the 10 steps.
			Assert.Equal(keepsTime, source.time > 0.3f);
			Assert.Equal(volumeAfterStop, source.volume);
		}

		[Theory]
		[InlineData(false, false)]
		[InlineData(true, true)]
		public void ImageShowsItsUrlOrPinnedExternalUrlOnItsPlaneAndHidesOnStopUnlessResetOnStop(bool external, bool resetOnStop)
		{
			string pinned = Path.Combine(DataPath, "pins", "4321.png");
			Directory.CreateDirectory(Path.GetDirectoryName(pinned));
			File.WriteAllBytes(pinned, Png(7, 5));
			// The external case has no file: its url holds {#pin}, which must become the device
			// pin 4321 to reach the 7-pixel-wide image written above, and TransformPosition 1|2|3
			// sets the local position.
			BundleVO poster = external
				? Bundle("alvo1", "MelneRaImagePresentation", null, null, "externalUrl=file://" + DataPath + "/pins/{#pin}.png", "TransformPosition=1|2|3")
				: Bundle("alvo1", "MelneRaImagePresentation", "image", Png(4, 3));
			Scene(poster);
			((MelneRaImagePresentation)manager.MelneRaTypes[1]).resetOnStop = resetOnStop;
			Found("alvo1");
			MelneRaImagePresentation image = Built<MelneRaImagePresentation>(poster);
			Assert.True(Shown(image));
			Assert.Equal(external ? 7 : 4, image._plane.GetComponent<Renderer>().material.mainTexture.width);
			Assert.Equal(external ? new Vector3(1, 2, 3) : Vector3.zero, image.transform.localPosition);
			controller.OnTrackingLost("alvo1");
			// After loss the image stays shown only when resetOnStop is true.
			Assert.Equal(resetOnStop, Shown(image));
		}
		static IEnumerable<string> FsmEvents(Component presentation)
		{
			// Keeps the events sent to this presentation's FSM and strips the prefix that carries
			// its name.
			string prefix = "PlayMakerFSM " + presentation.name + " event ";
			return PlayMakerFSM.SentEvents.Where(e => e.StartsWith(prefix)).Select(e => e.Substring(prefix.Length));
		}

		[Fact]
		public void ModelIsPlacedUnderThePresentationKeepingItsTransformRunsItsNestedPresentationsAndGetsFsmEvents()
		{
			BundleVO model = Bundle("alvo1", "MelneRaAssetBundlePresentation", "assetbundle.unity3d", new byte[] { 1 }, "TransformPosition=0|1|0");
			AddFile(model, "image", Png(6, 2));
			string path = BundleHelper.GetPersistentPath(model.files[0].urls[0].local_url);
			// The bundle is loaded here, its main asset moved, scaled and given a nested image,
			// then stored in the library under the file name, so the presentation uses this loaded
			// bundle.
			AssetBundle loaded = new WWW("file://" + path).assetBundle;
			GameObject asset = (GameObject)loaded.mainAsset;
			asset.transform.localPosition = new Vector3(0.5f, 0, 0);
			asset.transform.localScale = new Vector3(2, 2, 2);
			MelneRaImagePresentation nested = Child(asset, "Poster").AddComponent<MelneRaImagePresentation>();
			nested._plane = Child(nested.gameObject, "Plane");
			nested._plane.AddComponent<MeshRenderer>();
			LoadedBundles.All[Path.GetFileName(path)] = loaded;
			Scene(model);

			Found("alvo1");
			MelneRaAssetBundlePresentation presentation = Built<MelneRaAssetBundlePresentation>(model);
			Assert.NotNull(presentation);
			// The asset is placed as the first child and keeps its own position and scale, while
			// TransformPosition moves the presentation itself.
			Transform placed = presentation.transform.GetChild(0);
			Assert.Equal(asset.name + "(Clone)", placed.name);
			Assert.Equal(new Vector3(0.5f, 0, 0), placed.localPosition);
			Assert.Equal(new Vector3(2, 2, 2), placed.localScale);
			Assert.Equal(new Vector3(0, 1, 0), presentation.transform.localPosition);
			MelneRaImagePresentation nestedCopy = placed.GetComponentInChildren<MelneRaImagePresentation>();
			// The nested image shows the bundle's second file, the 6-pixel-wide image.
			Assert.Equal(6, nestedCopy._plane.GetComponent<Renderer>().material.mainTexture.width);
			Assert.True(Shown(presentation));
			controller.OnTrackingLost("alvo1");
			Assert.False(Shown(presentation));
			// Distinct keeps the order of first occurrence: show and play on run, rewind and hide
			// on loss.
			Assert.Equal(new[] { "OnShow", "OnPlay", "OnRewind", "OnHide" }, FsmEvents(presentation).Distinct());
		}

		[Fact]
		public void TapOnTheModelOpensItsLinkAfterTheDelayNotAgainFor3SecondsAndSendsAnalyticsUntilTheNextImage()
		{
			BundleVO model = Bundle("alvo1", "MelneRaAssetBundlePresentation", "assetbundle.unity3d", new byte[] { 1 },
				"external_link=http://127.0.0.1/more", "external_link_delay=500", "GoogleAnalytics=UA-1");
			Scene(model, Bundle("alvo2", "MelneRaAudioPresentation", "audio.wav", Wav(100)));
			Found("alvo1");
			// The mouse is held at screen centre; with a 500 ms delay, 4 steps of 0.1 open
			// nothing, and 3 more open the link once.
			Host.MouseDown(0, new Vector3(640, 360, 0));
			Host.Run(4, 0.1f);
			Assert.Empty(Host.OpenedUrls);
			Host.Run(3, 0.1f);
			Assert.Equal(new[] { "http://127.0.0.1/more" }, Host.OpenedUrls);
			// 22 more steps bring the hold to 2.9 s, within 3 s of the first open, so nothing
			// opens; 11 more reach 4.0 s and the link opens again.
			Host.Run(22, 0.1f);
			Assert.Single(Host.OpenedUrls);
			Host.Run(11, 0.1f);
			Assert.Equal(2, Host.OpenedUrls.Count);
			Host.MouseUp(0, new Vector3(640, 360, 0));
			controller.OnTrackingLost("alvo1");
			// Analytics entries carry the tracking id and bundle name; the first four are start,
			// open, link_press and link_open, and losing the image adds close.
			string bundle = "event UA-1 " + model.name + " ";
			Assert.Equal(new[] { "start UA-1", bundle + "open ", bundle + "link_press http://127.0.0.1/more", bundle + "link_open http://127.0.0.1/more" },
				AnalyticsService.Events.Take(4));
			Assert.Equal(bundle + "close ", AnalyticsService.Events.Last());

			// The stop entry is written only once another image is found and lost.
			Found("alvo2");
			controller.OnTrackingLost("alvo2");
			Assert.Equal("stop UA-1", AnalyticsService.Events.Last());
		}

		[Fact]
		public void AModelStillPlaysAfterTheSceneIsLoadedAgain()
		{
			BundleVO model = Bundle("alvo1", "MelneRaAssetBundlePresentation", "assetbundle.unity3d", new byte[] { 1 });
			Scene(model);
			Found("alvo1");
			// SceneBuilder rebuilds the scene during the reload and is cleared right after; the
			// static bundle library survives, so the model is placed once and shown.
			Host.SceneBuilder = () => Scene(model);
			Application.LoadLevel(Application.loadedLevelName);
			Host.SceneBuilder = null;
			Found("alvo1");
			MelneRaAssetBundlePresentation presentation = Built<MelneRaAssetBundlePresentation>(model);
			Assert.Equal(1, presentation.transform.childCount);
			Assert.True(Shown(presentation));
		}
		static T Config<T>(GameObject configs, string name) where T : Component
		{
			return configs.transform.Find(name).GetComponent<T>();
		}

		[Fact]
		public void EventMetadataDrivesTheSceneBehavioursAndTheNextImageResetsThemFirst()
		{
			// FixedCamera gives position then rotation, BussolaConfig places the compass object,
			// and CameraDistance's first value is the near clip plane; Generic routes to the named
			// config child, with RenderSettings taking a property name and then its values.
			BundleVO events = Bundle("alvo1", "MelneRaAudioPresentation", "audio.wav", Wav(100),
				"Event=FixedCamera|1|2|3|0|90|0", "Event=Bussola", "Event=BussolaConfig|0|1|0", "Event=CameraDistance|0.5|100",
				"Event=Generic|RenderSettings|ambientIntensity|0.25", "Event=Generic|RenderSettings|ambientSkyColor|1|0|0", "Event=Generic|Zero|true", "Event=Generic|Delay|2|3",
				"Event=Generic|OnOffs|Delay|false", "Event=Generic|Tracking|1|2|3|0|0|0|2|2|2", "Event=Generic|Zoom|0.5|10|20|30|0.9|0.1");
			BundleVO plain = Bundle("alvo2", "MelneRaAudioPresentation", "audio.wav", Wav(100), "Event=Generic|Tracking|4|5|6");
			Scene(events, plain);
			// Defaults are read before recognition, so the next image's reset can be compared with
			// them.
			float ambient = RenderSettings.ambientIntensity;
			Color sky = RenderSettings.ambientSkyColor;
			FixedPositionAngleFilter fixedFilter = camera.GetComponent<FixedPositionAngleFilter>();
			BussolaFilter bussola = camera.GetComponent<BussolaFilter>();
			ZeroFilter zero = Config<ZeroFilter>(configs, "Zero");
			DelayToggleEvent delay = Config<DelayToggleEvent>(configs, "Delay");
			Transform tracked = GameObject.Find("TrackingContainer").transform;
			CameraZoomFilter zoom = Config<CameraZoomFilter>(configs, "Zoom");

			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("pt-BR");   // a device whose decimal separator is a comma
			// finally restores the culture even if Found throws.
			try { Found("alvo1"); } finally { CultureInfo.CurrentCulture = culture; }
			Assert.Equal(new Vector3(1, 2, 3), fixedFilter.positionToLock);
			Assert.Equal(new Vector3(0, 90, 0), fixedFilter.rotationToLock);
			Assert.True(bussola._active && !bussola.byPass);
			Assert.Equal(new Vector3(0, 1, 0), compass.transform.position);
			Assert.Equal(0.5f, camera.nearClipPlane);
			Assert.Equal(0.25f, RenderSettings.ambientIntensity);
			Assert.Equal(new Color(1, 0, 0, 1), RenderSettings.ambientSkyColor);
			Assert.True(zero.keepHistory);
			Assert.Equal(new[] { 2f, 3f }, new[] { delay.delayToOn, delay.delayToOff });
			Assert.False(delay._active);
			Assert.Equal(new Vector3(1, 2, 3), tracked.position);
			Assert.Equal(new Vector3(2, 2, 2), tracked.localScale);
			Assert.Equal(new[] { 0.5f, 10f, 20f, 30f, 0.9f, 0.1f }, new[] { zoom.percentZoom, zoom.ScaleDeltaMinimum, zoom.ScaleDeltaMaximum, zoom.deltaZoomRatio, zoom.zoomMax, zoom.zoomMin });

			// Finding alvo2 first resets every behaviour (filters off, near plane 0.01, render
			// settings and zoom to defaults, delay 1 and 1 and active), then applies its own
			// Tracking entry, whose three values leave the scale at one.
			Found("alvo2");
			Assert.False(fixedFilter._active);
			Assert.True(!bussola._active && bussola.byPass);
			Assert.Equal(Vector3.zero, compass.transform.position);
			Assert.Equal(0.01f, camera.nearClipPlane);
			Assert.Equal(ambient, RenderSettings.ambientIntensity);
			Assert.Equal(sky, RenderSettings.ambientSkyColor);
			Assert.False(zero.keepHistory);
			Assert.Equal(new[] { 1f, 1f }, new[] { delay.delayToOn, delay.delayToOff });
			Assert.True(delay._active);
			Assert.Equal(new Vector3(4, 5, 6), tracked.position);
			Assert.Equal(Vector3.one, tracked.localScale);
			Assert.Equal(new[] { 0f, 35f, 100f, 1000f, 0.8f, 0f }, new[] { zoom.percentZoom, zoom.ScaleDeltaMinimum, zoom.ScaleDeltaMaximum, zoom.deltaZoomRatio, zoom.zoomMax, zoom.zoomMin });
		}

		[Theory]
		[InlineData("DetachedFromTracking|free", false, false)]
		[InlineData("DetachedFromTracking|awaysLocked|smooth", true, true)]
		public void DetachedImageKeepsPlayingWhileLostWithTheCameraLockedUntilTheCloseButton(string detached, bool lockedWhileTracked, bool smooth)
		{
			BundleVO sound = Bundle("alvo1", "MelneRaAudioPresentation", "audio.wav", Wav(1000), "Event=FixedCamera|1|2|3|0|0|0", "Event=" + detached);
			Scene(sound);
			// tracked is the starting camera position; locked is the FixedCamera position.
			Vector3 tracked = camera.transform.position, locked = new Vector3(1, 2, 3);
			Found("alvo1");
			AudioSource source = Built<AudioSource>(sound);
			// free leaves the camera where tracking puts it while the image is tracked,
			// awaysLocked holds it locked; either way the close window appears.
			Assert.Equal(lockedWhileTracked ? locked : tracked, camera.transform.position);
			Assert.True(WindowControlListScript.Instance.WindowScreenClose.visible);

			// After loss the camera is held at the locked position on each step, even when moved
			// back, and the audio keeps playing.
			controller.OnTrackingLost("alvo1");
			camera.transform.position = tracked;
			Host.Step();
			Assert.Equal(locked, camera.transform.position);
			Assert.True(source.isPlaying);

			controller.OnTrackingFound("alvo1");
			camera.transform.position = tracked;
			Host.Step();
			Assert.Equal(lockedWhileTracked ? locked : tracked, camera.transform.position);
			// smooth turns the smoothing plugin on.
			Assert.Equal(smooth, camera.GetComponent<SmoothPlugin>()._active);

			// Close destroys the presentation, hides the close window and clears lockRun, after
			// which the camera stays where it is put.
			Host.Click("Close");
			Host.Step();
			Assert.False(source);
			Assert.False(WindowControlListScript.Instance.WindowScreenClose.visible);
			Assert.False(controller.lockRun);
			camera.transform.position = tracked;
			Host.Step();
			Assert.Equal(tracked, camera.transform.position);
		}
	}
}
