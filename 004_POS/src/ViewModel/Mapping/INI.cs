/*
 * Reads and writes string settings in Windows INI files through the kernel32 profile-string
 * functions. Read and Write default to a file in the application base directory and to the "Data"
 * section. When the file is missing they first create it empty. They share one lock, so concurrent
 * callers cannot interleave the existence check, the file creation and the profile call.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace POS.ViewModel.Mapping
{
    /// <summary>
    /// INI文件操作类
    /// </summary>
    public class INI
    {
        [DllImport("kernel32")]
        public static extern bool WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        public static extern bool GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("Kernel32.dll")]
        private static extern bool GetPrivateProfileString(string section, string key, string def, Byte[] retVal, int size, string filePath);

        /// <summary>
        /// 读取INI文件中的数据
        /// </summary>
        /// <param name="Section">INI文件中的段落：[数据库]</param>
        /// <param name="Key">INI文件中的键：Server</param>
        /// <param name="iniFilePath">ini文件的完整路径和文件名</param>
        public static string ReadIniData(string Section, string Key, string iniFilePath)
        {
            // The 255-character buffer holds at most 254 characters plus the terminator, so longer
            // values come back cut short. A missing key gives the empty default, and surrounding
            // whitespace is trimmed.
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", temp, 255, iniFilePath);
            return temp.ToString().Trim();
        }

        /// <summary>
        /// 写INI文件
        /// </summary>
        /// <param name="Section">INI文件中的段落：[数据库]</param>
        /// <param name="Key">INI文件中的键：Server</param>
        /// <param name="Value">更改后的新值</param>
        /// <param name="iniFilePath">ini文件的完整路径和文件名</param>
        /// <returns></returns>
        public static bool WriteIniData(string Section, string Key, string Value, string iniFilePath)
        {
            // The value is written and then written again, and the returned flag comes from the
            // second call.
            WritePrivateProfileString(Section, Key, Value, iniFilePath);
            return WritePrivateProfileString(Section, Key, Value, iniFilePath);
        }

        /// <summary>
        /// 默认Section
        /// </summary>
        private static string defaultSection = "Data";

        /// <summary>
        /// A single lock covers every Read and Write call, whatever file path is given, so all INI
        /// access through these methods is serialized.
        /// </summary>
        private readonly static object locker = new object();


        public static string Read(string Key, string ConfigPath = null)
        {
            lock (locker)
            {
                // A null path selects the default file; any other path is used exactly as given.
                string path = (ConfigPath == null) ?
                    AppDomain.CurrentDomain.BaseDirectory + "zennedexPOS.ini" : ConfigPath;
                // Creating an empty file means a first run with no settings reads every key as an
                // empty string.
                if (!File.Exists(path))
                {
                    FileStream fileStream = new FileStream(path, FileMode.Create);
                    fileStream.Close();
                }
                return ReadIniData(defaultSection, Key, path);
            }
        }
        public static bool Write(string Key, string Value, string Configpath = null)
        {
            lock (locker)
            {
                string path = (Configpath == null) ?
                AppDomain.CurrentDomain.BaseDirectory + "zennedexPOS.ini" : Configpath;
                if (!File.Exists(path))
                {
                    FileStream fileStream = new FileStream(path, FileMode.Create);
                    fileStream.Close();
                }
                return WriteIniData(defaultSection, Key, Value, path);
            }
        }

    }
}
