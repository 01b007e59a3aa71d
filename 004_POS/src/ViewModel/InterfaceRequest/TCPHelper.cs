/*
 * Handles TCP traffic with the face endpoints. One endless loop receives payment data and starts a
 * member-card payment. Another answers heartbeats, and a third sends a heartbeat every 30 seconds.
 * SendMsg carries one request and its reply, and the pay-result senders use it. Each connection
 * does a single write and a single read, and the writer shuts down its send side so the peer sees
 * the end of the data. Endpoints come from INI keys, and the loops never return, so they need
 * threads of their own.
 */
using GalaSoft.MvvmLight;
using POS.Model;
using POS.Model.Models;
using POS.Model.Request;
using POS.Model.Response;
using System;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Threading;
using POS.ViewModel.Mapping;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using POS.ViewModel.DAL;
using GalaSoft.MvvmLight.Messaging;
using CommonServiceLocator;
using System.Windows.Controls.Primitives;
using System.Threading;
using System.Net.NetworkInformation;
using System.Timers;
using MySql.Data.MySqlClient;

namespace POS.ViewModel.InterfaceRequest
{
    public class TCPHelper
    {
        /// <summary>
        /// Set when a failure notice is dispatched, not when it completes. It is static, so all
        /// instances share it.
        /// </summary>
        public static DateTime SendPayFailDateTime { get; set; }
        public void DataServer(CashRegisterViewModel cashRegister)
        {
            GetSystemInfo systemInfo = new GetSystemInfo();
            // Binds to the local IPv4 address and POSDataPort. A missing or non-numeric INI value
            // throws here, outside the loop.
            TcpListener listener = new TcpListener(IPAddress.Parse(systemInfo.GetClientLocalIPv4Address()), int.Parse(INI.Read("POSDataPort")));//绑定端口
            listener.Start();//开始监听

            while (true)
            {
                TcpClient client = null;
                try
                {
                    client = listener.AcceptTcpClient();
                    byte[] buffer = new byte[client.ReceiveBufferSize];
                    NetworkStream ns = client.GetStream();
                    // Makes one Read per connection into a buffer the size of the receive buffer;
                    // the unused tail stays zero, and the NUL strip below removes it.
                    // Encoding.Default is the system ANSI code page, not the UTF-8 used by the
                    // other methods.
                    ns.Read(buffer, 0, buffer.Length);//读取客户端传入的信息
                    string message = Encoding.Default.GetString(buffer);
                    message = message.Replace("\0", "");
                    Log.WriteLogState("FaceDataReceive：" + message);

                    // The connection is closed before any processing, so the sender never gets a
                    // reply on this channel. A refusal goes back separately through SendPayFail.
                    ns.Close();
                    client.Close();

                    // Data that arrives while tips holds anything but the pay prompt is logged and
                    // dropped.
                    if (cashRegister.cashRegister.tips == "请支付")
                    {
                        MobileFacePayResp resp = POS.ViewModel.Mapping.Json.JsonToObject<MobileFacePayResp>(message); //反序列化
                        if (resp == null)
                        {
                            cashRegister.cashRegister.tips = "json有误";
                            continue;
                        }
                        // A message with no card_id is ignored without touching tips.
                        if (string.IsNullOrEmpty(resp.card_id))
                        {
                            continue;
                        }

                        var cardCode = resp.card_id;
                        //判断是否允许刷脸在线会员
                        MainViewModel mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
                        // No row or a null value yields "-1". Only "0" blocks face payment, so a
                        // card with no config record still pays.
                        var faceConsumeFlag = SqlDbHelper.ExecuteScalarDefault($"SELECT t1.FACE_CONSUME_FLAG from member_consume_config_record t1,tf_cardinfo t2 WHERE t2.IC_ID = '{MySqlHelper.EscapeString(cardCode)}' and t1.MI_ID = t2.MI_ID;")?.ToString() ?? "-1";
                        if (faceConsumeFlag == "0") //被禁用
                        {
                            new TCPHelper().SendPayFail("该会员人脸被禁用");
                            cashRegister.cashRegister.tips = "该会员人脸被禁用";
                        }
                        else
                        {
                            // The network state chooses between the online and the offline card
                            // payment.
                            if (mainViewModel.main.networkState)
                            {
                                cashRegister.OnlineMembershipCardPayment(cardCode); //执行会员卡支付
                            }
                            else
                            {
                                cashRegister.UnlineMembershipCardPayment(cardCode, null);
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Any failure, including one thrown by the payment call, is logged, and the
                    // loop waits for the next connection.
                    Log.WriteErrorLog(ex.Message, ex);
                    client?.Close();
                }
            }
        }

        public void HeartbeatServer()
        {
            GetSystemInfo systemInfo = new GetSystemInfo();
            // Uses the same listener pattern as DataServer, on POSHeartbeatrPort, but reads the
            // text as UTF-8.
            TcpListener listener = new TcpListener(IPAddress.Parse(systemInfo.GetClientLocalIPv4Address()), int.Parse(INI.Read("POSHeartbeatrPort")));//绑定端口
            listener.Start();//开始监听

            while (true)
            {
                TcpClient client = null;
                try
                {
                    client = listener.AcceptTcpClient();
                    byte[] buffer = new byte[client.ReceiveBufferSize];
                    NetworkStream ns = client.GetStream();
                    ns.Read(buffer, 0, buffer.Length);//读取客户端传入的信息

                    string message = Encoding.UTF8.GetString(buffer);
                    message = message.Replace("\0", "");
                    var resp = POS.ViewModel.Mapping.Json.JsonToObject<POSHeartbeatrReq>(message);

                    // Only a message that parses gets the fixed success reply; otherwise the
                    // connection closes with no answer. Shutting down the send side tells the peer
                    // the reply is complete.
                    if (resp != null)
                    {
                        string jsonOut = "{\"code\":\"0000\",\"message\":\"success\"}";
                        byte[] toByte = Encoding.UTF8.GetBytes(jsonOut);
                        ns.Write(toByte, 0, toByte.Length);
                        client.Client.Shutdown(SocketShutdown.Send);
                    }

                    ns.Close();
                    client.Close();

                }
                catch (Exception ex)
                {
                    Log.WriteErrorLog(ex.Message, ex);
                    client?.Close();
                }
            }
        }

        /// <summary>
        /// Loops forever, opening a new connection each round, sending a fixed heartbeat and
        /// logging the single reply it reads.
        /// </summary>
        public void SendHeartbeat(string ip, int port)
        {
            while (true)
            {
                TcpClient client = null;
                try
                {
                    client = new TcpClient(ip, port);//设定服务器IP地址，及指定端口

                    NetworkStream ns = client.GetStream();

                    string jsonOut = "{\"beartbeta\": 1}";
                    byte[] toSendBytes = Encoding.UTF8.GetBytes(jsonOut);//转换为byte[]类型

                    ns.Write(toSendBytes, 0, toSendBytes.Length);
                    client.Client.Shutdown(SocketShutdown.Send);
                    Log.WriteLogState("客户端发送人脸心跳:" + jsonOut);

                    byte[] buffer = new byte[client.ReceiveBufferSize];

                    // No ReadTimeout is set here, so a silent peer holds this loop until it closes
                    // the connection.
                    ns.Read(buffer, 0, buffer.Length);
                    ns.Close();
                    client.Close();

                    string message = Encoding.UTF8.GetString(buffer);
                    message = message.Replace("\0", "");

                    Log.WriteLogState("客户端接收到的人脸心跳信息：" + message);
                }
                catch (Exception ex)
                {
                    Log.WriteErrorLog(ex.Message, ex);
                    client?.Close();
                }
                // The 30-second pause also follows failed attempts, so an unreachable peer is
                // retried at the same rate.
                Thread.Sleep(30000);
            }
        }

        /// <summary>
        /// Sends json as UTF-8, half-closes the connection, then reads one reply of up to the
        /// receive buffer size with a 10-second read timeout. Returns the reply with NULs stripped,
        /// or null after any failure, a timeout included.
        /// </summary>
        public string SendMsg(string ip, int port, string json)
        {
            TcpClient client = null;
            try
            {
                Log.WriteLogState(ip + ":" + port + '\r' + json);
                Log.WriteDebugLog(ip + ":" + port + '\r' + json);
                client = new TcpClient(ip, port);

                NetworkStream ns = client.GetStream();
                byte[] toSendBytes = Encoding.UTF8.GetBytes(json);

                ns.Write(toSendBytes, 0, toSendBytes.Length);
                client.Client.Shutdown(SocketShutdown.Send);

                byte[] buffer = new byte[client.ReceiveBufferSize];
                ns.ReadTimeout = 10000;

                ns.Read(buffer, 0, buffer.Length);//返回数据
                ns.Close();
                client.Close();

                string message = Encoding.UTF8.GetString(buffer);
                message = message.Replace("\0", "");
                Log.WriteLogState(message);
                Log.WriteDebugLog(message);
                return message;
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(ex.Message, ex);
                client?.Close();
                return null;
            }
        }

        /// <summary>
        /// Acts only when openFace is "1". Builds a pay/result message with code 0001, type 1 and
        /// amount 0, and sends it to FaceIP:FaceDataPort.
        /// </summary>
        public void SendPayFail(string msg)
        {
            if (CashRegisterVariable.openFace == "1")
            {
                MobileFacePayResultReq mobileFacePayResultReq = new MobileFacePayResultReq();
                mobileFacePayResultReq.code = "0001";
                mobileFacePayResultReq.message = msg;
                mobileFacePayResultReq.method = "pay/result";
                MobileFacePayResultData mobileFacePayResultData = new MobileFacePayResultData();
                mobileFacePayResultData.type = "1";
                mobileFacePayResultData.amount = 0;
                mobileFacePayResultReq.data = mobileFacePayResultData;
                var ip = INI.Read("FaceIP");
                var port = Convert.ToInt32(INI.Read("FaceDataPort"));
                string json = Json.ObjectToJson(mobileFacePayResultReq);
                // Fire-and-forget: the reply, or null from SendMsg, is discarded, and the caller
                // does not wait on the network.
                Task.Run(() =>
                {
                    return SendMsg(ip, port, json);
                });
                SendPayFailDateTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Sends a code 0000 pay/result carrying the caller's data. Unlike SendPayFail it runs
        /// synchronously, blocking for the connect plus up to the 10-second read timeout. It logs
        /// the reply, which is null on failure.
        /// </summary>
        public void SendPaySuccess(MobileFacePayResultData data)
        {
            if (CashRegisterVariable.openFace == "1")
            {
                MobileFacePayResultReq mobileFacePayResultReq = new MobileFacePayResultReq();
                mobileFacePayResultReq.code = "0000";
                mobileFacePayResultReq.message = "支付成功";
                mobileFacePayResultReq.method = "pay/result";
                mobileFacePayResultReq.data = data;
                var ip = INI.Read("FaceIP");
                var port = Convert.ToInt32(INI.Read("FaceDataPort"));
                string json = Json.ObjectToJson(mobileFacePayResultReq);
                Log.WriteLogState(SendMsg(ip, port, json));
            }
        }
    }
}
