// Stand-in for the Unity engine (UnityEngine.WWW): real downloads. http(s) goes through one shared HttpClient, in the
// background (poll isDone, or yield the WWW from a coroutine); file:// is read from disk at once.
// error is null on success, else the HTTP status ("404 Not Found") or the exception's message.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private static readonly HttpClient _client = new HttpClient(new HttpClientHandler { UseProxy = false });

		private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		private volatile bool _done;
		private byte[] _bytes = new byte[0];
		private string _error;
		private long _received;
		private long _total = -1;
		private AssetBundle _assetBundle;

		public WWW(string url) : this(url, (WWWForm)null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				try {
					_bytes = File.ReadAllBytes(url.Substring("file://".Length));
				} catch (Exception e) {
					_error = e.Message;
				}
				_done = true;
				return;
			}
			Task.Run(() => Fetch(form));
		}

		/// <summary>Downloads like new WWW(url); there is no separate cache here.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public string url { get; private set; }

		public bool isDone { get { return _done; } }

		public string error { get { return _done ? _error : null; } }

		public float progress
		{
			get
			{
				if (_done) return 1f;
				long total = Interlocked.Read(ref _total);
				return total > 0 ? (float)Interlocked.Read(ref _received) / total : 0f;
			}
		}

		public byte[] bytes { get { return _done ? _bytes : new byte[0]; } }

		/// <summary>The body as UTF-8 (a byte order mark is skipped).</summary>
		public string text
		{
			get
			{
				byte[] b = bytes;
				int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
			}
		}

		/// <summary>The bundle from the downloaded file (the same one on every call); null while loading, on error or for an empty file.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!_done || _error != null) return null;
				if (_assetBundle == null) {
					if (_bytes.Length == 0) {
						Debug.LogError("The AssetBundle '" + url + "' can't be loaded: the file is empty.");
						return null;
					}
					_assetBundle = new AssetBundle(FileName());
				}
				return _assetBundle;
			}
		}

		/// <summary>A clip named after the file whose length comes from the WAV header (data size / byte rate); null if not a WAV.</summary>
		public AudioClip GetAudioClip(bool threeD)
		{
			if (!_done || _error != null) return null;
			float seconds = WavLength(_bytes);
			if (seconds < 0f) {
				Debug.LogError("WWW.GetAudioClip: " + url + " is not a WAV file.");
				return null;
			}
			return new AudioClip(FileName(), seconds);
		}

		/// <summary>Sets the texture's size from the PNG header; data that is not a PNG gives an 8x8 texture, as Unity's "?" image.</summary>
		public void LoadImageIntoTexture(Texture2D tex)
		{
			byte[] b = bytes;
			bool png = b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G'
				&& b[12] == (byte)'I' && b[13] == (byte)'H' && b[14] == (byte)'D' && b[15] == (byte)'R';
			if (png) {
				tex.width = BigEndian(b, 16);
				tex.height = BigEndian(b, 20);
			} else {
				tex.width = 8;
				tex.height = 8;
			}
		}

		/// <summary>Stops a download still running; what was received stays readable.</summary>
		public void Dispose()
		{
			if (!_done) _cancel.Cancel();
		}

		private async Task Fetch(WWWForm form)
		{
			try {
				HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (form != null) {
					request.Content = new ByteArrayContent(new byte[0]);
					request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				}
				using (HttpResponseMessage response = await _client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, _cancel.Token)) {
					Interlocked.Exchange(ref _total, response.Content.Headers.ContentLength ?? -1);
					MemoryStream body = new MemoryStream();
					using (Stream stream = await response.Content.ReadAsStreamAsync(_cancel.Token)) {
						byte[] buffer = new byte[81920];
						int n;
						while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, _cancel.Token)) > 0) {
							body.Write(buffer, 0, n);
							Interlocked.Add(ref _received, n);
						}
					}
					_bytes = body.ToArray();
					if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + new HttpResponseMessage(response.StatusCode).ReasonPhrase;
				}
			} catch (Exception e) {
				_error = e.Message;
			}
			_done = true;
		}

		private string FileName()
		{
			string path = url;
			int query = path.IndexOfAny(new[] { '?', '#' });
			if (query >= 0) path = path.Substring(0, query);
			return Path.GetFileNameWithoutExtension(path);
		}

		private static int BigEndian(byte[] b, int at)
		{
			return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
		}

		private static int LittleEndian(byte[] b, int at)
		{
			return b[at] | (b[at + 1] << 8) | (b[at + 2] << 16) | (b[at + 3] << 24);
		}

		/// <summary>Seconds of sound in a RIFF/WAVE file, or -1 if the header is not readable.</summary>
		private static float WavLength(byte[] b)
		{
			if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return -1f;
			int byteRate = 0;
			long dataSize = -1;
			int at = 12;
			while (at + 8 <= b.Length) {
				string id = Encoding.ASCII.GetString(b, at, 4);
				long size = (uint)LittleEndian(b, at + 4);
				if (id == "fmt " && at + 20 <= b.Length) byteRate = LittleEndian(b, at + 16);
				if (id == "data") dataSize = Math.Min(size, b.Length - at - 8);
				at += 8 + (int)Math.Min(size + (size & 1), b.Length);
			}
			if (byteRate <= 0 || dataSize < 0) return -1f;
			return (float)dataSize / byteRate;
		}
	}
}
