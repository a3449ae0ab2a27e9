// Stand-in for the part of the product's main program that drives ResourceHandlerFast workers (the executor
// host), not the real program: starts the real worker exe under Mono, hosts IHttpExecutorHost, sends one
// DownloadDirectly and prints every callback and the worker's status, then ends - and the worker ends with it.
//   ExecutorHost.exe <url> [ChilkatHttpClient|ZennoHttpClient] [STRING|HEADER|BOTH|ToFile|HEaderAndToFile] [downloads folder]
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using CyneRex.EventArguments.TrafficMonitor;
using CyneRex.InterfacesLibrary.Enums.Http;
using Global.Browser;
using Global.WcfHelpers;
using HttpExecutor;

[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
internal sealed class ExecutorHost : IHttpExecutorHost
{
	private readonly TaskCompletionSource<string> _connected = new TaskCompletionSource<string>();
	private readonly TaskCompletionSource<bool> _result = new TaskCompletionSource<bool>();

	public void ConnectToWorker(string workerAddress)
	{
		Console.WriteLine("ConnectToWorker: " + workerAddress);
		_connected.TrySetResult(workerAddress);
	}

	public void SetResult(Guid requestId, string responseText, byte[] responseBytes, int statusCode, bool isCached, string contentType,
		string finalUrl, byte[] cookieData)
	{
		Console.WriteLine($"SetResult: request {requestId}, status {statusCode}, timeout expired {isCached}, bytes {responseBytes?.Length ?? 0}, " +
			$"cookies '{contentType}', cookie data '{Encoding.UTF8.GetString(cookieData ?? new byte[0])}', error '{finalUrl}'");
		Console.WriteLine(responseText);
		_result.TrySetResult(true);
	}

	public void OnRequestNotify(RequestNotifyEventArgs requestArgs) => Console.WriteLine($"OnRequestNotify: {requestArgs.Method} {requestArgs.Url}");

	public void OnResponseNotify(ResponseNotifyEventArgs responseArgs) => Console.WriteLine($"OnResponseNotify: {responseArgs.StatusCode} {responseArgs.Url}");

	private static int Main(string[] args)
	{
		var host = new ExecutorHost();
		var pid = Process.GetCurrentProcess().Id;
		var info = new HostInfo
		{
			HostAdresses = new[] { new Uri("net.pipe://localhost/ExecutorHost/" + pid) },
			HostType = typeof(ExecutorHost),
			HostObj = host,
			EndPointAdresses = new[] { "HttpExecutorHost" },
			EndPointType = typeof(IHttpExecutorHost),
			OverrideBufferSize = int.MaxValue
		};
		if (!WcfHelper.CreateHost(out _, info))
			return Fail("unable to host IHttpExecutorHost");

		var worker = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ResourceHandlerFast.exe");
		Process.Start(new ProcessStartInfo("mono", $"\"{worker}\" {pid} {info.HostAdresses[0]}/HttpExecutorHost 1") { UseShellExecute = false });
		if (!host._connected.Task.Wait(TimeSpan.FromSeconds(30)))
			return Fail("the worker did not connect");
		if (!WcfHelper.CreateChannel(out WcfKeeper<IHttpExecutorWorker> channel, new ChannelInfo { EndPointAdress = host._connected.Task.Result, ConnectTriesCount = 6, OperationTimeout = TimeSpan.FromMinutes(1), MaxConnections = 10 }))
			return Fail("unable to connect to the worker");

		channel.Service.IsAlive();
		Console.WriteLine("GetStatus: " + channel.Service.GetStatus());
		var data = new ParseData
		{
			TargetAddress = args[0],
			HttpClientSetting = (HttpClientSettings)Enum.Parse(typeof(HttpClientSettings), args.Length > 1 ? args[1] : nameof(HttpClientSettings.ChilkatHttpClient)),
			Responce = (ResponceType)Enum.Parse(typeof(ResponceType), args.Length > 2 ? args[2] : nameof(ResponceType.BOTH)),
			DownloadsPath = args.Length > 3 ? args[3] : null,
			NeedReturnResultBytes = true,
			NeedReturnResultCookie = true,
			ThreadId = 1
		};
		Console.WriteLine("DownloadDirectly: " + data.TargetAddress + " with " + data.HttpClientSetting + ", " + data.Responce);
		channel.Service.DownloadDirectly(data, Guid.NewGuid());
		if (!host._result.Task.Wait(TimeSpan.FromMinutes(1)))
			return Fail("no result");
		Console.WriteLine("GetStatus: " + channel.Service.GetStatus());
		channel.Service.ClosePool(data.ThreadId);
		return 0;
	}

	private static int Fail(string message)
	{
		Console.WriteLine(message);
		return 1;
	}
}
