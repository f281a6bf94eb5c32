using System;
using System.Data.SqlServerCe;
using System.Threading;
using PeldeZa.CusClass;
using PeldeZa.WorkFlow;

namespace PeldeZa
{
    /// <summary>
    /// The data-centre server: CTrans starts the DTU and DCC listeners, the DTU registry and the
    /// console link with the settings beside the exe; Enter or Ctrl+C stops it.
    /// </summary>
    public static class Program
    {
        static void Main()
        {
            CreateDb();
            CTrans t = new CTrans();
            CRefEnvironment.GetEnvironment().trans = t;
            t.Start();
            Console.WriteLine("PeldeZa server started; Enter or Ctrl+C stops it.");
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            new Thread(() => { if (Console.ReadLine() != null) stop.Set(); }) { IsBackground = true }.Start();
            stop.WaitOne();
            t.Stop();
        }

        /// <summary>
        /// Makes the DTU database frdc.sdf where sqlceOperator looks for it, when it is not there
        /// yet: the registry DTUinfos (DTUInfoOp) and the mapping table DTUMappings (DTUMappingOp).
        /// </summary>
        public static void CreateDb()
        {
            sqlceOperator db = CRefEnvironment.GetEnvironment().dbOperator;
            if (db.ExistDb())
                return;
            new SqlCeEngine(db.ConnStr).CreateDatabase();
            db.SqlTrant(new string[] {
                "create table DTUinfos(dtuid nvarchar(20) primary key, dtualias nvarchar(49), usingDCHB bit, HBTimeout int, HBInterval int, IsValid bit)",
                "create table DTUMappings(ID integer primary key, MAType int, MAID nvarchar(50), MAPara nvarchar(100), MBType int, MBID nvarchar(50), MBPara nvarchar(100))" });
        }
    }
}
