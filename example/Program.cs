using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using MagicTV.processes;

namespace Example
{
	/// <summary>
	/// Starts the app as a device would: builds the scene, steps the frame loop, recognises and loses images,
	/// answers the native dialogs and clicks the GUI as the arguments say, and prints the log (as it comes)
	/// and the GUI every N frames and at the end.
	/// </summary>
	public static class Program
	{
		const string Usage = "usage: Example [--server] [--port N] [--server-data <folder>] [--info <url> --ping <url> --register <url>]\n"
			+ "  [--data <folder>] [--frames N] [--every N] [--timeout ms] [--answer yes|no[,yes|no...]]\n"
			+ "  [--track <image>@<frame>] [--lose <image>@<frame>] [--click <label>@<frame>]   (URLs on 127.0.0.1 only)";

		public static int Main(string[] args)
		{
			bool startServer = false;
			string serverData = "server-data", info = null, ping = null, register = null;
			int port = 8765, frames = 600, every = 100, timeout = 10000;
			List<string> answers = new List<string>();
			List<KeyValuePair<int, Action>> actions = new List<KeyValuePair<int, Action>>();
			try
			{
				for (int i = 0; i < args.Length; i++)
				{
					string arg = args[i];
					if (arg == "--server") { startServer = true; continue; }
					if (i + 1 >= args.Length) throw new ArgumentException("missing value after " + arg);
					string value = args[++i];
					switch (arg)
					{
						case "--port": port = int.Parse(value); break;
						case "--server-data": serverData = value; break;
						case "--info": info = Loopback(value); break;
						case "--ping": ping = Loopback(value); break;
						case "--register": register = Loopback(value); break;
						case "--data": Host.DataPath = System.IO.Path.GetFullPath(value); break;
						case "--frames": frames = int.Parse(value); break;
						case "--every": every = Math.Max(1, int.Parse(value)); break;
						case "--timeout": timeout = int.Parse(value); break;
						case "--answer": answers.AddRange(value.ToLowerInvariant().Split(',')); break;
						case "--track": At(actions, value, name => Device("found " + name, () => PresentationController.Instance.OnTrackingFound(name))); break;
						case "--lose": At(actions, value, name => Device("lost " + name, () => PresentationController.Instance.OnTrackingLost(name))); break;
						case "--click": At(actions, value, label => () => { Console.WriteLine("== click " + label); Host.Click(label); }); break;
						default: throw new ArgumentException("unknown argument " + arg);
					}
				}
				if (!startServer && (info == null || ping == null || register == null))
					throw new ArgumentException("give --server or the three URLs");
				answers.ForEach(a => { if (a != "yes" && a != "no") throw new ArgumentException("--answer takes yes or no"); });
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException)
			{
				Console.Error.WriteLine(e.Message + "\n" + Usage);
				return 2;
			}

			ContentServer.Server server = null;
			if (startServer)
			{
				// The revision names the files by URL, so the port stays the same across starts (0: a free port).
				server = new ContentServer.Server(serverData, port);
				server.Start();
				Console.WriteLine("== content server " + server.BaseUrl + " data " + server.DataFolder);
				info = info ?? server.InfoUrl;
				ping = ping ?? server.PingUrl;
				register = register ?? server.RegisterUrl;
			}
			Console.WriteLine("== app data " + Application.persistentDataPath);

			Host.SceneBuilder = () => Scene.Build(info, ping, register, timeout);
			Host.SceneBuilder();
			int answered = 0;
			for (int frame = 1; frame <= frames; frame++)
			{
				foreach (KeyValuePair<int, Action> action in actions)
				{
					// An exception from a device action is logged, as Unity logs one from a callback, and the run goes on.
					if (action.Key != frame) continue;
					try { action.Value(); }
					catch (Exception e) { Debug.LogError(e); }
				}
				if (MobileNativeDialog.Open.Count > 0 && answers.Count > 0)
				{
					string answer = answers[Math.Min(answered++, answers.Count - 1)];
					MobileNativeDialog.Answer(answer == "yes" ? MNDialogResult.YES : MNDialogResult.NO);
				}
				Host.Step();
				Thread.Sleep(5);
				if (frame % every == 0 && frame != frames) PrintGui(frame);
			}
			PrintGui(frames);
			if (server != null) server.Stop();
			return 0;
		}

		static string Loopback(string url)
		{
			if (new Uri(url).Host != "127.0.0.1") throw new ArgumentException("only 127.0.0.1 is contacted: " + url);
			return url;
		}

		/// <summary>"name@frame": the action made from name runs before that frame.</summary>
		static void At(List<KeyValuePair<int, Action>> actions, string value, Func<string, Action> make)
		{
			int at = value.LastIndexOf('@');
			if (at <= 0) throw new ArgumentException("expected <name>@<frame>: " + value);
			actions.Add(new KeyValuePair<int, Action>(int.Parse(value.Substring(at + 1)), make(value.Substring(0, at))));
		}

		/// <summary>The device reports a recognition as the debug track menu does, once the scene's controller started.</summary>
		static Action Device(string what, Action call)
		{
			return () =>
			{
				Console.WriteLine("== image " + what);
				if (PresentationController.Instance == null) Console.WriteLine("== (no PresentationController yet)");
				else call();
			};
		}

		static void PrintGui(int frame)
		{
			Console.WriteLine("== frame " + frame + " GUI:");
			foreach (string control in Host.Gui) Console.WriteLine("   " + control);
		}
	}
}
