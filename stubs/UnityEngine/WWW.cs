// Stand-in of the game engine's WWW: fetches in the background with HttpClient (GET, or POST of a
// form's fields), or reads a file:// address from disk. Requests go through the proxy that
// http_proxy names; without it they fail at once, as when offline, and open no connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler
		{
			Proxy = new LocalProxy(),
			UseProxy = true
		}) { Timeout = TimeSpan.FromSeconds(20) };

		class LocalProxy : System.Net.IWebProxy
		{
			public System.Net.ICredentials Credentials { get; set; }
			public Uri GetProxy(Uri destination) { return new Uri(Environment.GetEnvironmentVariable("http_proxy")); }
			public bool IsBypassed(Uri host) { return false; }
		}
		readonly Task<byte[]> task;
		string failure;
		public readonly string url;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Fetch(url, form);
		}

		async Task<byte[]> Fetch(string address, WWWForm form)
		{
			try
			{
				if (address.StartsWith("file://")) return File.ReadAllBytes(address.Substring(7));
				if (Environment.GetEnvironmentVariable("http_proxy") == null) throw new HttpRequestException("The network is unreachable (no http_proxy).");
				HttpResponseMessage r = form == null ? await client.GetAsync(address) : await client.PostAsync(address, new FormUrlEncodedContent(form.fields));
				byte[] body = await r.Content.ReadAsByteArrayAsync();
				if ((int)r.StatusCode >= 400) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
				return body;
			}
			catch (Exception e)
			{
				failure = e.InnerException != null ? e.InnerException.Message : e.Message;
				return new byte[0];
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		internal void Wait() { task.Wait(); }
		public float progress { get { return isDone ? 1f : 0f; } }
		/// <summary>Waits until the fetch is done (the engine's frames go on meanwhile).</summary>
		byte[] Result { get { return task.Result; } }
		public string error { get { byte[] b = Result; return failure; } }
		public byte[] bytes { get { return Result; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(Result); } }
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(Result);
				return t;
			}
		}
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType type)
		{
			byte[] b = Result;
			return new AudioClip { name = Path.GetFileName(url), length = 1f };
		}
	}
}
