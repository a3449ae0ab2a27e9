internal static class StartupForwarder
{
	private static void Main(string[] args)
	{
		Launcher.Start(args);
	}
}
