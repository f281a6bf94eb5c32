/*
 * A plain holder for one public, mutable list of SqlCeDBEntityBase entities.
 */
using System.Data.SqlClient;
using System.Collections.Generic;

namespace VelriFen.DBClass.SimDAL
{
	public class DBDatas
	{
		public List<SqlCeDBEntityBase> SqlCeDBObjs = new List<SqlCeDBEntityBase>();
	}
}
