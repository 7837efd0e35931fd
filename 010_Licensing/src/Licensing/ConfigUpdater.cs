/*
 * Builds the process-wide NLog configuration in code and provides helpers that write Warn, Trace,
 * Info and Error events through one shared static logger. ConfigureLogging creates four rolling
 * file targets in a logs folder under the common application-data directory. It gives each target
 * one of two tab-separated layouts, binds the targets to level rules, adds a rule that sends Trace
 * and above to a network viewer target, and installs the result in LogManager.Configuration.
 * Setting EnableTraceLogging rebuilds the whole configuration, which adds or leaves out the rule
 * that feeds the debug_ file. The Log* helpers build LogEventInfo objects by hand and send them
 * through the shared logger.
 */
using System;

using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;
using NLog.Filters;
using NLog.Conditions;

namespace Licensing
{
    static class ConfigUpdater
    {
        /// <summary>
        /// Size threshold in megabytes. ConfigureLogging sets it to 5 on every call, so any value
        /// assigned before a rebuild is replaced.
        /// </summary>
        internal static double LogFileSizeMb { get; set; }
        /// <summary>
        /// Archive count. ConfigureLogging sets it to 30 on every call.
        /// </summary>
        internal static int LogFilesCount { get; set; }
        /// <summary>
        /// Backing field for EnableTraceLogging. Writing this field directly skips the
        /// configuration rebuild that the property setter performs.
        /// </summary>
        internal static bool enableTraceLogging;
        internal static bool EnableTraceLogging
        {
            get { return enableTraceLogging; }
            set
            {
                // The flag is stored before the rebuild because ConfigureLogging reads
                // EnableTraceLogging to decide whether to add the trace rule.
                enableTraceLogging = value;
                ConfigureLogging();
            }
        }

        internal static string CommonLogsFolder { get; set; }

        /// <summary>
        /// Created when the type is initialized. Every helper below logs through this instance, so
        /// its output follows whichever configuration was installed last.
        /// </summary>
        internal static Logger logger = LogManager.GetCurrentClassLogger();

