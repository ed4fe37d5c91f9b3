/*
 * Forwards each message to the action given at construction; a null action drops messages.
 */
using System;

namespace PrivaLor
{
	public class Logger : ILogger
	{
		public Logger(Action<string> logAction)
		{
			LogAction = logAction;
		}

		private Action<string> LogAction { get; }

		public void Log(string message)
		{
			LogAction?.Invoke(message);
		}
    }
}
