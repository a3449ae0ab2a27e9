/*
 * Runs one HTTP download described by a ParseData object and flattens the outcome into out
 * parameters. The IResourceExecutor singleton forwards to the static
 * ResourceExecutorZL.DownloadDirectly. That method builds a fresh ResourceExecutorZL for each call
 * and runs Execute either inline or on background threads, polling Data.IsAborted meanwhile. It
 * then reads ResultHeader, ResultString, ResultPath, ResultBody and cookieList and assembles the
 * result according to Data.Responce. Helper methods build a file path under the downloads folder
 * from response headers or from the target URL, and a static constructor reads settings and
 * installs a process-wide certificate validation callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Global.Browser;
using CyneRex.EventArguments.TrafficMonitor;

namespace HttpExecutor
{
    
    /// <summary>
    /// Contract for running a single download; callers get every outcome through out parameters
    /// rather than a return value or an exception.
    /// </summary>
    public interface IResourceExecutor
    {
        void DownloadDirectly(ParseData data, out string result, out byte[] bytes, out int respCode, out bool timeoutExpired, out string cookie, out string error, bool needThread = false, bool needDoEvents = false, Func<bool> checkFunc = null, bool useLegacyMultipartHandler = true);
    }

    public sealed partial class ResourceExecutorZennoLib : IResourceExecutor
    {
        /// <summary>
        /// Shared stateless entry point: it holds no fields, and each call builds its own
        /// ResourceExecutorZL, so one instance can serve any number of callers.
        /// </summary>
        public static readonly ResourceExecutorZennoLib Instance = new ResourceExecutorZennoLib();

        public void DownloadDirectly(ParseData data, out string result, out byte[] bytes, out int respCode, out bool timeoutExpired, out string cookie, out string error, bool needThread = false, bool needDoEvents = false, Func<bool> checkFunc = null, bool useLegacyMultipartHandler = true)
        {
            // Parameters pass through unchanged; checkFunc keeps its Func<bool> form here and is
            // wrapped into a DownloadCheck inside the static method.
            ResourceExecutorZL.DownloadDirectly(data, out result, out bytes, out respCode, out timeoutExpired, out cookie, out error, needThread, needDoEvents, checkFunc, useLegacyMultipartHandler);
        }

        public sealed partial class ResourceExecutorZL
        {
            private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
            private static readonly HttpLogger _httpLogger = new HttpLogger();
            private readonly static bool _logForbidden;

            public ResourceExecutorZL()
            {
            }

            #region " Exchange properties "
            internal bool UseLegacyMultipart = true;
            private bool _isError;
            /// <summary>
            /// The request being executed; DownloadDirectly sets it before Execute runs, and
            /// GetDownloadsPath and the file-path builders dereference it.
            /// </summary>
            private ParseData _data;
            private byte[] resultBody;
            private byte[] resultBytes;
            public string TmpResultPath;
            private static readonly Global.FileSystem.FileHelper FileHelper = new Global.FileSystem.FileHelper();
            private static volatile int _requestCounter;
            private int respCode;
            private string resultHeader;
            private string resultString;
            private string resultPath;
            private string resultError;

            /// <summary>
            /// Collects individual cookie strings; ResultCookie joins them on demand.
            /// </summary>
            private readonly List<string> cookieList = new List<string>();

            public bool IsError
            {
                get => _isError;
                private set => _isError = value;
            }

            public ParseData Data
            {
                get => _data;
                set => _data = value;
            }

            public byte[] ResultBytes
            {
                get => resultBytes;
                private set => resultBytes = value;
            }

            private bool IsDownloadCompleted;
            private DateTime dtLastDownloadTime;

            private byte[] ResultBody
            {
                get => resultBody;
                set => resultBody = value;
            }

            public int ResponseCode
            {
                get => respCode;
                set => respCode = value;
            }

            public string ResultHeader
            {
                get => resultHeader;
                set => resultHeader = value;
            }

            public string ResultString
            {
                get => resultString;
                set => resultString = value;
            }

            public string ResultPath { get => resultPath; set => resultPath = value; }
            public string ResultError { get => resultError; set => resultError = value; }

            public string ResultCookie
            {
                get
                {
                    // Joins entries with "; " between them, so ["a=1", "b=2"] yields "a=1; b=2",
                    // and an empty list yields an empty string rather than null.
                    StringBuilder sb = new StringBuilder();
                    foreach (var cookie in cookieList)
                    {
                        if (sb.Length > 0)
                            sb.Append("; ");
                        sb.Append(cookie);
                    }
                    return sb.ToString();
                }
            }

            #endregion


            protected void OnRequestNotify(RequestNotifyEventArgs e, ParseData data)
            {
                // Hands the request event and its ParseData to the WorkerService singleton so
                // traffic monitoring sees it.
                WorkerService.Instance.OnRequestMonitored(e, data);
            }
            protected void OnResponseNotify(ResponseNotifyEventArgs e, ParseData data)
            {
                WorkerService.Instance.OnResponseMonitored(e, data);
            }

            private static readonly Regex RegExRedirect = new Regex(@"Location:\s(?<url>((http[s]?|ftp):\/)?\/?([^:\/\s]+)((\/[\w-]+)*)(\/([\w-.%,;#!@\$\^\(\)])+[\?a-zA-Z0-9\=(\%23)\&\|\']*)?)");
            private static readonly Regex RegExRedirectUrl = new Regex(@"(http|https)://((\w)+[%-_\.]?)*(\w|[#&\+\-=\?\@\^_|~])*[^.,]*");
            /// <summary>
            /// Captures the text after "filename=" lazily up to the next semicolon or the end of
            /// the input.
            /// </summary>
            private static readonly Regex RegContentDisposition = new Regex(@"filename=(.*?)(?=;|$)");
            private static readonly Regex RegContentSecDisposition = new Regex(@"filename\*=(.+)");
            private static readonly Regex RegContentType = new Regex(@"(?<=Content-Type:\s+)(\S+)");

            private static bool _sendAllRequestsViaZennoLibrary = false;

            static ResourceExecutorZL()
            {
                if (Global.GlobalSettings.Settings != null)
                {
                    // With settings available the flag defaults to false; with no settings object
                    // it is forced to true.
                    _logForbidden = Global.GlobalSettings.Settings
                        .ReadSetting<bool>("HttpExecutor", "LogForbidden", "LogForbidden", false, false);
                }
                else
                {
                    _logForbidden = true;
                }
                _sendAllRequestsViaZennoLibrary = Global.GlobalSettings.Settings
                    .ReadSetting<bool>("HttpExecutor", "SendAllRequestsViaZennoLibrary", "SendAllRequestsViaZennoLibrary",
                        true, false);
                // Assigned on ServicePointManager, so it applies to every
                // ServicePointManager-based connection in the process. A certificate is accepted
                // only when the policy check reports no errors at all.
                System.Net.ServicePointManager.ServerCertificateValidationCallback =
                    (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
            }

            public static void DownloadDirectly(ParseData data, out string result, out byte[] bytes, out int respCode,
                out bool timeoutExpired, out string cookie, out string error, bool needThread = false,
                bool needDoEvents = false, Func<bool> fCheckFunc = null, bool useLegacyMultipartHandler = true)
            {
                // Declared outside the try so the catch block can still run if construction fails.
                ResourceExecutorZL resource = default;
                DownloadCheck checkFunc = null;
                // ExecuteThread takes the DownloadCheck delegate type, so the caller's Func<bool>
                // is wrapped into one; a null function stays null and disables the early-exit
                // check.
                if (fCheckFunc != null) checkFunc = () => fCheckFunc();
                try
                {
                    timeoutExpired = false;
                    resource = new ResourceExecutorZL
                    {
                        Data = data,
                        UseLegacyMultipart = useLegacyMultipartHandler
                    };
                    if (needThread)
                    {
                        // BeginInvoke runs ExecuteThread on a pool thread, and ExecuteThread
                        // starts yet another thread for Execute. The loop below only watches for
                        // completion or abort.
                        var worker = new AsyncMethodCallerThread(resource.ExecuteThread);
                        IAsyncResult asyncResult = worker.BeginInvoke(needDoEvents, checkFunc, null, null);
                        // Polls every 50 ms; the loop exits as soon as Data.IsAborted turns true,
                        // even if the worker is still running.
                        while (!asyncResult.IsCompleted && !timeoutExpired)
                        {
                            Thread.Sleep(50);
                            timeoutExpired = resource.Data.IsAborted;
                        }

                        // EndInvoke is reached only when the worker finished; after an abort the
                        // method returns without waiting for it.
                        if (!timeoutExpired)
                            worker.EndInvoke(asyncResult);
                    }
                    else
                    {
                        resource.Execute();
                        // In the inline path Execute has already returned, so the abort flag is
                        // sampled once afterwards.
                        timeoutExpired = resource.Data.IsAborted;
                    }

                    // Success needs no error flag plus at least one of header, text or file path;
                    // an empty but error-free response falls through to the empty-result branch.
                    if (!resource.IsError && (!string.IsNullOrEmpty(resource.ResultHeader) 
                    || !string.IsNullOrEmpty(resource.ResultString)
                    || !string.IsNullOrEmpty(resource.ResultPath)))
                    {
                        // Example: for HEaderAndToFile with header "HTTP/1.1 200 OK" and path
                        // "C:\tmp\a.zip", result is the header, a blank line, then the path. The
                        // default case drops the separator when no header was captured.
                        switch (resource.Data.Responce)
                        {
                            case ResponceType.ToFile:
                                result = resource.ResultPath; break;
                            case ResponceType.HEaderAndToFile:
                                result = resource.ResultHeader + "\r\n\r\n" + resource.ResultPath; break;
                            default:
                                result = string.IsNullOrEmpty(resource.ResultHeader) ? resource.ResultString : resource.ResultHeader + "\r\n\r\n" + resource.ResultString; break;
                        }

                        // HEADER and HEaderAndToFile replace the bytes with a copy of ResultBody.
                        // BOTH joins ResultBody, a CRLF CRLF separator and the existing
                        // ResultBytes, and other response types leave ResultBytes as Execute set
                        // it.
                        if (data.NeedReturnResultBytes)
                        {
                            switch (resource.Data.Responce)
                            {
                                case ResponceType.HEADER:
                                case ResponceType.HEaderAndToFile:
                                    resource.ResultBytes = resource.ResultBody.ToArray();
                                    break;
                                case ResponceType.BOTH:
                                    resource.ResultBytes = resource.ResultBody.Concat(Encoding.ASCII.GetBytes("\r\n\r\n")).Concat(resource.ResultBytes).ToArray();
                                    break;
                            }
                        }
                        bytes = resource.ResultBytes;

                        respCode = resource.ResponseCode;
                        // When cookies were not requested the value is null, while the failure
                        // branches return an empty string instead.
                        cookie = data.NeedReturnResultCookie ? resource.ResultCookie : null;
                    }
                    else
                    {
                        result = string.Empty;
                        bytes = null;
                        respCode = 0;
                        cookie = string.Empty;
                    }

                    // The error text is passed back on both branches, so a successful result can
                    // still carry a message.
                    error = resource.ResultError;
                }
                catch (Exception ex)
                {
                    // A null data object counts as a timeout, so callers see timeoutExpired true
                    // together with the exception message.
                    timeoutExpired = data == null || data.IsAborted;
                    result = string.Empty;
                    bytes = null;
                    respCode = 0;
                    cookie = string.Empty;
                    error = ex.Message;
                }
            }


            public delegate void AsyncMethodCaller();
            public delegate void AsyncMethodCallerThread(bool needDoEvents, DownloadCheck checkFunc);
            public delegate bool DownloadCheck();
            /// <summary>
            /// Resets the completion flag, starts Execute on a new thread and spins until
            /// IsDownloadCompleted turns true or checkFunc returns true. The poll interval is 50 ms
            /// with needDoEvents and 15 ms without. Breaking out via checkFunc does not stop the
            /// Execute thread.
            /// </summary>
            public void ExecuteThread(bool needDoEvents = false, DownloadCheck checkFunc = null)
            {
                IsDownloadCompleted = false;
                Thread executeThread = new Thread(Execute);
                executeThread.Start();
                int timeToWait = needDoEvents ? 50 : 15;
                while (!IsDownloadCompleted)
                {
                    Thread.Sleep(timeToWait);
                    if (checkFunc != null && checkFunc()) break;
                }
            }


            /// <summary>
            /// Flattens the exception chain into one string; with an outer message "A" and an inner
            /// "B" it yields "A", a line break, "Inner exception:", a line break, then "B".
            /// </summary>
            private string GetMessageFromError(Exception error)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(error.Message);
                while (error.InnerException != null)
                {
                    sb.AppendLine();
                    error = error.InnerException;
                    sb.AppendLine("Inner exception:");
                    sb.Append(error.Message);
                }
                return sb.ToString();
            }


            /// <summary>
            /// Repeats Execute exactly countOfTry times with no early exit on success; zero or a
            /// negative count runs nothing.
            /// </summary>
            public void Execute(int countOfTry)
            {
                for (int i = 0; i < countOfTry; i++)
                {
                    Execute();
                }
            }

            private string RemoveForbiddenChars(string fileName)
            {
                // Deletes path-invalid characters and line breaks outright instead of replacing
                // them, so "a/b:c" becomes "abc".
                return fileName.Replace("\\", string.Empty).Replace("/", string.Empty).Replace("\"", string.Empty).Replace(":", string.Empty).Replace("*", string.Empty).Replace("?", string.Empty).Replace("<", string.Empty).Replace(">", string.Empty).Replace("|", string.Empty).Replace("\t", string.Empty).Replace("\r\n\r\n", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty);
            }

            /// <summary>
            /// Builds the save path from the response header. A Content-Disposition filename wins;
            /// otherwise the last Content-Type in the header selects an extension for a URL-derived
            /// name.
            /// </summary>
            private string GenerateFilePathHTML()
            {
                string downloadsPath = GetDownloadsPath();
                string path = string.Empty;
                string extension = string.Empty;
                bool isContentDispositionFound = false;
                if (!string.IsNullOrEmpty(ResultHeader))
                {
                    // Matching runs on a lowercased copy, so a filename taken from the header is
                    // also lowercased.
                    string tempRH = ResultHeader.ToLowerInvariant();
                    if (tempRH.Contains("content-disposition"))
                    {
                        // Accepts either a quoted value or an unquoted run up to ';' or a line
                        // end. Example: filename="Report.PDF" matches "\"report.pdf\"", and
                        // RemoveForbiddenChars then drops the quotes, giving report.pdf.
                        Regex regex = new Regex(@"(?<=filename=)("".*""|[^;\r\n]*)");
                        var match = regex.Match(tempRH);
                        if (match.Success)
                        {
                            string fileName = RemoveForbiddenChars(match.Value);
                            path = path + downloadsPath + fileName;
                            isContentDispositionFound = true;
                        }
                    }
                    else if (tempRH.Contains("content-type"))
                    {
                        Regex regex = new Regex(@"(?<=content-type:\s+)(\S+)");
                        var matchResults = regex.Matches(tempRH);
                        if (matchResults.Count > 0)
                        {
                            // The last match is used, so when the header text holds several
                            // Content-Type lines the final one decides.
                            var match = matchResults[matchResults.Count - 1];
                            if (match.Success)
                            {
                                var matchParts = match.Value.Trim().Split(new[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                                // Example: "image/png" splits into "image" and "png". The major
                                // type keys the Extensions table, and the tuple whose Item1 equals
                                // the subtype supplies the extension in Item2.
                                if (matchParts.Length == 2 && CommonTypes.FileExtensions.Extensions.ContainsKey(matchParts[0]))
                                {
                                    var ext = CommonTypes.FileExtensions.Extensions[matchParts[0]].Find(a => a.Item1.Equals(matchParts[1]));
                                    if (ext != null) extension = ext.Item2;
                                }
                            }
                        }
                    }

                }
                return GenerateFilePathHTML(isContentDispositionFound, extension, path, downloadsPath, false);
            }
            private string GenerateFilePathSTRING()
            {
                string downloadsPath = GetDownloadsPath();
                // Forces a URL-derived name and passes "tmp" as the extension.
                return GenerateFilePathHTML(false, "tmp", string.Empty, downloadsPath, true);
            }

            private string GetDownloadsPath()
            {
                // Falls back to the system temp folder when the request gives no downloads path. A
                // trailing separator is added so file names can be appended directly, and the
                // folder is created if missing.
                string downloadPath = System.IO.Path.GetTempPath();
                if (!string.IsNullOrEmpty(Data.DownloadsPath))
                    downloadPath = Data.DownloadsPath;
                if (!downloadPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    downloadPath += System.IO.Path.DirectorySeparatorChar;
                if (!System.IO.Directory.Exists(downloadPath))
                    System.IO.Directory.CreateDirectory(downloadPath);
                return downloadPath;
            }

            private string GenerateFilePathHTML(bool userCustomFileName, string extension, string filePath, string directory, bool forceDefaultName)
            {
                // With a header-supplied name the incoming filePath is used as is; otherwise the
                // name comes from the last segment of Data.TargetAddress.
                if (!userCustomFileName)
                {
                    Uri uri = new Uri(Data.TargetAddress);
                    string defaultFileName = uri.Segments.LastOrDefault();
                    string fileNameFromUrl = defaultFileName;
                    if (string.IsNullOrEmpty(defaultFileName) || defaultFileName == "/")
                    {
                        fileNameFromUrl = Data.TargetAddress;
                    }
                    if (defaultFileName == "/")
                    {
                        fileNameFromUrl = fileNameFromUrl.Replace("https://", string.Empty);
                    }
                    // The name is URL-decoded before cleaning, so "report%20v1" becomes "report
                    // v1". Cleaning removes ':' and '/', so the check below always appends the
                    // extension.
                    fileNameFromUrl = RemoveForbiddenChars(System.Web.HttpUtility.UrlDecode(fileNameFromUrl));
                    if (!fileNameFromUrl.Contains("https://") || forceDefaultName)
                    {
                        fileNameFromUrl += extension;
                    }
                    filePath = directory + fileNameFromUrl;
                    // Keeps the path under 260 characters by cutting the front of the file name.
                    // Example: a 50-character directory and a 230-character name give 280, so
                    // Substring(21) leaves 209 characters and a 259-character path.
                    if (filePath.Length >= 260)
                    {
                        fileNameFromUrl = fileNameFromUrl.Substring(filePath.Length - 259);
                        filePath = directory + fileNameFromUrl;
                    }
                }
                // The candidate path, the directory, "//" and the limit 255 are all handed to
                // FileHelper.CreatePath, whose result is returned.
                return FileHelper.CreatePath(filePath, directory, "//", 255);
            }

            private static string CleanFileName(string fileName)
            {
                // Unlike RemoveForbiddenChars, this swaps each of / \ : * ? for an underscore, and
                // returns null, empty or whitespace input unchanged.
                return string.IsNullOrWhiteSpace(fileName) ? fileName : fileName.Replace("/", "_").Replace("\\", "_").Replace(":","_").Replace("*","_").Replace("?","_");
            }
        }
    }
}
