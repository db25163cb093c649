// Stand-in for Unity's engine (UnityEngine): WWW and WWWForm, over real HTTP.
// The setting WWW_BASE_URL (such as http://127.0.0.1:8080) sends every request there, its path and query kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		/// <summary>
		/// Each request here fails after ten seconds, with the timeout's exception message left in
		/// error; Unity's WWW sets no such time limit.
		/// </summary>
		private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private static readonly List<WWW> _pending = new List<WWW>();

		private volatile bool _done;

		public string url { get; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public bool isDone { get { return _done; } }

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			lock (_pending)
				_pending.Add(this);
			Task.Run(() => Send(postData, headers));
		}

		/// <summary>
		/// Not part of Unity's WWW: tells whether any request made here is still running, dropping
		/// finished ones from the shared list first.
		/// </summary>
		internal static bool Pending()
		{
			lock (_pending)
			{
				_pending.RemoveAll(w => w.isDone);
				return _pending.Count > 0;
			}
		}

		internal static string Address(string url)
		{
			var baseUrl = Environment.GetEnvironmentVariable("WWW_BASE_URL");
			return string.IsNullOrEmpty(baseUrl) ? url : baseUrl.TrimEnd('/') + new Uri(url).PathAndQuery;
		}

		private async Task Send(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Address(url));
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					foreach (var header in headers ?? new Dictionary<string, string>())
						if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
							request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
				using (var response = await _client.SendAsync(request))
				{
					var body = await response.Content.ReadAsByteArrayAsync();
					if (response.IsSuccessStatusCode)
						bytes = body;
					else
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			_done = true;
		}

		/// <summary>Lets go of the answer's bytes.</summary>
		public void Dispose() { bytes = new byte[0]; }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public class WWWForm
	{
		private readonly List<(string name, byte[] value, string fileName)> _fields = new List<(string, byte[], string)>();
		private readonly string _boundary = "----WWWForm" + Guid.NewGuid().ToString("N");

		private bool IsMultipart { get { return _fields.Any(f => f.fileName != null); } }

		public void AddField(string fieldName, string value) { _fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? string.Empty), null)); }

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { _fields.Add((fieldName, contents, fileName)); }

		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string>
				{
					{ "Content-Type", IsMultipart ? "multipart/form-data; boundary=" + _boundary : "application/x-www-form-urlencoded" }
				};
			}
		}

		public byte[] data
		{
			get
			{
				if (!IsMultipart)
					return Encoding.UTF8.GetBytes(string.Join("&", _fields.Select(f =>
						WebUtility.UrlEncode(f.name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.value)))));
				var body = new MemoryStream();
				foreach (var f in _fields)
				{
					var head = "--" + _boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\""
						+ (f.fileName == null ? string.Empty : "; filename=\"" + f.fileName + "\"\r\nContent-Type: application/octet-stream") + "\r\n\r\n";
					body.Write(Encoding.UTF8.GetBytes(head));
					body.Write(f.value);
					body.Write(Encoding.UTF8.GetBytes("\r\n"));
				}
				body.Write(Encoding.UTF8.GetBytes("--" + _boundary + "--\r\n"));
				return body.ToArray();
			}
		}
	}
}
