/*
 * Managed mirror of the Win32 SCROLLINFO structure; structs default to sequential layout, which
 * keeps the field order for interop.
 */
namespace VelriFen.Win32
{
    public struct SCROLLINFO
    {
        public uint cbSize;
        public uint fMask;
        public int nMin;
        public int nMax;
        public uint nPage;
        public int nPos;
        public int nTrackPos;
    }   

}
