using System;
using System.Threading;

namespace Global.Utilities
{
	public static class AttemptMakerHelper
	{
		/// <summary>
		/// Выполняет действие до attempts раз; исключение последней попытки уходит вызывающему.
		/// </summary>
		public static void AttemptAction(Action action, Action<Exception> onError = null, int attempts = 3)
		{
			for (var attempt = 1; ; attempt++)
			{
				try
				{
					action();
					return;
				}
				catch (Exception e) when (attempt < attempts)
				{
					onError?.Invoke(e);
					Thread.Sleep(100 * attempt);
				}
			}
		}
	}
}
