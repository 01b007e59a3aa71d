/*
 * Waits in an endless loop for UDP datagrams on port 30880, binding a fresh UdpClient for each one
 * and discarding its contents; any socket error ends the loop and is logged.
 */
using SynchroData.Mapping;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace SynchroData.InterfaceRequest
{
    class UDPHelper
    {
        public void Server()
        {
            try
            {
                IPEndPoint ep = new IPEndPoint(IPAddress.Any, 0);
                while (true)
                {
                    //创建UDP的服务端
                    UdpClient uc = new UdpClient(30880);
                    uc.Receive(ref ep);
                    uc.Close();
                }

            }
            catch (Exception e)
            {
                Log.WriteErrorLog(e.Message, e);
            }

        }


    }

}
