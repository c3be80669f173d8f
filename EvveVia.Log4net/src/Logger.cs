/*
 * Creates log4net loggers that write to date-rolled files and offers static logging helpers for
 * each derived logger class. BaseLogger builds a named logger in the default repository and gives
 * it one RollingFileAppender, whose layout depends on the thread-id and level flags.
 * LoggerForInheritance<T> keeps one lazily created T and its own static settings for each closed
 * T. CreateLogger stores those settings, and log() builds the BaseLogger on first use under a
 * lock. Every Log or Debug call goes through log(), drops its message until CreateLogger or
 * SetInnerLogger has run, and also queues the text for UserDebugAction on the thread pool.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System.Diagnostics;
using System.Threading;
using log4net.Util;
using System.Runtime.CompilerServices;

namespace EvveVia.Log4net
{
    class BaseLogger
    {
        static BaseLogger()
        {
            // Set once for the whole process so that %property{tab} in every layout pattern below
            // writes a tab character.
            GlobalContext.Properties["tab"] = "\t";
        }

        public BaseLogger(string header, string logPath, bool includeThreadId, bool includeLevel)
        {
            Hierarchy h = (Hierarchy)LogManager.GetRepository();
            // A Debug threshold on the repository lets debug events through, so Debug() output is
            // not filtered out here.
            h.Threshold = Level.Debug;

            string logFullPath = Path.Combine(logPath, header);

            var logger = h.LoggerFactory.CreateLogger(h, header);
            logger.Hierarchy = h;
            // The logger is named after the header, and the file appender created below is its
            // only appender.
            logger.AddAppender(CreateFileAppender(header, logFullPath, includeThreadId, includeLevel));
            logger.Repository.Configured = true;
            logger.Level = Level.Debug;

            this.Logger = new log4net.Core.LogImpl(logger);
        }

		/// <summary>
		/// Create file appender.
		/// </summary>
		/// <returns>The file appender.</returns>
		/// <param name="name">Name.</param>
		/// <param name="fileName">File name.</param>
		static IAppender CreateFileAppender(string name, string fileName, bool includeThreadId, bool includeLevel)
		{
			var layout = new PatternLayout();

			// With includeThreadId true and includeLevel false, the pattern is
			// "%date{HH:mm:ss.fff}%property{tab}[%t]%property{tab}%m%n", giving lines like
			// "12:34:56.789", tab, "[5]", tab, message. The second tab is added only when at least
			// one bracket field is present.
			layout.ConversionPattern = "%date{HH:mm:ss.fff}%property{tab}"
				+ (includeThreadId ? "[%t]" : "")
				+ (includeLevel? "[%p]": "")
				+ (includeThreadId || includeLevel ? "%property{tab}" : "")
				+ "%m%n"
				;

			// The conversion pattern only takes effect after ActivateOptions, so this call must
			// come after it is set.
			layout.ActivateOptions ();

			var fileAppender = new RollingFileAppender ();
			fileAppender.Name = name;
			fileAppender.File = fileName;
			// Because StaticLogFileName is false, the file name is File plus this pattern: the
			// header followed by yyyyMMdd and the literal ".log".
			fileAppender.DatePattern = "yyyyMMdd\".log\"";
			fileAppender.AppendToFile = true;
			fileAppender.MaxSizeRollBackups = 2;
			fileAppender.RollingStyle = RollingFileAppender.RollingMode.Date;
			fileAppender.Layout = layout;

			// MinimalLock holds the file open only while each event is written.
			fileAppender.LockingModel = new FileAppender.MinimalLock();
			fileAppender.StaticLogFileName = false;
			fileAppender.ActivateOptions ();
			return fileAppender;
		}
		public ILog Logger
		{
			get;
			private set;
		}
	}


	/// <summary>
	/// Base logger.
	/// How to use Derived Class
	/// class LoggerDerived : LoggerForInheritance<LoggerDerived>
	/// {} 
	/// </summary>
	public class LoggerForInheritance<T>
		where T : LoggerForInheritance<T>, new()
	{
		BaseLogger logger;

		// Thread-Safeで遅延初期化を行うstatic変数
		static readonly Lazy<T> _instance = new Lazy<T>(() => Activator.CreateInstance<T>(), LazyThreadSafetyMode.PublicationOnly);

		protected static T get()
		{
			// With PublicationOnly, several threads may each construct a T, but only one instance
			// is published and every caller gets that one.
			return _instance.Value;
		}


		// For Lock init
		static object createLock = new object();
		static bool IsCreated = false;


		static string LogPath;
		static string LogHeader;
		static bool IncludeThreadId;
		static bool IncludeLevel;

		/// <summary>
		/// Action to Show Debug
		/// </summary>
		public static Action<string> UserDebugAction;

		public string GetBasePath()
		{
			// Turns the CodeBase URI into a local directory, unescaping sequences such as %20 and
			// turning forward slashes into backslashes.
			return Path.GetDirectoryName(Uri.UnescapeDataString(new Uri(Assembly.GetEntryAssembly().CodeBase).AbsolutePath)).Replace('/', '\\');
		}

		protected LoggerForInheritance()
		{
		}

		[Conditional("DEBUG")]
		static void DebugWrite(string msg)
		{

		}

		public static object GetInnerLogger()
		{
			return get().logger;
		}

		public static void SetInnerLogger(object logger)
		{
			get().logger = logger as BaseLogger;

			// Passing anything other than a BaseLogger stores null and leaves IsCreated unchanged.
			if(get().logger != null)
			{
				IsCreated = true;
			}
		}

		public static void CreateLogger(string fileHeader )
		{
			string dll_full_path = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

			// By default, logs go to a "Log" folder beside the entry assembly.
			CreateLogger(fileHeader, Path.Combine(dll_full_path, "Log"));
		}

		/// <summary>
		/// Must Call Before Log, Use For Better performance
		/// </summary>
		/// <param name="fileHeader">File header.</param>
		/// <param name="logPath">Log path.</param>
		/// <param name="includeThreadId">If set to <c>true</c> include thread identifier.</param>
		public static void CreateLogger(string fileHeader, string logPath, bool includeThreadId = false, bool includeLevel = false)
		{
			// Settings are stored before IsCreated is set, because log() reads them as soon as it
			// sees IsCreated. If a logger already exists, calling this again changes only these
			// fields, since log() builds only when logger is null.
			LogHeader = fileHeader;
			LogPath = logPath;

			IncludeThreadId = includeThreadId;
			IncludeLevel = includeLevel;

			IsCreated = true;

			// Builds the file logger now rather than on the first message.
			log();
		}

		/// <summary>
		/// Lazy Init. Only Init once when access first time.
		/// </summary>
		/// <returns>The logger.</returns>
		static ILog log()
		{
			// This outer check skips the lock once a logger exists. The check inside the lock
			// keeps two threads from each building one.
			if (get().logger == null)
			{
				lock (createLock)	
				{
					// Returning null makes every caller silently drop the message.
					if (!IsCreated)
					{
						// Not Create
						return null;
					}

					// Should ReCheck
					if (get().logger == null)
					{
						get().logger = new BaseLogger(LogHeader, LogPath, IncludeThreadId, IncludeLevel);
					}
				}
			}

			return get().logger.Logger;
		}

		public static void Log(string message)
		{
			var log = LoggerForInheritance<T>.log();
			if (log == null)
				return;

			log.Info(message);
			DebugLog(message);
		}

		public static void Log(int tabLevel, string message)
		{
			string tabString = string.Empty;
			// For example, a tabLevel of 2 and "x" give "\t\tx". Zero or a negative value adds no
			// tabs.
			for (int i = 0; i < tabLevel; ++i)
				tabString += "\t";

			tabString += message;

			Log(tabString);
		}

		public static void Logint(int tabLevel, string format, params object[] args)
		{
			string tabString = string.Empty;
			for (int i = 0; i < tabLevel; ++i)
				tabString += "\t";

			tabString += string.Format(format, args);

			Log(tabString);
		}

		public static void Log(string format, params object[] args)
		{
			var result = string.Format(format, args);
			Log(result);
		}

		[Conditional("DEBUG")]
		public static void Debug(string message
			, [CallerMemberName] string memberName = ""
			, [CallerFilePath] string sourceFilePath = "")
		{
			var log = LoggerForInheritance<T>.log();
			if (log == null)
				return;

			// For example, a source path ending in Worker.cs and member Run give "[Worker.Run]
			// msg". UserDebugAction still receives only the bare message.
			var text = string.Format("[{0}.{1}] {2}"
				, Path.GetFileNameWithoutExtension(sourceFilePath)
				, memberName
				, message
			);

			log.Debug(text);
			LoggerForInheritance<T>.DebugLog (message);
		}

		public static void Log(Exception ex
			, bool logInnerException = true
			, [CallerMemberName] string memberName = ""
			, [CallerFilePath] string sourceFilePath = ""
			, [CallerLineNumber] int sourceLineNumber = 0)
		{
			var log = LoggerForInheritance<T>.log();

			if (log == null)
				return;

			var sourceFileName = string.Format("{0}({1},{2})"
				, memberName
				, Path.GetFileName(sourceFilePath)
				, sourceLineNumber
			);

			var errStr = "An exception has been occurred in " + sourceFileName + " - " + ex.Message;

			log.Error(errStr);
			log.Error(ex.StackTrace);
			LoggerForInheritance<T>.DebugLog (errStr);
			LoggerForInheritance<T>.DebugLog (ex.StackTrace);

			if (logInnerException && ex.InnerException != null)
			{
				// Recurses down the InnerException chain. The file name passed is already
				// stripped, and GetFileName leaves it unchanged on the next call.
				LoggerForInheritance<T>.Log(ex.InnerException, true, memberName, Path.GetFileName(sourceFilePath), sourceLineNumber);
			}
		}

		public static void MethodStart(string paramstring = ""
			, [CallerMemberName] string memberName = ""
		)
		{
			// Dots are removed from the member name, so ".ctor" becomes "ctor".
			string ret = string.Format ("[{0}({1})]=> Method Start", memberName.Replace (".", ""), paramstring);
			Log (ret);
		}

		public static void MethodEnd(string paramstring = ""
			, [CallerMemberName] string memberName = ""
		)
		{
			string ret = string.Format ("[{0}({1})]=> Method End", memberName.Replace (".", ""), paramstring);
			Log (ret);
		}

		static void DebugLog(string msg)
		{
			// The callback runs on a pool thread, so the caller is not blocked. Delivery order
			// between messages is not guaranteed, and UserDebugAction is read only when the item
			// runs.
			ThreadPool.QueueUserWorkItem(obj =>
				{
					if (UserDebugAction != null)
					{
						UserDebugAction(msg);
					}
				});
		}
	}
}
