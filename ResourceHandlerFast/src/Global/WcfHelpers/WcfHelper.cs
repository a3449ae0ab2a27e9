using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace Global.WcfHelpers
{
	/// <summary>
	/// Сервис, который поднимается через WcfHelper.
	/// </summary>
	public interface IWcfService
	{
	}

	public sealed class HostInfo
	{
		public Uri[] HostAdresses { get; set; }
		public Type HostType { get; set; }
		public object HostObj { get; set; }
		public string[] EndPointAdresses { get; set; }
		public Type EndPointType { get; set; }
		public TimeSpan CloseTimeout { get; set; }
		public TimeSpan ReceiveTimeout { get; set; }
		public TimeSpan SendTimeout { get; set; }
		public int OverrideBufferSize { get; set; }
	}

	public sealed class ChannelInfo
	{
		public string EndPointAdress { get; set; }
		public int ConnectTriesCount { get; set; }
		public TimeSpan ReceiveTimeout { get; set; }
		public TimeSpan SendTimeout { get; set; }
		public TimeSpan OperationTimeout { get; set; }
		public int MaxConnections { get; set; }
	}

	/// <summary>
	/// Канал к сервису; упавший канал пересоздаётся при следующем обращении.
	/// </summary>
	public sealed class WcfKeeper<T> : IDisposable
	{
		private readonly ChannelFactory<T> _factory;
		private readonly TimeSpan _operationTimeout;
		private T _channel;

		internal WcfKeeper(ChannelFactory<T> factory, TimeSpan operationTimeout)
		{
			_factory = factory;
			_operationTimeout = operationTimeout;
		}

		public T Service
		{
			get
			{
				lock (_factory)
				{
					if (_channel == null || ((ICommunicationObject)_channel).State != CommunicationState.Opened)
					{
						if (_channel != null)
							((ICommunicationObject)_channel).Abort();
						_channel = _factory.CreateChannel();
						((IContextChannel)_channel).OperationTimeout = _operationTimeout;
						((ICommunicationObject)_channel).Open();
					}
					return _channel;
				}
			}
		}

		public void Dispose() => _factory.Abort();
	}

	/// <summary>
	/// WCF на NetTcp по loopback. В Mono нет клиента именованных каналов, поэтому адрес net.pipe://localhost/...
	/// обслуживается по net.tcp://127.0.0.1 на порту, который однозначно выводится из полного адреса конечной точки.
	/// </summary>
	public static class WcfHelper
	{
		public static bool CreateHost(out ServiceHost host, HostInfo info)
		{
			host = null;
			try
			{
				host = info.HostObj != null ? new ServiceHost(info.HostObj) : new ServiceHost(info.HostType);
				var binding = CreateBinding(info.ReceiveTimeout, info.SendTimeout, info.OverrideBufferSize, 100);
				binding.CloseTimeout = info.CloseTimeout;
				foreach (var baseAddress in info.HostAdresses)
					foreach (var endpoint in info.EndPointAdresses)
						host.AddServiceEndpoint(info.EndPointType, binding, ToLoopback(baseAddress.ToString().TrimEnd('/') + "/" + endpoint));
				host.Open();
				return true;
			}
			catch
			{
				host?.Abort();
				return false;
			}
		}

		public static bool CreateChannel<T>(out WcfKeeper<T> keeper, ChannelInfo info)
		{
			var binding = CreateBinding(info.ReceiveTimeout, info.SendTimeout, int.MaxValue, info.MaxConnections);
			keeper = new WcfKeeper<T>(new ChannelFactory<T>(binding, new EndpointAddress(ToLoopback(info.EndPointAdress))), info.OperationTimeout);
			for (var attempt = 0; attempt < Math.Max(1, info.ConnectTriesCount); attempt++)
			{
				try
				{
					_ = keeper.Service;
					return true;
				}
				catch
				{
					Thread.Sleep(500);
				}
			}
			return false;
		}

		private static NetTcpBinding CreateBinding(TimeSpan receiveTimeout, TimeSpan sendTimeout, int bufferSize, int maxConnections)
		{
			var binding = new NetTcpBinding(SecurityMode.None)
			{
				MaxReceivedMessageSize = bufferSize,
				MaxBufferSize = bufferSize,
				MaxConnections = maxConnections,
			};
			if (receiveTimeout > TimeSpan.Zero)
				binding.ReceiveTimeout = receiveTimeout;
			if (sendTimeout > TimeSpan.Zero)
				binding.SendTimeout = sendTimeout;
			binding.ReaderQuotas.MaxArrayLength = binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
			return binding;
		}

		private static Uri ToLoopback(string address)
		{
			var uri = new Uri(address);
			if (uri.Scheme != "net.pipe")
				return uri;
			var hash = uri.AbsoluteUri.Aggregate(17, (h, c) => unchecked(h * 31 + c));
			return new Uri("net.tcp://127.0.0.1:" + (20000 + (hash & int.MaxValue) % 10000) + uri.PathAndQuery);
		}
	}
}
