using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using CyneRex.EventArguments.TrafficMonitor;
using Global.Browser;
using Global.Http;
using HttpHeader = Global.Browser.HttpBrowserAdapter.HttpHeader;

namespace HttpExecutor
{
	public sealed partial class ResourceExecutorChilkat
	{
		public sealed partial class ResourceExecutorCK
		{
			public void Execute()
			{
				_cstart = DateTime.Now;
				Chilkat.Http http = null;
				try
				{
					_requestUrl = DecodeHtmlEntities(Data.TargetAddress);
					if (!SchemaUriRegex.IsMatch(_requestUrl))
						_requestUrl = Uri.UriSchemeHttp + Uri.SchemeDelimiter + _requestUrl;
					var uri = new Uri(_requestUrl);
					if (_httpLogEnabled)
						_requestTextBuilder = new StringBuilder();

					http = HttpConnectionPoolChilkat.Instance.GetConnection(Data.ThreadId);
					http.ConnectTimeout = http.ReadTimeout = Data.Timeout / 1000 + 1;
					http.OnAbortCheck += HttpOnAbortCheck;
					if (_needChilkatLogs)
						http.OnProgressInfo += HttpOnProgressInfo;

					_req = new Chilkat.HttpRequest { Path = uri.PathAndQuery };
					if (!string.IsNullOrEmpty(Data.Method))
						_req.HttpVerb = Data.Method;
					var headers = (Data.Headers ?? new HttpHeader[0]).ToList();
					var cookies = Data.CookieContainer?.GetCookieHeader();
					if (!string.IsNullOrEmpty(cookies))
						headers.Add(new HttpHeader(HttpRequestHeader.Cookie.ToString(), cookies));
					foreach (var header in headers)
						_req.AddHeader(header.Name, header.Value);
					if (Data.PostData != null)
						_req.LoadBodyFromString(Data.PostData, Encoding.UTF8.WebName);
					OnRequestNotify(new RequestNotifyEventArgs(_requestUrl, _req.HttpVerb, string.Join(Environment.NewLine, headers), Data.PostData), Data);

					_response = http.SynchronousRequest(uri.Host, uri.Port, uri.Scheme == Uri.UriSchemeHttps, _req);
					if (_response == null)
					{
						IsError = true;
						ResultError = http.LastErrorText;
						return;
					}

					ResponseCode = _response.StatusCode;
					for (var i = 0; i < _response.NumCookies; i++)
					{
						_cookies.Add(_response.GetCookieName(i) + "=" + _response.GetCookieValue(i));
						Data.CookieContainer?.Set(_response.GetCookieName(i), _response.GetCookieValue(i));
					}
					OnResponseNotify(new ResponseNotifyEventArgs(_requestUrl, ResponseCode, _response.Header), Data);

					if (Data.Responce != ResponceType.STRING)
					{
						ResultHeader = _response.Header;
						SetHeader(Encoding.ASCII.GetBytes(ResultHeader));
					}
					switch (Data.Responce)
					{
						case ResponceType.ToFile:
						case ResponceType.HEaderAndToFile:
							ResultPath = GenerateFilePathHTML();
							File.WriteAllBytes(ResultPath, _response.Body);
							break;
						case ResponceType.HEADER:
							break;
						default:
							ResultString = _response.BodyStr;
							break;
					}
					ResultBytes = _response.Body;
				}
				catch (Exception e)
				{
					IsError = true;
					ResultError = e.Message;
					_logger.Debug(e);
				}
				finally
				{
					if (http != null)
					{
						http.OnAbortCheck -= HttpOnAbortCheck;
						http.OnProgressInfo -= HttpOnProgressInfo;
					}
					_isDownloadCompleted = true;
				}
			}
		}
	}
}
