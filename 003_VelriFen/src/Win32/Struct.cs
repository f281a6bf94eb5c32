/*
 * Interop structures for Win32 calls. Structs are laid out sequentially by default, so MSG and
 * RECT keep declaration order like the two marked structs. MSG's IntPtr fields make its size
 * follow the process's pointer width.
 */
using System;
using System.Runtime.InteropServices;

namespace VelriFen.Win32
{
    /// <summary>
    /// 鼠标钩子结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MouseHookStruct
    {
        #region Fields
        /// <summary>
        /// 点
        /// </summary>
        public POINT Point;
        /// <summary>
        /// Follows Point; the four uint fields stay in declaration order.
        /// </summary>
        public uint MouseData;

        public uint Flags;

        public uint HitTest;

        public uint ExtraInfo;
        #endregion
    }

    /// <summary>
    /// 点结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;
    }

    /// <summary>
    /// 消息结构
    /// </summary>
    public struct MSG
    {
        public IntPtr HWND;
        public uint MESSAGE;
        public IntPtr WPARAM;
        public IntPtr LPARAM;
        public uint Time;
        public POINT PT;
    }

    /// <summary>
    /// 矩形结构
    /// </summary>
    public struct RECT
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
    }
}
