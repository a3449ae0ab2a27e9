using System.Collections.Concurrent;

namespace Global.Http
{
	/// <summary>
	/// Соединения Chilkat, которые держатся для каждого потока хоста.
	/// </summary>
	public sealed class HttpConnectionPoolChilkat
	{
		public static readonly HttpConnectionPoolChilkat Instance = new HttpConnectionPoolChilkat();

		private readonly ConcurrentDictionary<int, Chilkat.Http> _connections = new ConcurrentDictionary<int, Chilkat.Http>();

		public Chilkat.Http GetConnection(int thread) => _connections.GetOrAdd(thread, _ => new Chilkat.Http());

		public void CloseConnectionsForCurrentThread(int thread)
		{
			if (_connections.TryRemove(thread, out var http))
				http.CloseAllConnections();
		}
	}
}
