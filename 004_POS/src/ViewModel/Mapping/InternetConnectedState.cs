using System;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace POS.ViewModel.Mapping
{
    public class InternetConnectedState
    {
        private const int INTERNET_CONNECTION_MODEM = 0x1;//指明通过调制解调器连接。 
        private const int INTERNET_CONNECTION_LAN = 0x2;    //指明通过局域网连接。 

        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);
        public static string CheckServeStatus()
        {
            string host;
            if (Model.Models.CashRegisterVariable.tf_Meter_Config_Record != null)
                host = Model.Models.CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP.Replace("http://", "").Split(':')[0];
            else
            {
                host = INI.Read("k-occ").Replace("http://", "");

                host = host.Contains(":") ? host.Split(':')[0] : host;
            }
            if (!LocalConnectionStatus())
                return "网络异常~无连接";
            if (!MyPing(host))
                return "网络不稳定";
            return "success";
        }

        /// <summary>
        /// 利用API函数判断本地的网络连接状态 
        /// </summary>
        /// <returns></returns>
        private static bool LocalConnectionStatus()
        {
            int connectionFlags = 0;
            // Only the modem and LAN flag bits count as connected. A true result with neither bit
            // set is still reported as no connection.
            if (!InternetGetConnectedState(ref connectionFlags, 0)) //If InternetGetConnectedState Return false，we can judge that there is No Connection!
            {
                return false;
            }
            if ((connectionFlags & INTERNET_CONNECTION_MODEM) != 0) //Judge the Connection is use the ModemConnecion 
            {
                return true;
            }
            if ((connectionFlags & INTERNET_CONNECTION_LAN) != 0)  //Judge the Connection is use the LanConnecion 
            {
                return true;
            }
            return false;
        }
        public static bool MyPing(string host)
        {
            // A null or empty host counts as unreachable without sending a ping.
            if (string.IsNullOrEmpty(host))
                return false;
            bool reachable = true;
            Ping pingSender = new Ping();
            try
            {
                // A single ping is sent. Any status other than Success, or any exception such as a
                // host that cannot be resolved, gives false and is logged. The Ping object is
                // disposed in every case.
                PingReply reply = pingSender.Send(host);
                if (reply.Status != IPStatus.Success)
                {
                    reachable = false;
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(ex.Message, ex);
                reachable = false;
            }
            finally
            {
                pingSender.Dispose();
            }
            return reachable;
        }
    }
}
