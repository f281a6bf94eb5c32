/*
 * Holds the DFU operation side of STDFUFiles.dll: operation and return-code constants, sector-type
 * flags, P/Invoke declarations for device mappings and threaded operations, and structs laid out
 * to match the native ones. STDFUPRT_CreateMappingFromDevice returns a native pointer and an
 * alternate count. The helpers walk that pointer as a packed array of MAPPING entries, and from
 * one entry follow pSectors into its MAPPINGSECTOR array. A caller-filled DFUThreadContext goes by
 * ref to LaunchOperation, and the operation code it returns is then passed to GetOperationStatus
 * and StopOperation together with the context.
 */
using System;
using System.Runtime.InteropServices;
using VelriFen.Globals;

namespace DFUOperation
{
    public class STDFUPRTINC
    {
        // Constants
        public const int Max_Path = 260;

        /// <summary>
        /// These values select the action, both in DFUThreadContext.Operation and in the uint
        /// Operation argument of STDFUFILES_FilterImageForOperation.
        /// </summary>
        public const int OPERATION_DETACH = 0;
        public const int OPERATION_RETURN = 1;
        public const int OPERATION_UPLOAD = 2;
        public const int OPERATION_ERASE = 3;
        public const int OPERATION_UPGRADE = 4;

        // DFU Operation Return Codes
        public const int STDFUPRT_ERROR_OFFSET = (0x12345000);
        /// <summary>
        /// These codes are int while the API returns uint. Every value is below int.MaxValue, so a
        /// cast compares exactly. NOERROR equals STDFUFILES_NOERROR, and each error is 0x12345000
        /// plus a small number.
        /// </summary>
        public const int STDFUPRT_NOERROR = (0x12340000);
        public const int STDFUPRT_UNABLETOLAUNCHDFUTHREAD = (0x12345001);
        public const int STDFUPRT_DFUALREADYRUNNING = (0x12345007);
        public const int STDFUPRT_BADPARAMETER = (0x12345008);
        public const int STDFUPRT_BADFIRMWARESTATEMACHINE = (0x12345009);
        public const int STDFUPRT_UNEXPECTEDERROR = (0x1234500A);
        public const int STDFUPRT_DFUERROR = (0x1234500B);
        public const int STDFUPRT_RETRYERROR = (0x1234500C);
        public const int STDFUPRT_UNSUPPORTEDFEATURE = (0x1234500D);

        // Sector Type
        public const byte BIT_READABLE = 1;
        /// <summary>
        /// These flags are combined in MAPPINGSECTOR.bSectorType. For example, 7 means readable,
        /// erasable and writeable, and 5 means readable and writeable but not erasable. Test a
        /// single flag with (bSectorType &amp; BIT_ERASABLE) != 0.
        /// </summary>
        public const byte BIT_ERASABLE = 2;
        public const byte BIT_WRITEABLE = 4;

        // DFU Operation API
        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUPRT_CreateMappingFromDevice([MarshalAs(UnmanagedType.LPStr)]string szDevLink,
            ref IntPtr ppMapping, ref uint pNbAlternates);

        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUPRT_DestroyMapping(ref IntPtr ppMapping);
        
        /// <summary>
        /// The context is marshalled in and back out. The code written into pOperation identifies
        /// the running operation for the status and stop calls.
        /// </summary>
        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUPRT_LaunchOperation(ref DFUThreadContext pContext, ref uint pOperation);

        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUPRT_GetOperationStatus(uint OperationCode, ref DFUThreadContext pContext);

        /// <summary>
        /// The context as it stood when the operation stopped is written back into pLastContext.
        /// </summary>
        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUPRT_StopOperation(uint OperationCode, ref DFUThreadContext pLastContext);

        // Helper Functions
        public static string STStringFromCLSID(GUID rclsid)
        {
            // Doubled braces produce literal braces, giving a registry-style {8-4-4-4-12} hex
            // string. For example, Data1 = 1 and Data2 = 2 begin "{00000001-0002-". Data4 must
            // have at least 8 entries, or indexing throws.
            return string.Format("{{{0:X8}-{1:X4}-{2:X4}-{3:X2}{4:X2}-{5:X2}{6:X2}{7:X2}{8:X2}{9:X2}{10:X2}}}", 
                rclsid.Data1, rclsid.Data2, rclsid.Data3,
                rclsid.Data4[0], rclsid.Data4[1], rclsid.Data4[2], rclsid.Data4[3],
                rclsid.Data4[4], rclsid.Data4[5], rclsid.Data4[6], rclsid.Data4[7]);
        }
        
        /// <summary>
        /// This reads the entry through GetMapping and turns its fixed 260-byte Name array into a
        /// string with StrHelper.AscArr2Str.
        /// </summary>
        public static string GetMappingName(IntPtr pMappings, int mappingIdx)
        {
            string sName = "";
            MAPPING mapping = new MAPPING();

            if (GetMapping(pMappings, mappingIdx, ref mapping))
            {
                sName = StrHelper.AscArr2Str(mapping.Name);
                return sName;
            }

            return "";
        }

