/*
 * Reads and writes the executable's own .config file through one Configuration object, which is
 * opened when the class is first used. Connection strings are replaced by removing any entry of
 * the same name and adding a new one. App settings are added or updated in place. Every write
 * saves the file and then refreshes the matching section in ConfigurationManager, so later reads
 * through ConfigurationManager see the new values instead of cached ones.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;

namespace AutoUpdate
{
    public class AppSettings
    {
        public AppSettings()
        {

        }
        static string file = Application.ExecutablePath;

        /// <summary>
        /// Opened once from the running executable's path and shared by all the static methods;
        /// every write is saved through this object.
        /// </summary>
        static Configuration config = ConfigurationManager.OpenExeConfiguration(file);

        public static string GetConnectionString(string connectionName)
        {
            // The indexer yields null for an unknown name, so a missing connection string ends in
            // a NullReferenceException here rather than a null result.
            return config.ConnectionStrings.ConnectionStrings[connectionName].ConnectionString.ToString();
        }

        public static void setConnectionString(string name, string conString, string providerName)
        {
            if (config.ConnectionStrings.ConnectionStrings[name] != null)
            {
                config.ConnectionStrings.ConnectionStrings.Remove(name);
            }
            var addElement = new ConnectionStringSettings(name, conString, providerName);
            config.ConnectionStrings.ConnectionStrings.Add(addElement);
            config.Save(ConfigurationSaveMode.Modified);
            //刷新config文件
            ConfigurationManager.RefreshSection("connectionStrings");
        }

        /// <summary>
        /// 从配置文件中获得配置节点值
        /// </summary>
        /// <param name="strKey">键</param>
        /// <returns></returns>
        public static string GetValue(string strKey)
        {
            foreach (string key in config.AppSettings.Settings.AllKeys)
            {
                if (key == strKey)
                {
                    return config.AppSettings.Settings[strKey].Value.ToString();
                }
            }
            // Reached only when no key matched in the scan above, so an absent key gives null
            // rather than an exception.
            return null;
        }
        /// <summary>
        /// 往配置文件中写键值
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        public static void SetValue(string key, string value)
        {
            if (!ConfigurationManager.AppSettings.AllKeys.Contains(key))
            {
                config.AppSettings.Settings.Add(key, value);
                config.Save();

            }
            else
            {
                config.AppSettings.Settings[key].Value = value;
                config.Save();
            }
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
