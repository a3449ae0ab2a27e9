using System;
using System.ServiceModel;
using CyneRex.EventArguments.TrafficMonitor;
using Global.Browser;

namespace HttpExecutor
{
	/// <summary>
	/// Воркер, которому хост отдаёт загрузки.
	/// </summary>
	[ServiceContract]
	public interface IHttpExecutorWorker
	{
		[OperationContract]
		void IsAlive();

		[OperationContract]
		(uint MemoryUsage, bool IsBusy) GetStatus();

		[OperationContract]
		uint DownloadDirectly(ParseData parseData, Guid requestId, bool forceReload = false, bool suppressErrors = false,
			bool retryOnFailure = true);

		[OperationContract]
		void EnablePool(int thread);

		[OperationContract]
		void ClosePool(int thread);
	}

	/// <summary>
	/// Хост (основная программа), которому воркер сообщает о себе, о трафике и о результатах.
	/// </summary>
	[ServiceContract]
	public interface IHttpExecutorHost
	{
		[OperationContract]
		void ConnectToWorker(string workerAddress);

		[OperationContract]
		void SetResult(Guid requestId, string responseText, byte[] responseBytes, int statusCode, bool isCached, string contentType,
			string finalUrl, byte[] cookieData);

		[OperationContract]
		void OnRequestNotify(RequestNotifyEventArgs requestArgs);

		[OperationContract]
		void OnResponseNotify(ResponseNotifyEventArgs responseArgs);
	}
}
