using System;
using System.Collections;
using System.Data;
using MySql.Data.MySqlClient;

namespace DRASATRA.DAL
{
    /// <summary>
    /// Runs SQL on the server database. The connection string comes from the environment variable
    /// DRASATRA_MYSQL, else the local server (127.0.0.1) that .ci/run sets up.
    /// </summary>
    public class MysqlHelper
    {
        public static string ConnectionString
        {
            get
            {
                return Environment.GetEnvironmentVariable("DRASATRA_MYSQL")
                    ?? "Server=127.0.0.1;Port=3306;Database=drasatra;Uid=drasatra;Pwd=drasatra;SslMode=None;CharSet=utf8mb4";
            }
        }

        public static DataTable Query(string sql)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            {
                DataTable dt = new DataTable();
                new MySqlDataAdapter(sql, conn).Fill(dt);
                return dt;
            }
        }

        public static int ExecuteSql(string sql)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                return new MySqlCommand(sql, conn).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs the statements in one transaction; on any error nothing is kept and false is returned.
        /// </summary>
        public static bool ExecuteSqlTran(ArrayList sqls)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                MySqlTransaction tran = conn.BeginTransaction();
                try
                {
                    foreach (string sql in sqls)
                    {
                        new MySqlCommand(sql, conn, tran).ExecuteNonQuery();
                    }
                    tran.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    DRASATRA.Common.Extense.WriteLog(ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// The caller closes the reader and the connection handed out.
        /// </summary>
        public static MySqlDataReader ExecuteReader(string sql, out MySqlConnection conn)
        {
            conn = new MySqlConnection(ConnectionString);
            conn.Open();
            return new MySqlCommand(sql, conn).ExecuteReader();
        }

        /// <summary>
        /// The first column of the first row, or null when there is none or it is NULL.
        /// </summary>
        public static object GetSingle(string sql)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                object obj = new MySqlCommand(sql, conn).ExecuteScalar();
                return obj == null || obj is DBNull ? null : obj;
            }
        }
    }
}
