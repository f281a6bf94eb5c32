/*
 * Contract for a repository exposing a SQL Server Compact entity operator and loading data into a
 * buffer.
 */
using System.Data.SqlServerCe;

namespace VelriFen.DBClass.SimDAL
{
    public interface IEntityRepositoryBase
    {
        void Load2Buffer();
        SqlCeDBEntityOp EntityOp {get;set;}

    }
}
