/*
 * Sends HTTP requests through HttpWebRequest and returns each response body as a UTF-8 string,
 * with null standing for any failure. Every method follows the same path: build the request, add
 * any headers, write any UTF-8 body, block on GetResponse, read the whole reply, then log the
 * exchange when the INI key LogInfoState reads "1". Any exception is logged with the url and
 * inputs and turned into a null return, including the WebException that GetResponse raises for an
 * error status, so callers must null-check the result.
 */
using Newtonsoft.Json;
using SynchroData.Mapping;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace SynchroData.InterfaceRequest
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls and each call builds its own
    /// request.
    /// </summary>
    public class HttpHelper
    {
        /// <summary>
        /// POST请求
        /// </summary>
        /// <returns></returns>
        public string PostUrl(string url)
        {
            // Sends a POST with a JSON content type but writes no body, so any data has to travel
            // in the url itself.
            string strResult;
            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/json";
                // GetResponse blocks until the server answers, and ReadToEnd then holds the whole
                // body in memory at once.
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    strResult = reader.ReadToEnd();
                }

                // Success logging is opt-in: only the exact string "1" enables it, and a missing
                // key (null) or any other value skips the log while still returning the body.
                string LogInfoState = INI.Read("LogInfoState");
                if (LogInfoState != null && LogInfoState == "1")
                    Log.WriteLog($@"地址：{url}{"\r\n result："}{strResult}");
                return strResult;
            }
            catch (Exception e)
            {
                // Any exception from creating the request, sending it or reading the reply ends up
                // here; the message and url are logged and null is returned instead of rethrowing.
                Log.WriteErrorLog(e.Message + "\r\n 地址：" + url, e);
                return null;
            }
        }

        /// <summary>
        /// POST请求
        /// </summary>
        /// <param name="url">目标网站地址</param>
        /// <param name="postData">传入以 类似 a=1&b=2&c=3的字符串</param>
        /// <returns></returns>
        public string PostUrl(string url, string postData)
        {
            string strResult;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                // The body is sent as a form, so postData must already be url-encoded, for example
                // "a=1&b=2"; this method does no encoding of its own.
                request.ContentType = "application/x-www-form-urlencoded";

                // With null postData no body is written and ContentLength stays unset, while an
                // empty string still writes a zero-length body.
                if (postData != null)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(postData);
                    // ContentLength counts UTF-8 bytes, not characters: "a=1&b=2" is 7 bytes,
                    // while "k=参数" is 2 + 6 = 8 bytes because each of those two characters takes
                    // three bytes.
                    request.ContentLength = bytes.Length;
                    using (Stream reqstream = request.GetRequestStream())
                    {
                        reqstream.Write(bytes, 0, bytes.Length);
                        reqstream.Close();
                    }
                }
                // The body must be fully written and its stream closed before GetResponse is
                // called, since GetResponse is what sends the request.
                using (StreamReader sr = new StreamReader(request.GetResponse().GetResponseStream(), Encoding.UTF8))
                {
                    strResult = sr.ReadToEnd();
                }
                string LogInfoState = INI.Read("LogInfoState");
                if (LogInfoState != null && LogInfoState == "1")
                    Log.WriteLog($@"地址：{url}{"\r\n 参数："}{postData}{"\r\n result："}{strResult}");
                return strResult;
            }
            catch (Exception e)
            {
                Log.WriteErrorLog(e.Message + "\r\n 地址：" + url + "\r\n 参数：" + postData, e);
                return null;
            }
        }

        //application/json格式传参
        public string PostUrlJson(string url, string postData)
        {
            // Same flow as the form-encoded PostUrl(url, postData), differing only in the JSON
            // content type, so postData should be JSON text the caller has already serialized.
            string strResult;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";

                if (postData != null)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(postData);
                    request.ContentLength = bytes.Length;
                    using (Stream reqstream = request.GetRequestStream())
                    {
                        reqstream.Write(bytes, 0, bytes.Length);
                        reqstream.Close();
                    }
                }
                using (StreamReader sr = new StreamReader(request.GetResponse().GetResponseStream(), Encoding.UTF8))
                {
                    strResult = sr.ReadToEnd();
                }
                string LogInfoState = INI.Read("LogInfoState");
                if (LogInfoState != null && LogInfoState == "1")
                    Log.WriteLog($@"地址：{url}{"\r\n 参数："}{postData}{"\r\n result："}{strResult}");
                return strResult;
            }
            catch (Exception e)
            {
                Log.WriteErrorLog(e.Message + "\r\n 地址：" + url + "\r\n 参数：" + postData, e);
                return null;
            }
        }

        /// <summary>
        /// POST请求
        /// </summary>
        /// <param name="url">目标网站地址</param>
        /// <param name="postData">传入以 类似 a=1&b=2&c=3的字符串</param>
        /// <param name="Headers">头部信息{"timestamp",xxx}</param>
        /// <returns></returns>
        public string PostUrl(string url, string postData, Dictionary<string, string> Headers)
        {
            string strResult;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                // Headers are added before the body is written; a null dictionary simply sends no
                // extra headers.
                if (Headers != null)
                {
                    foreach (KeyValuePair<string, string> item in Headers)
                    {
                        // WebHeaderCollection.Add rejects restricted names such as Content-Type or
                        // Content-Length with an ArgumentException, which reaches the catch and
                        // makes the call return null.
                        request.Headers.Add(item.Key, item.Value);
                    }
                }
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";

                if (postData != null)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(postData);
                    request.ContentLength = bytes.Length;
                    using (Stream reqstream = request.GetRequestStream())
                    {
                        reqstream.Write(bytes, 0, bytes.Length);
                        reqstream.Close();
                    }
                }
                using (StreamReader sr = new StreamReader(request.GetResponse().GetResponseStream(), Encoding.UTF8))
                {
                    strResult = sr.ReadToEnd();
                }

                // Headers are serialized to JSON only for the log text; a null dictionary is
                // written as "null".
                string LogInfoState = INI.Read("LogInfoState");
                if (LogInfoState != null && LogInfoState == "1")
                    Log.WriteLog($@"地址：{url}{"\r\n 参数："}{postData}{"\r\n Headers："}{JsonConvert.SerializeObject(Headers)}{"\r\n result："}{strResult}");
                return strResult;
            }
            catch (Exception e)
            {
                Log.WriteErrorLog(e.Message + "\r\n 地址：" + url + "\r\n 参数：" + postData + "\r\n Headers：" + JsonConvert.SerializeObject(Headers), e);
                return null;
            }
        }

        /// <summary>
        /// POST请求
        /// </summary>
        /// <param name="url">目标网站地址</param>
        /// <param name="Headers">头部信息{"timestamp",xxx}</param>
        /// <returns></returns>
        public string PostUrl(string url, Dictionary<string, string> Headers)
        {
            // Sends a POST with the given headers but no body and no content type, then reads the
            // reply the same way as the other variants.
            string strResult;
            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                if (Headers != null)
                {
                    foreach (KeyValuePair<string, string> item in Headers)
                    {
                        request.Headers.Add(item.Key, item.Value);
                    }
                }
                request.Method = "Post";
                // Encoding.GetEncoding("utf-8") gives the same UTF-8 decoding as the Encoding.UTF8
                // used by the other methods.
                StreamReader sr = new StreamReader(request.GetResponse().GetResponseStream(), Encoding.GetEncoding("utf-8"));
                //返回内容  
                strResult = sr.ReadToEnd();
                sr.Close();

                string LogInfoState = INI.Read("LogInfoState");
                if (LogInfoState != null && LogInfoState == "1")
                    Log.WriteLog($@"地址：{url}{"\r\n Headers："}{JsonConvert.SerializeObject(Headers)}{"\r\n result："}{strResult}");
                return strResult;

            }
            catch (Exception e)
            {
                Log.WriteErrorLog(e.Message + "\r\n 地址：" + url + "\r\n Headers：" + JsonConvert.SerializeObject(Headers), e);
                return null;
            }
        }

        /// <summary>
        /// GET请求-可带参数
        /// </summary>
        /// <param name="url">目标网站地址</param>
        /// <returns></returns>
        public string GetUrl(string url)
        {
            // Sends a GET with no body, so any parameters must already be in the url's query
            // string, for example "?id=1".
            string strResult;
            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "Get";
                StreamReader sr = new StreamReader(request.GetResponse().GetResponseStream(), Encoding.GetEncoding("utf-8"));
                //返回内容  
                strResult = sr.ReadToEnd();
                sr.Close();
                string LogInfoState = INI.Read("LogInfoState");
                if (LogInfoState != null && LogInfoState == "1")
                    Log.WriteLog($@"地址：{url}{"\r\n result："}{strResult}");
                return strResult;

            }
            catch (Exception e)
            {
                // A failed GET, including one with a non-success status, logs the url and returns
                // null, as the POST variants do.
                Log.WriteErrorLog(e.Message + "\r\n 地址：" + url, e);
                return null;
            }
        }

    }
}
