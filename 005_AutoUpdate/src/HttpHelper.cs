/*
 * Sends HTTP requests with HttpWebRequest and returns the whole response body as a UTF-8 string.
 * Every method uses a 10-second timeout. Any exception, including the WebException that
 * GetResponse throws for error status codes, is shown in a message box and turned into a null
 * return, so callers must check for null rather than catch. The PostUrl overloads differ only in
 * whether they send a form-encoded body and extra headers; GetUrl is the GET counterpart that
 * Form1 uses for the version query.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Windows.Forms;

namespace AutoUpdate
{
    public class HttpHelper
    {
        /// <summary>
        /// Post请求
        /// </summary>
        /// <param name="url">接口地址</param>
        /// <returns></returns>
        public string PostUrl(string url)
        {
            try
            {
                string content = null;
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                // No body is written by this overload.
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";

                //设置超时时间
                req.Timeout = 10000;

                // GetResponse throws WebException for non-success status codes, so those end in
                // the catch below.
                HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                Stream resStream = res.GetResponseStream();
                using (StreamReader sr = new StreamReader(resStream, Encoding.UTF8))
                {
                    // The reader is disposed with the using block, and disposing it closes the
                    // response stream as well.
                    content = sr.ReadToEnd();
                }
                return content;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Post请求
        /// </summary>
        /// <param name="url">接口地址</param>
        /// <param name="postData">参数字符串</param>
        /// <returns></returns>
        public string PostUrl(string url, string postData)
        {
            try
            {
                string content = null;
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";

                //设置超时时间
                req.Timeout = 10000;

                // 添加参数
                if (postData != null)
                {
                    // ContentLength is the UTF-8 byte count, not the character count: a=1&b=é is 7
                    // characters but 8 bytes. A null postData sends no body.
                    byte[] data = Encoding.UTF8.GetBytes(postData);
                    req.ContentLength = data.Length;
                    using (Stream stream = req.GetRequestStream())
                    {
                        stream.Write(data, 0, data.Length);
                        stream.Close();
                    }
                }

                HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                Stream resStream = res.GetResponseStream();
                using (StreamReader sr = new StreamReader(resStream, Encoding.UTF8))
                {
                    content = sr.ReadToEnd();
                }
                return content;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Post请求
        /// </summary>
        /// <param name="url">接口地址</param>
        /// <param name="postData">参数字符转</param>
        /// <param name="Headers">请求头参数</param>
        /// <returns></returns>
        public string PostUrl(string url, string postData, Dictionary<string, string> Headers)
        {
            try
            {
                string content = null;
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                //添加请求头参数
                if (Headers != null)
                {
                    // Headers are added before Method and ContentType are set; names that
                    // HttpWebRequest only allows through properties, such as Content-Type, make
                    // Add throw, which ends in the catch and a null result.
                    foreach (KeyValuePair<string, string> kv in Headers)
                        req.Headers.Add(kv.Key, kv.Value);
                }
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";

                //设置超时时间
                req.Timeout = 10000;

                //添加参数
                if (postData != null)
                {
                    byte[] data = Encoding.UTF8.GetBytes(postData);
                    req.ContentLength = data.Length;
                    using (Stream stream = req.GetRequestStream())
                    {
                        stream.Write(data, 0, data.Length);
                        stream.Close();
                    }
                }

                HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                Stream resStream = res.GetResponseStream();
                using (StreamReader sr = new StreamReader(resStream, Encoding.UTF8))
                {
                    content = sr.ReadToEnd();
                }
                return content;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Post请求
        /// </summary>
        /// <param name="url">接口地址</param>
        /// <param name="Headers">请求头参数</param>
        /// <returns></returns>
        public string PostUrl(string url, Dictionary<string, string> Headers)
        {

            try
            {
                // Same as the header overload above, but with no body and no content type.
                HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                if (Headers != null)
                {
                    foreach (KeyValuePair<string, string> kv in Headers)
                        httpWebRequest.Headers.Add(kv.Key, kv.Value);
                }


                httpWebRequest.Method = "Post";
                httpWebRequest.Timeout = 10000;


                HttpWebResponse httpResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                Stream responseStream = httpResponse.GetResponseStream();
                StreamReader streamReader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
                var content = streamReader.ReadToEnd();
                streamReader.Close();
                return content;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Get请求
        /// </summary>
        /// <param name="url">接口地址</param>
        /// <returns></returns>
        public string GetUrl(string url)
        {
            try
            {
                // Form1.AutoUpdate fetches the version list through this; a null result here leads
                // to the empty-JSON message in Json.JsonToObject.
                HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                httpWebRequest.Method = "Get";
                httpWebRequest.Timeout = 10000;


                HttpWebResponse httpResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                Stream responseStream = httpResponse.GetResponseStream();
                StreamReader streamReader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
                var content = streamReader.ReadToEnd();
                streamReader.Close();
                return content;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }


    }
}
