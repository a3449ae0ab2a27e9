using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using CyneRex.InterfacesLibrary.Enums.Http;
using Global.Browser;
using Global.WcfHelpers;
using HttpExecutor;
using Xunit;

public sealed class WorkerTests
{
	private static ParseData Request(string path, HttpClientSettings client, ResponceType mode = ResponceType.BOTH) => new ParseData
	{
		TargetAddress = Worker.Server.Url + path,
		HttpClientSetting = client,
		Responce = mode,
		NeedReturnResultBytes = true,
		NeedReturnResultCookie = true,
		IgnoreObserverEvents = true
	};

	[Fact]
	public void WorkerProcessAnnouncesItselfAndEndsWithItsOwner()
	{
		_ = Worker.Address;
		using var owner = Process.Start("sleep", "3");
		using var worker = Process.Start("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ResourceHandlerFast.exe")}\" {owner.Id} {Worker.HostAddress} 42");

		Assert.True(Worker.Host.Workers.TryTake(out var address, 20000));
		Assert.Equal($"net.pipe://localhost/ResourceHandlerFast/{owner.Id}/42/HttpExecutorWorker", address);
		Assert.True(WcfHelper.CreateChannel(out WcfKeeper<IHttpExecutorWorker> channel, new ChannelInfo { EndPointAdress = address, ConnectTriesCount = 3, OperationTimeout = TimeSpan.FromSeconds(10) }));
		Assert.Equal((42u, false), channel.Service.GetStatus());

		Assert.True(worker.WaitForExit(10000), "the worker ends when its owner has ended");
		channel.Dispose();
	}

	[Fact]
	public void WorkerProcessEndsWhenTheHostRefusesIt()
	{
		_ = Worker.Address;
		using var owner = Process.Start("sleep", "60");
		using var worker = Process.Start("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ResourceHandlerFast.exe")}\" {owner.Id} {Worker.HostAddress} 13");

		Assert.True(worker.WaitForExit(20000), "the worker ends when the host refuses it");
		owner.Kill();
	}

	[Theory]
	[InlineData(HttpClientSettings.ChilkatHttpClient)]
	[InlineData(HttpClientSettings.ZennoHttpClient)]
	public void DownloadReturnsTextBytesStatusAndCookies(HttpClientSettings client)
	{
		var data = Request("text", client);
		data.Cookies = "sid=5";
		var result = Worker.Download(data);

		Assert.Equal(200, result.Status);
		Assert.StartsWith("HTTP/1.1 200 OK", result.Text);
		Assert.EndsWith("\r\n\r\nпривет", result.Text);
		Assert.Equal(result.Text, Encoding.UTF8.GetString(result.Bytes));
		Assert.Equal("a=1", result.Cookie);
		Assert.Equal("sid=5; a=1", Encoding.UTF8.GetString(result.CookieData));
		Assert.Contains(Worker.Server.Requests, r => r.StartsWith("/text") && r.EndsWith("cookie=sid=5"));
		Assert.DoesNotContain(typeof(IHttpExecutorWorker).GetMethods().SelectMany(m => m.GetParameters()), p => typeof(Delegate).IsAssignableFrom(p.ParameterType));
	}

	[Fact]
	public void StatusAndConnectionPool()
	{
		Worker.Channel.Service.IsAlive();
		Worker.Channel.Service.EnablePool(3);
		Assert.Equal((Worker.MemoryUsage, false), Worker.Channel.Service.GetStatus());

		string Port()
		{
			var data = Request("pool", HttpClientSettings.ChilkatHttpClient);
			data.ThreadId = 3;
			Assert.Equal(200, Worker.Download(data).Status);
			return Worker.Server.Requests.Last(r => r.StartsWith("/pool")).Split(' ')[1];
		}
		var first = Port();
		Assert.Equal(first, Port());
		Worker.Channel.Service.ClosePool(3);
		Assert.NotEqual(first, Port());
	}

	[Fact]
	public void TrafficReachesTheHostUnlessIgnored()
	{
		var data = Request("traffic", HttpClientSettings.ZennoHttpClient);
		data.IgnoreObserverEvents = false;
		Worker.Download(data);
		data = Request("traffic", HttpClientSettings.ChilkatHttpClient);
		data.IgnoreObserverEvents = false;
		Worker.Download(data);
		Worker.Download(Request("ignored", HttpClientSettings.ChilkatHttpClient));

		var url = Worker.Server.Url + "traffic";
		Assert.Equal(2, Worker.Host.Traffic.Count(t => t == "request GET " + url));
		Assert.Equal(2, Worker.Host.Traffic.Count(t => t == "response 200 " + url));
		Assert.DoesNotContain(Worker.Host.Traffic, t => t.EndsWith("ignored"));
	}

	[Fact]
	public void UnknownClientOrUnreachableAddressGivesAnEmptyResult()
	{
		var unknown = Worker.Download(Request("text", (HttpClientSettings)7), overWcf: false);
		var data = Request("", HttpClientSettings.ZennoHttpClient);
		data.TargetAddress = "http://127.0.0.1:1/";
		var unreachable = Worker.Download(data);

		foreach (var result in new[] { unknown, unreachable })
		{
			Assert.Equal(string.Empty, result.Text);
			Assert.Null(result.Bytes);
			Assert.Equal(0, result.Status);
		}
		Assert.NotEmpty(unreachable.Error);
	}
}

