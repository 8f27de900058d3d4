/*
 * Runs SQL against Oracle through static methods that share one connection string, which must be
 * set before any call. Each method opens its own connection and disposes it before returning, so
 * no connection or transaction spans two calls. The methods cover connection testing, non-query
 * commands, queries filled into DataTables (with or without named parameters), and single or
 * batched image inserts into BLOGTEST using array binding.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZALRENO;

namespace GARROTIX
{
    /// <summary>
    /// OracleHelper 的摘要说明
    /// </summary>
    public class OracleHelper
    {
        /// <summary>
        /// Shared by every method; it starts empty, so opening a connection fails until a caller
        /// assigns it.
        /// </summary>
        public static string connStr = "";
        


        /// <summary>
        ///  测试连接是否成功
        /// </summary>
        public static string TestConnect()
        {
            using (var conn = new OracleConnection(connStr))
            {
                try
                {
                    // On success this returns the state text, e.g. "Open"; on failure it returns
                    // the exception message instead, so callers can tell the two apart only by
                    // comparing the text.
                    conn.Open();
                    return conn.State.ToString();
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// 添加、修改、删除
        /// </summary>
        public static int ExecuteNonQuery(string sql, params OracleParameter[] parameters)
        {
            using (OracleConnection conn = new OracleConnection(connStr))
            {
                conn.Open();
                using (var comm = conn.CreateCommand())
                {
                    comm.CommandText = sql;
                    // BindByName is not set here, so parameters bind by position and must be
                    // passed in the order their placeholders appear in the SQL.
                    comm.Parameters.AddRange(parameters);
                    return comm.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// 返回数据集
        /// </summary>
        public static DataTable ExecuteDataTable(string sql)
        {
            using (OracleConnection conn = new OracleConnection(connStr))
            {
                conn.Open();
                using (var comm = conn.CreateCommand())
                {
                    comm.CommandText = sql;
                    var adapter = new OracleDataAdapter(comm);
                    DataTable dt = new DataTable();
                    adapter.Fill(dt);
                    return dt;
                }
            }
        }

        /// <summary>
        /// 返回数据集（带参数）
        /// </summary>
        public static DataTable ExecuteDataTable(string sql, params OracleParameter[] parameters)
        {
            using (OracleConnection conn = new OracleConnection(connStr))
            {
                conn.Open();
                using (var comm = conn.CreateCommand())
                {
                    comm.CommandText = sql;
                    // Binding by name lets the parameter names (without the colon) match
                    // placeholders regardless of order, and lets one name appear several times in
                    // the SQL.
                    comm.BindByName = true;
                    comm.Parameters.AddRange(parameters);
                    var adapter = new OracleDataAdapter(comm);
                    DataTable dt = new DataTable();
                    adapter.Fill(dt);
                    return dt;
                }
            }
        }


        /// <summary>
        /// 添加图片
        /// </summary>
        public static int AddImage(string name,byte[] picture)
        {
            var str = new System.Text.StringBuilder();
            str.Append(" INSERT INTO BLOGTEST( ");
            str.Append(" ID,NAME,PICTURE)");
            str.Append(" VALUES (");
            // The ID comes from the sequence, so only the name and picture are supplied by the
            // caller.
            str.Append(" SEQ_BlogTestID.Nextval,:Name,:Picture) ");
            using (OracleConnection conn = new OracleConnection(connStr))
            {
                conn.Open();
                using (var comm = conn.CreateCommand())
                {
                    comm.CommandText = str.ToString();
                    // These two parameters bind by position, so they must be added in the order
                    // :Name then :Picture.
                    comm.Parameters.Add(new OracleParameter(":Name", OracleDbType.Varchar2)).Value = name;
                    comm.Parameters.Add(new OracleParameter(":Picture", OracleDbType.Blob)).Value = picture;

                    return comm.ExecuteNonQuery();
                }
            }
        }
        /// <summary>
        /// 批量添加图片
        /// </summary>
        public static int AddImages(List<AddImage> list)
        {
            var str = new System.Text.StringBuilder();
            str.Append(" INSERT INTO BLOGTEST( ");
            str.Append(" ID,NAME,PICTURE)");
            str.Append(" VALUES (");
            str.Append(" SEQ_BlogTestID.Nextval,:Name,:Picture) ");
            // Read once so the bind count and both value arrays agree in length.
            var n = list.Count;
            using (OracleConnection conn = new OracleConnection(connStr))
            {
                conn.Open();
                using (var comm = conn.CreateCommand())
                {
                    comm.CommandText = str.ToString();
                    // Array binding executes the one INSERT once per element, e.g. a list of 3
                    // items gives two 3-element arrays, inserts 3 rows in one round trip and
                    // returns the total rows affected.
                    comm.ArrayBindCount = n;
                    // Each parameter's value is an array taken in list order, so element i of the
                    // names pairs with element i of the images.
                    comm.Parameters.Add(new OracleParameter(":Name", OracleDbType.Varchar2, ParameterDirection.Input)).Value = list.Select(x => x.Name).ToArray();//添加图片名
                    comm.Parameters.Add(new OracleParameter(":Picture", OracleDbType.Blob, ParameterDirection.Input)).Value = list.Select(x => x.Image).ToArray();    ////添加二进制图片
                    return comm.ExecuteNonQuery();
                }
            }
        }

       
    }
}
