/*
 * IToMemAddr yields a MemAddress. MemAddressValue is an 8-byte union whose fields all start at
 * offset 0, so writing one width and reading another reinterprets the same bytes.
 */
using System;
using System.Runtime.InteropServices;
using VelriFen.ControllerFrame.Core;


namespace VelriFen.ControllerFrame
{
    public interface IToMemAddr
    {
        MemAddress ToMemAddr();
    }
    [StructLayout(LayoutKind.Explicit,Size=8)]
    public struct MemAddressValue
    {
        [FieldOffset( 0)] public bool b;
        [FieldOffset( 0)] public byte bt;
        [FieldOffset( 0)] public UInt16 u16;
        [FieldOffset( 0)] public UInt32 u32;
        [FieldOffset( 0)] public UInt64 u64;
        [FieldOffset( 0)] public Int64 i64;
    }
}
