/*
 * Builds the app's scene in code: one GameObject per part, each with its components and the
 * references an inspector would hold. Settings gets the server URLs and timeout passed to Build.
 * The device object's server client, records, internet info and cache feed one
 * UpdateProcessController, while MelneRaManager, OpenProcessComponent and PresentationController
 * tie the presentation to the GUI screens and the tracking container. ArCamera then adds the
 * camera's filters and behaviours, and AppRoot is made last, pointing at the update and
 * presentation processes and the internet info.
 */
using UnityEngine;
using ARM.device.internet;
using ARM.transform.filters;
using MagicTV.abstracts;
using MagicTV.abstracts.screens;
using MagicTV.globals;
using MagicTV.gui;
using MagicTV.gui.screens;
using MagicTV.in_apps;
using MagicTV.processes;
using MagicTV.processes.presentation;
using MagicTV.update;
using MagicTV.update.comm;
using MelneRa;
using MelneRa.SimpleEvents;
using Notification;

namespace Example
{
	/// <summary>
	/// What the Unity scene holds: the app's components with their inspector references. Public string
	/// fields that Unity would serialize as "" are set to "" where the app reads them.
	/// </summary>
	public static class Scene
	{
		/// <summary>
		/// Each reference set here points at a component made earlier in this call, and that fixes
		/// the order: the GUI screens come before the controllers that read them, the presentation
		/// controller before ArCamera, and everything before AppRoot.
		/// </summary>
		public static void Build(string infoUrl, string pingUrl, string registerUrl, int timeoutMiliseconds = 10000)
		{
			new GameObject("Windows").AddComponent<WindowControlListScript>();
			new GameObject("Notification").AddComponent<MagicTVNotificationManager>();

			MagicApplicationSettings settings = new GameObject("Settings").AddComponent<MagicApplicationSettings>();
			settings.urlToGetInfo = infoUrl;
			settings.urlToGetPing = pingUrl;
			settings.urlToRegisterDevice = registerUrl;
			settings.timeoutToleranceMiliseconds = timeoutMiliseconds;

			// The update: server, device records, cache and its load screen.
			GameObject device = new GameObject("Device");
			ServerCommunication server = device.AddComponent<ServerCommunication>();
			server.urlToGetJson = "";
			// fileInfo is handed to both UpdateProcessController and MelneRaManager, so the update
			// and the presentation share one DeviceFileInfoJson.
			DeviceFileInfoJson fileInfo = device.AddComponent<DeviceFileInfoJson>();
			DeviceInfo deviceInfo = device.AddComponent<DeviceInfo>();
			InternetInfo internet = device.AddComponent<InternetInfo>();
			DeviceCacheFileManager cache = device.AddComponent<DeviceCacheFileManager>();

			GameObject gui = new GameObject("GUI");
			GUILoader guiLoader = gui.AddComponent<GUILoader>();
			guiLoader._initialSplashScreen = gui.AddComponent<InitialSplashScreen>();
			guiLoader._loadScreen = gui.AddComponent<LoadScreenCircle>();
			guiLoader._menuScreen = gui.AddComponent<MelneRaGUIScreen>();
			// The bar is not one of GUILoader's screens; only UpdateProcessController gets it, as
			// its load screen.
			LoadScreenBar loadBar = gui.AddComponent<LoadScreenBar>();

			GameObject update = new GameObject("Update");
			UpdateProcessController updater = update.AddComponent<UpdateProcessController>();
			updater.serverCommunication = server;
			updater.deviceFileInfo = fileInfo;
			updater.deviceInfo = deviceInfo;
			updater.cacheManager = cache;
			updater.loadScreen = loadBar;
			updater.internetInfo = internet;
			updater.deleteImmediately = true;
			UpdateProcessComponent updateProcess = update.AddComponent<UpdateProcessComponent>();
			// AppRoot gets this wrapper, not the controller itself.
			updateProcess.updateProcess = updater;

			// The presentation: image targets, presentations and the behaviours their Event metadata drive.
			GameObject tracking = new GameObject("Tracking");
			tracking.AddComponent<RelativePositionOfPoint>();
			GameObject lights = new GameObject("Lights");

			GameObject presentation = new GameObject("Presentation");
			presentation.AddComponent<MelneRaEventDispatcher>();
			MelneRaManager manager = presentation.AddComponent<MelneRaManager>();
			manager.deviceFileInfo = fileInfo;
			manager.luzes = lights;
			manager.MelneRaTypes = Prefabs();
			OpenProcessComponent open = presentation.AddComponent<OpenProcessComponent>();
			// This reads the menu screen back from guiLoader, so the GUI block must run before
			// this one.
			open.melneRaGui = guiLoader._menuScreen;
			open.trackingContainer = tracking;
			PresentationController presentationController = presentation.AddComponent<PresentationController>();
			presentationController.openProcessComponent = open;
			presentationController.guiLoader = guiLoader;
			presentationController.melneRaManager = manager;

			// FixedCameraBehavior needs this presentation controller and BussolaCameraBehavior
			// needs the tracking object, so both must exist before this call.
			ArCamera(presentationController, tracking);

			AppRoot root = new GameObject("AppRoot").AddComponent<AppRoot>();
			root.updateProcess = updateProcess;
			root.presentationProcess = presentationController;
			root.internetInfo = internet;
		}

