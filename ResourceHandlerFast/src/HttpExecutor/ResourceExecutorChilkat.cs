/*
 * Runs one HTTP request through the Chilkat library and turns its outcome into a set of out
 * values. The singleton outer class forwards DownloadDirectly to the nested ResourceExecutorCK,
 * which builds a fresh instance per call and runs Execute either inline or on a worker thread. It
 * then folds ResultHeader, ResultString, ResultPath, ResultBytes, ResponseCode and the collected
 * cookies into the caller's values according to Data.Responce. While a transfer runs, Chilkat
 * callbacks check elapsed time against Data.Timeout and record progress lines. Helper methods
 * derive a local file path for saved responses from header matches, a content-type extension or
 * the target URL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Chilkat;
using CommonTypes;
using Global;
using Global.Browser;
using Global.FileSystem;
using NLog;
using HttpHeader = Global.Browser.HttpBrowserAdapter.HttpHeader;

namespace HttpExecutor
{
	public sealed partial class ResourceExecutorChilkat : IResourceExecutor
	{
		/// <summary>
		/// Process-wide instance through which callers reach the per-call executor.
		/// </summary>
		public static readonly ResourceExecutorChilkat Instance = new ResourceExecutorChilkat();

		/// <summary>
		/// Passes every argument straight through; the per-request state lives in the
		/// ResourceExecutorCK instance created inside the static call.
		/// </summary>
		public void DownloadDirectly(ParseData data, out string result, out byte[] bytes, out int respCode, out bool timeoutExpired, out string cookie, out string error, bool needThread = false, bool needDoEvents = false, Func<bool> checkFunc = null, bool useLegacyMultipartHandler = true)
		{
			ResourceExecutorCK.DownloadDirectly(data, out result, out bytes, out respCode, out timeoutExpired, out cookie, out error, needThread, needDoEvents, checkFunc, useLegacyMultipartHandler);
		}

		public sealed partial class ResourceExecutorCK
		{
			private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Shared by all instances and threads; each progress line is tagged with the managed
		/// thread id, so lines from concurrent downloads can be told apart.
		/// </summary>
		private static readonly HttpLogger _httpLogger = new HttpLogger();
	   // Кэшируем единожды при первом обращении к классу, чтобы избежать чтения настроек в горячем цикле DownloadDirectly.
		private static readonly bool _httpLogEnabled;

			private string _requestUrl = StringDecoder.GetString(1043646575);
			private Chilkat.HttpRequest _req;
			private Chilkat.HttpResponse _response;
			private ParseData _data;
			/// <summary>
			/// Raw response header bytes; DownloadDirectly puts them in front of ResultBytes for
			/// HEADER, HEaderAndToFile and BOTH when the caller asks for bytes.
			/// </summary>
			private byte[] _header;

			public string TmpResultPath;
			private static readonly FileHelper FileHelper = new FileHelper();

			/// <summary>
			/// Set false by ExecuteThread before its worker starts; ExecuteThread's wait loop ends
			/// only when this becomes true or checkFunc returns true.
			/// </summary>
			private bool _isDownloadCompleted;
			/// <summary>
			/// Start time that HttpOnAbortCheck compares against the timeout.
			/// </summary>
			private DateTime _cstart;
			/// <summary>
			/// When null, progress lines are not kept and RequestString returns an empty string.
			/// </summary>
			private StringBuilder _requestTextBuilder;
			/// <summary>
			/// Copied from the useLegacyMultipartHandler argument before the request runs.
			/// </summary>
			internal bool useLegacyMultipart = true;
			private static volatile int _nolog;
			private static bool _needChilkatLogs = false;
			/// <summary>
			/// These regexes are built once for the type rather than once per request.
			/// </summary>
			private static readonly Regex UrlRegex = new Regex(StringDecoder.GetString(1043647385));
			private static readonly Regex SchemaUriRegex = new Regex(StringDecoder.GetString(1043647420));
			private static readonly Regex FilenameRegex = new Regex(StringDecoder.GetString(1043647454));
			private static readonly Regex ContentDispositionRegex = new Regex(StringDecoder.GetString(1043647476));
			private static readonly Regex PartRegex = new Regex(StringDecoder.GetString(1043646502));
			private static readonly Regex PartNameRegex = new Regex(StringDecoder.GetString(1043646532));

			/// <summary>
			/// Runs once before the type is first used; when no settings object exists, HTTP
			/// logging defaults to on.
			/// </summary>
			static ResourceExecutorCK()
			{
				if (GlobalSettings.Settings != null)
				{
					_httpLogEnabled = GlobalSettings.Settings.ReadSetting<bool>(StringDecoder.GetString(1043648471), StringDecoder.GetString(1043646551), StringDecoder.GetString(1043646557), false, false);
				}
				else
				{
					_httpLogEnabled = true;
				}

				_needChilkatLogs = GlobalSettings.Settings.ReadSetting<bool>(StringDecoder.GetString(1043648471), StringDecoder.GetString(1043648485), StringDecoder.GetString(1043648488), true, false);
			}

			public bool IsError { get; private set; }

			public ParseData Data
			{
				get { return _data; }
				set { _data = value; }
			}

			public byte[] ResultBytes { get; private set; }

			private byte[] GetHeader()
			{
				return _header;
			}

			private void SetHeader(byte[] value)
			{
				_header = value;
			}

			public int ResponseCode { get; set; }
			public string ResultHeader { get; set; }
			public string ResultString { get; set; }
			public string ResultPath { get; set; }
			public string ResultError { get; set; }
			public string RequestString
			{
				get { return _requestTextBuilder != null ? _requestTextBuilder.ToString() : string.Empty; }
			}
			/// <summary>
			/// Joins every collected cookie with a fixed separator, so cookies a and b give a,
			/// separator, b; with none it returns an empty string.
			/// </summary>
			public string ResultCookie
			{
				get
				{
					var cookieValues = new StringBuilder();
					foreach (string cookie in _cookies)
					{
						if (cookieValues.Length > 0)
							cookieValues.Append(StringDecoder.GetString(1043646579));

						cookieValues.Append(cookie); //добавляем все куки, если их больше одной
					}
					return cookieValues.ToString();
				}
			}

			#region Declared events

		  // обработчик событи запроса
			protected void OnRequestNotify(CyneRex.EventArguments.TrafficMonitor.RequestNotifyEventArgs notifyEventArgs, ParseData data)
			{
				// Forwards to the shared WorkerService so traffic monitoring receives each request
				// together with its ParseData.
				WorkerService.Instance.OnRequestMonitored(notifyEventArgs, data);
			}

		 // обработчик события ответа
			protected void OnResponseNotify(CyneRex.EventArguments.TrafficMonitor.ResponseNotifyEventArgs notifyEventArgs, ParseData data)
			{
				WorkerService.Instance.OnResponseMonitored(notifyEventArgs, data);
			}
			#endregion

			/// <summary>
			/// Every exception inside is caught and turned into empty outputs, with error set to
			/// its message and timeoutExpired reporting whether data was aborted or missing.
			/// </summary>
			public static void DownloadDirectly(ParseData data, out string result, out byte[] bytes, out int respCode,
				out bool timeoutExpired, out string cookie, out string error, bool needThread = false, bool needDoEvents = false, Func<bool> fCheckFunc = null, bool useLegacyMultipartHandler = true)
			{
				DownloadCheck checker = null;
				if (fCheckFunc != null)
				{
					// Adapts the Func to the DownloadCheck delegate type that ExecuteThread
					// expects.
					checker = () => fCheckFunc();
				}

				try
				{
					timeoutExpired = false;

					var instance = new ResourceExecutorCK { Data = data };
					instance.useLegacyMultipart = useLegacyMultipartHandler;
					if (needThread)
					{
						// ExecuteThread runs through an asynchronous delegate call while this
						// thread polls every 50 ms. An abort flagged by HttpOnAbortCheck ends the
						// wait early, and EndInvoke is then skipped so the caller is not held
						// until the worker finishes.
						var myDelegate = new AsyncMethodCallerThread(instance.ExecuteThread);
						var call = myDelegate.BeginInvoke(needDoEvents, checker, null, null);
						while (!call.IsCompleted && !timeoutExpired)
						{
							Thread.Sleep(50);
							timeoutExpired = instance.Data.IsAborted;
						}
						if (!timeoutExpired)
							myDelegate.EndInvoke(call);
					}
					else
					{
						instance.Execute();
						timeoutExpired = instance.Data.IsAborted;
					}

					// Success needs no error and at least one of header, string or path; otherwise
					// the outputs are reset, but error is still copied below.
					if (!instance.IsError &&
						(!string.IsNullOrEmpty(instance.ResultHeader) ||
						 !string.IsNullOrEmpty(instance.ResultString) ||
						 !string.IsNullOrEmpty(instance.ResultPath)))
					{
						// ToFile returns only the path; HEaderAndToFile returns the header, a
						// separator and the path; anything else returns the body, prefixed by the
						// header and separator when a header exists.
						switch (instance.Data.Responce)
						{
							case ResponceType.ToFile:
								result = instance.ResultPath;
								break;
							case ResponceType.HEaderAndToFile:
								result = instance.ResultHeader + StringDecoder.GetString(1043648226) + instance.ResultPath;
								break;
							default:
								result = String.IsNullOrEmpty(instance.ResultHeader)
									? instance.ResultString
									: instance.ResultHeader + StringDecoder.GetString(1043648226) + instance.ResultString;
								break;
						}

						if (data.NeedReturnResultBytes)
						{
							switch (instance.Data.Responce)
							{
								case ResponceType.HEADER:
								case ResponceType.HEaderAndToFile:
									// ToArray returns a new array, so the bytes handed out do not
									// share storage with the stored header.
									instance.ResultBytes = instance.GetHeader().ToArray();
									break;
								case ResponceType.BOTH:
									// Header bytes, then the separator encoded as ASCII, then the
									// body bytes, in that order.
									instance.ResultBytes = instance.GetHeader().Concat(Encoding.ASCII.GetBytes(StringDecoder.GetString(1043648226)))
										.Concat(instance.ResultBytes).ToArray();
									break;
							}
						}

						bytes = instance.ResultBytes;
						respCode = instance.ResponseCode;
						// Cookies are joined only when requested; otherwise the value is null,
						// unlike the empty string used on failure.
						cookie = data.NeedReturnResultCookie ? instance.ResultCookie : null;
					}
					else
					{
						result = string.Empty;
						bytes = null;
						respCode = 0;
						cookie = string.Empty;
					}


					error = instance.ResultError;
				}
				catch (Exception e)
				{
					// A null data counts as timed out.
					timeoutExpired = data == null || data.IsAborted;
					result = String.Empty;
					bytes = null;
					respCode = 0;
					cookie = string.Empty;
					error = e.Message;
				}
			}

			private readonly List<string> _cookies = new List<string>();

			public delegate void AsyncMethodCaller();

			public delegate void AsyncMethodCallerThread(bool needDoEvents, DownloadCheck checkFunc);

			public delegate bool DownloadCheck();

			/// <summary>
			/// Starts Execute on a dedicated thread and polls every 50 ms when needDoEvents is set,
			/// otherwise every 15 ms. A true result from checkFunc stops the waiting but not the
			/// worker thread, which keeps running.
			/// </summary>
			public void ExecuteThread(bool needDoEvents = false, DownloadCheck checkFunc = null)
			{
				_isDownloadCompleted = false;
				var thread = new Thread(Execute);
				thread.Start();
				var interval = needDoEvents ? 50 : 15;
				while (!_isDownloadCompleted)
				{
					Thread.Sleep(interval);
					if (checkFunc != null)
						if (checkFunc())
							break;
				}
			}

			private void HttpOnAbortCheck(object sender, AbortCheckEventArgs e)
			{
				// Adds a grace period on top of Data.Timeout: a flat 3000 ms above 30000 ms,
				// otherwise 10 percent. A timeout of 10000 gives a limit of 11000, and 60000 gives
				// 63000.
				var timeout = Data.Timeout > 30000 ? Data.Timeout + 3000 : Data.Timeout + Data.Timeout / 10; // Data.Timeout / 10 - 10%
				TimeSpan timeElapsed = DateTime.Now - _cstart;
				if (timeElapsed > new TimeSpan(0, 0, 0, 0, timeout))
				{
					// Setting IsAborted lets the polling loop in DownloadDirectly, and its
					// timeoutExpired result, see the abort.
					Data.IsAborted = true;
					e.Abort = true;
				}
			}

			/// <summary>
			/// Each progress item is logged with the thread id and, when a builder exists, is also
			/// appended to the request text.
			/// </summary>
			private void HttpOnProgressInfo(object sender, ProgressInfoEventArgs e)
			{
				_httpLogger.Write(Thread.CurrentThread.ManagedThreadId, e.Name + StringDecoder.GetString(1043645524) + e.Value);
				if (_requestTextBuilder != null)
					_requestTextBuilder.AppendLine(e.Name + StringDecoder.GetString(1043645524) + e.Value);
			}

			/// <summary>
			/// Repeats the whole request countOfTry times with no check between runs; a zero or
			/// negative count does nothing.
			/// </summary>
			public void Execute(int countOfTry)
			{
				for (var i = 0; i < countOfTry; i++)
				{
					Execute();
				}
			}

			/// <summary>
			/// Strips a fixed set of strings and carriage returns so the result can serve as a file
			/// name.
			/// </summary>
			private string RemoveForbiddenChars(string fileName)
			{
				return fileName.Replace(StringDecoder.GetString(1043645530), string.Empty)
					.Replace(StringDecoder.GetString(1043647100), string.Empty)
					.Replace(StringDecoder.GetString(1043646685), string.Empty)
					.Replace(StringDecoder.GetString(1043645538), string.Empty)
					.Replace(StringDecoder.GetString(1043645546), string.Empty)
					.Replace(StringDecoder.GetString(1043645554), string.Empty)
					.Replace(StringDecoder.GetString(1043645562), string.Empty)
					.Replace(StringDecoder.GetString(1043648002), string.Empty)
					.Replace(StringDecoder.GetString(1043645570), string.Empty)
					.Replace(StringDecoder.GetString(1043648210), string.Empty)
					.Replace(StringDecoder.GetString(1043648226), string.Empty)
					.Replace(StringDecoder.GetString(1043648218), string.Empty)
					.Replace("\r", string.Empty);
			}

			/// <summary>
			/// Derives a save path for the response. When the lower-cased header holds one marker,
			/// the first regex match, cleaned, becomes the file name in the downloads directory.
			/// Otherwise, when it holds another marker, the last regex match is split into two
			/// parts and looked up in FileExtensions.Extensions to pick an extension. Both results
			/// go to the overload, which falls back to the URL when no name was found.
			/// </summary>
			private string GenerateFilePathHTML()
			{
				var downloadsPath = GetDownloadsPath();
				var path = string.Empty;
				var extension = string.Empty;
				var isContentDispositionFound = false;
				if (!string.IsNullOrEmpty(ResultHeader))
				{
					var tmpRes = ResultHeader.ToLowerInvariant();
					if (tmpRes.Contains(StringDecoder.GetString(1043645578)))
					{
						var regex = new Regex(StringDecoder.GetString(1043645600));
						Match match = regex.Match(tmpRes);
						if (match.Success)
						{
							tmpRes = RemoveForbiddenChars(match.Value);
							path = path + downloadsPath + tmpRes;
							isContentDispositionFound = true;
						}
					}
					else if (tmpRes.Contains(StringDecoder.GetString(1043645708)))
					{
						var regex = new Regex(StringDecoder.GetString(1043645723));
						MatchCollection matches = regex.Matches(tmpRes);
						if (matches.Count > 0)
						{
							// The last match is used, so when the header repeats the value, the
							// later one wins.
							Match match = matches[matches.Count - 1];
							if (match.Success)
							{
								var contentType = match.Value.Trim().Split(new[] { StringDecoder.GetString(1043647100) }, StringSplitOptions.RemoveEmptyEntries);
								// Only a value of exactly two parts, with a known first part and a
								// matching second part, yields an extension; otherwise extension
								// stays empty.
								if (contentType.Length == 2 && FileExtensions.Extensions.ContainsKey(contentType[0]))
								{
									var mimeRow = FileExtensions.Extensions[contentType[0]]
										.Find(row => row.Item1.Equals(contentType[1]));
									if (mimeRow != null)
										extension = mimeRow.Item2;
								}
							}
						}
					}
				}

				return GenerateFilePathHTML(isContentDispositionFound, extension, path, downloadsPath, false);
			}

			/// <summary>
			/// Uses the URL-based naming but always appends a fixed extension, even when the name
			/// already has one.
			/// </summary>
			private string GenerateFilePathSTRING()
			{
				var downloadsPath = GetDownloadsPath();
				return GenerateFilePathHTML(false, StringDecoder.GetString(1043645788), string.Empty, downloadsPath, true);
			}

			/// <summary>
			/// Uses Data.DownloadsPath or the system temp path, makes sure it ends with the same
			/// fixed string that RemoveForbiddenChars strips first, and creates the directory when
			/// it is missing.
			/// </summary>
			private string GetDownloadsPath()
			{
				var downloadPath = Path.GetTempPath();
				if (!string.IsNullOrEmpty(Data.DownloadsPath))
				{
					downloadPath = Data.DownloadsPath;
				}

				if (!downloadPath.EndsWith(StringDecoder.GetString(1043645530)))
				{
					downloadPath += StringDecoder.GetString(1043645530);
				}

				if (!Directory.Exists(downloadPath))
				{
					Directory.CreateDirectory(downloadPath);
				}

				return downloadPath;
			}

			/// <summary>
			/// Without a header-derived name, the URL's last segment is used. When that segment is
			/// empty or equals one fixed string, the whole address is used instead, with a second
			/// fixed string removed. The name is URL-decoded and cleaned, and the extension is
			/// added only when the name lacks that second string or when the call is for a string
			/// result.
			/// </summary>
			private string GenerateFilePathHTML(bool isContentDispositionFound, string extension, string wholeUriPath, string directory, bool isFromString)
			{
				if (!isContentDispositionFound)
				{
					var uri = new Uri(Data.TargetAddress);
					var defaultFileName = uri.Segments.LastOrDefault();
					var fileNameFromUrl = defaultFileName;
					if (string.IsNullOrEmpty(defaultFileName) || defaultFileName == StringDecoder.GetString(1043647100))
					{
						fileNameFromUrl = Data.TargetAddress;
					}

					if (defaultFileName == StringDecoder.GetString(1043647100))
					{
						fileNameFromUrl = fileNameFromUrl.Replace(StringDecoder.GetString(1043645804), string.Empty);
					}
					fileNameFromUrl = RemoveForbiddenChars(HttpUtility.UrlDecode(fileNameFromUrl));

					if (!fileNameFromUrl.Contains(StringDecoder.GetString(1043645804)) || isFromString)
					{
						fileNameFromUrl += extension;
					}

					wholeUriPath = directory + fileNameFromUrl;

					// Keeps the full path under 260 characters by dropping leading characters of
					// the file name. A 300-character path drops the first 41 characters, leaving
					// 259.
					if (wholeUriPath.Length >= 260)
					{
						fileNameFromUrl = fileNameFromUrl.Substring(wholeUriPath.Length - 259);
						wholeUriPath = directory + fileNameFromUrl;
					}

				}
				return FileHelper.CreatePath(wholeUriPath, directory, StringDecoder.GetString(1043645812), 255);
			}

			/// <summary>
			/// Replaces five fixed entity strings with their characters in a set order; null, empty
			/// or whitespace input comes back unchanged.
			/// </summary>
			private static string DecodeHtmlEntities(string data)
			{
				if (string.IsNullOrWhiteSpace(data))
				{
					return data;
				}

				return
					data.Replace(StringDecoder.GetString(1043645817), StringDecoder.GetString(1043645837))
						.Replace(StringDecoder.GetString(1043645845), StringDecoder.GetString(1043645862))
						.Replace(StringDecoder.GetString(1043645870), StringDecoder.GetString(1043648002))
						.Replace(StringDecoder.GetString(1043645875), StringDecoder.GetString(1043645554))
						.Replace(StringDecoder.GetString(1043645894), StringDecoder.GetString(1043645562));
			}
		}

	}
}
