/*
 * Builds tabbed lists of production cards from the local meal line and meter tables, and writes a
 * chosen card's id onto an ISO 15693 RFID tag. The constructor loads both tables once, groups
 * meters under their meal line by MK_TYPE_ID and wraps long names for display. It then checks the
 * reader and shows a prompt when no tag is present. MakingCardCmd hands the clicked
 * ProductionCardData to ExcuteMakingCard. That method runs inventory, parses the report for a UID,
 * connects to that tag, writes one block and disconnects, using the shared RFID.hreader and
 * RFID.AIType. Every outcome is reported only through productionCard.msg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using POS.Model.Models;
using POS.ViewModel.DLL;
using POS.ViewModel.BLL;

namespace POS.ViewModel
{
    public class ProductionCardViewModel : ViewModelBase
    {
        #region 属性

        private ProductionCardModel _productionCard;
        private RelayCommand<ProductionCardData> makingCardCmd;

        #endregion

        public ProductionCardViewModel()
        {
            _productionCard = new ProductionCardModel();
            // Both tables are read in full; meters are fetched once and filtered in memory for
            // each line instead of being queried per line.
            var mealLines= DAL.SqlDbHelper.GetList<Model.MySQL.tf_meal_line_record>("select * from tf_meal_line_record");
            var meters = DAL.SqlDbHelper.GetList<Model.MySQL.tf_mk_meter_record>("select * from tf_mk_meter_record");
            foreach (var item in mealLines)
            {
                List<Model.MySQL.tf_mk_meter_record> lineMeters = meters.Where(x => x.MK_TYPE_ID == item.MK_TYPE_ID).ToList();
                // A meal line with no matching meter gets no tab at all.
                if(lineMeters.Count>0)
                {
                    ProductionCardTab tab = new ProductionCardTab();
                    tab.header = item.MK_TYPE_NAME;
                    foreach (var meter in lineMeters)
                    {
                        ProductionCardData cardData = new ProductionCardData();
                        // Names longer than five characters are cut into five-character lines
                        // joined by \r\n, so "ABCDEFGHIJKL" becomes "ABCDE\r\nFGHIJ\r\nKL"; a name
                        // of exactly five is kept as is. MK_NAME must not be null here.
                        if(meter.MK_NAME.Length>5)
                        {
                            string readyWords = meter.MK_NAME;
                            string completedWords = "";
                            while (readyWords.Length>5)
                            {
                                completedWords += readyWords.Substring(0, 5) + "\r\n";
                                readyWords = readyWords.Substring(5);
                            }
                            completedWords += readyWords;
                            cardData.MK_NAME = completedWords;
                        }
                        else { cardData.MK_NAME = meter.MK_NAME; }
                        
                        // The id is kept as a string; ExcuteMakingCard turns it back into an int
                        // with Convert.ToInt32 before encoding it.
                        cardData.MK_ID = meter.MK_ID.ToString();
                        tab.list.Add(cardData);
                    }
                    productionCard.list.Add(tab);
                }
            }

            // Only the number of tags read is used; with one or more tags msg keeps whatever the
            // new model holds.
            var tagCount = RFID.ReadRFID().Count;
            if (tagCount==0)
            {
                productionCard.msg = "请放入RFID标签";
            }
        }

        #region
        public ProductionCardModel productionCard
        {
            get
            {
                return _productionCard;
            }
            set
            {
                _productionCard = value;
                RaisePropertyChanged(() => productionCard);
            }
        }

        /// <summary>
        /// 保存按钮命令
        /// </summary>
        public RelayCommand<ProductionCardData> MakingCardCmd
        {
            get
            {
                // While the field is null, each read of the property builds a new command around
                // ExcuteMakingCard without storing it; a command assigned through the setter is
                // returned instead.
                if (makingCardCmd == null)
                {
                    return new RelayCommand<ProductionCardData>((p) =>
                    {
                        ExcuteMakingCard(p);
                    });
                }
                return makingCardCmd;
            }
            set
            {
                makingCardCmd = value;
            }
        }

        
        #endregion

        #region 方法
        
        /// <summary>
        /// 写卡
        /// </summary>
        public   void ExcuteMakingCard(ProductionCardData data)       
        {
            byte[] antennaSel = new byte[64];

            // The antenna buffer is passed with a selection count of zero.
            byte antennaSelCount = 0x00;
            UIntPtr invenParamSpecList = System.UIntPtr.Zero;
            UIntPtr tagHandle = System.UIntPtr.Zero;
            int fret;
            // A return of 0 means success for every reader call in this method; a failed inventory
            // ends with the "未打开RFID" message.
            fret = rfidlib_reader.RDR_TagInventory(RFID.hreader, RFID.AIType, antennaSelCount, antennaSel, invenParamSpecList);
            if (fret == 0)
            {
                UIntPtr tagReport = rfidlib_reader.RDR_GetTagDataReport(RFID.hreader, (uint)rfidlib_reader_def.RFID_READER_REPORT_MODE.RFID_READER_REPORT_MODE_NON_INVENTORY_ONCE);
                byte[] uid = new byte[64];
                byte[] otherData = new byte[40];
                // uidLen starts at 8 and is passed by ref, but the hex conversion below always
                // takes the first 8 bytes of the uid buffer.
                uint uidLen = 8;
                uint otherDataLen = (uint)otherData.Length;
                fret = rfidlib_aip_iso15693.ISO15693_ParseInventoryReadReport(tagReport, uid, ref uidLen, otherData, ref otherDataLen);
                if (fret == 0)
                {
                    // The 8 UID bytes become a 16-character hex string with the dashes removed.
                    // WriteCard.StringToByteArrayFastest then produces the byte array that Connect
                    // receives.
                    string uidHex = BitConverter.ToString(uid, 0, 8).Replace("-", string.Empty);
                    WriteCard wc = new WriteCard();                       
                    byte[] uidBt = wc.StringToByteArrayFastest(uidHex);
                    uint target_mode = 1;
                    byte addressed = 1;           
                    // Connects in the mode given by target_mode 1 and addressed 1 to the tag with
                    // this UID; tagHandle is set only on success and is needed for the write and
                    // the disconnect.
                    fret = rfidlib_aip_iso15693.ISO15693_Connect(RFID.hreader, target_mode, addressed, uidBt, ref tagHandle);
                    if (fret == 0)
                    {
                        uint blkAddr = 9;     // Address of the block to write
                        uint blkTotal = 1;
                        // MK_ID is written as hex, left-padded to six digits, followed by "64",
                        // which is 100 in hex. For example MK_ID "26" gives "1a", then "00001a",
                        // then "00001a64", which is eight hex characters for the single block at
                        // address 9. Ids above 0xFFFFFF give more than six digits.
                        string blkDataSt = Convert.ToString(Convert.ToInt32(data.MK_ID), 16);
                        while (blkDataSt.Length < 6)
                        {
                            blkDataSt = "0" + blkDataSt;
                        }
                        blkDataSt += Convert.ToString(100, 16);
                        byte[] blkData = wc.StringToByteArrayFastest(blkDataSt);
                        fret = rfidlib_aip_iso15693.ISO15693_WriteMultipleBlocks(RFID.hreader, tagHandle, blkAddr, blkTotal, blkData, (uint)blkData.Length);
                        if (fret == 0)
                        {
                            // The \r\n breaks added by the name wrapping are removed so the
                            // message shows the name on one line.
                            productionCard.msg = data.MK_NAME.Replace("\r\n", "") + ">>>>写卡成功";
                        }
                        else
                        {
                            productionCard.msg = data.MK_NAME.Replace("\r\n", "") + ">>>>写卡失败";
                        }
                        // Disconnect runs after any write attempt once Connect has succeeded,
                        // whether the write passed or failed.
                        rfidlib_reader.RDR_TagDisconnect(RFID.hreader, tagHandle);
                    }
                    else
                    {
                        productionCard.msg = "未读取到卡片";
                    }
                }
                else
                {
                    productionCard.msg = "未读取到卡片";
                }

                // Back to tag-update mode once the report is read; the result is not used.
                tagReport = rfidlib_reader.RDR_GetTagDataReport(RFID.hreader, (uint)rfidlib_reader_def.RFID_READER_REPORT_MODE.RFID_READER_REPORT_MODE_TAG_UPDATE);
            }
            else
            {
                productionCard.msg = "未打开RFID";
            }
        #endregion
        }
    }
}
