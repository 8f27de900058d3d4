/*
 * Declares plain data carriers for template parameters, database parameter lists and patient
 * referral diagnoses, plus a static Oracle helper. The helper's three methods share one pattern:
 * open a new connection from the configured string, attach the caller's parameters to a single
 * command, run it once, and dispose both before returning. No connection or transaction is kept
 * between calls, so callers needing several statements to succeed together cannot combine them
 * through these methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Configuration;
using System.Data;
using System.Data.Entity.Core.EntityClient;
using System.Data.SqlClient;
using System.Data.Entity;
using Oracle.ManagedDataAccess.Client;

namespace ZALRENO
{
    /// <summary>
    /// 实体：T4文件参数
    /// </summary>
    [Serializable]
    public class T4ParameterEntity
    {
        #region   自动生成代码
        /// <summary>
        /// 命名空间
        /// </summary>
        public string NameSpace { get; set; }
        /// <summary>
        /// 授权人
        /// </summary>
        public string Auth { get; set; }
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 连接字符串
        /// </summary>
        public string ConnectionString { get; set; }
        #endregion
    }
    /// <summary>
    /// 实体：数据参数
    /// </summary>
    public class DBParameter
    {
        /// <summary>
        /// Either list may stay null; nothing here creates them.
        /// </summary>
        public List<ParameterForOracle> OracleParameterList { get; set; }
        public List<ParameterForSqlServer> SqlServerParameterList { get; set; }
    }
    /// <summary>
    /// 实体：Oracle参数
    /// </summary>
    public class ParameterForOracle
    {
    }
    /// <summary>
    /// 实体：SqlServer参数
    /// </summary>
    public class ParameterForSqlServer
    {
    }



    /// <summary>
    /// 实体：转诊实体数据
    /// </summary>
    public class DiagnoseEntity
    {
        #region  自动生成代码
        /// <summary>
        /// 就诊号
        /// </summary>
        public string AdmNo { get; set; }
        public string PatRowID { get; set; }
        public string AdmDoctor { get; set; }
        /// <summary>
        /// Holds the visit's diagnoses as a nested list, so one referral carries all its diagnosis
        /// rows.
        /// </summary>
        public List<MrDiagno> MrDiagnos { get; set; }
        #endregion
    }
    /// <summary>
    /// 实体：病人诊断
    /// </summary>
    [Table("MrDiagnoTable")]
    public class MrDiagno
    {

        /// <summary>
        /// Entity Framework treats DiagnoCode as the key, so two diagnoses with the same code count
        /// as one entity.
        /// </summary>
        [Key]
        public string DiagnoCode { get; set; }
        public string DiagnoDesc { get; set; }
        public string DiagnoDate { get; set; }
        public string DiagnoTime { get; set; }
        public int DiagnoType { get; set; }
        public DateTime date { get; set; }
    }

    public class OracleHelper1
    {
        /// <summary>
        /// Every helper method opens its own connection from this single string, the connection string
        /// "oracleConnectionStr" of the caller's App.config, so all queries go to the same database and user.
        /// </summary>
        private static readonly string oracleConnectionStr = ConfigurationManager.ConnectionStrings["oracleConnectionStr"].ConnectionString;

        /// <summary>
        /// Fill reads every row into memory, so the returned table stays usable after the
        /// connection is disposed; a query with no rows yields a table with columns but zero rows.
        /// </summary>
        public static DataTable ExecuteDataTable(string sql, params OracleParameter[] paramList)
        {
            using (OracleConnection conn = new OracleConnection(oracleConnectionStr))
            {
                conn.Open();
                using (OracleCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    // The command leaves BindByName at its default, so ODP.NET matches paramList
                    // to the placeholders in sql by position, not by name.
                    cmd.Parameters.AddRange(paramList);
                    DataTable dt = new DataTable();
                    OracleDataAdapter adapter = new OracleDataAdapter(cmd);
                    adapter.Fill(dt);
                    return dt;
                }
            }
        }

        public static int ExecuteNonQuery(string sql, params OracleParameter[] paramList)
        {
            using (OracleConnection conn = new OracleConnection(oracleConnectionStr))
            {
                conn.Open();
                using (OracleCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.Parameters.AddRange(paramList);
                    // Returns the number of rows the statement changed, for example 3 for an
                    // UPDATE matching three rows.
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        public static object ExecuteScalar(string sql, params OracleParameter[] paramList)
        {
            using (OracleConnection conn = new OracleConnection(oracleConnectionStr))
            {
                conn.Open();
                using (OracleCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.Parameters.AddRange(paramList);
                    // Returns the first column of the first row: null when the query yields no
                    // rows, DBNull.Value when that cell is empty.
                    return cmd.ExecuteScalar();
                }
            }
        }
    }
}
