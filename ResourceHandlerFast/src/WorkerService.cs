using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Global.Browser;
using Global.Http;
using Global.Utilities;
using Global.WcfHelpers;
using HttpExecutor;
using NLog;
using CyneRex.EventArguments.TrafficMonitor;
using CyneRex.InterfacesLibrary;
using CyneRex.InterfacesLibrary.Enums.Http;

[ServiceBehavior(
	InstanceContextMode = InstanceContextMode.Single,
	ConcurrencyMode = ConcurrencyMode.Multiple,
	IncludeExceptionDetailInFaults = true,
	UseSynchronizationContext = false)]
internal sealed class WorkerService : IHttpExecutorWorker, IWcfService
{
	private ServiceHost _host;
	private Process _owner;
	private WcfKeeper<IHttpExecutorHost> _channelFactory;
	private string _fullHostAddress;
	private readonly Logger _logger = LogManager.GetCurrentClassLogger();
	public WorkerService()
	{
	}

	public static WorkerService Instance = new WorkerService();
	private long _resourcesInWork;
	private long _anyEventFired;
	private uint _memoryUsage;

	public Task StartWorker(int ownerProcessId, string pipeToExecutorHost, uint memoryUsage)
	{
		_memoryUsage = memoryUsage;
		var host = new[] { new Uri(string.Format(StringDecoder.GetString(1043647018), ownerProcessId, memoryUsage)) };
		var hostInfo = new HostInfo
		{
			HostAdresses = host,
			HostType = typeof(WorkerService),
			HostObj = this,
			EndPointAdresses = new[] { StringDecoder.GetString(1043647079) },
			EndPointType = typeof(IHttpExecutorWorker),
			CloseTimeout = new TimeSpan(0, 20, 0),
			ReceiveTimeout = new TimeSpan(48, 0, 0),
			SendTimeout = new TimeSpan(0, 20, 0),
			OverrideBufferSize = int.MaxValue
		};
		_fullHostAddress = host.First()?.ToString() + "/" + hostInfo.EndPointAdresses.First();
		if (!WcfHelper.CreateHost(out _host, hostInfo))
		{
			_logger.Fatal("Unable to create host for HttpExecutorHost");
			Process.GetCurrentProcess().Kill();
		}

		_owner = Process.GetProcessById(ownerProcessId);
		var res = Work();
		SetChannel(pipeToExecutorHost);
		return res;
	}

	private void SetChannel(string pipeToExecutorHost)
	{
		var channelInfo = new ChannelInfo
		{
			EndPointAdress = pipeToExecutorHost,
			ConnectTriesCount = 6,
			ReceiveTimeout = new TimeSpan(0, 20, 0),
			SendTimeout = new TimeSpan(0, 20, 0),
			OperationTimeout = new TimeSpan(0, 1, 0),
			MaxConnections = 1000
		};
		if (!WcfHelper.CreateChannel(out _channelFactory, channelInfo))
		{
			_logger.Debug("Unable to create channel from Host to Worker");
			Process.GetCurrentProcess().Kill();
		}

		try
		{
			_channelFactory.Service.ConnectToWorker(_fullHostAddress);
		}
		catch (Exception e)
		{
			_logger.Debug(e, "Unable to connect to HttpExecutorHost");
			Process.GetCurrentProcess().Kill();
		}
	}

	/// <summary>
	/// this method checks our owner health
	/// </summary>
	private async Task Work()
	{
		while (true)
			try
			{
				if (_owner == null || _owner.HasExited)
					Process.GetCurrentProcess().Kill();

				if (Interlocked.Read(ref _anyEventFired) > 100000 && Interlocked.Read(ref _resourcesInWork) == 0)
					Process.GetCurrentProcess().Kill();
			}
			catch (Exception e)
			{
				_logger.Debug(e, "Owner health check fail");
				LogManager.Flush();
				Process.GetCurrentProcess().Kill(); // если что то пошло не так то конечно убиваем себя
			}
			finally
			{
				await Task.Delay(1000).ConfigureAwait(false);
			}
	}

	public void IsAlive()
	{
	}

	public (uint MemoryUsage, bool IsBusy) GetStatus()
	{
		return (_memoryUsage, Interlocked.Read(ref _anyEventFired) > 100000);
	}

	public uint DownloadDirectly(ParseData parseData, Guid requestId, bool forceReload = false,
		bool suppressErrors = false,
		Func<bool> shouldAbort = null, bool retryOnFailure = true)
	{
		Interlocked.Increment(ref _resourcesInWork);
		Interlocked.Increment(ref _anyEventFired);

		// важно сразу вернуть клиенту результат и запустить выполнение таска в другой поток
		// это позволит ему сразу освободиться 
		_ = Task.Run(delegate
		{
			string responseText = string.Empty;
			byte[] responseBytes = null;
			int statusCode = 0;
			bool isCached = false;
			string contentType = null;
			string finalUrl = string.Empty;
			byte[] cookieData = null;
			try
			{
				parseData.AfterTransfer();
				switch (parseData.HttpClientSetting)
				{
					case HttpClientSettings.ChilkatHttpClient:
						ResourceExecutorChilkat.Instance.DownloadDirectly(parseData, out responseText,
							out responseBytes,
							out statusCode, out isCached, out contentType, out finalUrl,
							forceReload, suppressErrors,
							shouldAbort, retryOnFailure);
						break;
					case HttpClientSettings.ZennoHttpClient:
						ResourceExecutorZennoLib.Instance.DownloadDirectly(parseData, out responseText,
							out responseBytes, out statusCode, out isCached, out contentType, out finalUrl, forceReload, suppressErrors,
							shouldAbort, retryOnFailure);
						break;
					default:
						throw new Exception("Не определен тип http клиента!");
				}

				cookieData = parseData.CookieContainer?.Export();
			}
			catch (Exception e)
			{
				_logger.Debug(e, StringDecoder.GetString(1043647925));
			}
			finally
			{
				try
				{
					AttemptMakerHelper.AttemptAction(() =>
					{
						_channelFactory.Service.SetResult(requestId, responseText, responseBytes, statusCode, isCached, contentType, finalUrl, cookieData);
					}, null, 10);
					Interlocked.Decrement(ref _resourcesInWork);
				}
				catch (Exception e)
				{
					_logger.Fatal(e, "Ошибка при освобождении ресурса");
					Process.GetCurrentProcess().Kill();
				}
			}
		});
		return _memoryUsage;
	}

	// проверку отмены (делегат) через WCF не передать: хост вызывает операцию без неё
	uint IHttpExecutorWorker.DownloadDirectly(ParseData parseData, Guid requestId, bool forceReload, bool suppressErrors, bool retryOnFailure)
		=> DownloadDirectly(parseData, requestId, forceReload, suppressErrors, null, retryOnFailure);

	public void EnablePool(int thread)
	{
	}

	public void ClosePool(int thread)
	{
		HttpConnectionPoolChilkat.Instance.CloseConnectionsForCurrentThread(thread);
	}

	public void OnRequestMonitored(RequestNotifyEventArgs requestArgs, ParseData parseData)
	{
		if (!parseData.IgnoreObserverEvents)
			AttemptMakerHelper.AttemptAction(() => { _channelFactory.Service.OnRequestNotify(requestArgs); });
	}

	public void OnResponseMonitored(ResponseNotifyEventArgs responseArgs, ParseData parseData)
	{
		if (!parseData.IgnoreObserverEvents)
			AttemptMakerHelper.AttemptAction(() => { _channelFactory.Service.OnResponseNotify(responseArgs); });
	}
}
