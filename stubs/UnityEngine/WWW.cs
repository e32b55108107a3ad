// Stand-in for the Unity engine's WWW: a real HTTP GET on a background task (stubs/UnityEngine).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	// The setting WWW_HOSTS ("host=ip:port,host2=ip:port") sends requests for those hosts to plain http there.
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		// Characters that form-style escaping turns into %xx (besides control and non-ASCII bytes).
		private const string Reserved = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

		private volatile bool done;
		private string failure;
		private byte[] body;

		public WWW(string url)
		{
			Task.Run(() => Fetch(Redirect(url)));
		}

		public bool isDone
		{
			get { return done; }
		}

		// Null while loading and on success.
		public string error
		{
			get { return done ? failure : null; }
		}

		public byte[] bytes
		{
			get { return done && body != null ? body : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		// A new texture sized from the body (see Texture2D.LoadImage).
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		private async Task Fetch(string target)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(target))
				{
					body = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
					{
						failure = (int)response.StatusCode + " " + (response.ReasonPhrase ?? response.StatusCode.ToString());
					}
				}
			}
			catch (HttpRequestException e)
			{
				failure = e.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host"
					: e.HttpRequestError == HttpRequestError.ConnectionError ? "Cannot connect to destination host"
					: e.Message;
			}
			catch (TaskCanceledException)
			{
				failure = "Request timeout";
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			finally
			{
				done = true;
			}
		}

		// Applies WWW_HOSTS: a listed host name is replaced by http://ip:port, keeping path and query.
		internal static string Redirect(string url)
		{
			string hosts = Environment.GetEnvironmentVariable("WWW_HOSTS");
			Uri uri;
			if (string.IsNullOrEmpty(hosts) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				return url;
			}
			foreach (string entry in hosts.Split(','))
			{
				string[] parts = entry.Split('=', 2);
				if (parts.Length == 2 && string.Equals(parts[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
				{
					return "http://" + parts[1].Trim() + uri.PathAndQuery;
				}
			}
			return url;
		}

		// Form-style escaping as the engine does it: spaces become '+', reserved bytes %xx.
		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null)
			{
				return null;
			}
			StringBuilder sb = new StringBuilder();
			foreach (byte b in e.GetBytes(s))
			{
				if (b == (byte)' ')
				{
					sb.Append('+');
				}
				else if (b < 32 || b > 126 || Reserved.IndexOf((char)b) >= 0)
				{
					sb.Append('%').Append(b.ToString("x2"));
				}
				else
				{
					sb.Append((char)b);
				}
			}
			return sb.ToString();
		}
	}
}
