/*
 * Named loggers that filter by level and write to the engine's debug console. One static level,
 * shared by all loggers and read on every write, decides what is written, so SetLogLevel also
 * affects loggers created earlier. Each NamedLogger formats its message, prefixes the level and
 * its name, and routes the text by level to LogError, LogWarning or Log.
 */
using System;

namespace Jackpot
{
	/// <summary>
	/// Levels in rising order; a logger writes messages at or above the level set with
	/// Logger.SetLogLevel, and Off writes nothing.
	/// </summary>
	public enum LogLevel
	{
		Debug = 0,
		Info = 1,
		Warn = 2,
		Error = 3,
		Fatal = 4,
		Off = 5,
	}

	public interface ILogger
	{
		void Debug(string format, params object[] args);
		void Info(string format, params object[] args);
		void Warn(string format, params object[] args);
		void Error(string format, params object[] args);
		void Fatal(string format, params object[] args);
		void Fatal(Exception exception);
	}

	/// <summary>
	/// Named loggers that write through the engine's debug log, prefixed with their name.
	/// </summary>
	public static class Logger
	{
		/// <summary>
		/// Debug by default, so every message is written until SetLogLevel raises the level.
		/// </summary>
		private static LogLevel level = LogLevel.Debug;

		public static LogLevel Level { get { return level; } }

		public static void SetLogLevel(LogLevel logLevel)
		{
			level = logLevel;
		}

		public static ILogger Get<T>()
		{
			return new NamedLogger(typeof(T).Name);
		}

		public static ILogger Get(string name)
		{
			return new NamedLogger(name);
		}

		private class NamedLogger : ILogger
		{
			private readonly string name;

			public NamedLogger(string name)
			{
				this.name = name;
			}

			public void Debug(string format, params object[] args) { Write(LogLevel.Debug, format, args); }
			public void Info(string format, params object[] args) { Write(LogLevel.Info, format, args); }
			public void Warn(string format, params object[] args) { Write(LogLevel.Warn, format, args); }
			public void Error(string format, params object[] args) { Write(LogLevel.Error, format, args); }
			public void Fatal(string format, params object[] args) { Write(LogLevel.Fatal, format, args); }
			public void Fatal(Exception exception) { Write(LogLevel.Fatal, "{0}", new object[] { exception }); }

			private void Write(LogLevel messageLevel, string format, object[] args)
			{
				// Example: at level Warn (2), an Info (1) message returns here and an Error (3)
				// message is written.
				if (messageLevel < level || level == LogLevel.Off)
				{
					return;
				}
				string text = format ?? string.Empty;
				if (args != null && args.Length > 0)
				{
					// A mismatch between format and arguments does not throw. For example, "a={0}
					// b={1}" with the single argument 5 raises FormatException and is written as
					// "a={0} b={1} 5".
					try
					{
						text = string.Format(text, args);
					}
					catch (FormatException)
					{
						text = text + " " + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString()));
					}
				}
				// Gives, for example, "[Warn] Shop: text".
				text = "[" + messageLevel + "] " + name + ": " + text;
				// Error and Fatal both go to LogError.
				if (messageLevel >= LogLevel.Error)
				{
					UnityEngine.Debug.LogError(text);
				}
				else if (messageLevel == LogLevel.Warn)
				{
					UnityEngine.Debug.LogWarning(text);
				}
				else
				{
					UnityEngine.Debug.Log(text);
				}
			}
		}
	}
}
