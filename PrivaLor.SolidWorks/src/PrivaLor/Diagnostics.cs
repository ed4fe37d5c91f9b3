/*
 * Global logging hook; messages are dropped while Logger is unset.
 */
namespace PrivaLor
{
	public static class Diagnostics
	{
		public static ILogger Logger { get; set; }

		public static void Log(string message)
		{
			Logger?.Log(message);
		}
	}
}
