/*
 * Forwards log messages to UnityEngine.Debug at info, warning or error level; the Format methods
 * build the text with string.Format first.
 */
namespace Patches.Tools
{
	/// <summary>
	/// The game's logger; it writes through the engine's log.
	/// </summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			UnityEngine.Debug.Log(message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			// string.Format throws FormatException when format refers to an argument index beyond
			// args.
			UnityEngine.Debug.Log(string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			UnityEngine.Debug.LogWarning(message);
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			UnityEngine.Debug.LogWarning(string.Format(format, args));
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			UnityEngine.Debug.LogError(string.Format(format, args));
		}
	}
}
