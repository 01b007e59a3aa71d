using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;


namespace SynchroData.Mapping
{

    /// <summary>
    /// Static helpers over the kernel32 profile-string API. Read and Write always use one file in
    /// the application base directory and the section held in the field below.
    /// </summary>
    public class INI
    {
        /// <summary>
        /// Read and Write always use this section. ReadIniData and WriteIniData take the section
        /// from the caller instead.
        /// </summary>
        private static string section = "Data";
        /// <summary>
        /// 通过windows API 写入操作
        /// </summary>
        /// <param name="section">Section</param>
        /// <param name="key">key</param>
        /// <param name="val">val</param>
        /// <param name="filePath">ini文件路径</param>
        /// <returns></returns>
        [DllImport("kernel32")]
        public static extern bool WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// winds 文件读取操作API
        /// </summary>
        /// <param name="section">Section</param>
        /// <param name="key">key</param>
        /// <param name="def">默认值</param>
        /// <param name="retVal">读取的值(缓存值)</param>
        /// <param name="size">缓冲长度</param>
        /// <param name="filePath">ini文件路径</param>
        /// <returns></returns>
        [DllImport("kernel32")]
        public static extern bool GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);


        /// <summary>
        /// 文件读取操作
        /// </summary>
        /// <param name="section">Section</param>
        /// <param name="key">Key</param>
        /// <param name="def">默认值</param>
        /// <param name="retVal">读取的值(缓存值)</param>
        /// <param name="size">缓冲长度</param>
        /// <param name="filePath">ini文件路径</param>
        /// <returns></returns>
        [DllImport("Kernel32.dll")]
        private static extern bool GetPrivateProfileString(string section, string key, string def, byte[] retVal, int size, string filePath);



        /// <summary>
        /// Ini数据读取操作
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <param name="iniFilePath"></param>
        /// <returns></returns>
        public static string ReadIniData(string Section, string Key, string iniFilePath)
        {
            // The capacity matches the size passed to the API. At most 254 characters plus the
            // terminator fit, so longer values come back cut short.
            StringBuilder value = new StringBuilder(255);
            // With "" as the default, a missing key or missing file reads as an empty string. The
            // API's return value is not checked.
            GetPrivateProfileString(Section, Key, "", value, 255, iniFilePath);
            // Leading and trailing whitespace in a stored value is removed. A value written as " a
            // " reads back as "a".
            return value.ToString().Trim();
        }



        /// <summary>
        /// Ini数据写入操作
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        /// <param name="iniFilePath"></param>
        /// <returns></returns>
        public static bool WriteIniData(string Section, string Key, string Value, string iniFilePath)
        {
            WritePrivateProfileString(Section, Key, Value, iniFilePath);
            // The caller gets only the result of this second call.
            return WritePrivateProfileString(Section, Key, Value, iniFilePath);
        }

        /// <summary>
        /// Shared by Read and Write, so file creation, reads and writes from different job threads
        /// in this process never overlap.
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>  
        /// 读取
        /// </summary>  
        /// <param name="Key">键</param>  
        public static string Read(string Key)
        {
            lock (locker) {
                string FilePath = AppDomain.CurrentDomain.BaseDirectory + "zennedexSynchroData.ini";
                // Reading creates an empty file when none exists. Every key then reads as an empty
                // string until something is written.
                if (!File.Exists(FilePath))
                {
                    //创建文件流  
                    FileStream fs = new FileStream(FilePath, FileMode.Create);
                    // Closed at once, so no handle stays open while the profile API opens the same
                    // file.
                    fs.Close();
                }
                return ReadIniData(section, Key, FilePath);
            }
        }
        /// <summary>  
        /// 写
        /// </summary>  
        /// <param name="Key">键</param>  
        /// <param name="Value">值</param>  
        public static bool Write(string Key, string Value)
        {
            lock (locker) {
                string FilePath = AppDomain.CurrentDomain.BaseDirectory + "zennedexSynchroData.ini";
                bool written = false;
                // Makes up to five attempts and stops at the first success. There is no delay
                // between attempts.
                for (int i = 0; i < 5; i++)
                {
                    if (WriteIniData(section, Key, Value, FilePath))
                    {
                        written = true;
                        break;
                    }
                }
                if (!written)
                {
                    // Logged only after all five attempts fail. The log line holds both the key
                    // and the value.
                    Log.WriteErrorLog($"保存配置失败：{Key}={Value}");
                }
                return written;
            }
        }

    } 
}
