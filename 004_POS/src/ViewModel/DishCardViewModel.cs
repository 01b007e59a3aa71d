/*
 * Builds tabs of dish entries and writes the chosen dish's ID onto an ISO 15693 RFID tag. The
 * constructor reads the child categories of the type whose T_ID is '2' and groups the cached
 * CashRegisterVariable.commoditys into one tab per category, wrapping names for display. It also
 * checks that a tag is present. MakingCardCmd passes the chosen entry to ExcuteMakingCard. That
 * method inventories, connects to the reported tag by UID, writes one block, disconnects and
 * reports the outcome in dishCard.msg.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.CommandWpf;
using POS.Model.Models;
using POS.ViewModel.DAL;
using POS.Model.MySQL;
using POS.ViewModel.BLL;
using POS.ViewModel.DLL;

namespace POS.ViewModel
{
    public class DishCardViewModel : ViewModelBase
    {
        private DishCardModel _dishCard;
        private RelayCommand<DishCardData> makingCardCmd;

        public DishCardViewModel()
        {
            _dishCard = new DishCardModel();
            
            // The self-join keeps only categories whose parent row has T_ID '2'. Each becomes one
            // tab, even one with no dishes.
            List<commodity_type_record> types = SqlDbHelper.GetList<commodity_type_record>(@"SELECT a.* FROM commodity_type_record a INNER JOIN commodity_type_record b ON a.P_ID = b.SEQNO WHERE b.T_ID = '2';");
            foreach (var item in types)
            {
                // Dishes come from the in-memory commodity cache rather than the database, matched
                // on CT_ID equal to the category's SEQNO.
                List<commodity_record> list = CashRegisterVariable.commoditys.Where(x => x.CT_ID == item.SEQNO).ToList();
                DishCardTab tab = new DishCardTab
                {
                    header = item.TYPE_NAME
                };
                if (list.Count > 0)
                {
                    foreach (var record in list)
                    {
                        DishCardData data = new DishCardData();
                        // Wraps the name every five characters for the card button. A 12-character
                        // name becomes 5 characters, a line break, 5 characters, a line break and
                        // 2 characters.
                        if (record.CI_NAME.Length > 5)
                        {
                            string readyWords = record.CI_NAME;
                            string completedWords = string.Empty;
                            while (readyWords.Length > 5)
                            {
                                completedWords += readyWords.Substring(0, 5) + "\r\n";
                                readyWords = readyWords.Substring(5);
                            }
                            completedWords += readyWords;
                            data.CI_NAME = completedWords;
                        }
                        else
                        {
                            data.CI_NAME = record.CI_NAME;
                        }
                        // CI_ID is kept as a string here and parsed back to an int when the card
                        // is written.
                        data.CI_ID = record.CI_ID.ToString();
                        tab.list.Add(data);
                    }
                }
                dishCard.list.Add(tab);
            }

            // Sets a prompt only when no tag is found; otherwise msg stays unset.
            var tags = RFID.ReadRFID();
            if (tags.Count == 0)
            {
                dishCard.msg = "请放入RFID标签";
            }
        }

        public DishCardModel dishCard
        {
            get
            {
                return _dishCard;
            }
            set
            {
                _dishCard = value;
                RaisePropertyChanged(() => dishCard);
            }
        }
        /// <summary>
        /// 写卡
        /// </summary>
        public RelayCommand<DishCardData> MakingCardCmd
        {
            get
            {
                if (makingCardCmd == null)
                {

                    return (new RelayCommand<DishCardData>(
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

        /// <summary>
        /// Each reader call's state of 0 is treated as success. Any other value stops the chain and
        /// picks a message.
        /// </summary>
        public void ExcuteMakingCard(DishCardData data)
        {
            int state;
            byte[] antennaSel = new byte[64];
            byte antennaSelCount = 0x00;
            UIntPtr invenParamSpecList = UIntPtr.Zero;
            state = rfidlib_reader.RDR_TagInventory(RFID.hreader, RFID.AIType, antennaSelCount, antennaSel, invenParamSpecList);
            if (state == 0)
            {
                // Fetches the report once, without a new inventory. It is then parsed for one
                // tag's UID.
                UIntPtr tagReport = rfidlib_reader.RDR_GetTagDataReport(RFID.hreader, (uint)rfidlib_reader_def.RFID_READER_REPORT_MODE.RFID_READER_REPORT_MODE_NON_INVENTORY_ONCE);
                byte[] uid = new byte[64];
                byte[] otherdata = new byte[40];
                uint uidlen = 8;
                uint otherLen = Convert.ToUInt32(otherdata.Length);
                state = rfidlib_aip_iso15693.ISO15693_ParseInventoryReadReport(tagReport, uid, ref uidlen, otherdata, ref otherLen);
                if (state == 0)
                {
                    // Only the first 8 bytes of the UID buffer are used. They are turned into hex
                    // and back into bytes for the addressed connect.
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
                        // The block holds CI_ID as six hex digits followed by the hex of 110. For
                        // example, CI_ID 26 gives "1a", padded to "00001a", then "00001a6e", which
                        // is four bytes written to block 9.
                        string blockHex = Convert.ToString(Convert.ToInt32(data.CI_ID), 16);
                        while (blockHex.Length < 6)
                        {
                            blockHex = "0" + blockHex;
                        }
                        blockHex = blockHex + Convert.ToString(110, 16);
                        byte[] bData = writeCard.StringToByteArrayFastest(blockHex);
                        state = rfidlib_aip_iso15693.ISO15693_WriteMultipleBlocks(RFID.hreader, tagHandle, blockAddr, blockCount, bData, Convert.ToUInt32(bData.Length));
                        if (state == 0)
                        {
                            // Strips the display line breaks so the message shows the dish name on
                            // one line.
                            dishCard.msg = data.CI_NAME.Replace("\r\n", "") + ">>>>写卡成功";
                        }
                        else
                        {
                            dishCard.msg = data.CI_NAME.Replace("\r\n", "") + ">>>>写卡失败";
                        }
                        // The tag is disconnected after the write, whether the write succeeded or
                        // not.
                        rfidlib_reader.RDR_TagDisconnect(RFID.hreader, tagHandle);
                    }
                    else
                    {
                        dishCard.msg = "未读取到卡片";
                    }
                }
                else
                {
                    dishCard.msg = "未读取到卡片";
                }
                // Runs whenever inventory succeeded, whatever the parse, connect or write outcome.
                rfidlib_reader.RDR_GetTagDataReport(RFID.hreader, (uint)rfidlib_reader_def.RFID_READER_REPORT_MODE.RFID_READER_REPORT_MODE_TAG_UPDATE);
            }
            else
            {
                dishCard.msg = "未打开RFID";
            }
        }
    }
}
