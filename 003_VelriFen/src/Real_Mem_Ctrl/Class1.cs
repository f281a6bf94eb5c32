/*
 * Declares an empty internal class, with no fields or methods, in this namespace.
 */
namespace VelriFen.Real_Mem_Ctrl
{
    class Class1
    {
    }
}
