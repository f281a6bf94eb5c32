/*
 * Declares the P/Invoke entry points of the native STDFUFiles.dll that open, create, read and
 * build DFU files and images, together with the status codes they return. Files and images are
 * reached only through IntPtr handles: an open or create call writes a handle into a ref argument,
 * and later calls pass that handle by value. Nothing on the managed side frees these handles, so
 * CloseDFUFile, DestroyImageElement and DestroyImage are the only release calls declared here. All
 * calls use StdCall and ANSI path strings, and all but GetImageSize return a uint status to
 * compare with the constants below.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace DFUOperation
{
    public class STDFUFILES
    {
        // API Error Codes
        public const uint STDFUFILES_ERROR_OFFSET = 0x12346000;
        /// <summary>
        /// Success sits below the error block rather than being derived from the offset. Each error
        /// is the offset plus a small number, so BADSUFFIX is 0x12346002, UNEXPECTEDERROR
        /// 0x1234600A and FILEGENERALERROR 0x1234600D.
        /// </summary>
        public const uint STDFUFILES_NOERROR = 0x12340000;
        public const uint STDFUFILES_BADSUFFIX = (STDFUFILES_ERROR_OFFSET + 2);
        public const uint STDFUFILES_UNABLETOOPENFILE = (STDFUFILES_ERROR_OFFSET + 3);
        public const uint STDFUFILES_UNABLETOOPENTEMPFILE = (STDFUFILES_ERROR_OFFSET + 4);
        public const uint STDFUFILES_BADFORMAT = (STDFUFILES_ERROR_OFFSET + 5);
        public const uint STDFUFILES_BADADDRESSRANGE = (STDFUFILES_ERROR_OFFSET + 6);
        public const uint STDFUFILES_BADPARAMETER = (STDFUFILES_ERROR_OFFSET + 8);
        public const uint STDFUFILES_UNEXPECTEDERROR = (STDFUFILES_ERROR_OFFSET + 10);
        public const uint STDFUFILES_FILEGENERALERROR = (STDFUFILES_ERROR_OFFSET + 13);

        /// <summary>
        /// The path is marshalled as an ANSI string. The ref arguments let the native side write
        /// back the file handle, VID, PID, bcd value and image count, and a byte count limits the
        /// reported images to 0–255.
        /// </summary>
        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_OpenExistingDFUFile([MarshalAs(UnmanagedType.LPStr)] string pPathFile,
            ref IntPtr phFile, ref ushort pVid, ref ushort pPid, ref ushort pBcd,
            ref byte pNbImages);

        /// <summary>
        /// Unlike the open call, VID, PID and bcd go in by value here; only the new file handle
        /// comes back, through phFile.
        /// </summary>
        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_CreateNewDFUFile([MarshalAs(UnmanagedType.LPStr)] string pPathFile,
            ref IntPtr phFile, ushort Vid, ushort Pid, ushort Bcd);

        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_CloseDFUFile(IntPtr hFile);

        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_AppendImageToDFUFile(IntPtr hFile, IntPtr Image);

        /// <summary>
        /// Rank picks which image to read, and the resulting image handle is written into pImage.
        /// </summary>
        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_ReadImageFromDFUFile(IntPtr hFile, int Rank, ref IntPtr pImage);



        /// <summary>
        /// nAlternate is a byte, the same width as MAPPING.nAlternate and the nAlternate of
        /// CreateImage.
        /// </summary>
        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_ImageFromFile([MarshalAs(UnmanagedType.LPStr)] string pPathFile,
            ref IntPtr pImage, byte nAlternate);

        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_ImageToFile([MarshalAs(UnmanagedType.LPStr)] string pPathFile,
            IntPtr Image);

        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_CreateImage(ref IntPtr pHandle, byte nAlternate);
        /// <summary>
        /// The MAPPING is passed by ref, so its 260-byte Name buffer and its pSectors pointer are
        /// marshalled across as part of the call.
        /// </summary>
        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_CreateImageFromMapping(ref IntPtr pHandle, ref STDFUPRTINC.MAPPING pMapping);
        
        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_DuplicateImage(IntPtr hSource, ref IntPtr pDest);
        
        /// <summary>
        /// Operation takes one of the STDFUPRTINC.OPERATION_* values, which are declared as int and
        /// must be cast to uint here. bTruncateLeadFFForUpgrade is a Win32-style BOOL: 0 means
        /// false and any other value true.
        /// </summary>
        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_FilterImageForOperation(IntPtr Handle, ref STDFUPRTINC.MAPPING pMapping,
            uint Operation, int bTruncateLeadFFForUpgrade);
        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_DestroyImageElement(IntPtr Handle, uint dwRank);

        /// <summary>
        /// Among the image calls, only this one takes the handle by ref, which lets the native side
        /// write to the caller's handle variable.
        /// </summary>
        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_DestroyImage(ref IntPtr pHandle);

        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_GetImageAlternate(IntPtr Handle, ref byte pAlternate);

        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_GetImageNbElement(IntPtr Handle, ref uint pNbElements);

        /// <summary>
        /// No buffer length is passed, so the StringBuilder must already have enough capacity for
        /// the whole name and its terminator before the call.
        /// </summary>
        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_GetImageName(IntPtr Handle, StringBuilder Name);

        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_SetImageName(IntPtr Handle, [MarshalAs(UnmanagedType.LPStr)] string Name);

        /// <summary>
        /// bInsert is an int BOOL. The element is passed by value, so its Data pointer must
        /// reference dwDataLength readable bytes while the call runs.
        /// </summary>
        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_SetImageElement(IntPtr Handle, uint dwRank, int bInsert,
            STDFUPRTINC.DFUIMAGEELEMENT Element);

        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_GetImageElement(IntPtr Handle, uint dwRank,
            ref STDFUPRTINC.DFUIMAGEELEMENT pElement);

        /// <summary>
        /// The result is the size itself rather than a status code, so it cannot be checked against
        /// the STDFUFILES_* constants.
        /// </summary>
        [DllImport("STDFUFiles.dll", SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern uint STDFUFILES_GetImageSize(IntPtr Image);
    }
}
