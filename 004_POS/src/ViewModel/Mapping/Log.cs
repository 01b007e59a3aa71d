/*
 * Sends application messages to five log4net loggers, one per level, looked up by the names
 * loginfo, logerror, logdebug, logwarn and logfatal. SetConfig loads the XML configuration that
 * gives these loggers their appenders, so it must run before anything is logged. Two writers check
 * the INI store on every call. WriteLogState logs only when LogInfoState is "1", and WriteDebugLog
 * logs only for the single caller class and method named in the settings.
 */
using System.IO;
using System.Reflection;
using System;
using System.Diagnostics;

namespace POS.ViewModel.Mapping
{
    /// <summary>
    /// Log4Net 日志操作类
    /// </summary>
    public class Log
    {
        //实例化
        public readonly static log4net.ILog loginfo = log4net.LogManager.GetLogger("loginfo");
        public readonly static log4net.ILog logerror = log4net.LogManager.GetLogger("logerror");
        public readonly static log4net.ILog logdebug = log4net.LogManager.GetLogger("logdebug");
        public readonly static log4net.ILog logwarn = log4net.LogManager.GetLogger("logwarn");
        public readonly static log4net.ILog logfatal = log4net.LogManager.GetLogger("logfatal");

        /// <summary>
        /// 方法说明：设置配置文件，务必先执行操作
        /// </summary>
        public static void SetConfig()
        {
            // Without a file argument, log4net reads its configuration from the application's
            // config file.
            log4net.Config.XmlConfigurator.Configure();
        }
        /// <summary>
        /// 方法说明：设置配置文件，务必先执行操作
        /// </summary>
        public static void SetConfig(FileInfo configFile)
        {
            log4net.Config.XmlConfigurator.Configure(configFile);
        }
        //Info
        /// <summary>
        /// 方法说明：日志记录
        /// </summary>
        public static void WriteLog(string info)
        {
            // Unlike WriteLogState, this writes whenever the info logger lets it through, with no
            // INI switch.
            loginfo.Info(info);
        }
        /// <summary>
        /// 方法说明：日志记录
        /// </summary>
        public static void WriteLogState(string info)
        {
            // The switch is read from the INI file on each call, so changing it takes effect
            // without a restart.
            if (INI.Read("LogInfoState") == "1")
                if (loginfo.IsInfoEnabled)
                {
                    loginfo.Info(info);
                }
        }
        /// <summary>
        /// 方法说明：错误日志记录
        /// </summary>
        public static void WriteErrorLog(string err)
        {
            if (logerror.IsErrorEnabled)
            {
                logerror.Error(err);
            }
        }
        /// <summary>
        /// 方法说明：错误日志记录
        /// </summary>
        public static void WriteErrorLog(string err, Exception ex)
        {
            if (logerror.IsErrorEnabled)
            {
                logerror.Error(err, ex);
            }
        }
        /// <summary>
        /// 方法说明：事实查看Debug记录
        /// </summary>
        public static void WriteDebugLog(string msg)
        {
            // Frame 1 is the direct caller of WriteDebugLog. The short name of its declaring type
            // and its method name must both equal the settings. For example,
            // LogDebugClassName=GetSystemInfo with LogDebugActionName=GetD8COM logs only calls
            // made from that method.
            StackTrace stackTrace = new StackTrace();
            Type callerType = stackTrace.GetFrame(1).GetMethod().DeclaringType;
            string name = stackTrace.GetFrame(1).GetMethod().Name;
            if (INI.Read("LogDebugClassName") == callerType.Name && INI.Read("LogDebugActionName") == name)
                if (logdebug.IsDebugEnabled)
                {
                    logdebug.Debug(msg);
                }
        }

        /// <summary>
        /// 方法说明：记录警告日志
        /// </summary>
        public static void WriteWarnLog(string msg)
        {
            if (logwarn.IsWarnEnabled)
            {
                logwarn.Warn(msg);
            }
        }
        /// <summary>
        /// 方法说明：记录致命错误日志
        /// </summary>
        public static void WriteFatalLog(string msg)
        {
            if (logfatal.IsFatalEnabled)
            {
                logfatal.Fatal(msg);
            }
        }
    }
}
