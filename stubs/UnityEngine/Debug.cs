// Stand-in for UnityEngine.Debug (see README).
using System;

namespace UnityEngine
{
	/// <summary>Logs to standard output: messages as they are, warnings and errors prefixed.</summary>
	public static class Debug
	{
		/// <summary>This stands in for a release player.</summary>
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message)
		{
			Write(null, message);
		}

		public static void Log(object message, Object context)
		{
			Write(null, message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		public static void LogException(Exception exception)
		{
			LogException(exception, null);
		}

		public static void LogException(Exception exception, Object context)
		{
			Console.Out.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message);
			if (exception.StackTrace != null)
				Console.Out.WriteLine(exception.StackTrace);
		}

		private static void Write(string prefix, object message)
		{
			Console.Out.WriteLine(prefix + (message != null ? message.ToString() : "Null"));
		}
	}
}
