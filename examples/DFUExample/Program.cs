using System;
using System.Runtime.InteropServices;
using System.Text;
using DFUOperation;

namespace DFUExample
{
    /// <summary>
    /// "DFUExample.exe file.dfu" opens a DfuSe file through STDFUFILES and prints the device ids, each image's target
    /// name and its elements' addresses and sizes; "DFUExample.exe -make file.dfu" first writes a small one (two
    /// images) through the library's own create functions. An error prints the library's code.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string path = args[args.Length - 1];
            uint ret = args[0] == "-make" ? Make(path) : STDFUFILES.STDFUFILES_NOERROR;
            if (ret == STDFUFILES.STDFUFILES_NOERROR)
                ret = Print(path);
            if (ret != STDFUFILES.STDFUFILES_NOERROR)
                Console.WriteLine("error 0x{0:X8}", ret);
            return ret == STDFUFILES.STDFUFILES_NOERROR ? 0 : 1;
        }

        static uint Print(string path)
        {
            IntPtr hFile = IntPtr.Zero;
            ushort vid = 0, pid = 0, bcd = 0;
            byte nbImages = 0;
            uint ret = STDFUFILES.STDFUFILES_OpenExistingDFUFile(path, ref hFile, ref vid, ref pid, ref bcd, ref nbImages);
            if (ret != STDFUFILES.STDFUFILES_NOERROR)
                return ret;
            Console.WriteLine("VID 0x{0:X4} PID 0x{1:X4} BCD 0x{2:X4}, {3} image(s)", vid, pid, bcd, nbImages);
            for (int i = 0; i < nbImages; i++)
            {
                IntPtr hImage = IntPtr.Zero;
                byte alternate = 0;
                uint nbElements = 0;
                StringBuilder name = new StringBuilder(256);
                STDFUFILES.STDFUFILES_ReadImageFromDFUFile(hFile, i, ref hImage);
                STDFUFILES.STDFUFILES_GetImageAlternate(hImage, ref alternate);
                STDFUFILES.STDFUFILES_GetImageName(hImage, name);
                STDFUFILES.STDFUFILES_GetImageNbElement(hImage, ref nbElements);
                Console.WriteLine("image {0}: alternate {1}, target \"{2}\", {3} element(s)", i, alternate, name, nbElements);
                for (uint e = 0; e < nbElements; e++)
                {
                    STDFUPRTINC.DFUIMAGEELEMENT element = new STDFUPRTINC.DFUIMAGEELEMENT();
                    STDFUFILES.STDFUFILES_GetImageElement(hImage, e, ref element);
                    Console.WriteLine("  element {0}: address 0x{1:X8}, {2} bytes", e, element.dwAddress, element.dwDataLength);
                }
                STDFUFILES.STDFUFILES_DestroyImage(ref hImage);
            }
            return STDFUFILES.STDFUFILES_CloseDFUFile(hFile);
        }

        static uint Make(string path)
        {
            IntPtr hFile = IntPtr.Zero;
            uint ret = STDFUFILES.STDFUFILES_CreateNewDFUFile(path, ref hFile, 0x0483, 0xDF11, 0x0200);
            if (ret != STDFUFILES.STDFUFILES_NOERROR)
                return ret;
            string[] names = { "Internal Flash", "Option Bytes" };
            uint[][] addrs = { new uint[] { 0x08000000, 0x08004000 }, new uint[] { 0x1FFFF800 } };
            for (byte i = 0; i < names.Length; i++)
            {
                IntPtr hImage = IntPtr.Zero;
                STDFUFILES.STDFUFILES_CreateImage(ref hImage, i);
                STDFUFILES.STDFUFILES_SetImageName(hImage, names[i]);
                for (uint e = 0; e < addrs[i].Length; e++)
                {
                    byte[] data = new byte[16 * (e + 1)];
                    GCHandle pin = GCHandle.Alloc(data, GCHandleType.Pinned);
                    STDFUPRTINC.DFUIMAGEELEMENT element = new STDFUPRTINC.DFUIMAGEELEMENT { dwAddress = addrs[i][e], dwDataLength = (uint)data.Length, Data = pin.AddrOfPinnedObject() };
                    STDFUFILES.STDFUFILES_SetImageElement(hImage, e, 1, element);
                    pin.Free();
                }
                STDFUFILES.STDFUFILES_AppendImageToDFUFile(hFile, hImage);
                STDFUFILES.STDFUFILES_DestroyImage(ref hImage);
            }
            return STDFUFILES.STDFUFILES_CloseDFUFile(hFile);
        }
    }
}
