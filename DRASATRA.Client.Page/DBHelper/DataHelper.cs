using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text.RegularExpressions;

namespace DBHelper
{
    /// <summary>
    /// 本地 SQLite 数据库。每个数据库名（"MicroTaxU"、"MicroTaxS"、"Invoice"……）对应程序目录下
    /// Data\&lt;名称&gt;.db；文件不存在时新建，并执行程序旁 Schema\&lt;名称&gt;.sql 建表脚本。
    /// 静态方法供转换工具调用，页面通过 Instance 调用。
    /// </summary>
    public class DataHelper
    {
        private static readonly object createLock = new object();

        /// <summary>
        /// 数据库文件所在的程序目录
        /// </summary>
        public static string DataFolder = AppDomain.CurrentDomain.BaseDirectory;

        public static DataHelperInstance Instance { get; } = new DataHelperInstance();

        private static SQLiteConnection Open(string name)
        {
            string file = Path.Combine(DataFolder, "Data", name + ".db");
            lock (createLock)
            {
                bool isNew = !File.Exists(file);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                SQLiteConnection conn = new SQLiteConnection("Data Source=" + file);
                conn.Open();
                string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", name + ".sql");
                if (isNew && File.Exists(script))
                {
                    try
                    {
                        ExecuteTran(conn, new[] { new KeyValuePair<string, SQLiteParameter[]>(File.ReadAllText(script), null) });
                    }
                    catch
                    {
                        conn.Dispose();
                        File.Delete(file);
                        throw;
                    }
                }
                return conn;
            }
        }

        private static int ExecuteTran(SQLiteConnection conn, IEnumerable<KeyValuePair<string, SQLiteParameter[]>> sqls)
        {
            int count = 0;
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                foreach (KeyValuePair<string, SQLiteParameter[]> sql in sqls)
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(sql.Key, conn, tran))
                    {
                        if (sql.Value != null)
                        {
                            cmd.Parameters.AddRange(sql.Value);
                        }
                        cmd.ExecuteNonQuery();
                        count++;
                    }
                }
                tran.Commit();
            }
            return count;
        }

        /// <summary>
        /// 执行一条语句，返回影响行数
        /// </summary>
        private static int Execute(string sql, string name, SQLiteParameter[] parameters)
        {
            using (SQLiteConnection conn = Open(name))
            using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 查询，出错时记录日志并返回 null
        /// </summary>
        public static DataTable GetListDataTable(string sql, string name, params SQLiteParameter[] parameters)
        {
            try
            {
                using (SQLiteConnection conn = Open(name))
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
                {
                    cmd.Parameters.AddRange(parameters);
                    DataTable dt = new DataTable();
                    new SQLiteDataAdapter(cmd).Fill(dt);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                LogHelper.ErrorLog(sql, ex);
                return null;
            }
        }

        public static bool AddData(string sql, string name)
        {
            return Update(sql, name);
        }

        public static bool DeleteInfo(string sql, string name)
        {
            return Update(sql, name);
        }

        /// <summary>
        /// 执行一条语句，有行受影响时返回 true；出错时记录日志并返回 false
        /// </summary>
        public static bool Update(string sql, string name, params SQLiteParameter[] parameters)
        {
            try
            {
                return Execute(sql, name, parameters) > 0;
            }
            catch (Exception ex)
            {
                LogHelper.ErrorLog(sql, ex);
                return false;
            }
        }

        /// <summary>
        /// 在一个事务中执行全部语句，返回执行的语句数；出错时回滚、记录日志并返回 0
        /// </summary>
        public static int ExecuteSqlTran(IEnumerable<KeyValuePair<string, SQLiteParameter[]>> sqls, string name)
        {
            try
            {
                using (SQLiteConnection conn = Open(name))
                {
                    return ExecuteTran(conn, sqls);
                }
            }
            catch (Exception ex)
            {
                LogHelper.ErrorLog(name, ex);
                return 0;
            }
        }
    }

    /// <summary>
    /// DataHelper.Instance：页面数据层使用的实例接口
    /// </summary>
    public class DataHelperInstance
    {
        public DataTable GetDataTable(string sql, string name, params SQLiteParameter[] parameters)
        {
            return DataHelper.GetListDataTable(sql, name, parameters);
        }

        public bool Add(string sql, string name)
        {
            return DataHelper.Update(sql, name);
        }

        public bool Update(string sql, string name, params SQLiteParameter[] parameters)
        {
            return DataHelper.Update(sql, name, parameters);
        }

        public int GetExecteQuery(List<string> sqls, string name)
        {
            return DataHelper.ExecuteSqlTran(sqls.ConvertAll(o => new KeyValuePair<string, SQLiteParameter[]>(o, null)), name);
        }

        /// <summary>
        /// 键为 SQL，末尾附加的序号只为使键唯一（如 "VALUES (?,?)3"、"userId=?1"），执行前去掉；参数按位置绑定
        /// </summary>
        public int ExecuteSqlTran(Dictionary<string, SQLiteParameter[]> sqls, string name)
        {
            List<KeyValuePair<string, SQLiteParameter[]>> list = new List<KeyValuePair<string, SQLiteParameter[]>>();
            foreach (KeyValuePair<string, SQLiteParameter[]> sql in sqls)
            {
                list.Add(new KeyValuePair<string, SQLiteParameter[]>(Regex.Replace(sql.Key, @"(?<=[)?])\d+$", ""), sql.Value));
            }
            return DataHelper.ExecuteSqlTran(list, name);
        }
    }
}
