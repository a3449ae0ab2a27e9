using System;

namespace CyneRex.EventArguments.TrafficMonitor
{
	[Serializable]
	public class RequestNotifyEventArgs : EventArgs
	{
		public RequestNotifyEventArgs(string url, string method, string headers, string body)
		{
			Url = url;
			Method = method;
			Headers = headers;
			Body = body;
		}

		public string Url { get; }
		public string Method { get; }
		public string Headers { get; }
		public string Body { get; }
	}

	[Serializable]
	public class ResponseNotifyEventArgs : EventArgs
	{
		public ResponseNotifyEventArgs(string url, int statusCode, string headers)
		{
			Url = url;
			StatusCode = statusCode;
			Headers = headers;
		}

		public string Url { get; }
		public int StatusCode { get; }
		public string Headers { get; }
	}
}
