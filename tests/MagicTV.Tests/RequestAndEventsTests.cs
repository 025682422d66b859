/*
 * Drives ARMSingleRequest through a file load and a refused HTTP load, and uses the recorded
 * progress and events to check when it completes, retries and reports errors. It then feeds
 * metadata strings to MelneRaEventDispatcher and checks which listeners hear them and how the
 * camera's clip planes change. Last, it checks that MelneRaEventsChannel keeps values apart by
 * type and returns one handler per key. Each request test attaches a RequestLog before Load, so no
 * event is missed.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ARM.utils.request;
using MagicTV.in_apps;
using MelneRa;
using MelneRa.SimpleEvents;
using SELRODOR.events;
using UnityEngine;
using Xunit;

namespace MagicTV.Tests
{
	/// <summary>
	/// ARMSingleRequest and the event channels; the Event metadata reaching the scene's listeners.
	/// </summary>
	public class RequestAndEventsTests : EngineTest
	{
		class RequestLog
		{
			public List<float> progress = new List<float>();
			public List<string> events = new List<string>();
		}

		/// <summary>
		/// Subscribes before Load is called, so the first progress tick and a quick completion are
		/// both recorded. Complete entries carry the loaded text, and error entries carry the
		/// attempt count at which the error was raised.
		/// </summary>
		static RequestLog Listen(ARMSingleRequest request)
		{
			RequestLog log = new RequestLog();
			request.Events.AddProgressEventhandler(p => log.progress.Add(p));
			request.Events.AddCompleteEventhandler(vo => log.events.Add("complete " + vo.Request.text));
			request.Events.AddErrorEventhandler(vo => log.events.Add("error attempt " + vo.CurrentAttempt));
			return log;
		}

		[Fact]
		public void RequestOfAFileReportsProgressThenCompletesAndGoesAway()
		{
			string path = Path.Combine(DataPath, "hello.txt");
			File.WriteAllText(path, "hello");
			ARMSingleRequest request = ARMSingleRequest.GetNewInstance(new ARMRequestVO("file://" + path));
			RequestLog log = Listen(request);
			request.Load();
			Host.Run(3);
			Assert.Equal(new[] { "complete hello" }, log.events);
			Assert.Equal(1f, log.progress[log.progress.Count - 1]);
			Assert.True(request.IsComplete());
			// Once the request is complete it no longer counts as alive, so its bool conversion is
			// false.
			Assert.False(request);
		}

		[Fact]
		public void FailedRequestRetriesUntilTotalAttemptsThenRaisesError()
		{
			ARMRequestVO missing = new ARMRequestVO("file://" + Path.Combine(DataPath, "missing.txt"));
			ARMSingleRequest once = ARMSingleRequest.GetNewInstance(missing);
			RequestLog onceLog = Listen(once);
			once.Load();
			Host.Run(3);
			// A missing file gives one error at attempt 1, which is still followed by a complete
			// event with empty text.
			Assert.Equal(new[] { "error attempt 1", "complete " }, onceLog.events);
			Assert.NotNull(missing.Request.error);

			// A file:// read ends at once, so the retries are seen on a refused connection to a closed local port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			// Binding port 0 lets the OS pick a free port; stopping the listener leaves that port
			// closed, so the connection is refused.
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			ARMRequestVO refused = new ARMRequestVO("http://127.0.0.1:" + port + "/x") { TotalAttempts = 3 };
			ARMSingleRequest retried = ARMSingleRequest.GetNewInstance(refused);
			RequestLog retriedLog = Listen(retried);
			retried.Load();
			Assert.True(Host.RunUntil(retried.IsComplete, 600));
			// With TotalAttempts 3 only the last failure raises an error event, so the earlier
			// attempts are retried without one.
			Assert.Equal(new[] { "error attempt 3", "complete " }, retriedLog.events);
		}

		[Fact]
		public void EventMetadataReachesTheListenersOfItsName()
		{
			MelneRaEventDispatcher dispatcher = new GameObject("events").AddComponent<MelneRaEventDispatcher>();
			Camera camera = new GameObject("camera").AddComponent<Camera>();
			camera.farClipPlane = 300f;
			new GameObject("distance").AddComponent<CameraDistanceConfig>().mainCamera = camera;
			// This step lets CameraDistanceConfig start while the far plane is 300, which is the
			// value Reset brings back below.
			Host.Step();
			List<string> heard = new List<string>();
			dispatcher.AddEventListener(MelneRaEventDispatcher.EventNames.GENERIC, (string s) => heard.Add("generic " + s));
			dispatcher.AddEventListener(MelneRaEventDispatcher.EventNames.LIGHT, () => heard.Add("light"));
			dispatcher.AddEventListener(MelneRaEventDispatcher.EventNames.LIGHT, (string s) => heard.Add("light " + s));

			// Only the bare "Light" reaches the LIGHT listener without arguments, and
			// "Generic|a|b" passes everything after the first bar as one string. "Light|x" reaches
			// neither LIGHT listener, and the unknown "Nada" is ignored.
			dispatcher.treatToRaiseEvents(new List<string> { "CameraDistance|0.5|100", "Light", "Generic|a|b", "Light|x", "Nada|x" });
			Assert.Equal(new[] { "light", "generic a|b" }, heard);
			Assert.Equal(0.5f, camera.nearClipPlane);
			Assert.Equal(5000000000f, camera.farClipPlane);

			dispatcher.treatToRaiseEvents(new List<string> { "Reset" });
			Assert.Equal(0.01f, camera.nearClipPlane);
			Assert.Equal(300f, camera.farClipPlane);
		}

		[Fact]
		public void EventsChannelSharesValuesAndOneDispatcherPerKey()
		{
			MelneRaEventsChannel channel = new MelneRaEventsChannel();
			// A key that was never set reads as 0 and as the empty string.
			Assert.Equal(0f, channel.GetFloatValue("speed"));
			Assert.Equal(string.Empty, channel.GetStringValue("speed"));
			channel.SetFloatValue("speed", 1f);
			channel.SetFloatValue("speed", 2f);
			channel.SetStringValue("speed", "fast");
			channel.SetIntValue("speed", 3);
			// Float, string and int values are kept apart under the same key, and the later float
			// write replaces the earlier one.
			Assert.Equal(2f, channel.GetFloatValue("speed"));
			Assert.Equal("fast", channel.GetStringValue("speed"));
			Assert.Equal(3, channel.GetIntValue("speed"));

			List<string> heard = new List<string>();
			channel.GetVoidEventHandler("open").AddOnVoidEventHandler(() => heard.Add("open"));
			channel.GetGenericParameterEventHandler("open").AddOnGenericEventHandler(p => heard.Add("open " + p.stringValue));
			// Raising a key with no listeners does nothing. The void and generic handlers of
			// "open" are separate, and each Get call for a key returns the handler that already
			// holds its listeners.
			channel.GetVoidEventHandler("close").Raise();
			channel.GetVoidEventHandler("open").Raise();
			channel.GetGenericParameterEventHandler("open").Raise(new GenericParameterVO { stringValue = "door" });
			Assert.Equal(new[] { "open", "open door" }, heard);
		}
	}
}
