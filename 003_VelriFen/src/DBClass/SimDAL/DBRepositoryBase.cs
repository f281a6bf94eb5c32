/*
 * Keeps entity repositories keyed by string and passes each call on to every one of them, either
 * loading its buffer or giving it one shared SqlCeDBEntityOp.
 */
using System.Collections.Generic;

namespace VelriFen.DBClass.SimDAL
{
	public class DBRepositoryBase
	{
		protected Dictionary<string, IEntityRepositoryBase> repos  = new Dictionary<string, IEntityRepositoryBase>();
		
		public virtual void Load2Buffer()
		{
			foreach (IEntityRepositoryBase repo in repos.Values)  repo.Load2Buffer();
		}
		public virtual void SetEntityOpr(SqlCeDBEntityOp opr)
		{
			foreach (IEntityRepositoryBase repo in repos.Values)  repo.EntityOp = opr;
		}
	}
}
