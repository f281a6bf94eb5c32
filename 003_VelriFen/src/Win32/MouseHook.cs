/*
 * Signature of a Win32 hook callback: code, wParam and lParam in, int out.
 */
using System;
using System.Windows.Forms;

namespace VelriFen.Win32
{
    public delegate int HookProc(int code, IntPtr wParam, IntPtr lParam);
}
