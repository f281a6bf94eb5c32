/*
 * Declares an empty internal class with no members.
 */
namespace PeldeZa.CusClass.DCCLink
{
    class Class1
    {
    }
}