        internal static void ConfigureLogging()
        {
            LogFileSizeMb = 5;
            LogFilesCount = 30;

            // For example, if CommonApplicationData is C:\ProgramData, the folder becomes
            // C:\ProgramData\ followed by the fixed subpath.
            CommonLogsFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\BarcodeOCR\\logs";

            LoggingConfiguration config = new LoggingConfiguration();

            FileTarget infoTarget = new FileTarget();
            // string.Format treats doubled braces as literal braces, so the result is
            // "<folder>\info_${shortdate}_{#}.log". NLog then expands ${shortdate} when it writes.
            infoTarget.FileName = string.Format("{0}\\info_${{shortdate}}_{{#}}.log", CommonLogsFolder);
            // A file is archived when it passes 5 × 1024 × 1024 = 5,242,880 bytes, and also once a
            // day.
            infoTarget.ArchiveAboveSize = Convert.ToInt64(LogFileSizeMb * 1024 * 1024);
            infoTarget.ArchiveEvery = FileArchivePeriod.Day;
            infoTarget.CreateDirs = true;
            infoTarget.MaxArchiveFiles = LogFilesCount;
            infoTarget.ArchiveFileName = string.Format("{0}\\culture.invariant.info_${{shortdate}}_{{#}}.arch", CommonLogsFolder);
            infoTarget.ArchiveNumbering = ArchiveNumberingMode.Sequence;

            FileTarget warnTarget = new FileTarget();
            warnTarget.FileName = string.Format("{0}\\error_${{shortdate}}_{{#}}.log", CommonLogsFolder);
            warnTarget.ArchiveAboveSize = Convert.ToInt64(LogFileSizeMb * 1024 * 1024);
            warnTarget.ArchiveEvery = FileArchivePeriod.Day;
            warnTarget.CreateDirs = true;
            warnTarget.MaxArchiveFiles = LogFilesCount;
            warnTarget.ArchiveFileName = string.Format("{0}\\culture.invariant.error_${{shortdate}}_{{#}}.arch", CommonLogsFolder);
            warnTarget.ArchiveNumbering = ArchiveNumberingMode.Sequence;

            FileTarget traceTarget = new FileTarget();
            traceTarget.FileName = string.Format("{0}\\debug_${{shortdate}}_{{#}}.log", CommonLogsFolder);
            traceTarget.ArchiveAboveSize = Convert.ToInt64(LogFileSizeMb * 1024 * 1024);
            traceTarget.ArchiveEvery = FileArchivePeriod.Day;
            traceTarget.CreateDirs = true;
            traceTarget.MaxArchiveFiles = LogFilesCount;
            traceTarget.ArchiveFileName = string.Format("{0}\\culture.invariant.debug_${{shortdate}}_{{#}}.arch", CommonLogsFolder);
            traceTarget.ArchiveNumbering = ArchiveNumberingMode.Sequence;

            FileTarget errorTarget = new FileTarget();
            // This target writes to one fixed file name with no date token. Its archive name uses
            // the same debug_ pattern as traceTarget.
            errorTarget.FileName = string.Format("{0}\\debug_file.log", CommonLogsFolder);
            errorTarget.ArchiveAboveSize = Convert.ToInt64(LogFileSizeMb * 1024 * 1024);
            errorTarget.ArchiveEvery = FileArchivePeriod.Day;
            errorTarget.CreateDirs = true;
            errorTarget.MaxArchiveFiles = LogFilesCount;
            errorTarget.ArchiveFileName = string.Format("{0}\\culture.invariant.debug_${{shortdate}}_{{#}}.arch", CommonLogsFolder);
            errorTarget.ArchiveNumbering = ArchiveNumberingMode.Sequence;

            // The "source" column combines the call-site file and class, separated by ###.
            CsvLayout callSiteLayout = new CsvLayout();
            callSiteLayout.Delimiter = CsvColumnDelimiterMode.Tab;
            callSiteLayout.Columns.Add(new CsvColumn("time", new SimpleLayout(@"${longdate}")));
            callSiteLayout.Columns.Add(new CsvColumn("source", new SimpleLayout(@"${callsite:filename=True:includeSourcePath=True}###${callsite:className=True:includeSourcePath=True}")));
            callSiteLayout.Columns.Add(new CsvColumn("message", new SimpleLayout(@"${message}")));

            traceTarget.Layout = callSiteLayout;
            warnTarget.Layout = callSiteLayout;

            // WithHeader writes a header row of column names. The "datetime" column renders
            // ${longdate}, not the event property of the same name.
            CsvLayout headerLayout = new CsvLayout();
            headerLayout.Delimiter = CsvColumnDelimiterMode.Tab;
            headerLayout.WithHeader = true;
            headerLayout.Columns.Add(new CsvColumn("datetime", new SimpleLayout(@"${longdate}")));
            headerLayout.Columns.Add(new CsvColumn("level", new SimpleLayout(@"${level}")));
            headerLayout.Columns.Add(new CsvColumn("message", new SimpleLayout(@"${message}")));

            errorTarget.Layout = headerLayout;
            infoTarget.Layout = headerLayout;

            // The registered names do not match the variable names. "tracelog" holds warnTarget,
            // which writes error_ files.
            config.AddTarget("infolog", infoTarget);
            config.AddTarget("errorlog", errorTarget);
            config.AddTarget("debuglog", traceTarget);
            config.AddTarget("tracelog", warnTarget);

            // Each rule accepts its minimum level and everything above it. For example, rule4
            // accepts Warn, Error and Fatal, and rule2 accepts Error and Fatal.
            LoggingRule rule1 = new LoggingRule("*", LogLevel.Info, infoTarget);
            LoggingRule rule2 = new LoggingRule("*", LogLevel.Error, errorTarget);
            LoggingRule rule3 = new LoggingRule("*", LogLevel.Trace, traceTarget);
            LoggingRule rule4 = new LoggingRule("*", LogLevel.Warn, warnTarget);
            // This filter matches events whose level is exactly Info and gives them the Log action
            // on rule1.
            ConditionBasedFilter cbf = new ConditionBasedFilter();
            cbf.Condition = "level == LogLevel.Info";
            cbf.Action = FilterResult.Log;
            rule1.Filters.Add(cbf);
            config.LoggingRules.Add(rule1);
            config.LoggingRules.Add(rule2);
            // rule3 is not added here. It is added later, depending on the trace flag.
            config.LoggingRules.Add(rule4);

            NLogViewerTarget viewerTarget = new NLogViewerTarget();
            viewerTarget.Name = "debuglog";
            viewerTarget.Address = @"udp://[::1]:51325";
            viewerTarget.Layout = " ${logger} ${longdate} ${message}";
            viewerTarget.IncludeCallSite = true;
            viewerTarget.IncludeMdc = true;
            viewerTarget.IncludeNLogData = true;
            viewerTarget.IncludeNdc = true;
            viewerTarget.IncludeSourceInfo = true;

            // Sends Trace and higher to the viewer whether or not EnableTraceLogging is set.
            var nlvDebugRule = new LoggingRule("*", LogLevel.Trace, viewerTarget);

            // This reuses the name "debuglog", which was already given to traceTarget. The rules
            // refer to their target objects directly, not by name.
            config.AddTarget("debuglog", viewerTarget);
            config.LoggingRules.Add(nlvDebugRule);

            // The debug_ file receives events only while the flag is true.
            if (EnableTraceLogging)
                config.LoggingRules.Add(rule3);

            // Assigning the configuration replaces the active one. Existing Logger instances,
            // including the static one, switch to the new rules.
            LogManager.Configuration = config;
        }

