using NLog;

namespace HttpExecutor
{
	/// <summary>
	/// Лог HTTP-обмена (логгер NLog "HttpLog").
	/// </summary>
	internal sealed class HttpLogger
	{
		private static readonly Logger Log = LogManager.GetLogger("HttpLog");

		public void Write(int threadId, string message) => Log.Trace("[{0}] {1}", threadId, message);
	}
}
