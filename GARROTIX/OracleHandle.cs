/*
 * Reads Oracle data-dictionary metadata (tables, row counts, columns, primary-key columns and
 * views) for the connected schema through OracleHelper, which opens a fresh connection from its
 * shared connection string on every call. GetDBTable and GetDBView turn an empty result into null,
 * while the column and key lookups return the table as filled, so callers must check for null on
 * some methods and for zero rows on others. TransFromSqlType maps the data-type text from the
 * column lookup to a C# type name.
 */
using System;
using ZALRENO;
using System.Data;
using Oracle.ManagedDataAccess.Client;

namespace GARROTIX
{
    /// <summary>
    /// 实现数据业务逻辑的类完成对实体类的增删改查操作
    /// </summary>
    public class OracleHandle
    {
        /// <summary>
        /// 获得当前数据
        /// </summary>
        public static DataTable GetDBTable()
        {
            // NUM_ROWS comes from optimizer statistics, so it can be empty or out of date rather
            // than a live count.
            string sql = " SELECT TABLE_NAME,NUM_ROWS FROM USER_TABLES ";
            DataTable dt = OracleHelper.ExecuteDataTable(sql);
            // Empty results are reported as null, not as an empty table.
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt;
            }
            else
            { return null; }
        }
        /// <summary>
        /// 获得当前数据
        /// </summary>
        public static DataTable GetDBTable(string name)
        {
            string sql = " SELECT TABLE_NAME,NUM_ROWS FROM USER_TABLES WHERE TABLE_NAME = :name ";
            // A null name becomes DBNull; comparing with NULL matches no row, so this returns
            // null. The match is exact, so unquoted Oracle names must be passed in upper case,
            // e.g. "ORDERS", not "orders".
            DataTable dt = OracleHelper.ExecuteDataTable(sql, new OracleParameter("name", (object)name ?? DBNull.Value));
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt;
            }
            else
            { return null; }
        }
        /// <summary>
        /// 获得当前表列名
        /// </summary>
        public static DataTable GetDBTableCol(string tableName)
        {
            // The Chinese aliases become the DataTable column names, so callers read fields by
            // those names, e.g. row["字段名"] for the column name.
            string sql = @"SELECT A.column_name    字段名,								                                A.data_type      数据类型,
                                     A.data_length    长度,
                                     A.data_precision 整数位,
                                     A.Data_Scale     小数位,
                                     A.nullable       允许空值,
                                     A.Data_default   缺省值,
                                     B.comments       备注,
                                     A.TABLE_NAME     表名
                                     FROM user_tab_columns A, user_col_comments B
                                     WHERE a.COLUMN_NAME = b.column_name
                                     AND A.Table_Name = B.Table_Name
                                     AND A.Table_Name = :tableName";
            
            // Returns an empty DataTable, not null, when the table has no matching columns.
            return OracleHelper.ExecuteDataTable(sql, new OracleParameter("tableName", (object)tableName ?? DBNull.Value));
        }
        /// <summary>
        /// 当前表的主键列名
        /// </summary>
        public static DataTable GetDBTablePField(string tableName)
        {
            // Constraint type 'P' selects primary keys; a composite key yields one row per key
            // column.
            string sql = @" SELECT B.COLUMN_NAME, B.TABLE_NAME, A.CONSTRAINT_TYPE
                                              FROM USER_CONSTRAINTS A
                                              LEFT JOIN USER_CONS_COLUMNS B ON A.CONSTRAINT_NAME = B.CONSTRAINT_NAME
                                             WHERE A.CONSTRAINT_TYPE = 'P' AND B.TABLE_NAME = :tableName";

            return OracleHelper.ExecuteDataTable(sql, new OracleParameter("tableName", (object)tableName ?? DBNull.Value));
        }
        /// <summary>
        /// 数据库类型转换
        /// </summary>
        public static string TransFromSqlType(string type)
        {
            // Null or empty input yields an empty string, not a type name.
            if (string.IsNullOrEmpty(type)) return string.Empty;

            // Only the bare type name is compared, so every NUMBER column maps to int, e.g. a
            // NUMBER(10,2) column also gives "int".
            if (string.Equals(type, "number", StringComparison.OrdinalIgnoreCase))
            {
                return "int";
            }

            if (string.Equals(type, "date", StringComparison.OrdinalIgnoreCase))
            {
                return "DateTime";
            }
            if (string.Equals(type, "nvarchar2", StringComparison.OrdinalIgnoreCase))
            {
                return "string";
            }


            // Every type not matched above, such as VARCHAR2 or CLOB, falls back to string.
            return "string";
        }
        /// <summary>
        /// 获得当前视图名
        /// </summary>
        public static DataTable GetDBView()
        {
            // Returns every column of USER_VIEWS, including the view text, and null when the
            // schema has no views.
            string sql = " SELECT * FROM USER_VIEWS ";
            DataTable dt = OracleHelper.ExecuteDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt;
            }
            else
            { return null; }
        }
    }
}
