/*
 * Collects facts about the host machine and finds the serial ports of two devices. MAC addresses
 * and installed memory come from WMI queries, and IP addresses come from a DNS lookup of the local
 * host name; each of these catches failures and returns a fallback value instead of throwing. The
 * port searches share state through the INI store. GetRFIDCOM clears RFID_COM, then tries each
 * port through RFIDCOM, which saves the first port that opens. GetD8COM skips that saved port
 * while probing the others and saves a port that answers under D8_COM, so running the RFID search
 * first keeps the D8 probe off the RFID port.
 */
using POS.Model.Models;
using POS.ViewModel.DLL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Sockets;
using CommonServiceLocator;
using GodSharp.SerialPort;
using System.IO.Ports;
using System.Text;
using GalaSoft.MvvmLight.Messaging;
using System.Threading;


namespace POS.ViewModel.Mapping
{
    public class GetSystemInfo
    {
        /// <summary>
        /// 获取本机Mac地址
        /// 缺点：存在虚拟网卡，会返回虚拟网卡的地址
        /// </summary>
        /// <returns></returns>
        public string GetMacAddress()
        {
            try
            {
                string macAddress = string.Empty;
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                // Each IP-enabled adapter overwrites macAddress, so the result is the address of
                // the last such adapter enumerated. With no such adapter, the empty string is
                // returned.
                foreach (ManagementObject mo in moc)
                {
                    if ((bool)mo["IPEnabled"])
                    {
                        macAddress = mo["MacAddress"].ToString();
                    }
                }
                return macAddress;
            }
            catch
            {
                return "unknown";
            }
        }

      /// <summary>
      /// 获取本机MAC地址
      /// </summary>
      /// <returns></returns>
      public  string getMacAddr_Local()
        {
            string macAddress = null;

            try
            {
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");

                ManagementObjectCollection moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    if (Convert.ToBoolean(mo["IPEnabled"]))
                    {
                        macAddress = mo["MacAddress"].ToString();

                        // Colons are replaced with dashes, so callers get dash-separated hex pairs
                        // rather than the colon form WMI reports.
                        macAddress = macAddress.Replace(':', '-');

                    }
                    // Each WMI object is disposed after it is read, whether or not its address was
                    // used.
                    mo.Dispose();
                }

                // When no adapter is IP-enabled, macAddress stays null and is reported as
                // "unknown", the same text used when the query throws.
                return macAddress ?? "unknown";
            }
            catch
            {

                return "unknown";
            }

        }
        /// <summary>
        /// 获取IPv6地址
        /// </summary>
        /// <returns></returns>
        public string GetClientLocalIPv6Address()
        {
            try
            {
                IPHostEntry ipEntry = Dns.GetHostEntry(Dns.GetHostName());
                // Returns the first IPv6 entry in the host's address list. An empty string means
                // the lookup worked but held no IPv6 address, while "unknown" means the lookup
                // threw.
                for (int i = 0; i != ipEntry.AddressList.Length; ++i)
                {
                    if (ipEntry.AddressList[i].AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        return ipEntry.AddressList[i].ToString();
                    }
                }
                return "";
            }
            catch
            {
                return "unknown";
            }
        }

