// Stand-in for the RFID reader SDK's managed wrappers (rfidlib_reader, rfidlib_aip_iso15693,
// rfidlib_reader_def, EnumRfReadTagDataReportOption), which call the vendor's native reader
// library. That library and its reader are not here: this plain stand-in is a machine with no
// reader attached. Opening fails, an inventory finds nothing and every report handle is zero, so
// the POS shows "no reader / no tag" exactly as it does on a till whose reader is unplugged.
using System;

namespace POS.ViewModel.DLL
{
    /// <summary>
    /// Error code returned by every call that needs a reader or a tag.
    /// </summary>
    internal static class NoDevice
    {
        public const int Error = -1;
    }

    public enum EnumRfReadTagDataReportOption
    {
        RF_READ_TAG_DATA_REPORT_OPTION_PACKET = 1,
        RF_READ_TAG_DATA_REPORT_OPTION_RESET = 2
    }

    public class rfidlib_reader_def
    {
        public enum RFID_READER_REPORT_MODE
        {
            RFID_READER_REPORT_MODE_NON_INVENTORY_ONCE = 1,
            RFID_READER_REPORT_MODE_TAG_UPDATE = 2
        }
    }

    public class rfidlib_reader
    {
        /// <summary>No driver folder is read: there is no reader to drive.</summary>
        public static int RDR_LoadReaderDrivers(string path)
        {
            return 0;
        }

        /// <summary>No reader answers on any port: the handle stays zero.</summary>
        public static int RDR_Open(string connStr, ref UIntPtr hrOut)
        {
            hrOut = UIntPtr.Zero;
            return NoDevice.Error;
        }

        public static int RDR_Close(UIntPtr hr)
        {
            return 0;
        }

        /// <summary>No tag is ever connected here, so there is none to release.</summary>
        public static int RDR_TagDisconnect(UIntPtr hr, UIntPtr hTag)
        {
            return NoDevice.Error;
        }

        /// <summary>Inventory fails: no reader, no tag.</summary>
        public static int RDR_TagInventory(UIntPtr hr, byte AIType, byte AntennaSelCount, byte[] AntennaSel, UIntPtr InvenParamSpecList)
        {
            return NoDevice.Error;
        }

        /// <summary>No report: the zero handle ends the callers' report loops.</summary>
        public static UIntPtr RDR_GetTagDataReport(UIntPtr hr, uint option)
        {
            return UIntPtr.Zero;
        }

        public static UIntPtr RDR_CreateInvenParamSpecList()
        {
            return UIntPtr.Zero;
        }

        public static int RDR_SetCommuImmeTimeout(UIntPtr hr)
        {
            return 0;
        }

        public static int RDR_ResetCommuImmeTimeout(UIntPtr hr)
        {
            return 0;
        }

        public static int RDR_SetAcessAntenna(UIntPtr hr, byte AntennaID)
        {
            return NoDevice.Error;
        }

        public static int DNODE_Destroy(UIntPtr dn)
        {
            return 0;
        }
    }

    public class rfidlib_aip_iso15693
    {
        public static UIntPtr ISO15693_CreateInvenParam(UIntPtr InvenParamSpecList, byte AntennaID, byte en_afi, byte afi, byte slot_type)
        {
            return UIntPtr.Zero;
        }

        public static int ISO15693_SetInvenReadParam(UIntPtr hAI, byte readSecSta, uint startAddr, uint numOfBlocks)
        {
            return NoDevice.Error;
        }

        public static int ISO15693_ParseInventoryReadReport(UIntPtr hReport, byte[] uid, ref uint uidLen, byte[] data, ref uint dataLen)
        {
            uidLen = 0;
            dataLen = 0;
            return NoDevice.Error;
        }

        public static int ISO15693_Connect(UIntPtr hr, uint mode, byte addressed, byte[] uid, ref UIntPtr ht)
        {
            ht = UIntPtr.Zero;
            return NoDevice.Error;
        }

        public static int ISO15693_ReadSingleBlock(UIntPtr hr, UIntPtr ht, byte readSecSta, uint blkAddr, byte[] buffer, uint bufLen, ref uint bytesRead)
        {
            bytesRead = 0;
            return NoDevice.Error;
        }

        public static int ISO15693_WriteMultipleBlocks(UIntPtr hr, UIntPtr ht, uint blkAddr, uint numOfBlks, byte[] data, uint dataLen)
        {
            return NoDevice.Error;
        }
    }
}
