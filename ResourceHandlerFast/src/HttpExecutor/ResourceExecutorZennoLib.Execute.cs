using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Global.Browser;
using CyneRex.EventArguments.TrafficMonitor;

namespace HttpExecutor
{
    public sealed partial class ResourceExecutorZennoLib
    {
        public sealed partial class ResourceExecutorZL
        {
            public void Execute()
            {
                dtLastDownloadTime = DateTime.Now;
                var number = Interlocked.Increment(ref _requestCounter);
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(Data.TargetAddress);
                    request.Method = string.IsNullOrEmpty(Data.Method) ? "GET" : Data.Method;
                    request.Timeout = request.ReadWriteTimeout = Data.Timeout;
                    request.CookieContainer = new CookieContainer();
                    var cookies = Data.CookieContainer?.GetCookieHeader();
                    if (!string.IsNullOrEmpty(cookies))
                        request.CookieContainer.SetCookies(request.RequestUri, cookies.Replace(';', ','));
                    var headers = Data.Headers ?? new HttpBrowserAdapter.HttpHeader[0];
                    foreach (var header in headers)
                    {
                        switch (header.Name.ToLowerInvariant())
                        {
                            case "user-agent": request.UserAgent = header.Value; break;
                            case "accept": request.Accept = header.Value; break;
                            case "content-type": request.ContentType = header.Value; break;
                            case "referer": request.Referer = header.Value; break;
                            default: request.Headers[header.Name] = header.Value; break;
                        }
                    }
                    OnRequestNotify(new RequestNotifyEventArgs(Data.TargetAddress, request.Method, string.Join(Environment.NewLine, (object[])headers), Data.PostData), Data);
                    if (Data.PostData != null)
                    {
                        var body = Encoding.UTF8.GetBytes(Data.PostData);
                        using (var stream = request.GetRequestStream())
                            stream.Write(body, 0, body.Length);
                    }

                    HttpWebResponse response;
                    try
                    {
                        response = (HttpWebResponse)request.GetResponse();
                    }
                    catch (WebException ex) when (ex.Response != null)
                    {
                        response = (HttpWebResponse)ex.Response;
                    }
                    using (response)
                    {
                        ResponseCode = (int)response.StatusCode;
                        var header = $"HTTP/{response.ProtocolVersion} {ResponseCode} {response.StatusDescription}\r\n{response.Headers.ToString().TrimEnd()}";
                        foreach (Cookie responseCookie in response.Cookies)
                        {
                            cookieList.Add(responseCookie.Name + "=" + responseCookie.Value);
                            Data.CookieContainer?.Set(responseCookie.Name, responseCookie.Value);
                        }
                        if (_logForbidden && response.StatusCode == HttpStatusCode.Forbidden)
                            Logger.Warn("#{0} {1}: 403 Forbidden", number, Data.TargetAddress);
                        OnResponseNotify(new ResponseNotifyEventArgs(Data.TargetAddress, ResponseCode, header), Data);

                        var content = new MemoryStream();
                        response.GetResponseStream().CopyTo(content);
                        if (Data.Responce != ResponceType.STRING)
                        {
                            ResultHeader = header;
                            ResultBody = Encoding.ASCII.GetBytes(header);
                        }
                        switch (Data.Responce)
                        {
                            case ResponceType.ToFile:
                            case ResponceType.HEaderAndToFile:
                                ResultPath = GenerateFilePathHTML();
                                File.WriteAllBytes(ResultPath, content.ToArray());
                                break;
                            case ResponceType.HEADER:
                                break;
                            default:
                                var charset = Regex.Match(response.ContentType ?? string.Empty, @"charset=([\w-]+)").Groups[1].Value;
                                ResultString = (charset.Length > 0 ? Encoding.GetEncoding(charset) : Encoding.UTF8).GetString(content.ToArray());
                                break;
                        }
                        ResultBytes = content.ToArray();
                    }
                }
                catch (Exception ex)
                {
                    if ((ex as WebException)?.Status == WebExceptionStatus.Timeout)
                        Data.IsAborted = true;
                    IsError = true;
                    ResultError = GetMessageFromError(ex);
                    Logger.Debug(ex, "#{0} {1}", number, Data.TargetAddress);
                }
                finally
                {
                    IsDownloadCompleted = true;
                }
            }
        }
    }
}
