/*
 * Access modes; ReadWrite's value 3 equals ReadOnly | WriteOnly.
 */
using VelriFen.QForA;

namespace VelriFen.LittleDB.MemDB
{
    public enum RWPermission
    {
        ReadOnly = 1,
        WriteOnly = 2,
        ReadWrite = 3
    }


}