        public static bool GetMapping(System.IntPtr pMappings, int mappingIdx, ref STDFUPRTINC.MAPPING mapping)
        {
            // No bound is checked here, and the method returns true in every case, so mappingIdx
            // must stay below the alternate count. With Pack = 1, a 64-bit process has entries of
            // 1 + 260 + 4 + 8 = 273 bytes, so index 2 starts 546 bytes in.
            IntPtr pMapping = pMappings + mappingIdx*Marshal.SizeOf(typeof (STDFUPRTINC.MAPPING));
            object obj1 = Marshal.PtrToStructure(pMapping, typeof (STDFUPRTINC.MAPPING));
            mapping = (MAPPING) obj1;
            return true;
        }

        public static bool GetSectorFromMapping(STDFUPRTINC.MAPPING mapping, int sectorIdx,
            ref STDFUPRTINC.MAPPINGSECTOR sector)
        {
            // An index equal to or above NbSectors returns false before any memory is read,
            // leaving sector unchanged.
            if (sectorIdx >= mapping.NbSectors) 
                return false;

            // MAPPINGSECTOR packs to 4·4 + 1 + 4 = 21 bytes, so sector 3 is read at pSectors + 63.
            IntPtr pSymSector = mapping.pSectors + sectorIdx * Marshal.SizeOf(typeof(STDFUPRTINC.MAPPINGSECTOR));

            object obj1 = Marshal.PtrToStructure(pSymSector, typeof(STDFUPRTINC.MAPPINGSECTOR));
            sector = (STDFUPRTINC.MAPPINGSECTOR)obj1;

            return true;
        }

        public static bool GetSectorFromMapping(IntPtr pMappings, int mappingIdx, int sectorIdx, 
            ref STDFUPRTINC.MAPPINGSECTOR sector)
        {
            STDFUPRTINC.MAPPING mapping = new STDFUPRTINC.MAPPING();

            if (GetMapping(pMappings, mappingIdx, ref mapping))
            {
                return GetSectorFromMapping(mapping, sectorIdx, ref sector);
            }

            return false;
        }

        // DFU Structures
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct DFUIMAGEELEMENT
        {
            /// <summary>
            /// Data points to dwDataLength bytes of image content that belong at dwAddress.
            /// </summary>
            public uint dwAddress;
            public uint dwDataLength;
            public IntPtr Data;
        }

        /// <summary>
        /// Pack = 1 keeps this struct at six bytes, matching the GETSTATUS reply of the USB DFU
        /// class. bwPollTimeout holds its three raw bytes, unconverted.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DFUSTATUS
        {
            public byte bStatus;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] bwPollTimeout;
            public byte bState;
            public byte iString;
        }

    
        /// <summary>
        /// The caller fills the GUIDs, Operation, hImage and the 260-byte szDevLink buffer. Because
        /// this struct is passed by ref, the progress fields such as Percent, the current block and
        /// address, and ErrorCode are copied back after each native call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct DFUThreadContext
        {
            public GUID DfuGUID;
            public GUID AppGUID;
            public int Operation;
            public int bDontSendFFTransfersForUpgrade;
            public IntPtr hImage;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = Max_Path)]
            public byte[] szDevLink;
            public uint dwTag;
            public byte Percent;
            public ushort wTransferSize;
            public DFUSTATUS LastDFUStatus;
            public int CurrentRequest;
            public uint CurrentNBlock;
            public uint CurrentLength;
            public uint CurrentAddress;
            public uint CurrentImageElement;
            public uint ErrorCode;
            public IntPtr hDevice;
        }

        /// <summary>
        /// Four fields make the standard 16-byte GUID layout, with Data4 fixed at eight inline
        /// bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct GUID
        {
            public uint Data1;
            public ushort Data2;
            public ushort Data3;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Data4;
        }

        /// <summary>
        /// Pack = 1 removes the padding after the single nAlternate byte, so the managed size
        /// matches the native array stride that GetMapping steps by.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct MAPPING
        {
            public byte nAlternate;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = Max_Path)]
            public byte[] Name;
            public uint NbSectors;
            public IntPtr pSectors;
        }

        /// <summary>
        /// The 21-byte packed size is the stride GetSectorFromMapping uses. bSectorType holds the
        /// BIT_* flags, and UseForOperation is an int BOOL.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        public struct MAPPINGSECTOR
        {
            public uint dwStartAddress;
            public uint dwAliasedAddress;
            public uint dwSectorIndex;
            public uint dwSectorSize;
            public byte bSectorType;
            public int UseForOperation;
        }

    }
}
