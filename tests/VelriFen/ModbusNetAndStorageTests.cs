using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using VelriFen.NetWork;
using VelriFen.WorkFlow;
using Xunit;
// 004 has a sqlceOperator of its own in the global namespace.
using SimDALOperator = VelriFen.DBClass.SimDAL.sqlceOperator;

namespace Tests.VelriFen
{
    // Modbus framing, SimpleCfgFile, TCP packets, the small database.
    public class ModbusTests
    {
        static readonly MPTIBase<ModbusHostCmd, ModbusSlaveCmd> mpti = new MPTIBase<ModbusHostCmd, ModbusSlaveCmd>();

        static ModbusHostCmd ReadTwoRegisters()
        {
            ModbusHostCmd cmd = mpti.ConstructCmd(3, 0, 2);
            cmd.slaveAddr = 1;
            return cmd;
        }

        static int Resolve(ModbusHostCmd cmd, byte[] reply, ref object ret)
        {
            CusByteArray buf = new CusByteArray();
            buf.Add(reply);
            return mpti.resolveRecvBuffForNetAndCom(buf, cmd, ref ret);
        }

        [Fact]
        public void ReadFrameIsBuiltAndItsReplyParsed()
        {
            ModbusHostCmd cmd = ReadTwoRegisters();
            Assert.Equal(new byte[] { 1, 3, 0, 0, 0, 2, 0xC4, 0x0B }, cmd.Bag2Bytes());

            object ret = null;
            Assert.Equal(2, Resolve(cmd, new byte[] { 1, 3, 4, 0x12, 0x34, 0xAB, 0xCD, 0x00, 0x20 }, ref ret));
            Assert.Equal(new ushort[] { 0x1234, 0xABCD }, ((ModbusSlaveCmd)ret).addrCnt);
        }

        [Fact]
        public void ReplyWithBadCrcIsRefused()
        {
            object ret = null;
            Assert.Equal(1, Resolve(ReadTwoRegisters(), new byte[] { 1, 3, 4, 0x12, 0x34, 0xAB, 0xCD, 0x00, 0x21 }, ref ret));
            Assert.Null(ret);
        }
    }

    public class SimpleCfgFileTests
    {
        [Fact]
        public void ReadSkipsCommentsAndSaveKeepsKeyOrder()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "// link\nPort=COM3\n/* serial\n speed */\nBaud=9600 // default\nIp=10.0.0.1\nUrl=http://host/a // site\n");
            SimpleCfgFile cfg = new SimpleCfgFile();
            Assert.True(cfg.Open(path, false));
            Assert.Equal(new[] { "Port", "Baud", "Ip", "Url" }, cfg.Keys.Cast<string>());
            Assert.Equal("9600", cfg["Baud"]);
            Assert.Equal("http://host/a", cfg["Url"]);

            cfg["Baud"] = "19200";
            cfg["Name"] = "a";
            cfg.Flush();
            SimpleCfgFile again = new SimpleCfgFile();
            again.Open(path, false);
            Assert.Equal(new[] { "Port", "Baud", "Ip", "Url", "Name" }, again.Keys.Cast<string>());
            Assert.Equal("http://host/a", again["Url"]);
            Assert.Equal("19200", again["Baud"]);
            Assert.Equal("a", again["Name"]);
            File.Delete(path);
        }
    }

    public class DbBaseTests
    {
        [Fact]
        public void AFieldWithADoubleSlashReadsBackWhole()
        {
            string path = Path.GetTempFileName();
            ConfigFile cfg = new ConfigFile();
            cfg["Site"] = new DataItemString { ID = "Site", Type = "String", Str = "http://host/a" };
            cfg.Save(path, false);
            ConfigFile again = new ConfigFile();
            again.Open(path, false);
            Assert.Equal("http://host/a", ((DataItemString)again["Site"]).Str);
            File.Delete(path);
        }
    }

    public class NetWorkTests
    {
        /// <summary>Keeps the ProtocalBags a manager broadcasts.</summary>
        class Inbox : IMsgBroadCastor
        {
            public readonly BlockingCollection<ProtocalBag> Bags = new BlockingCollection<ProtocalBag>();

            public void BroadcastMsg(CMsg msg)
            {
                if (msg.MsgType == EMsgType.ProtocalBag)
                    Bags.Add((ProtocalBag)msg.MsgContent);
            }

            public ProtocalBag Take()
            {
                ProtocalBag bag;
                Assert.True(Bags.TryTake(out bag, 5000));
                return bag;
            }
        }

        [Fact]
        public void BagResoverJoinsAPacketSplitAcrossTwoReads()
        {
            byte[] bs = new ProtocalBag { MsgType = 3, syncId = 7, strCnt = "hello" }.GetBytes();
            BagResover resolver = new BagResover();
            CusByteArray buf = new CusByteArray();
            buf.Add(bs.Take(10).ToArray());
            Assert.Empty(resolver.resolve(buf));

            buf.Add(bs.Skip(10).ToArray());
            ProtocalBag bag = (ProtocalBag)Assert.Single(resolver.resolve(buf));
            Assert.Equal("hello", bag.strCnt);
            Assert.Equal(7, bag.syncId);
            Assert.Equal(0, buf.Length);
        }

        [Fact]
        public void ServerAndClientManagersExchangeABag()
        {
            ushort port = Tests.PeldeZa.Net.FreePort();

            Inbox atServer = new Inbox(), atClient = new Inbox();
            CNetManager server = new CNetManager { DCCListeningPort = port, msgBroadcastor = atServer };
            ClientNetManager client = new ClientNetManager { msgBroadcastor = atClient };
            server.Start();
            try
            {
                for (int i = 0; i < 500 && (server.NetServer == null || !server.NetServer.isrun); i++)
                    Thread.Sleep(10);
                client.OpenLinkToServer("127.0.0.1", port);
                client.Start();

                client.SendToServer(new ProtocalBag { MsgType = 2, strCnt = "ping" });
                ProtocalBag request = atServer.Take();
                Assert.Equal("ping", request.strCnt);

                server.SendToClient(new ProtocalBag { MsgType = 2, strCnt = "pong", SendTo = request.FromWhere });
                Assert.Equal("pong", atClient.Take().strCnt);
            }
            finally
            {
                client.Stop();
                server.Stop();
            }
        }
    }

    public class SqlceOperatorTests
    {
        [Fact]
        public void InsertedRowIsSelectedByItsIdentity()
        {
            string db = Path.GetTempFileName();
            SimDALOperator op = new SimDALOperator(SimDALOperator.path2ConnStr(db, "pwd"));
            op.SqlUpdata("create table DTUinfos(id integer primary key autoincrement, dtuid nvarchar(20), dtualias nvarchar(50))");

            long id = 0;
            op.SqlInsert("insert into DTUinfos(dtuid,dtualias) values(@dtuid,@dtualias)",
                new[] { new SqlCeParameter("@dtuid", "13800000001"), new SqlCeParameter("@dtualias", "pump") }, ref id);
            DataTable dt = op.SqlSelect("select dtuid,dtualias from DTUinfos where id=@id", new[] { new SqlCeParameter("@id", id) }).Tables[0];

            Assert.Equal(1, id);
            Assert.Equal("pump", Assert.Single(dt.Rows.Cast<DataRow>())["dtualias"]);
            File.Delete(db);
        }
    }
}