		/// <summary>
		/// The presentation prefabs, under an inactive holder so they never run; MelneRaManager clones them
		/// (the clones are active roots).
		/// </summary>
		static MelneRaAbstract[] Prefabs()
		{
			GameObject holder = new GameObject("Prefabs");
			// The holder is deactivated before any child exists, so every child is inactive in the
			// hierarchy and the components added below are not activated here; only the clones
			// run.
			holder.SetActive(false);

			MelneRaAudioPresentation audio = Child(holder, "MelneRaAudioPresentation").AddComponent<MelneRaAudioPresentation>();

			GameObject imageObject = Child(holder, "MelneRaImagePresentation");
			MelneRaImagePresentation image = imageObject.AddComponent<MelneRaImagePresentation>();
			image._plane = Child(imageObject, "Plane");
			image._plane.AddComponent<MeshRenderer>();
			image._plane.AddComponent<BoxCollider>();

			GameObject bundleObject = Child(holder, "MelneRaAssetBundlePresentation");
			// The PlayMakerFSM goes on first, so it is already on the object when
			// MelneRaAssetBundlePresentation is added.
			bundleObject.AddComponent<PlayMakerFSM>();
			MelneRaAssetBundlePresentation bundle = bundleObject.AddComponent<MelneRaAssetBundlePresentation>();

			return new MelneRaAbstract[] { audio, image, bundle };
		}

		/// <summary>
		/// The AR camera: SlotFilterPlugin first, then the filters the behaviours switch, and the behaviours.
		/// </summary>
		static void ArCamera(PresentationController presentationController, GameObject tracking)
		{
			GameObject cameraObject = new GameObject("MainCamera");
			cameraObject.tag = "MainCamera";
			Camera camera = cameraObject.AddComponent<Camera>();
			cameraObject.AddComponent<SlotFilterPlugin>();
			FixedPositionAngleFilter fixedFilter = cameraObject.AddComponent<FixedPositionAngleFilter>();
			// The fixed, smooth and compass filters start switched off, while CameraZoomFilter
			// keeps its default. The behaviours below get the filters they switch.
			fixedFilter.activeByDefault = false;
			SmoothPlugin smooth = cameraObject.AddComponent<SmoothPlugin>();
			smooth.activeByDefault = false;
			BussolaFilter bussola = cameraObject.AddComponent<BussolaFilter>();
			bussola.activeByDefault = false;
			cameraObject.AddComponent<CameraZoomFilter>();

			FixedCameraBehavior fixedCamera = cameraObject.AddComponent<FixedCameraBehavior>();
			fixedCamera.fixedFilter = fixedFilter;
			fixedCamera.pluginSmoothOfSwing = smooth;
			fixedCamera._presentationController = presentationController;
			BussolaCameraBehavior bussolaCamera = cameraObject.AddComponent<BussolaCameraBehavior>();
			bussolaCamera.filterToOn = bussola;
			bussolaCamera.objectToMove = tracking;
			cameraObject.AddComponent<CameraDistanceConfig>().mainCamera = camera;

			GameObject gravity = new GameObject("Gravity");
			gravity.AddComponent<GravityConfig>();
			GameObject renderSettings = new GameObject("RenderSettings");
			renderSettings.AddComponent<RenderSettiongsConfig>();
			// Gravity and RenderSettings are separate root objects, each with one config
			// component, and they are handed to GenericConfig directly.
			cameraObject.AddComponent<GenericConfig>().gameObjectsToFind = new GameObject[] { gravity, renderSettings };
		}

		static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			// The child is made as a root and then put under parent, so components added
			// afterwards follow parent's active state.
			child.transform.parent = parent.transform;
			return child;
		}
	}
}