        /// <summary>
        /// 获取IPv4地址
        /// </summary>
        /// <returns></returns>
        public string GetClientLocalIPv4Address()
        {
            try
            {
                IPHostEntry ipEntry = Dns.GetHostEntry(Dns.GetHostName());
                // Same scan as the IPv6 method, but for the first IPv4 entry, with the same
                // empty-string and "unknown" results.
                for (int i = 0; i != ipEntry.AddressList.Length; ++i)
                {
                    if (ipEntry.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                    {
                        return ipEntry.AddressList[i].ToString();
                    }
                }
                return "";
            }
            catch
            {
                return "unknown";
            }
        }

        /// <summary>
        /// 通过Dns.Resolve 获取所有的IPv4地址
        /// 测试中发现仅返回其中一个IP地址
        /// </summary>
        /// <returns></returns>
        public List<string> GetClientLocalIPv4AddressList()
        {
            List<string> ipList = new List<string>();
            try
            {
                // Duplicates are dropped by comparing their string forms. Any failure is swallowed
                // and returns the list as filled so far, which may be empty.
                IPHostEntry ipHost = Dns.Resolve(Dns.GetHostName());
                IPAddress[] addr = ipHost.AddressList;
                for (int i = 0; i != addr.Length; ++i)
                {
                    if (!ipList.Contains(addr[i].ToString()))
                        ipList.Add(addr[i].ToString());

                }
            }
            catch
            {
            }
            return ipList;

        }
        /// <summary>
        /// 获取计算机安装的内存总量（单位：MB）
        /// 通过WMI获取
        /// </summary>
        /// <returns></returns>
        public double GetTotalPhysicalMemory()
        {
            try
            {
                double totalPhysicalMemory = 0;
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // WMI reports the value in bytes, and it is divided by 1024 twice in integer
                    // arithmetic. For example, 8,589,934,592 bytes gives 8192 MB, and any
                    // remainder below 1 MB is dropped. If there are several instances, the last
                    // one wins.
                    totalPhysicalMemory = Convert.ToInt64(mo["TotalPhysicalMemory"]) / 1024 / 1024;
                }

                return totalPhysicalMemory;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取RFID设备的COM口
        /// </summary>
        public void GetRFIDCOM()
        {
            try
            {
                // RFID_COM is cleared first, so a search that finds nothing leaves no stale port
                // for GetD8COM to skip.
                INI.Write("RFID_COM", "");
                string[] ports = SerialPort.GetPortNames();
                Log.WriteErrorLog(Json.ObjectToJson(ports));
                foreach (var item in ports)
                {
                    // Ports are tried in the order the system lists them, and the loop stops at
                    // the first port RFIDCOM accepts.
                    if (RFIDCOM(item))
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(ex.Message, ex);
            }
        }
        /// <summary>
        /// 获取D8设备的COM口
        /// </summary>
        public void GetD8COM()
        {
            // The probe runs only while the signal flag on the shared MainViewModel's main object
            // is set.
            if (!ServiceLocator.Current.GetInstance<MainViewModel>().main.signal)
            {
                return;
            }
            string[] ports = SerialPort.GetPortNames();
            Log.WriteLog("开始寻找D8读卡器COM口："+Json.ObjectToJson(ports));
            foreach (var item in ports)
            {
                // The port stored under RFID_COM is skipped, so the probe command is never written
                // to that port.
                if (item == INI.Read("RFID_COM"))
                    continue;
                // Each candidate port is opened at 9600 baud with 8 data bits, no parity, one stop
                // bit and no handshake.
                GodSerialPort sp = new GodSerialPort(item, 9600, Parity.None, 8, StopBits.One, Handshake.None);
                sp.Open();
                // The command is sent as the UTF-8 bytes of the text as written, and the reply
                // bytes are turned back into text and compared as strings.
                byte[] buffer = Encoding.UTF8.GetBytes("5503D000D3");
                // If the first Open did not leave the port open, one more Open is tried. If that
                // also fails, the whole search returns without probing the remaining ports.
                if (sp.IsOpen)
                    sp.Write(buffer);
                else
                {
                    sp.Open();
                    if (sp.IsOpen)
                        sp.Write(buffer);
                    else
                        return;
                }
                // The 1.5 second pause gives the device time to answer before the single Read. A
                // reply that arrives later is not seen.
                Thread.Sleep(1500);
                byte[] byteRead = sp.Read();
                var reply = byteRead == null ? null : Encoding.UTF8.GetString(byteRead);
                // Either of the two accepted replies saves this port as D8_COM. The loop keeps
                // going afterwards, so a later port that also answers overwrites the saved value.
                if (reply == "AA0002040006")
                {
                    INI.Write("D8_COM",sp.PortName);
                    Thread.Sleep(1500);
                    sp.Close();
                }
                else if (reply == "AAFF010001")
                {
                    INI.Write("D8_COM",sp.PortName);
                    Thread.Sleep(1500);
                    sp.Close();
                }
                Thread.Sleep(1500);
                sp.Close();
            }
            
            
        }
        public bool RFIDCOM(string portName)
        {
            try
            {
                // Any ISRFID value other than "0" rejects the port without trying it, including a
                // missing key, which reads as an empty string.
                if (INI.Read("ISRFID") != "0")
                {
                    return false;
                }
                // Builds the connection text from the DriverName setting and the port, with 38400
                // baud, 8E1 framing and bus address 255, in the key=value; form RDR_Open takes.
                string strConnParams = "RDType=" + INI.Read("DriverName") + ";CommType=COM;COMName=" + portName + ";BaudRate=38400;Frame=8E1;BusAddr=255";

                // RDR_Open writes the reader handle into the shared BLL.RFID.hreader. Return codes
                // 0 and -19 are both treated as a connection to carry on with.
                int iRet = rfidlib_reader.RDR_Open(strConnParams, ref BLL.RFID.hreader);

                if (iRet != 0 && iRet != -19)
                {
                    Log.WriteErrorLog(strConnParams);
                    // On failure the shared handle is reset to zero, and the state fields are
                    // cleared so they record no open reader.
                    BLL.RFID.hreader = UIntPtr.Zero;  //错误会使其为NULL

                    BLL.RFID.RFIDReadState = 0;//出错，
                    BLL.RFID.RFIDState = false;
                    return false;
                }
                // The port is saved as soon as the open succeeds. It therefore stays recorded even
                // if creating the inventory parameters below fails and false is returned.
                INI.Write("RFID_COM", portName);
                BLL.RFID.m_hInvenParamSpecList = rfidlib_reader.RDR_CreateInvenParamSpecList();
                if (UIntPtr.Zero == BLL.RFID.m_hInvenParamSpecList)
                {
                    return false;
                }
                // Adds an ISO 15693 inventory parameter to the shared spec list, with read
                // settings taken from the BLL.RFID fields. RFIDState becomes true only after every
                // step has succeeded.
                UIntPtr hAI = rfidlib_aip_iso15693.ISO15693_CreateInvenParam(BLL.RFID.m_hInvenParamSpecList, 0, 0, 0, 0);    //定义一个inventory参数
                if (UIntPtr.Zero == hAI)
                {
                    return false;
                }
                //设置inventory时，读动作同步执行，速度比较快，如果你的超捷读写器执行inventory后读得的其它label卡未正常显示，说明由于读取卡的速度过快，其它卡来不及响应操作，建议使用RDR_AsyncInv方式
                rfidlib_aip_iso15693.ISO15693_SetInvenReadParam(hAI, BLL.RFID.IsReadSecureStatusBytes, BLL.RFID.StartAddr, BLL.RFID.NumOfToReadBlocks);

                BLL.RFID.RFIDState = true;

                return true;
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(ex.Message, ex);
                return false;
            }
        }
    }
}
