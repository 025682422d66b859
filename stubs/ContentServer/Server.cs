// Small working replacement of the content server: answers the app's ping, info, device and metadata
// requests on 127.0.0.1 only and serves the content files, all computed from its data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace ContentServer
{
	/// <summary>
	/// Data folder: content.json (the revision: bundles, their files and metadata), files/ (the files the
	/// bundles name) and state.json (written by the server: content version, devices, tokens, metadata
	/// sent by the devices). An empty or missing data folder is filled with a copy of the sample first.
	/// </summary>
	public class Server : IDisposable
	{
		public const string SampleFolderName = "ContentServerSample";

		readonly string _data;
		readonly int _askedPort;
		HttpListener _listener;
		Thread _thread;
		readonly object _lock = new object();

		public int Port { get; private set; }
		public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }
		public string InfoUrl { get { return BaseUrl + "/info"; } }
		public string PingUrl { get { return BaseUrl + "/ping"; } }
		public string RegisterUrl { get { return BaseUrl + "/device"; } }
		public string DataFolder { get { return _data; } }

		/// <summary>port 0 picks a free loopback port; an empty data folder gets the sample copied next to
		/// this assembly.</summary>
		public Server(string dataFolder, int port = 0)
		{
			_data = Path.GetFullPath(dataFolder);
			_askedPort = port;
			string sample = Path.Combine(AppContext.BaseDirectory, SampleFolderName);
			if (!Directory.Exists(_data) || !Directory.EnumerateFileSystemEntries(_data).Any())
				CopyFolder(sample, _data);
		}

		public void Start()
		{
			Port = _askedPort != 0 ? _askedPort : FreePort();
			_listener = new HttpListener();
			_listener.Prefixes.Add(BaseUrl + "/");
			_listener.Start();
			CurrentVersion();
			_thread = new Thread(Loop) { IsBackground = true, Name = "ContentServer" };
			_thread.Start();
		}

		public void Stop()
		{
			if (_listener == null)
				return;
			_listener.Close();
			_listener = null;
			_thread.Join(2000);
		}

		public void Dispose()
		{
			Stop();
		}

		static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		static void CopyFolder(string from, string to)
		{
			if (!Directory.Exists(from))
				throw new DirectoryNotFoundException("sample folder not found: " + from);
			Directory.CreateDirectory(to);
			foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
				Directory.CreateDirectory(Path.Combine(to, Path.GetRelativePath(from, dir)));
			foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
				File.Copy(file, Path.Combine(to, Path.GetRelativePath(from, file)), true);
		}

		void Loop()
		{
			HttpListener listener = _listener;
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Handle(ctx);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("ContentServer error: " + e.Message);
					try
					{
						Reply(ctx, 500, Error(e.Message));
					}
					catch (Exception)
					{
					}
				}
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath;
			Dictionary<string, string> query = ParseQuery(ctx.Request.Url.Query);
			Console.WriteLine("ContentServer " + ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery);
			if (path.StartsWith("/files/"))
			{
				ServeFile(ctx, Uri.UnescapeDataString(path.Substring("/files/".Length)));
				return;
			}
			string method = query.GetValueOrDefault("method", "");
			JsonNode reply;
			lock (_lock)
			{
				if (path == "/ping")
					reply = new JsonObject { ["result"] = new JsonObject { ["current"] = CurrentVersion() } };
				else if (path == "/device" && method == "device")
					reply = Register(Params(query));
				else if (path == "/info" && method == "device")
					reply = StoreDeviceMetas(Params(query), Metas(query));
				else if (path == "/info" && method == "metadata")
					reply = StoreBundleMetas(Params(query), Metas(query));
				else if (path == "/info")
					reply = Info(Params(query));
				else
				{
					Reply(ctx, 404, Error("no such request: " + path + " method " + method));
					return;
				}
			}
			Reply(ctx, reply is JsonObject o && o.ContainsKey("error") ? 400 : 200, reply);
		}

		// ---- requests

		JsonNode Info(Dictionary<string, string> p)
		{
			int version = CurrentVersion();
			if (p.GetValueOrDefault("revision") == version.ToString())
				return new JsonObject { ["result"] = null };
			return new JsonObject { ["result"] = BuildRevision(version) };
		}

		JsonNode Register(Dictionary<string, string> p)
		{
			State state = LoadState();
			string deviceId = p.GetValueOrDefault("device_id", "");
			DeviceRecord device;
			if (deviceId == "" || !state.devices.TryGetValue(deviceId, out device))
			{
				device = new DeviceRecord { id = ++state.lastDeviceId };
				state.devices[deviceId == "" ? "#" + device.id : deviceId] = device;
			}
			SaveState(state);
			return new JsonObject { ["id"] = device.id };
		}

		JsonNode StoreDeviceMetas(Dictionary<string, string> p, List<KeyValuePair<string, string>> metas)
		{
			string deviceId = p.GetValueOrDefault("device_id", "");
			if (deviceId == "" || metas.Count == 0)
				return Error("device request needs params[device_id] and params[metas]");
			State state = LoadState();
			if (!state.deviceMetas.TryGetValue(deviceId, out var stored))
				state.deviceMetas[deviceId] = stored = new Dictionary<string, string>();
			foreach (var m in metas)
				stored[m.Key] = m.Value;
			SaveState(state);
			return new JsonObject { ["result"] = true };
		}

		JsonNode StoreBundleMetas(Dictionary<string, string> p, List<KeyValuePair<string, string>> metas)
		{
			string bundleId = p.GetValueOrDefault("bundle_id", "");
			if (metas.Count == 0)
				return Error("metadata request needs params[metas]");
			if (!LoadContent().Bundles.Any(b => b.Id == bundleId))
				return Error("no bundle with id " + bundleId);
			State state = LoadState();
			if (!state.bundleMetas.TryGetValue(bundleId, out var stored))
				state.bundleMetas[bundleId] = stored = new Dictionary<string, string>();
			foreach (var m in metas)
				stored[m.Key] = m.Value;
			SaveState(state);
			return new JsonObject { ["result"] = true };
		}

		// ---- content and version

		class ContentFile
		{
			public string Type;
			public string File;
		}

		class ContentBundle
		{
			public string Id;
			public string Name;
			public string Context;
			public string PublishedAt;
			public string ExpiredAt;
			public List<ContentFile> Files = new List<ContentFile>();
			public List<KeyValuePair<string, string>> Metadata = new List<KeyValuePair<string, string>>();
		}

		class Content
		{
			public string Name;
			public string ShortDescription;
			public string LongDescription;
			public List<KeyValuePair<string, string>> Metadata = new List<KeyValuePair<string, string>>();
			public List<ContentBundle> Bundles = new List<ContentBundle>();
		}

		Content LoadContent()
		{
			JsonNode root = JsonNode.Parse(File.ReadAllText(Path.Combine(_data, "content.json")));
			var content = new Content
			{
				Name = Str(root["name"]),
				ShortDescription = Str(root["short_description"]),
				LongDescription = Str(root["long_description"]),
				Metadata = ReadMetas(root["metadata"]),
			};
			foreach (JsonNode b in root["bundles"]?.AsArray() ?? new JsonArray())
			{
				var bundle = new ContentBundle
				{
					Id = Str(b["id"]),
					Name = Str(b["name"]),
					Context = Str(b["context"]),
					PublishedAt = Str(b["published_at"]),
					ExpiredAt = Str(b["expired_at"]),
					Metadata = ReadMetas(b["metadata"]),
				};
				if (string.IsNullOrEmpty(bundle.Id) || content.Bundles.Any(x => x.Id == bundle.Id))
					throw new InvalidDataException("content.json: every bundle needs its own id");
				foreach (JsonNode f in b["files"]?.AsArray() ?? new JsonArray())
					bundle.Files.Add(new ContentFile { Type = Str(f["type"]), File = Str(f["file"]) });
				content.Bundles.Add(bundle);
			}
			return content;
		}

		static string Str(JsonNode node)
		{
			return node == null ? null : node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
		}

		static List<KeyValuePair<string, string>> ReadMetas(JsonNode array)
		{
			var list = new List<KeyValuePair<string, string>>();
			foreach (JsonNode m in array?.AsArray() ?? new JsonArray())
				list.Add(new KeyValuePair<string, string>(Str(m["key"]), Str(m["value"])));
			return list;
		}

		/// <summary>The bundle's metadata from content.json with the values the devices sent: a sent key
		/// replaces the first entry with that key, or is added at the end.</summary>
		static List<KeyValuePair<string, string>> MergedMetas(ContentBundle bundle, State state)
		{
			var list = new List<KeyValuePair<string, string>>(bundle.Metadata);
			if (!state.bundleMetas.TryGetValue(bundle.Id, out var sent))
				return list;
			foreach (var kv in sent)
			{
				int i = list.FindIndex(m => m.Key == kv.Key);
				if (i >= 0)
					list[i] = new KeyValuePair<string, string>(kv.Key, kv.Value);
				else
					list.Add(new KeyValuePair<string, string>(kv.Key, kv.Value));
			}
			return list;
		}

		string FilePath(string relative)
		{
			return Path.Combine(_data, "files", relative ?? "");
		}

		static string Md5(string path)
		{
			using (var stream = File.OpenRead(path))
				return Convert.ToHexString(MD5.HashData(stream)).ToLowerInvariant();
		}

		/// <summary>The content version: bumped (and kept in state.json) whenever the fingerprint of
		/// content.json, the files it names and the metadata sent by devices changes.</summary>
		int CurrentVersion()
		{
			lock (_lock)
			{
				Content content = LoadContent();
				State state = LoadState();
				var text = new StringBuilder(File.ReadAllText(Path.Combine(_data, "content.json")));
				foreach (ContentBundle b in content.Bundles)
				{
					foreach (ContentFile f in b.Files)
					{
						string path = FilePath(f.File);
						text.Append('\n').Append(f.File).Append(' ').Append(File.Exists(path) ? Md5(path) : "missing");
					}
					foreach (var m in MergedMetas(b, state))
						text.Append('\n').Append(b.Id).Append(' ').Append(m.Key).Append('=').Append(m.Value);
				}
				string fingerprint = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text.ToString())));
				if (fingerprint != state.fingerprint)
				{
					state.fingerprint = fingerprint;
					state.version++;
					SaveState(state);
				}
				return state.version;
			}
		}

		/// <summary>The ResultRevisionVO: revision is the content version; ids are made from the bundle id
		/// and positions; "{server}" in metadata values becomes this server's base URL.</summary>
		JsonObject BuildRevision(int version)
		{
			Content content = LoadContent();
			State state = LoadState();
			string revision = version.ToString();
			var bundles = new JsonArray();
			foreach (ContentBundle b in content.Bundles)
			{
				var files = new JsonArray();
				for (int i = 0; i < b.Files.Count; i++)
				{
					ContentFile f = b.Files[i];
					string path = FilePath(f.File);
					if (!File.Exists(path))
						throw new FileNotFoundException("content.json names a missing file: files/" + f.File);
					string fileId = b.Id + "-" + (i + 1);
					string url = BaseUrl + "/files/" + string.Join("/", f.File.Split('/').Select(Uri.EscapeDataString));
					files.Add(new JsonObject
					{
						["id"] = fileId,
						["bundle_id"] = b.Id,
						["type"] = f.Type,
						["urls"] = new JsonArray(new JsonObject
						{
							["id"] = fileId,
							["bundle_file_id"] = fileId,
							["type"] = f.Type,
							["md5"] = Md5(path),
							["url"] = url,
							["size"] = (int)new FileInfo(path).Length,
						}),
					});
				}
				bundles.Add(new JsonObject
				{
					["id"] = b.Id,
					["name"] = b.Name,
					["revision_id"] = revision,
					["context"] = b.Context,
					["files"] = files,
					["metadata"] = MetasJson(b.Id, MergedMetas(b, state)),
					["published_at"] = b.PublishedAt,
					["expired_at"] = b.ExpiredAt,
				});
			}
			return new JsonObject
			{
				["revision"] = revision,
				["name"] = content.Name,
				["short_description"] = content.ShortDescription,
				["long_description"] = content.LongDescription,
				["bundles"] = bundles,
				["metadata"] = MetasJson("r", content.Metadata),
			};
		}

		JsonArray MetasJson(string owner, List<KeyValuePair<string, string>> metas)
		{
			var array = new JsonArray();
			for (int i = 0; i < metas.Count; i++)
				array.Add(new JsonObject
				{
					["id"] = owner + "-m" + (i + 1),
					["key"] = metas[i].Key,
					["value"] = metas[i].Value?.Replace("{server}", BaseUrl),
				});
			return array;
		}

		// ---- state.json

		class DeviceRecord
		{
			public int id { get; set; }
		}

		class State
		{
			public int version { get; set; }
			public string fingerprint { get; set; }
			public int lastDeviceId { get; set; }
			public Dictionary<string, DeviceRecord> devices { get; set; } = new Dictionary<string, DeviceRecord>();
			public Dictionary<string, Dictionary<string, string>> deviceMetas { get; set; } = new Dictionary<string, Dictionary<string, string>>();
			public Dictionary<string, Dictionary<string, string>> bundleMetas { get; set; } = new Dictionary<string, Dictionary<string, string>>();
		}

		State LoadState()
		{
			string path = Path.Combine(_data, "state.json");
			return File.Exists(path) ? JsonSerializer.Deserialize<State>(File.ReadAllText(path)) : new State();
		}

		void SaveState(State state)
		{
			File.WriteAllText(Path.Combine(_data, "state.json"), JsonSerializer.Serialize(state, new JsonSerializerOptions { WriteIndented = true }));
		}

		// ---- query string and replies

		static Dictionary<string, string> ParseQuery(string query)
		{
			var result = new Dictionary<string, string>();
			foreach (string part in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = part.IndexOf('=');
				string key = Decode(eq < 0 ? part : part.Substring(0, eq));
				string value = eq < 0 ? "" : Decode(part.Substring(eq + 1));
				result[key] = value;
			}
			return result;
		}

		static string Decode(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}

		/// <summary>params[name]=value entries, without the metas.</summary>
		static Dictionary<string, string> Params(Dictionary<string, string> query)
		{
			var result = new Dictionary<string, string>();
			foreach (var kv in query)
				if (kv.Key.StartsWith("params[") && kv.Key.EndsWith("]") && kv.Key.IndexOf('[', 7) < 0)
					result[kv.Key.Substring(7, kv.Key.Length - 8)] = kv.Value;
			return result;
		}

		/// <summary>params[metas][key]=value entries, in the order they came.</summary>
		static List<KeyValuePair<string, string>> Metas(Dictionary<string, string> query)
		{
			const string prefix = "params[metas][";
			return query.Where(kv => kv.Key.StartsWith(prefix) && kv.Key.EndsWith("]"))
				.Select(kv => new KeyValuePair<string, string>(kv.Key.Substring(prefix.Length, kv.Key.Length - prefix.Length - 1), kv.Value))
				.ToList();
		}

		static JsonObject Error(string message)
		{
			return new JsonObject { ["error"] = message };
		}

		static void Reply(HttpListenerContext ctx, int status, JsonNode json)
		{
			byte[] body = Encoding.UTF8.GetBytes(json.ToJsonString());
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "application/json";
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}

		void ServeFile(HttpListenerContext ctx, string relative)
		{
			string path = FilePath(relative);
			if (!File.Exists(path))
			{
				Reply(ctx, 404, Error("no such file: " + relative));
				return;
			}
			byte[] body = File.ReadAllBytes(path);
			ctx.Response.StatusCode = 200;
			ctx.Response.ContentType = "application/octet-stream";
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
	}
}
