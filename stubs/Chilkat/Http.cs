// Stand-in for the Chilkat .NET HTTP library (commercial, not served here), not the real one: only the members
// that ResourceExecutorCK calls, doing real HTTP through System.Net, with the abort-check and progress-info events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Chilkat
{
	public class AbortCheckEventArgs : EventArgs
	{
		public bool Abort { get; set; }
	}

	public class ProgressInfoEventArgs : EventArgs
	{
		public ProgressInfoEventArgs(string name, string value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; }
		public string Value { get; }
	}

	public class HttpRequest
	{
		internal readonly List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
		internal byte[] Body;

		public string HttpVerb { get; set; } = "GET";
		public string Path { get; set; } = "/";

		public void AddHeader(string name, string value) => Headers.Add(new KeyValuePair<string, string>(name, value));

		public void LoadBodyFromString(string body, string charset) => Body = Encoding.GetEncoding(charset).GetBytes(body);
	}

	public class HttpResponse
	{
		internal List<Cookie> Cookies;
		internal Encoding Charset;

		public int StatusCode { get; internal set; }
		/// <summary>Status line and header fields.</summary>
		public string Header { get; internal set; }
		public byte[] Body { get; internal set; }
		public string BodyStr => Charset.GetString(Body);
		public int NumCookies => Cookies.Count;

		public string GetCookieName(int index) => Cookies[index].Name;

		public string GetCookieValue(int index) => Cookies[index].Value;
	}

	/// <summary>
	/// One client; its keep-alive connections stay open until CloseAllConnections.
	/// </summary>
	public class Http
	{
		private readonly string _connectionGroup = Guid.NewGuid().ToString();
		private readonly HashSet<Uri> _servers = new HashSet<Uri>();

		/// <summary>Seconds.</summary>
		public int ConnectTimeout { get; set; } = 30;
		/// <summary>Seconds.</summary>
		public int ReadTimeout { get; set; } = 30;
		public int HeartbeatMs { get; set; } = 100;
		public string LastErrorText { get; private set; } = string.Empty;

		public event EventHandler<AbortCheckEventArgs> OnAbortCheck;
		public event EventHandler<ProgressInfoEventArgs> OnProgressInfo;

		/// <summary>Sends the request; null when it fails or is aborted (see LastErrorText).</summary>
		public HttpResponse SynchronousRequest(string domain, int port, bool ssl, HttpRequest req)
		{
			var uri = new Uri((ssl ? "https://" : "http://") + domain + ":" + port + req.Path);
			lock (_servers)
				_servers.Add(new Uri(uri.GetLeftPart(UriPartial.Authority)));
			var request = (HttpWebRequest)WebRequest.Create(uri);
			request.Method = req.HttpVerb;
			request.ConnectionGroupName = _connectionGroup;
			request.Timeout = ConnectTimeout * 1000;
			request.ReadWriteTimeout = ReadTimeout * 1000;
			request.CookieContainer = new CookieContainer();
			foreach (var header in req.Headers)
			{
				switch (header.Key.ToLowerInvariant())
				{
					case "cookie": request.CookieContainer.SetCookies(uri, header.Value.Replace(';', ',')); break;
					case "user-agent": request.UserAgent = header.Value; break;
					case "accept": request.Accept = header.Value; break;
					case "content-type": request.ContentType = header.Value; break;
					case "referer": request.Referer = header.Value; break;
					default: request.Headers[header.Key] = header.Value; break;
				}
			}
			OnProgressInfo?.Invoke(this, new ProgressInfoEventArgs("HttpRequest", req.HttpVerb + " " + uri));

			var send = Task.Run(() => Send(request, req.Body));
			while (!send.Wait(HeartbeatMs))
			{
				var check = new AbortCheckEventArgs();
				OnAbortCheck?.Invoke(this, check);
				if (check.Abort)
				{
					request.Abort();
					LastErrorText = "Aborted by application callback.";
					return null;
				}
			}
			if (send.Result == null)
				return null;

			using (var response = send.Result)
			{
				var body = new MemoryStream();
				response.GetResponseStream().CopyTo(body);
				var charset = Regex.Match(response.ContentType ?? string.Empty, @"charset=([\w-]+)").Groups[1].Value;
				var result = new HttpResponse
				{
					StatusCode = (int)response.StatusCode,
					Header = $"HTTP/{response.ProtocolVersion} {(int)response.StatusCode} {response.StatusDescription}\r\n{response.Headers.ToString().TrimEnd()}",
					Body = body.ToArray(),
					Cookies = response.Cookies.Cast<Cookie>().ToList(),
					Charset = charset.Length > 0 ? Encoding.GetEncoding(charset) : Encoding.UTF8,
				};
				OnProgressInfo?.Invoke(this, new ProgressInfoEventArgs("HttpResponse", result.Header.Split('\r')[0]));
				return result;
			}
		}

		private HttpWebResponse Send(HttpWebRequest request, byte[] body)
		{
			try
			{
				if (body != null)
					using (var stream = request.GetRequestStream())
						stream.Write(body, 0, body.Length);
				return (HttpWebResponse)request.GetResponse();
			}
			catch (WebException e) when (e.Response != null)
			{
				return (HttpWebResponse)e.Response;
			}
			catch (Exception e)
			{
				LastErrorText = e.Message;
				return null;
			}
		}

		public void CloseAllConnections()
		{
			lock (_servers)
				foreach (var server in _servers)
					ServicePointManager.FindServicePoint(server).CloseConnectionGroup(_connectionGroup);
		}
	}
}
