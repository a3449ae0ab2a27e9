using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using CyneRex.InterfacesLibrary.Enums.Http;

namespace Global.Browser
{
	/// <summary>
	/// Запрос, который хост передаёт воркеру по WCF.
	/// </summary>
	[DataContract]
	public class ParseData
	{
		[DataMember] public string TargetAddress { get; set; }
		[DataMember] public string Method { get; set; }
		[DataMember] public HttpBrowserAdapter.HttpHeader[] Headers { get; set; }
		[DataMember] public string PostData { get; set; }
		/// <summary>Куки запроса: "a=1; b=2".</summary>
		[DataMember] public string Cookies { get; set; }
		/// <summary>Таймаут, мс.</summary>
		[DataMember] public int Timeout { get; set; } = 30000;
		[DataMember] public ResponceType Responce { get; set; }
		[DataMember] public string DownloadsPath { get; set; }
		[DataMember] public bool NeedReturnResultBytes { get; set; }
		[DataMember] public bool NeedReturnResultCookie { get; set; }
		[DataMember] public bool IgnoreObserverEvents { get; set; }
		[DataMember] public HttpClientSettings HttpClientSetting { get; set; }
		/// <summary>Поток хоста, для которого держатся соединения (EnablePool/ClosePool).</summary>
		[DataMember] public int ThreadId { get; set; }

		public bool IsAborted { get; set; }

		public HttpCookieContainer CookieContainer { get; private set; }

		/// <summary>
		/// Восстанавливает после передачи то, что по WCF не передаётся.
		/// </summary>
		public void AfterTransfer()
		{
			IsAborted = false;
			CookieContainer = new HttpCookieContainer(Cookies);
		}
	}

	/// <summary>
	/// Куки запроса и ответа: имя -> значение.
	/// </summary>
	public sealed class HttpCookieContainer
	{
		private readonly Dictionary<string, string> _cookies = new Dictionary<string, string>();

		public HttpCookieContainer(string cookies)
		{
			foreach (var pair in (cookies ?? string.Empty).Split(';').Where(p => p.Contains('=')))
				Set(pair.Substring(0, pair.IndexOf('=')).Trim(), pair.Substring(pair.IndexOf('=') + 1).Trim());
		}

		public void Set(string name, string value) => _cookies[name] = value;

		public string GetCookieHeader() => string.Join("; ", _cookies.Select(c => c.Key + "=" + c.Value));

		public byte[] Export() => Encoding.UTF8.GetBytes(GetCookieHeader());
	}

	/// <summary>
	/// Что вернуть из ответа.
	/// </summary>
	public enum ResponceType
	{
		/// <summary>Тело ответа строкой.</summary>
		STRING,
		/// <summary>Только заголовки.</summary>
		HEADER,
		/// <summary>Заголовки и тело.</summary>
		BOTH,
		/// <summary>Тело в файл, результат - путь к нему.</summary>
		ToFile,
		/// <summary>Заголовки и путь к файлу с телом.</summary>
		HEaderAndToFile,
	}

	public static class HttpBrowserAdapter
	{
		[DataContract]
		public sealed class HttpHeader
		{
			public HttpHeader(string name, string value)
			{
				Name = name;
				Value = value;
			}

			[DataMember] public string Name { get; set; }
			[DataMember] public string Value { get; set; }

			public override string ToString() => Name + ": " + Value;
		}
	}
}
