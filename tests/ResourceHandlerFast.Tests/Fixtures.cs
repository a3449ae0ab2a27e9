using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CyneRex.EventArguments.TrafficMonitor;
using CyneRex.InterfacesLibrary.Enums.Http;
using Global.Browser;
using Global.WcfHelpers;
using HttpExecutor;
using Xunit;

public sealed class Result
{
	public string Text;
	public byte[] Bytes;
	public int Status;
	public bool TimeoutExpired;
	public string Cookie;
	public string Error;
	public byte[] CookieData;
}

/// <summary>
/// The executor host's side for the tests: hosts IHttpExecutorHost and records what the workers send.
/// </summary>
[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
public sealed class TestHost : IHttpExecutorHost
{
	public readonly BlockingCollection<string> Workers = new BlockingCollection<string>();
	public readonly ConcurrentDictionary<Guid, TaskCompletionSource<Result>> Results = new ConcurrentDictionary<Guid, TaskCompletionSource<Result>>();
	public readonly ConcurrentQueue<string> Traffic = new ConcurrentQueue<string>();

	/// <summary>Takes the worker's address; refuses a worker started with memory usage 13.</summary>
	public void ConnectToWorker(string workerAddress)
	{
		if (workerAddress.Contains("/13/"))
			throw new InvalidOperationException("refused");
		Workers.Add(workerAddress);
	}

	public void SetResult(Guid requestId, string responseText, byte[] responseBytes, int statusCode, bool isCached, string contentType, string finalUrl, byte[] cookieData)
		=> Expect(requestId).TrySetResult(new Result { Text = responseText, Bytes = responseBytes, Status = statusCode, TimeoutExpired = isCached, Cookie = contentType, Error = finalUrl, CookieData = cookieData });

	public void OnRequestNotify(RequestNotifyEventArgs requestArgs) => Traffic.Enqueue("request " + requestArgs.Method + " " + requestArgs.Url);

	public void OnResponseNotify(ResponseNotifyEventArgs responseArgs) => Traffic.Enqueue("response " + responseArgs.StatusCode + " " + responseArgs.Url);

	public TaskCompletionSource<Result> Expect(Guid requestId) => Results.GetOrAdd(requestId, _ => new TaskCompletionSource<Result>());
}

/// <summary>
/// One worker for the whole test run, started in this process by WorkerService.StartWorker the way Launcher
/// starts it, talking to the test host over WCF; and a local HTTP server to download from.
/// </summary>
public static class Worker
{
	public const uint MemoryUsage = 7;
	public static readonly TestHost Host = new TestHost();
	public static readonly string HostAddress = "net.pipe://localhost/TestHost/" + Process.GetCurrentProcess().Id + "/HttpExecutorHost";
	public static readonly string Address;
	public static readonly WcfKeeper<IHttpExecutorWorker> Channel;
	public static readonly TestServer Server = new TestServer();

	static Worker()
	{
		var info = new HostInfo
		{
			HostAdresses = new[] { new Uri(HostAddress.Substring(0, HostAddress.LastIndexOf('/'))) },
			HostObj = Host,
			HostType = typeof(TestHost),
			EndPointAdresses = new[] { "HttpExecutorHost" },
			EndPointType = typeof(IHttpExecutorHost),
			OverrideBufferSize = int.MaxValue
		};
		Assert.True(WcfHelper.CreateHost(out _, info));
		WorkerService.Instance.StartWorker(Process.GetCurrentProcess().Id, HostAddress, MemoryUsage);
		Assert.True(Host.Workers.TryTake(out Address, 10000));
		Assert.True(WcfHelper.CreateChannel(out Channel, new ChannelInfo { EndPointAdress = Address, ConnectTriesCount = 3, OperationTimeout = TimeSpan.FromSeconds(30), MaxConnections = 10 }));
	}

	/// <summary>DownloadDirectly as the host sends it (over WCF, or in this process), and the SetResult that follows.</summary>
	public static Result Download(ParseData data, bool overWcf = true)
	{
		var requestId = Guid.NewGuid();
		var result = Host.Expect(requestId).Task;
		if (overWcf)
			Channel.Service.DownloadDirectly(data, requestId);
		else
			WorkerService.Instance.DownloadDirectly(data, requestId);
		Assert.True(result.Wait(20000));
		return result.Result;
	}

	/// <summary>The executor's own DownloadDirectly, without the worker around it.</summary>
	public static Result Execute(HttpClientSettings client, ParseData data)
	{
		data.IgnoreObserverEvents = true;
		data.AfterTransfer();
		var executor = client == HttpClientSettings.ChilkatHttpClient ? (IResourceExecutor)ResourceExecutorChilkat.Instance : ResourceExecutorZennoLib.Instance;
		executor.DownloadDirectly(data, out var text, out var bytes, out var status, out var timeoutExpired, out var cookie, out var error);
		return new Result { Text = text, Bytes = bytes, Status = status, TimeoutExpired = timeoutExpired, Cookie = cookie, Error = error, CookieData = data.CookieContainer.Export() };
	}
}

/// <summary>
/// Local HTTP server: /text (text and a cookie), /file and /plain (Content-Disposition, quoted and not), /typed (Content-Type only),
/// /slow (answers after 3 s), anything else "ok". Records the client port and the Cookie header of each request.
/// </summary>
public sealed class TestServer
{
	private readonly HttpListener listener = new HttpListener();
	public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
	public readonly string Url;

	public TestServer()
	{
		var socket = new TcpListener(IPAddress.Loopback, 0);
		socket.Start();
		Url = "http://127.0.0.1:" + ((IPEndPoint)socket.LocalEndpoint).Port + "/";
		socket.Stop();
		listener.Prefixes.Add(Url);
		listener.Start();
		Task.Run(async () =>
		{
			while (true)
			{
				var context = await listener.GetContextAsync();
				_ = Task.Run(() => Answer(context));
			}
		});
	}

	private void Answer(HttpListenerContext context)
	{
		var path = context.Request.Url.AbsolutePath;
		Requests.Enqueue(path + " port=" + context.Request.RemoteEndPoint.Port + " cookie=" + context.Request.Headers["Cookie"]);
		var response = context.Response;
		var body = "ok";
		switch (path)
		{
			case "/text":
				response.AppendHeader("Set-Cookie", "a=1; Path=/");
				response.ContentType = "text/plain; charset=utf-8";
				body = "привет";
				break;
			case "/file":
				response.AppendHeader("Content-Disposition", "attachment; filename=\"Report.pdf\"");
				body = "%PDF";
				break;
			case "/plain":
				response.AppendHeader("Content-Disposition", "attachment; filename=plain.pdf");
				response.AppendHeader("X-Next", "1");
				break;
			case "/typed":
				response.ContentType = "application/pdf";
				body = "%PDF";
				break;
			case "/slow":
				Thread.Sleep(3000);
				break;
		}
		var data = Encoding.UTF8.GetBytes(body);
		response.OutputStream.Write(data, 0, data.Length);
		response.Close();
	}
}
