/*
 * Writes an int key onto an ISO 15693 RFID tag and reports the result in msg. The constructor sets
 * a prompt when no tag is found. MakingCardCmd passes its parameter to ExcuteMakingCard. That
 * method inventories, connects to the reported tag by UID, writes block 9 and disconnects.
 */
using GalaSoft.MvvmLight;
using System;
using GalaSoft.MvvmLight.CommandWpf;
using POS.ViewModel.BLL;
using POS.ViewModel.DLL;
using POS.ViewModel.Mapping;

namespace POS.ViewModel
{
    public class FlipCardViewModel: ViewModelBase
    {
        private string _msg;
        private RelayCommand<int> makingCardCmd;

        public FlipCardViewModel()
        {
            var tags = RFID.ReadRFID();
            if (tags.Count == 0)
            {
                msg = "请放入RFID标签";
            }
        }

        /// <summary>
        /// Raises a change on every set, so bound text updates with each new message.
        /// </summary>
        public string msg
        {
            get
            {
                return _msg;
            }
            set
            {
                _msg = value;
                RaisePropertyChanged(() => msg);
            }
        }
        /// <summary>
        /// 写卡
        /// </summary>
        public RelayCommand<int> MakingCardCmd
        {
            get
            {
                if (makingCardCmd == null)
                {

                    return (new RelayCommand<int>(
                        (p) =>
                        {
                            ExcuteMakingCard(p);
                        },false));
                }
                return makingCardCmd;
            }
            set
            {
                makingCardCmd = value;
            }
        }

        public void ExcuteMakingCard(int key)
        {
            int state;
            byte[] antennaSel = new byte[64];
            byte antennaSelCount = 0x00;
            UIntPtr invenParamSpecList = UIntPtr.Zero;
            // Follows the same inventory, report parse and connect sequence as the dish card
            // writer.
            state = rfidlib_reader.RDR_TagInventory(RFID.hreader, RFID.AIType, antennaSelCount, antennaSel, invenParamSpecList);
            if (state == 0)
            {
                UIntPtr tagReport = rfidlib_reader.RDR_GetTagDataReport(RFID.hreader, (uint)rfidlib_reader_def.RFID_READER_REPORT_MODE.RFID_READER_REPORT_MODE_NON_INVENTORY_ONCE);
                byte[] uid = new byte[64];
                byte[] otherdata = new byte[40];
                uint uidlen = 8;
                uint otherLen = Convert.ToUInt32(otherdata.Length);
                state = rfidlib_aip_iso15693.ISO15693_ParseInventoryReadReport(tagReport, uid, ref uidlen, otherdata, ref otherLen);
                if (state == 0)
                {
                    // Only the first 8 bytes of the UID buffer are used. They go through hex and
                    // back into bytes for the addressed connect.
                    string uidHex = System.BitConverter.ToString(uid, 0, 8).Replace("-", String.Empty);
                    WriteCard writeCard = new WriteCard();
                    byte[] abUID = writeCard.StringToByteArrayFastest(uidHex);
                    uint connectMode = 1;
                    byte addressed = 0x01;
                    UIntPtr tagHandle = UIntPtr.Zero;
                    state = rfidlib_aip_iso15693.ISO15693_Connect(RFID.hreader, connectMode, addressed, abUID, ref tagHandle);
                    if (state == 0)
                    {
                        uint blockAddr = 9;
                        uint blockCount = 1;
                        // The key is prefixed with six zeros and nothing is appended. For example,
                        // key 90 gives "5a", so "0000005a", which is four bytes.
                        string blockHex = "000000" + Convert.ToString(key, 16);
                        byte[] bData = writeCard.StringToByteArrayFastest(blockHex);
                        state = rfidlib_aip_iso15693.ISO15693_WriteMultipleBlocks(RFID.hreader, tagHandle, blockAddr, blockCount, bData, Convert.ToUInt32(bData.Length));
                        if (state == 0)
                        {
                            // Key 90 selects one label and any other key selects the other, for
                            // both the success and the failure message.
                            if (key == 90)
                            {
                                msg = "前翻卡>>>>写卡成功";
                            }
                            else
                            {
                                msg = "后翻卡>>>>写卡成功";
                            }
                        }
                        else
                        {
                            if (key == 90)
                            {
                                msg = "前翻卡>>>>写卡失败";
                            }
                            else
                            {
                                msg = "后翻卡>>>>写卡失败";
                            }
                        }
                        // The tag is disconnected after the write, whether the write succeeded or
                        // not.
                        rfidlib_reader.RDR_TagDisconnect(RFID.hreader, tagHandle);
                    }
                    else
                    {
                        // Only a failed connect sets a message here. A failed inventory or report
                        // parse leaves msg as it was.
                        msg = "未读取到卡片";
                    }
                }
                // Runs whenever inventory succeeded, whatever the parse, connect or write outcome.
                rfidlib_reader.RDR_GetTagDataReport(RFID.hreader, (uint)rfidlib_reader_def.RFID_READER_REPORT_MODE.RFID_READER_REPORT_MODE_TAG_UPDATE);
            }
        }
    }
}
