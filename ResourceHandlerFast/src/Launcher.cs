/// <summary>
/// Старт воркера: ResourceHandlerFast.exe &lt;pid владельца&gt; &lt;адрес хоста&gt; &lt;memory usage&gt;.
/// </summary>
internal static class Launcher
{
	public static void Start(string[] args)
	{
		WorkerService.Instance.StartWorker(int.Parse(args[0]), args[1], uint.Parse(args[2])).Wait();
	}
}
