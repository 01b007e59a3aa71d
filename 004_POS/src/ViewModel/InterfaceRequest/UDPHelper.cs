/*
 * Sends a string as one UTF-8 datagram to a fixed port on the loopback address, without waiting
 * for any reply.
 */
using GalaSoft.MvvmLight;
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;

namespace POS.ViewModel.InterfaceRequest
{
    class UDPHelper
    {
        public void UDP_Send(string message)
        {
            try
            {
                string ip = "127.0.0.1";
                int port = 30880;
                UdpClient udpClient = new UdpClient();//创建UdpClient实例
                IPEndPoint remoteIpe = new IPEndPoint(IPAddress.Parse(ip), port);//欲发送的节点
                Byte[] buffer = Encoding.UTF8.GetBytes(message);//转换为byte[]类型
                udpClient.Send(buffer, buffer.Length, remoteIpe);//向指定节点发送
                udpClient.Close();//关闭UDP连接
            }
            catch (Exception ex)
            {
                // Errors are only written to the console, and the caller is not told.
                Console.WriteLine(ex.Message);
            }
        }
    }
}
