/*
 * Builds unopened SQL Server and OLE DB connections from application settings and builds a dated
 * .mdb file path. The last SQL Server error text is kept in a shared static field, which ToString
 * returns.
 */
using System;
using System.Data.SqlClient ;
using System.Data.OleDb ;
using System.Configuration ;

namespace VelriFen.Globals
{
	public class CConnectDB
	{
		static string strMessage = "";
		private CConnectDB(){}
		//返回sql连接实例--MSSql Server
		public static SqlConnection GetSQLServerConnection(string connTag)
		{
			try
			{
				if (connTag==""){//未给定节点名称---默认为"SQLSERVERConnection"
					connTag = "SQLSERVERConnection";
					}
				string strConn;
				if ((strConn = readConnectInfo(connTag)) == string.Empty){
					strMessage = "连接数据库字符串为空";
					return null;
				}
				return new SqlConnection(strConn);
			}
			catch(Exception ex){
				strMessage = "数据库连接出错，原因为：" + ex.Message;
				return null;
			}
		}
			
		//返回OleDB
		public static OleDbConnection GetOleDbConnection(string connTag)
		{
			try{
				string strConn;
				// With an empty tag, the "AccessConnection" setting is read; any other tag is used
				// directly as the connection string, not as a key name.
				if (connTag==""){
					connTag = "AccessConnection";
					if ((strConn = readConnectInfo(connTag)) == string.Empty){
						return null;
					}
				}else {
					strConn = connTag;
				}

				return new OleDbConnection(strConn);
			}
			catch(Exception){
				return null;
			}
		}

		public static string readConnectInfo(string NodeText)
		{
			string strConn=string.Empty;
			try{
				// A missing key makes the indexer return null, so ToString throws and the method
				// returns null.
				strConn = ConfigurationManager.AppSettings[NodeText].ToString();
				return strConn;
			}
			catch(Exception){
				return null;
			}

		}

		public static string fileName()
		{
			try{
				string str;
				string datestr;
				string mono;
				str= "CGSINFO";
				// Two-digit year, then zero-padded month and day, so month 3 becomes "03". The
				// path joins the "path" setting, a backslash, "CGSINFO", this stamp and ".mdb".
				datestr= DateTime.Now.Year.ToString().Substring(2,2)+ DateTime.Now.Month.ToString().PadLeft(2,'0')+DateTime.Now.Day.ToString().PadLeft(2,'0');
				mono=".mdb";
				string strdir=string.Empty;

				strdir=ConfigurationManager.AppSettings["path"]+"\\";

				string path=strdir+str+datestr+mono;
				return path;
			}
			catch(Exception){
				return null;
			}
			
		}

		public override string ToString()
		{
			if ( strMessage == null || strMessage == "") return base.ToString ();
			else return strMessage;
		}
	}
}
