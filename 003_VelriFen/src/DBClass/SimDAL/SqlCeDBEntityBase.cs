/*
 * Describes a row in generic form: column names, an SQL type and a value per column, and the
 * auto-id columns; the table and key names carry the Globals.NonSerializedCus attribute.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace VelriFen.DBClass.SimDAL
{
	[Serializable] public class SqlCeDBEntityBase
	{
		[Globals.NonSerializedCus] public string tableName = "";
		public List<string>	colNames = new List<string>();
		public Dictionary<string, SqlDbType> colDbTypes = new Dictionary<string, SqlDbType>();
		public Dictionary<string, object> colValues = new Dictionary<string, object>();
		
		public List<string> autoIdcols = new List<string>();
		[Globals.NonSerializedCus] public string prkName = "";
	}
}
