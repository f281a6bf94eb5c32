/*
 * Holds paired X and Y ushort arrays together with a name for each axis.
 */
namespace CommManager.CusCls.Inteface
{
    public interface IXYUshortsEditor
    {
        ushort[] XArr { get; set; }
        ushort[] YArr { get; set; }
        string XCoorName { get; set; }
        string YCoorName { get; set; }
    }
}
