/*
 * Encodes a server IP address and two port numbers as hex strings and writes them to an RFID tag
 * through BLL.RFID.Write, showing the returned text in serverCard.msg. The write command is
 * enabled only when both ports parse as integers and the IP passes IsIP. The constructor checks
 * the reader and prompts when no tag is present.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using POS.Model.Models;
using System.Windows;

namespace POS.ViewModel
{
    /// <summary>
    /// 服务端设置
    /// </summary>
    public class ServerCardViewModel : ViewModelBase
    {
        public ServerCardViewModel()
        {
            _serverCard = new Model.Models.ServerCardModel();
            var tagCount = BLL.RFID.ReadRFID().Count;
            if (tagCount == 0)
            {
                serverCard.msg = "请放入RFID标签";
            }
        }

        #region 属性

        private ServerCardModel _serverCard;
        RelayCommand makingCardCmd;

        public ServerCardModel serverCard
        {
            get
            {
                return _serverCard;
            }
            set
            {
                _serverCard = value;
                RaisePropertyChanged(() => serverCard);
            }
        }

        /// <summary>
        /// 写卡按钮命令
        /// </summary>
        public RelayCommand MakingCardCmd
        {
            get
            {
                if (makingCardCmd == null)
                {
                    return new RelayCommand(() =>
                    {
                        ExcuteMakingCard();
                    }, CanExcuteMakingCard);
                }
                return makingCardCmd;
            }
            set
            {
                makingCardCmd = value;
            }
        }

        #endregion

        public void ExcuteMakingCard()
        {
            Dictionary<uint, string> dic = new Dictionary<uint, string>();
            string ip = "";
            // Each octet becomes two hex digits, so 10 becomes "0a" and 200 becomes "c8"; four
            // octets give eight characters.
            foreach (var item in serverCard.IP.Split('.'))
            {
                string octetHex = Convert.ToString(Convert.ToInt32(item), 16);
                if (octetHex.Length == 1)
                {
                    octetHex = "0" + octetHex;
                }
                ip += octetHex;
            }
            // Ports are written in hex, left-padded to six digits, and only the heartbeat port
            // gets "82" (130 in hex) appended. For example 8080 gives "1f90", then "001f90", then
            // "001f9082".
            string heartPo = Convert.ToString(Convert.ToInt32(serverCard.heartPort), 16);
            while (heartPo.Length < 6)
            {
                heartPo = "0" + heartPo;
            }
            string dataPo = Convert.ToString(Convert.ToInt32(serverCard.dataPort), 16);
            while (dataPo.Length < 6)
            {
                dataPo = "0" + dataPo;
            }
            heartPo += Convert.ToString(130, 16);

            // Keys 10, 9 and 8 pair with the IP, heartbeat and data strings; the Add calls need
            // these keys to stay distinct.
            dic.Add(10, ip);
            dic.Add(9, heartPo);
            dic.Add(8, dataPo);
            serverCard.msg = BLL.RFID.Write(dic);
        }

        private bool CanExcuteMakingCard()
        {
            int po = 0;
            // Only parsing is checked, so negative or very large port numbers still enable the
            // command; the parsed value is discarded.
            if (!int.TryParse(serverCard.heartPort, out po) || !int.TryParse(serverCard.dataPort, out po))
            {
                return false;
            }
            if (!IsIP(serverCard.IP))
            {
                return false;
            }

            return true;
        }

        public bool IsIP(string ip)
        {
            if (string.IsNullOrEmpty(ip))
            {
                return false;
            }
            ip = ip.Trim();

            // Accepts four dot-separated values from 0 to 255, including forms with leading zeros
            // such as "01"; surrounding spaces pass because of the Trim above.
            string regex = @"^((2[0-4]\d|25[0-5]|[1]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[1]?\d\d?)$";

            return System.Text.RegularExpressions.Regex.IsMatch(ip, regex);

        }
    }
}