public sealed class ExecutorRuleTests
{
	private static ParseData Request(string path, ResponceType mode, string downloads = null) => new ParseData
	{
		TargetAddress = Worker.Server.Url + path,
		Responce = mode,
		DownloadsPath = downloads,
		NeedReturnResultBytes = true
	};

	[Theory]
	[InlineData(HttpClientSettings.ChilkatHttpClient)]
	[InlineData(HttpClientSettings.ZennoHttpClient)]
	public void ResponseModesShapeTheResult(HttpClientSettings client)
	{
		var downloads = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		var text = Worker.Execute(client, Request("text", ResponceType.STRING));
		Assert.Equal("привет", text.Text);
		Assert.Equal("привет", Encoding.UTF8.GetString(text.Bytes));

		var header = Worker.Execute(client, Request("text", ResponceType.HEADER));
		Assert.StartsWith("HTTP/1.1 200 OK", header.Text);
		Assert.EndsWith("\r\n\r\n", header.Text);
		Assert.Equal(header.Text.TrimEnd(), Encoding.ASCII.GetString(header.Bytes));

		var file = Worker.Execute(client, Request("file", ResponceType.ToFile, downloads));
		Assert.Equal(Path.Combine(downloads, "report.pdf"), file.Text);
		Assert.Equal("%PDF", File.ReadAllText(file.Text));
		Assert.Equal(Path.Combine(downloads, "plain.pdf"), Worker.Execute(client, Request("plain", ResponceType.ToFile, downloads)).Text);

		var headerAndFile = Worker.Execute(client, Request("file", ResponceType.HEaderAndToFile, downloads));
		Assert.Contains("Content-Disposition: attachment", headerAndFile.Text);
		Assert.EndsWith("\r\n\r\n" + file.Text, headerAndFile.Text);
	}

	[Theory]
	[InlineData(HttpClientSettings.ChilkatHttpClient)]
	[InlineData(HttpClientSettings.ZennoHttpClient)]
	public void FileNameComesFromContentTypeOrAddressWhenNotDisposed(HttpClientSettings client)
	{
		var downloads = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		var result = Worker.Execute(client, Request("typed", ResponceType.ToFile, downloads));
		Assert.Equal(Path.Combine(downloads, "typed.pdf"), result.Text);
		Assert.Equal(Path.Combine(downloads, "linebreak"), Worker.Execute(client, Request("line%0Dbreak", ResponceType.ToFile, downloads)).Text);
	}

	[Theory]
	[InlineData(HttpClientSettings.ChilkatHttpClient)]
	[InlineData(HttpClientSettings.ZennoHttpClient)]
	public void CookiesAreReturnedOnlyWhenAsked(HttpClientSettings client)
	{
		var result = Worker.Execute(client, Request("text", ResponceType.STRING));
		Assert.Null(result.Cookie);
		Assert.Equal("a=1", Encoding.UTF8.GetString(result.CookieData));
	}

	[Theory]
	[InlineData(HttpClientSettings.ChilkatHttpClient)]
	[InlineData(HttpClientSettings.ZennoHttpClient)]
	public void SlowAnswerIsAbortedAfterTheTimeout(HttpClientSettings client)
	{
		var data = Request("slow", ResponceType.STRING);
		data.Timeout = 500;
		var watch = Stopwatch.StartNew();
		var result = Worker.Execute(client, data);

		Assert.True(watch.ElapsedMilliseconds < 2500);
		Assert.True(result.TimeoutExpired);
		Assert.Equal(string.Empty, result.Text);
		Assert.Equal(0, result.Status);
	}
}
