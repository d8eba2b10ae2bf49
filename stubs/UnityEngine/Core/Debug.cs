// Stand-in for UnityEngine.Debug: prints each message with its level to standard output and keeps
// it in Host.Log.
using System;

namespace UnityEngine
{
	public static partial class Debug
	{
		/// <summary>
		/// The context object is ignored here; Unity uses it to highlight that object in the
		/// Console.
		/// </summary>
		public static void Log(object message, Object context = null)
		{
			Host.Write("Log", message);
		}

		public static void LogWarning(object message, Object context = null)
		{
			Host.Write("Warning", message);
		}

		public static void LogError(object message, Object context = null)
		{
			Host.Write("Error", message);
		}

		public static void LogException(Exception exception, Object context = null)
		{
			Host.Write("Exception", exception);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Log(string.Format(format, args));
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			LogWarning(string.Format(format, args));
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			LogError(string.Format(format, args));
		}
	}
}
