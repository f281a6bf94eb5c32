using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using DFUOperation;
using Xunit;

namespace Tests.DFUOperation
{
    /// <summary>The DfuSe declarations over the file library's stand-in (stubs/STDFUFiles).</summary>
    public class STDFUFILESTests
    {
        const uint OK = STDFUFILES.STDFUFILES_NOERROR;

        [Fact]
        public void AFileBuiltThroughTheDeclarationsReadsBackItsIdsImagesAndElements()
        {
            string path = Path.GetTempFileName();
            IntPtr hFile = IntPtr.Zero, hImage = IntPtr.Zero;
            Assert.Equal(OK, STDFUFILES.STDFUFILES_CreateNewDFUFile(path, ref hFile, 0x0483, 0xDF11, 0x0200));
            STDFUFILES.STDFUFILES_CreateImage(ref hImage, 3);
            STDFUFILES.STDFUFILES_SetImageName(hImage, "Internal Flash");
            GCHandle pin = GCHandle.Alloc(new byte[] { 1, 2, 3 }, GCHandleType.Pinned);
            STDFUPRTINC.DFUIMAGEELEMENT el = new STDFUPRTINC.DFUIMAGEELEMENT { dwAddress = 0x08000000, dwDataLength = 3, Data = pin.AddrOfPinnedObject() };
            STDFUFILES.STDFUFILES_SetImageElement(hImage, 0, 1, el);
            pin.Free();
            STDFUFILES.STDFUFILES_AppendImageToDFUFile(hFile, hImage);
            STDFUFILES.STDFUFILES_DestroyImage(ref hImage);
            Assert.Equal(OK, STDFUFILES.STDFUFILES_CloseDFUFile(hFile));

            ushort vid = 0, pid = 0, bcd = 0;
            byte nb = 0;
            uint count = 0;
            byte alternate = 0;
            StringBuilder name = new StringBuilder(256);
            Assert.Equal(OK, STDFUFILES.STDFUFILES_OpenExistingDFUFile(path, ref hFile, ref vid, ref pid, ref bcd, ref nb));
            Assert.Equal(new int[] { 0x0483, 0xDF11, 0x0200, 1 }, new int[] { vid, pid, bcd, nb });
            Assert.Equal(OK, STDFUFILES.STDFUFILES_ReadImageFromDFUFile(hFile, 0, ref hImage));
            STDFUFILES.STDFUFILES_GetImageAlternate(hImage, ref alternate);
            STDFUFILES.STDFUFILES_GetImageName(hImage, name);
            STDFUFILES.STDFUFILES_GetImageNbElement(hImage, ref count);
            Assert.Equal("3 Internal Flash 1", alternate + " " + name + " " + count);
            byte[] data = new byte[3];
            pin = GCHandle.Alloc(data, GCHandleType.Pinned);
            el = new STDFUPRTINC.DFUIMAGEELEMENT { Data = pin.AddrOfPinnedObject() };
            STDFUFILES.STDFUFILES_GetImageElement(hImage, 0, ref el);
            pin.Free();
            Assert.Equal(0x08000000u, el.dwAddress);
            Assert.Equal(new byte[] { 1, 2, 3 }, data);
            STDFUFILES.STDFUFILES_DestroyImage(ref hImage);
            Assert.Equal(OK, STDFUFILES.STDFUFILES_CloseDFUFile(hFile));

            // A changed byte breaks the suffix's CRC; a file that is no DFU file has no suffix.
            byte[] bytes = File.ReadAllBytes(path);
            bytes[20] ^= 1;
            File.WriteAllBytes(path, bytes);
            Assert.Equal(STDFUFILES.STDFUFILES_BADSUFFIX, STDFUFILES.STDFUFILES_OpenExistingDFUFile(path, ref hFile, ref vid, ref pid, ref bcd, ref nb));
            File.WriteAllText(path, "not a dfu file");
            Assert.Equal(STDFUFILES.STDFUFILES_BADSUFFIX, STDFUFILES.STDFUFILES_OpenExistingDFUFile(path, ref hFile, ref vid, ref pid, ref bcd, ref nb));
            File.Delete(path);
        }
    }
}
