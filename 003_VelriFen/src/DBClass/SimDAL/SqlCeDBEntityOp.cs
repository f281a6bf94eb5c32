/*
 * Maps objects derived from SqlCeDBEntityBase to rows of a SQL Server Compact database through a
 * sqlceOperator. It builds select, insert, update and delete statements from each entity's table
 * name, column names, primary key name and column values. Every operation first gets the operator
 * through DBOp, which takes it from the Spring container and loads its dbInfo schema map once the
 * database file exists. Each builder checks the entity's table and columns against dbInfo and
 * yields an empty string or empty list on a mismatch, which callers turn into false or no rows.
 * Values travel as named parameters from consParas, and batch operations send one statement per
 * entity in a single SqlTrant call.
 */
using VelriFen.Globals;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelriFen.DBClass.SimDAL
{
    public class SqlCeDBEntityOp
    {
        /// <summary>
        /// Cached operator, null until DBOp finds it in the container or the setter assigns it;
        /// protected so subclasses can reach it directly.
        /// </summary>
        protected sqlceOperator dbOp = null;
        /// <summary>
        /// Serialises schema loading in the getter against replacement in the setter.
        /// </summary>
        private object lockDbOp = new object();

        public virtual sqlceOperator DBOp
        {
            get
            {
                // The container lookup happens outside the lock and only while dbOp is null; if
                // there is no container or no "sqlceOperator" object, the getter returns null.
                if (dbOp == null)
                {
                    if (ControllerFrame.SpringIoc.Cxt != null &&
                                    ControllerFrame.SpringIoc.Cxt.ContainsObject("sqlceOperator"))
                    {
                        dbOp = ControllerFrame.SpringIoc.Cxt["sqlceOperator"] as sqlceOperator;
                    }
                }
                lock (lockDbOp)
                {
                    try
                    {
                        // The schema is loaded at most once per operator: only while dbInfo is
                        // still null, the connection string is non-empty and it resolves to a file
                        // that exists. Until then dbInfo stays null, and every operation below
                        // returns an empty list or false.
                        if (dbOp != null && dbOp.dbInfo == null && dbOp.ConnStr != null && dbOp.ConnStr!="")
                        {
                            string errinfo = "";
                            string sqlcepath = sqlceOperator.connStr2Path(dbOp.ConnStr, ref errinfo);
                            if (sqlcepath != null && sqlcepath != ""
                                    && System.IO.File.Exists(sqlcepath))
                                dbOp.dbInfo = dbOp.GetColumns();
                        }
                    }
                    catch (System.Exception ee)
                    {

                    }

                    // The operator is returned even when schema loading threw, because the catch
                    // above discards the exception and leaves dbInfo null.
                    return dbOp;
                }
            }
            set
            {
                lock (lockDbOp)
                {
                    // A replacement operator whose dbInfo is null gets its schema loaded on the
                    // next get.
                    dbOp = value;
                }
            }

        }

        #region 访问操作
        public List<EntityT> SelectAll<EntityT>()
                        where EntityT : SqlCeDBEntityBase, new()
        {

            sqlceOperator dbOp = this.DBOp;

            // A throwaway instance is the only way to read the table name, which is why every
            // generic method needs the new() constraint.
            string tbName = new EntityT().tableName;
            if (dbOp.dbInfo == null || !dbOp.dbInfo.ContainsKey(tbName))
            {
                return new List<EntityT>();
            }

            // The table name is wrapped in square brackets so names with spaces or reserved words
            // still parse.
            string sql = "select * from [" + tbName + "]";

            System.Data.DataTable dt = dbOp.SqlSelect(sql);
            List<EntityT> entities = dt2Entities<EntityT>(dt);

            return entities;
        }

       /// <summary>
       /// Builds one new entity per row and copies only the columns that both the entity lists and
       /// the result table contains. DB nulls are skipped, so those columns keep whatever the
       /// entity's constructor put there. Example: with entity columns [Id,Name,Age] and a result
       /// holding Id and Name, where Name is null, only Id is set.
       /// </summary>
       public List<EntityT> dt2Entities<EntityT>(System.Data.DataTable dt)
                    where EntityT : SqlCeDBEntityBase, new()
        {
            List<EntityT> entities = new List<EntityT>();
            // A null or row-less table gives an empty list, never null.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    try
                    {
                        System.Data.DataRow rw = dt.Rows[i];
                        EntityT ent = new EntityT();

                        foreach (string colName in ent.colNames)
                        {
                            if (rw.Table.Columns.Contains(colName) && !rw.IsNull(colName))
                                ent.colValues[colName] = rw[colName];
                        }
                        entities.Add(ent);
                    }
                    catch (System.Exception ee)
                    {
                        throw ee;
                    }
                }
            }
            return entities;

        }
        /// <param name="where">sql语句中的where的内容。比如 where bj="甲班" and xzb>15</param>
        public List<EntityT> Select<EntityT>(string where)
                        where EntityT : SqlCeDBEntityBase, new()
        {

            // Returns matching rows, or an empty list when the table is unknown or the where text
            // fails the column check below.
            sqlceOperator dbOp = this.DBOp;

            EntityT ent = new EntityT();
            string tbName = ent.tableName;
            if (dbOp.dbInfo == null || !dbOp.dbInfo.ContainsKey(tbName))
            {
                return new List<EntityT>();
            }

            // extractParaNames looks for each column name as a substring of the where text, once
            // with the entity's columns and once with the database's. The query runs only when
            // CCommon.EqualLsStr accepts the two lists. Example: where "Age>15" with entity
            // columns [Id,Name,Age] and DB columns [Id,Age] gives [Age] twice and proceeds. A
            // where that names Name gives [Name] against [] and yields no rows.
            List<string> enityParas = extractParaNames(where, ent.colNames);
            List<string> dbparas = extractParaNames(where, dbOp.dbInfo[tbName]);
            if (!CCommon.EqualLsStr(enityParas, dbparas))
                return new List<EntityT>();


            // The where text is appended exactly as given, so it must be valid SQL for this table.
            string sql = "select * from [" + tbName + "] where " + where;

            System.Data.DataTable dt = dbOp.SqlSelect(sql);
            List<EntityT> entities = dt2Entities<EntityT>(dt);

            return entities;
        }

        public List<EntityT> SelectOri<EntityT>(string sql)
                        where EntityT : SqlCeDBEntityBase, new()
        {

            sqlceOperator dbOp = this.DBOp;

            // The caller's SQL runs unchanged. EntityT only decides which table must exist in
            // dbInfo, which column names are checked in the text, and how the result rows are
            // mapped.
            EntityT ent = new EntityT();
            string tbName = ent.tableName;
            if (dbOp.dbInfo == null || !dbOp.dbInfo.ContainsKey(tbName))
            {
                return new List<EntityT>();
            }

            List<string> enityParas = extractParaNames(sql, ent.colNames);
            List<string> dbparas = extractParaNames(sql, dbOp.dbInfo[tbName]);
            if (!CCommon.EqualLsStr(enityParas, dbparas))
                return new List<EntityT>();


            System.Data.DataTable dt = dbOp.SqlSelect(sql);
            List<EntityT> entities = dt2Entities<EntityT>(dt);
            return entities;
        }

        /// <summary>
        ///  获取新增数据库语句，没包含字段的属性忽略。
        /// </summary>
        protected string consInsertSql(SqlCeDBEntityBase nObj, sqlceOperator dbOp, bool bIgnorePrk = false)
        {

            // Builds a parameterized insert, or "" when the table is unknown or no entity column
            // exists in the database.
            string sqlstr;
            if (dbOp.dbInfo == null || !dbOp.dbInfo.ContainsKey(nObj.tableName))
            {
                sqlstr = "";
                return sqlstr;
            }

            // Non-key entity columns present in the database, kept in colNames order. The key,
            // when kept, is appended last.
            List<string> insertCols = nObj.colNames.Where(ii => ii != nObj.prkName &&  dbOp.dbInfo[nObj.tableName].Contains(ii)).ToList();
            if (!bIgnorePrk && dbOp.dbInfo[nObj.tableName].Contains(nObj.prkName))
                insertCols.Add(nObj.prkName);

            // Auto-id columns are dropped only when the key is ignored; with bIgnorePrk false they
            // stay in the insert. Example: colNames [Id,Name,Age], key Id, all in the DB. False
            // gives "insert into [T](Name,Age,Id) values(@Name,@Age,@Id);" and true gives
            // "(Name,Age) values(@Name,@Age)".
            if (bIgnorePrk)
            {
                foreach (string idcol in nObj.autoIdcols)
                {
                    if (insertCols.Contains(idcol))
                        insertCols.Remove(idcol);//忽略自动增加Id这一列。
                }
            }

            if (insertCols.Count <= 0)
            {
                sqlstr = "";
                return sqlstr;
            }

            sqlstr = "insert into [" + nObj.tableName + "](";
            sqlstr += insertCols.StrListToStr(",") + ") values(";
            sqlstr += insertCols.Select(ii => "@" + ii).ToList().StrListToStr(",") + ");";
            return sqlstr;
        }

        /// <summary>
        /// Returns false for an empty statement, for any exception, or when SqlUpdata reports zero
        /// affected rows. consParas supplies a parameter for every entity column, including ones
        /// the statement leaves out.
        /// </summary>
        public bool Add(SqlCeDBEntityBase nObj, bool bIgnorePrk = false)
        {
            try
            {
                sqlceOperator dbOp = this.DBOp;
                string sql = consInsertSql(nObj, dbOp, bIgnorePrk);
                if (sql == "")
                    return false;
                return executeSql(sql, dbOp, nObj);
            }
            catch (System.Exception ee)
            {
                return false;
            }
        }


        public bool Add(SqlCeDBEntityBase nObj, ref long id)
        {
            try
            {
                sqlceOperator dbOp = this.DBOp;
                // The key and auto-id columns are always left out. Whatever SqlInsert writes into
                // id reaches the caller, and true needs a positive result from SqlInsert.
                string sql = consInsertSql(nObj, dbOp, true);
                if (sql == "")
                    return false;
                var paras = consParas(nObj);
                if (dbOp.SqlInsert(sql, paras.ToArray(), ref id) > 0)
                {
                    return true;
                    
                }
                else return false;

            }
            catch (System.Exception ee)
            {
                return false;
            }
        }



        /// <summary>
        /// Unlike the single Add, the key is ignored by default. The statement text is built from
        /// the first entity only, so every entity must share its table and column layout.
        /// </summary>
        public bool Add(IEnumerable<SqlCeDBEntityBase> nObjs, bool ignorePrk = true)
        {
            try
            {
                // The sequence is walked here, again by First and again in executeSqls, so each
                // pass must yield the same items for statements and parameters to line up.
                if (nObjs == null || nObjs.ToList().Count <= 0)
                    return false;
                sqlceOperator dbOp = this.DBOp;
                SqlCeDBEntityBase nObj = nObjs.First();
                string sql = consInsertSql(nObj, dbOp, ignorePrk);
                if (sql == "")
                    return false;
                return executeSqls(sql, dbOp, nObjs);
            }
            catch (System.Exception ee)
            {
                return false;
            }
        }



        protected string consUpdateSqlstr(SqlCeDBEntityBase obj, sqlceOperator dbOp,
                    string where = "",
                    List<string> upCols = null)
        {
            if (dbOp.dbInfo == null || !dbOp.dbInfo.ContainsKey(obj.tableName))
                return "";


            string sqlstr = "update [" + obj.tableName + "] set ";
            // With no upCols, every non-key entity column in the DB is set. A given list is only
            // filtered against the DB, so it may include the key column itself.
            if (upCols == null)
                upCols = obj.colNames.Where(ii => ii != obj.prkName && dbOp.dbInfo[obj.tableName].Contains(ii)).ToList();
            else
                upCols = upCols.Where(ii => dbOp.dbInfo[obj.tableName].Contains(ii)).ToList();
            if (upCols == null || upCols.Count <= 0)
                return "";

            sqlstr += upCols.Select(ii => ii + "=@" + ii).ToList().StrListToStr(",") + " where ";
            // Example for a key update: colNames [Id,Name,Age], key Id gives "update [T] set
            // Name=@Name,Age=@Age where Id=@Id;". The key column must exist in the DB or the
            // builder returns "".
            if (where == "")//如果where参数为""，则根据主键更新。
            {
                if (!dbOp.dbInfo[obj.tableName].Contains(obj.prkName))
                    return "";
                sqlstr += obj.prkName + "=@" + obj.prkName + ";";
            }
            else
            {
                // A custom where gets the same column-mention check as Select and is then appended
                // verbatim. It may use @name parameters for any entity column, since consParas
                // supplies them all.
                List<string> enityParas = extractParaNames(where, obj.colNames);
                List<string> dbparas = extractParaNames(where, dbOp.dbInfo[obj.tableName]);
                if (!CCommon.EqualLsStr(enityParas, dbparas))
                    return "";
                sqlstr += where + ";";


            }
            return sqlstr;
        }
        /// <summary>
        /// Uses a case-sensitive substring test, so a name found inside a longer word also counts:
        /// "Age" is found in "PageNo&gt;2". Results keep the order of colsName.
        /// </summary>
        protected List<string> extractParaNames(string sql, List<string> colsName)
        {
            List<string> res = new List<string>();
            foreach (string colname in colsName)
            {
                if (sql.Contains(colname))
                    res.Add(colname);
            }
            return res;
        }

        protected List<System.Data.SqlServerCe.SqlCeParameter> consParas(SqlCeDBEntityBase obj)
        {
            List<System.Data.SqlServerCe.SqlCeParameter> paras = new List<System.Data.SqlServerCe.SqlCeParameter>();

            // One parameter per entity column, typed from colDbTypes. A null value is sent as
            // DBNull.Value.
            foreach (string colname in obj.colNames)
            {
                System.Data.SqlServerCe.SqlCeParameter nPara = new System.Data.SqlServerCe.SqlCeParameter("@" + colname,
                                        obj.colDbTypes[colname]);
                nPara.Value = obj.colValues[colname] == null ? DBNull.Value : obj.colValues[colname];
                paras.Add(nPara);
            }
            return paras;

        }

        protected bool executeSql(string sql, sqlceOperator dbOp, SqlCeDBEntityBase obj)
        {
            var paras = consParas(obj);
            // True only when SqlUpdata reports at least one affected row, so an update or delete
            // that matches nothing returns false.
            if (dbOp.SqlUpdata(sql, paras.ToArray()) > 0)
            {

                return true;
            }
            else
                return false;

        }

        protected bool executeSqls(string sql, sqlceOperator dbOp, IEnumerable<SqlCeDBEntityBase> objs)
        {
            List<string> strList = new List<string>();
            List<System.Data.SqlServerCe.SqlCeParameter[]> psList = new List<System.Data.SqlServerCe.SqlCeParameter[]>();
            // Each entity gets the same statement text paired with its own parameter array, and
            // all pairs go to SqlTrant in one call; true needs a positive result from it.
            foreach(var obj in objs)
            {
                strList.Add(sql.ToString());
                psList.Add(consParas(obj).ToArray());
            }
            if (dbOp.SqlTrant(strList.ToArray(), psList.ToArray()) > 0)
            {

                return true;
            }
            else
                return false;

        }

        public bool Update(SqlCeDBEntityBase obj,  string where = "",
                          List<string> upCols = null)
        {
            sqlceOperator dbOp = this.DBOp;

            // Returns false when the builder rejects the table, columns or where text, or when no
            // row is affected.
            string sqlstr = consUpdateSqlstr(obj, dbOp, where, upCols);
            if (sqlstr == "")
                return false;
            return executeSql(sqlstr, dbOp, obj);
        }

        public bool Update(IEnumerable<SqlCeDBEntityBase> objs,List<string> upCols=null)
        {
            sqlceOperator dbOp = this.DBOp;
            // Always updates by primary key, with the statement built from the first entity. An
            // empty sequence makes First throw InvalidOperationException.
            SqlCeDBEntityBase obj = objs.First();
            string sqlstr = consUpdateSqlstr(obj, dbOp, "", upCols);
            if (sqlstr == "")
                return false;
            return executeSqls(sqlstr, dbOp, objs);
        }


        #endregion


        #region//删除操作
        /// <summary>
        /// 按主键进行删除。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool DeleteByPrk(SqlCeDBEntityBase obj )
        {
            // Deletes the row whose key equals the entity's key value. It needs both the table and
            // its key column in dbInfo.
            sqlceOperator dbOp = this.DBOp;
            if (! (dbOp.dbInfo != null && dbOp.dbInfo.ContainsKey(obj.tableName))
                ||!dbOp.dbInfo[obj.tableName].Contains(obj.prkName))
            {
                return false;
            }

            string sqlstr = "delete from [" + obj.tableName + "] where " + obj.prkName + "=@"+obj.prkName+";";
            return executeSql(sqlstr, dbOp, obj);
        }

        public bool DeleteByPrk(IEnumerable<SqlCeDBEntityBase> objs)
        {
            if (objs == null || objs.ToList().Count <= 0)
                return false;
            sqlceOperator dbOp = this.DBOp;
            // Only the first entity's table and key are checked against dbInfo. The text is still
            // built per entity, and all deletes go in one SqlTrant call.
            if (!(dbOp.dbInfo != null && dbOp.dbInfo.ContainsKey(objs.First().tableName))
                || !dbOp.dbInfo[objs.First().tableName].Contains(objs.First().prkName))
            {
                return false;
            }
            List<string> strList = new List<string>();
            List<System.Data.SqlServerCe.SqlCeParameter[]> psList = new List<System.Data.SqlServerCe.SqlCeParameter[]>();
            foreach (SqlCeDBEntityBase obj in objs)
            {
                string sqlstr = "delete from [" + obj.tableName + "] where " + obj.prkName + "=@"+obj.prkName+";";
                strList.Add(sqlstr);
                psList.Add(consParas(obj).ToArray());
            }
            if (dbOp.SqlTrant(strList.ToArray(), psList.ToArray()) > 0)
            {

                return true;
            }
            else
                return false;

        }



        public bool DeleteByAutoId<EntityT>(long id)
                    where EntityT : SqlCeDBEntityBase, new()
        {
            // Only the key is set on a fresh entity. The other columns keep their defaults and are
            // passed as unused parameters.
            EntityT ent = new EntityT();
            ent.colValues[ent.prkName] = id;
            return DeleteByPrk(ent);
        }

        /// <summary>
        /// 通过主键列表删除对象。
        /// </summary>
        public bool DeleteByAutoId<EntityT>(List<long> ids)
                    where EntityT : SqlCeDBEntityBase, new()
        {
            // The ids are written into the statement as decimal text rather than parameters.
            // Example: ids [3,7] with key Id gives "delete from [T] where Id in (3,7);".
            EntityT ent = new EntityT();
            sqlceOperator dbOp = this.DBOp;
            if (!(dbOp.dbInfo != null && dbOp.dbInfo.ContainsKey(ent.tableName))
                || !dbOp.dbInfo[ent.tableName].Contains(ent.prkName))
            {
                return false;
            }

            string sPrknames = CCommon.StrListToStr(ids.Select(ii => ii.ToString()).ToList(), ",");
            string sqlstr = "delete from [" + ent.tableName + "] where " + ent.prkName + " in (" + sPrknames + ");";

            if (dbOp.SqlUpdata(sqlstr) > 0)
            {
                return true;
            }
            else
                return false;
        }


        public bool DeleteByStringId<EntityT>(string id)
                    where EntityT : SqlCeDBEntityBase, new()
        {
            EntityT ent = new EntityT();
            ent.colValues[ent.prkName] = id;
            return DeleteByPrk(ent);
        }

        /// <summary>
        /// 通过主键列表删除对象。
        /// </summary>
        public bool DeleteByStringId<EntityT>(List<string> ids)
                    where EntityT : SqlCeDBEntityBase, new()
        {
            EntityT ent = new EntityT();
            sqlceOperator dbOp = this.DBOp;
            if (!(dbOp.dbInfo != null && dbOp.dbInfo.ContainsKey(ent.tableName))
                || !dbOp.dbInfo[ent.tableName].Contains(ent.prkName))
            {
                return false;
            }

            // Each id is quoted, with embedded single quotes doubled. Example: ["a","O'Neil"]
            // becomes in ('a','O''Neil').
            string sPrknames = CCommon.StrListToStr(ids.Select(ii => "'" + ii.ToString().Replace("'", "''") + "'").ToList(), ",");
            string sqlstr = "delete from [" + ent.tableName + "] where " + ent.prkName + " in (" + sPrknames + ");";

            if (dbOp.SqlUpdata(sqlstr) > 0)
            {
                return true;
            }
            else
                return false;
        }


        public bool DeleteByWhere<EntityT>(string where)
                    where EntityT : SqlCeDBEntityBase, new()
        {
            EntityT ent = new EntityT();
            string tbName = ent.tableName;
            sqlceOperator dbOp = this.DBOp;
            if (dbOp.dbInfo == null || !dbOp.dbInfo.ContainsKey(tbName))
            {
                return false;
            }
            string sqlstr = "delete from [" + tbName + "] where " + where + ";";
            // The column check scans the whole delete statement, so a column name that appears
            // inside the table name is also found, in both lists when both column sets contain it.
            List<string> enityParas = extractParaNames(sqlstr, ent.colNames);
            List<string> dbparas = extractParaNames(sqlstr, dbOp.dbInfo[tbName]);
            if (!CCommon.EqualLsStr(enityParas, dbparas))
                return false;



            if (dbOp.SqlUpdata(sqlstr) > 0)
            {
                return true;
            }
            else
                return false;

        }



        protected string consDelSqlstr(SqlCeDBEntityBase obj, sqlceOperator dbOp)
        {
            if (dbOp.dbInfo == null || !dbOp.dbInfo.ContainsKey(obj.tableName))
                return "";
            // Every entity column that exists in the DB becomes an equality test, joined with
            // "and". Example: "delete from [T] where Id=@Id and Name=@Name;". A column whose value
            // is null is sent as DBNull, and "=" never matches NULL in SQL, so such an entity
            // deletes nothing and false is returned.
            List<string> delCols = obj.colNames.Where(ii => dbOp.dbInfo[obj.tableName].Contains(ii)).ToList();
            if (delCols == null || delCols.Count <= 0)
                return "";

            string sqlstr = "delete from [" + obj.tableName + "] where ";

            sqlstr += delCols.Select(ii => ii + "=@" + ii).ToList().StrListToStr(" and ") + ";";

            return sqlstr;
        }

        public bool DeleteByAllfields(SqlCeDBEntityBase obj)
        {
            sqlceOperator dbOp = this.DBOp;
            string sqlstr = consDelSqlstr(obj, dbOp);
            if (sqlstr == "")
                return false;

            return executeSql(sqlstr, dbOp, obj);

        }

        public bool DeleteByAllfields(IEnumerable<SqlCeDBEntityBase> objs)
        {
            sqlceOperator dbOp = this.DBOp;
            // The statement is built from the first entity, so all entities must share its table
            // and column layout.
            string sqlstr = consDelSqlstr(objs.First(), dbOp);
            if (sqlstr == "")
                return false;

            return executeSqls(sqlstr, dbOp, objs);

        }

        #endregion
    }
}