        /// <summary>
        /// Записывает в лог сообщение типа warn.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        internal static void LogWarning(string message)
        {
            // The second argument sets the event's logger name to "*". The "datetime" property is
            // empty here, and none of the layouts above read event properties.
            LogEventInfo logEvent = new LogEventInfo(LogLevel.Warn, @"*", message);
            logEvent.Properties.Add(@"datetime", @"");
            logger.Log(logEvent);
        }

        /// <summary>
        /// Записывает в лог сообщение типа trace.
        /// </summary>
        internal static void LogTrace(int pageNumber, int morphologyConfig, int dictionaryConfig)
        {
            // The message is empty and the values travel only as properties, so the ${message}
            // column of a trace line is blank.
            LogEventInfo debugLogEvent = new LogEventInfo(LogLevel.Trace, @"*", "");
            debugLogEvent.Properties.Add(@"datetime", @"");
            debugLogEvent.Properties.Add(@"page_number", pageNumber.ToString());
            debugLogEvent.Properties.Add(@"French_morphology_config", morphologyConfig.ToString());
            debugLogEvent.Properties.Add(@"France_dictionary_config", dictionaryConfig.ToString());
            logger.Log(debugLogEvent);
        }

        /// <summary>
        /// Записывает в лог сообщение  типа info.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        internal static void LogInfo(string message)
        {
            LogEventInfo logEvent = new LogEventInfo(LogLevel.Info, @"*", message);
            logEvent.Properties.Add(@"datetime", @"");
            logger.Log(logEvent);
        }

        /// <summary>
        /// Записывает в лог сообщение типа info, с информацией о конфигурации.
        /// </summary>
        /// <param name="configuration">Файл конфигурации.</param>
        /// <param name="message">Сообщение.</param>
        internal static void LogInfo(BarcodeOCR.Contracts.Configuration.ConfigurationData configuration, string message)
        {
            // A null configuration falls back to the single-argument overload, which stores an
            // empty "datetime" property.
            if (configuration != null)
            {
                LogEventInfo logEvent = new LogEventInfo(LogLevel.Info, @"*", message);
                // The configuration name is stored under the "datetime" property key.
                logEvent.Properties.Add(@"datetime", configuration.ConfigurationName);
                logger.Log(logEvent);
            }
            else
            {
                LogInfo(message);
            }
        }

        /// <summary>
        /// Записывает в лог сообщение типа error, с информацией о конфигурации.
        /// </summary>
        /// <param name="configuration">Файл конфигурации.</param>
        /// <param name="exceptionMessage">Сообщение для exception.</param>
        /// <param name="logMessage">Сообщение для лога.</param>
        internal static void LogError(BarcodeOCR.Contracts.Configuration.ConfigurationData configuration, string exceptionMessage, string logMessage)
        {
            // Both branches log logMessage at Error level. They differ only in the value stored
            // under "datetime".
            if (configuration != null)
            {
                LogEventInfo logEvent = new LogEventInfo(LogLevel.Error, @"*", logMessage);
                logEvent.Properties.Add(@"datetime", configuration.ConfigurationName);
                logger.Log(logEvent);
            }
            else
            {
                LogEventInfo logEvent = new LogEventInfo(LogLevel.Error, @"*", logMessage);
                // With no configuration, the property is an empty string, matching the other
                // helpers.
                logEvent.Properties.Add(@"datetime", "");
                logger.Log(logEvent);
            }
        }
    }
}
