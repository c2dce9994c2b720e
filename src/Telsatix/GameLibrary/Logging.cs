using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace Telsatix.GameLibrary
{
	public static class Logging
	{
		public static Logger GetLogger(string name)
		{
			return _loggers.GetValueOrAddDefault(name, () => new Logger(name));
		}

		public static Logger GetLogger()
		{
			return GetLogger("root");
		}

		public static string GetLevelName(int level)
		{
			string name;
			if (_levelNames.TryGetValue(level, out name))
				return name;
			return String.Format("Level {0}", level);
		}

		public static void AddLevelName(int level, string name)
		{
			_levelNames[level] = name;
		}

		public static int disabledLevel
		{
			get { return _disabledLevel; }
			set {
				Contract.AssertGreaterEqual(value, 0);
				_disabledLevel = value;
			}
		}

		public static IEnumerable<Logger> GetParentLoggers(string loggerName)
		{
			foreach (string parentName in GetParentLoggerNames(loggerName)) {
				var logger = GetLogger(parentName);
				if (logger != null)
					yield return logger;
			}
		}

		public static void Log(int level, string message, params object[] args)
		{
			StackTrace stackTrace = null;
#if UNITY_EDITOR
			stackTrace = new StackTrace(1, true);
#endif
			GetLogger().Log(level, message, args, stackTrace, null);
		}

		public static void LogDebug(string message, params object[] args)
		{
			StackTrace stackTrace = null;
#if UNITY_EDITOR
			stackTrace = new StackTrace(1, true);
#endif
			GetLogger().Log(10, message, args, stackTrace, null);
		}

		public static void LogInfo(string message, params object[] args)
		{
			StackTrace stackTrace = null;
#if UNITY_EDITOR
			stackTrace = new StackTrace(1, true);
#endif
			GetLogger().Log(20, message, args, stackTrace, null);
		}

		public static void LogWarning(string message, params object[] args)
		{
			StackTrace stackTrace = null;
#if UNITY_EDITOR
			stackTrace = new StackTrace(1, true);
#endif
			GetLogger().Log(30, message, args, stackTrace, null);
		}

		public static void LogError(string message, params object[] args)
		{
			StackTrace stackTrace = null;
#if UNITY_EDITOR
			stackTrace = new StackTrace(1, true);
#endif
			GetLogger().Log(40, message, args, stackTrace, null);
		}

		public static void LogCritical(string message, params object[] args)
		{
			StackTrace stackTrace = null;
#if UNITY_EDITOR
			stackTrace = new StackTrace(1, true);
#endif
			GetLogger().Log(50, message, args, stackTrace, null);
		}

		public static void LogException(Exception exception, string message, params object[] args)
		{
			StackTrace stackTrace = null;
#if UNITY_EDITOR
			stackTrace = new StackTrace(1, true);
#endif
			GetLogger().Log(40, message, args, stackTrace, exception);
		}

		private static Dictionary<string, Logger> _loggers = new Dictionary<string, Logger>();

		private static Dictionary<int, string> _levelNames = new Dictionary<int, string>
		{
			{0, "NOTSET"},
			{10, "DEBUG"},
			{20, "INFO"},
			{30, "WARNING"},
			{40, "ERROR"},
			{50, "CRITICAL"},
		};

		private static IEnumerable<string> GetParentLoggerNames(string name)
		{
			while (true) {
				int index = name.LastIndexOf('.');
				if (index == -1) {
					yield break;
				}
				name = name.Substring(0, index);
				yield return name;
			}
		}

		private static int _disabledLevel = 0;
	}

	public class Logger
	{
		public Logger(string name)
		{
			this.name = name;
			minLevel = 0;
		}

		public string name
		{
			get;
			private set;
		}

		public int minLevel
		{
			get;
			set;
		}

		public bool IsEnabledForLevel(int level)
		{
			return (level > Logging.disabledLevel) && (level >= minLevel);
		}

		public void AddHandler(LogHandler handler)
		{
			_handlers.Add(handler);
		}

		public void RemoveHandler(LogHandler handler)
		{
			_handlers.Remove(handler);
		}

		public void AddFilter(LogFilter filter)
		{
			_filter += filter;
		}

		public void RemoveFilter(LogFilter filter)
		{
			_filter -= filter;
		}

		public void Log(int level, string message, params object[] args)
		{
			StackTrace stackTrace = null;
#if UNITY_EDITOR
			stackTrace = new StackTrace(1, true);
#endif
			Log(level, message, args, stackTrace, null);
		}

		public void LogDebug(string message, params object[] args)
		{
			StackTrace stackTrace = null;
#if UNITY_EDITOR
			stackTrace = new StackTrace(1, true);
#endif
			Log(10, message, args, stackTrace, null);
		}

		public void LogInfo(string message, params object[] args)
		{
			StackTrace stackTrace = null;
#if UNITY_EDITOR
			stackTrace = new StackTrace(1, true);
#endif
			Log(20, message, args, stackTrace, null);
		}

		public void LogWarning(string message, params object[] args)
		{
			StackTrace stackTrace = null;
#if UNITY_EDITOR
			stackTrace = new StackTrace(1, true);
#endif
			Log(30, message, args, stackTrace, null);
		}

		public void LogError(string message, params object[] args)
		{
			StackTrace stackTrace = null;
#if UNITY_EDITOR
			stackTrace = new StackTrace(1, true);
#endif
			Log(40, message, args, stackTrace, null);
		}

		public void LogCritical(string message, params object[] args)
		{
			StackTrace stackTrace = null;
#if UNITY_EDITOR
			stackTrace = new StackTrace(1, true);
#endif
			Log(50, message, args, stackTrace, null);
		}

		public void LogException(Exception exception, string message, params object[] args)
		{
			StackTrace stackTrace = null;
#if UNITY_EDITOR
			stackTrace = new StackTrace(1, true);
#endif
			Log(40, message, args, stackTrace, exception);
		}

		public void Log(int level, string message, object[] args, StackTrace stackTrace, Exception exception)
		{
			Log(new LogRecord(name, level, message, args, stackTrace, exception), true);
		}

		private void Log(LogRecord record, bool notifyParents)
		{
			if (!IsEnabledForLevel(record.level)) {
				return;
			}

			if (_filter != null && !_filter(record)) {
				return;
			}

			foreach (var handler in _handlers) {
				handler.Handle(record);
			}

			if (notifyParents) {
				foreach (var parent in Logging.GetParentLoggers(name)) {
					parent.Log(record, false);
				}
			}
		}

		private List<LogHandler> _handlers = new List<LogHandler>();
		private LogFilter _filter;
	}

	public abstract class LogHandler
	{
		public LogHandler()
		{
			formatter = (record) => { return record.message; };
			minLevel = 0;
		}

		public LogFormatter formatter
		{
			get;
			set;
		}

		public int minLevel
		{
			get;
			set;
		}

		public void AddFilter(LogFilter filter)
		{
			_filter += filter;
		}

		public void RemoveFilter(LogFilter filter)
		{
			_filter -= filter;
		}

		public void Handle(LogRecord record)
		{
			if (record.level < minLevel)
				return;

			if (_filter != null && !_filter(record))
				return;
			
			Emit(record);
		}

		protected abstract void Emit(LogRecord record);

		protected string Format(LogRecord record)
		{
			return formatter(record);
		}

		private LogFilter _filter;
	}
	
	public class LogRecord
	{
		public LogRecord(string loggerName, int level, string message, object[] args, StackTrace stackTrace, Exception exception)
		{
			this.loggerName = loggerName;
			this.level = level;
			_message = message;
			_args = args;
			this.stackTrace = stackTrace;
			this.exception = exception;
			_time = DateTime.Now;
		}

		public string loggerName
		{
			get;
			private set;
		}

		public int level
		{
			get;
			private set;
		}

		public string levelName
		{
			get { return Logging.GetLevelName(level); }
		}

		public string message
		{
			get {
				if (_args != null && _args.Length >= 1) {
					return String.Format(_message, _args);
				}
				return _message;
			}
		}

		public StackTrace stackTrace
		{
			get;
			private set;
		}

		public Exception exception
		{
			get;
			private set;
		}

		public DateTime time
		{
			get { return _time; }
		}

		private string _message;
		private object[] _args;
		private DateTime _time;
	}
}
