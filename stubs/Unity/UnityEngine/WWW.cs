// Stand-in of Unity's engine for this project: WWW, a real HTTP GET run on a background task.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly string mUrl;
		volatile bool done;
		float mProgress;
		string mError;
		byte[] mBytes;
		AssetBundle mBundle;
		readonly Task task;

		/// Starts the download at once; isDone turns true when it has finished or failed.
		public WWW(string url)
		{
			mUrl = url;
			task = Task.Run(Download);
		}

		/// No cache here: every call downloads (the version only names the cached copy in Unity).
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		/// Frames run faster than real time here, so a frame that asks waits up to 0.1 s of real time for the download.
		public bool isDone { get { if (!done) task.Wait(100); return done; } }
		public float progress { get { return done ? 1f : Volatile.Read(ref mProgress); } }
		/// Null while downloading and on success; the failure's message otherwise.
		public string error { get { return done ? mError : null; } }
		/// The downloaded bytes read as an asset bundle (null if the download failed or they are not one).
		public AssetBundle assetBundle
		{
			get
			{
				if (!done || mBytes == null) return null;
				if (mBundle == null) mBundle = AssetBundle.FromBytes(mBytes, mUrl);
				return mBundle;
			}
		}

		async Task Download()
		{
			try
			{
				using (HttpResponseMessage resp = await client.GetAsync(mUrl, HttpCompletionOption.ResponseHeadersRead))
				{
					if (!resp.IsSuccessStatusCode)
					{
						mError = (int)resp.StatusCode + " " + resp.ReasonPhrase;
						return;
					}
					long? total = resp.Content.Headers.ContentLength;
					var ms = new MemoryStream();
					using (Stream s = await resp.Content.ReadAsStreamAsync())
					{
						var buf = new byte[16384];
						int n;
						while ((n = await s.ReadAsync(buf, 0, buf.Length)) > 0)
						{
							ms.Write(buf, 0, n);
							if (total > 0) Volatile.Write(ref mProgress, Math.Min(0.99f, (float)ms.Length / total.Value));
						}
					}
					mBytes = ms.ToArray();
				}
			}
			catch (Exception e)
			{
				Exception inner = e;
				while (inner.InnerException != null) inner = inner.InnerException;
				mError = inner.Message;
			}
			finally { done = true; }
		}

		/// URL-encodes text as UTF-8 (space as '+').
		public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s, Encoding.UTF8); }
		public static string UnEscapeURL(string s) { return HttpUtility.UrlDecode(s, Encoding.UTF8); }
	}
}
