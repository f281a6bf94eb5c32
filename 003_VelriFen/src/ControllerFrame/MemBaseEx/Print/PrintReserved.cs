/*
 * Declares the empty internal class PrintReserved with no members.
 */
namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    class PrintReserved
    {
    }
}
