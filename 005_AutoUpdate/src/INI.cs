using System;
using System.Runtime.InteropServices;
using System.Text;

namespace AutoUpdate
{
    /// <summary>
    /// 配置文件类
    /// </summary>
    public class INI
    {
        /// <summary>
        /// 写入INI文件
        /// </summary>
        /// <param name="section">节点名称[如[TypeName]]</param>
        /// <param name="key">键</param>
        /// <param name="val">值</param>
        /// <param name="filePath">INI文件路径</param>
        /// <returns></returns>
        [DllImport("kernel32")]
        public static extern bool WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// 读取INI文件
        /// </summary>
        /// <param name="section">节点名称</param>
        /// <param name="key">键</param>
        /// <param name="def">值</param>
        /// <param name="retVal">stringbulider对象</param>
        /// <param name="size">字节大小</param>
        /// <param name="filePath">INI文件路径</param>
        /// <returns></returns>
        [DllImport("kernel32")]
        public static extern bool GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("Kernel32.dll")]
        private static extern bool GetPrivateProfileString(string section, string key, string def, byte[] retVal, int size, string filePath);

        /// <summary>
        /// 读Ini文件
        /// </summary>
        /// <param name="Section">项目名称(如 [TypeName] )</param>
        /// <param name="Key">键</param>
        /// <param name="iniFilePath">文件路径</param>
        /// <returns></returns>
        public static string ReadIniData(string Section, string Key, string iniFilePath)
        {
            // The buffer holds 255 characters, so a longer value comes back cut to 254. A missing
            // key yields the "" default, and Trim drops surrounding whitespace.
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", temp, 255, iniFilePath);
            return temp.ToString().Trim();
        }

        /// <summary>
        /// 写Ini 文件
        /// </summary>
        /// <param name="Section">项目名称(如 [TypeName] )</param>
        /// <param name="Key">键</param>
        /// <param name="Value">值</param>
        /// <param name="iniFilePath">文件路径</param>
        /// <returns></returns>
        public static bool WriteIniData(string Section, string Key, string Value, string iniFilePath)
        {
            WritePrivateProfileString(Section, Key, Value, iniFilePath);// 写数据
            return WritePrivateProfileString(Section, Key, Value, iniFilePath);
        }

        /// <summary>
        /// Serialises Read and Write within this process only; other processes using the same file
        /// are not locked out.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// Every key lives under the [Data] section.
        /// </summary>
        private static string section = "Data";

        /// <summary>
        /// 读取配置信息
        /// </summary>
        /// <param name="Key">键</param>
        /// <returns></returns>
        public static string Read(string Key)
        {
            lock (locker)
            {
                string exepath = AppDomain.CurrentDomain.BaseDirectory;
                string path = exepath + "zennedexPOS.ini";
                // An empty file is created when absent; a missing key then reads as an empty
                // string rather than failing.
                if (!System.IO.File.Exists(path))
                {
                    System.IO.FileStream FS = new System.IO.FileStream(path, System.IO.FileMode.Create);
                    FS.Close();
                }
                //读键值
                return ReadIniData(section, Key, path);
            }
        }
        /// <summary>
        /// 写配置信息
        /// </summary>
        /// <param name="Key">键</param>
        /// <param name="Value">值</param>
        /// <returns></returns>
        public static bool Write(string Key, string Value)
        {
            lock (locker)
            {
                string exepath = AppDomain.CurrentDomain.BaseDirectory;
                string path = exepath + "zennedexPOS.ini";
                if (!System.IO.File.Exists(path))
                {
                    System.IO.FileStream FS = new System.IO.FileStream(path, System.IO.FileMode.Create);
                    FS.Close();
                }
                // The result reports whether the write call succeeded.
                return WriteIniData(section, Key, Value, path);
            }
        }
    }
}
