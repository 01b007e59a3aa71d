/*
 * Wraps two static log4net loggers, one for information and one for errors. SetConfig loads the
 * log4net XML configuration, either from the application config or from a given file, and that
 * configuration decides where both loggers write. It should run before the first log call. Each
 * write first asks the logger whether its level is enabled, so filtered messages cost no
 * formatting.
 */
using log4net;
using log4net.Config;
using System;
using System.IO;

namespace SynchroData.Mapping
{
    /// <summary>
    /// 日志写入类
    /// </summary>
    public class Log
    {
        /// <summary>
        /// These names are looked up in the log4net configuration, so renaming them means changing
        /// the matching logger entries there too.
        /// </summary>
        public static readonly ILog loginfo = LogManager.GetLogger("loginfo");
        public static readonly ILog logerror = LogManager.GetLogger("logerror");

        #region 设置配置文件
        /// <summary>
        /// 设置配置文件
        /// </summary>
        public static void SetConfig()
        {
            // The no-argument overload reads the log4net section of the application's own config
            // file.
            XmlConfigurator.Configure();
        }

        /// <summary>
        /// 设置配置文件
        /// </summary>
        /// <param name="configFile"></param>
        public static void SetConfig(FileInfo configFile)
        {
            // Reads the configuration from the given file instead of the application config.
            XmlConfigurator.Configure(configFile);
        }
        #endregion

        #region exe内部调试
        /// <summary>
        /// 内部调试
        /// </summary>
        /// <param name="info"></param>
        public static void WriteLog(string info)
        {
            // The level check skips the call entirely when the configuration filters Info out.
            if (loginfo.IsInfoEnabled)
            {
                loginfo.Info(info);
            }
        }
        #endregion

        #region 错误日志
        /// <summary>
        /// 错误日志
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ex"></param>
        public static void WriteErrorLog(string info, Exception ex)
        {
            if (logerror.IsErrorEnabled)
            {
                // Passing ex lets log4net write the exception and its stack trace after the
                // message.
                logerror.Error(info, ex);
            }
        }

        /// <summary>
        /// 错误日志
        /// </summary>
        /// <param name="info"></param>
        public static void WriteErrorLog(string info)
        {
            if (logerror.IsInfoEnabled)
            {
                logerror.Info(info);
            }
        }
        #endregion
    }
}
