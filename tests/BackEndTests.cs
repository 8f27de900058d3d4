// Tests of GARROTIX and ZALRENO, against the Oracle stand-in that stubs/Oracle.ManagedDataAccess/start.sh starts.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GARROTIX;
using Oracle.ManagedDataAccess.Client;
using Xunit;
using ZALRENO;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// connStr is static and the tests share tables and the BLOGTEST sequence, so the assembly
/// attribute above makes the tests run one at a time.
/// </summary>
public class BackEndTests
{
    const string ConnStr = "User ID=emruser;Password=<password>;Data Source=127.0.0.1/emrdb;";

    /// <summary>
    /// xUnit builds a new instance for each test, so this constructor restores the good connection
    /// string before every test, including after the test that sets bad ones.
    /// </summary>
    public BackEndTests() => OracleHelper.connStr = ConnStr;

    static void CreateTable(string name, string columns)
    {
        // DROP fails when the table does not exist yet. That error is swallowed so the first run
        // still creates the table.
        try { OracleHelper.ExecuteNonQuery("DROP TABLE " + name); } catch (Exception) { }
        OracleHelper.ExecuteNonQuery($"CREATE TABLE {name} ({columns})");
    }

    /// <summary>Empties BLOGTEST and starts its sequence at 100.</summary>
    static void ResetBlogTest()
    {
        OracleHelper.ExecuteNonQuery("DELETE FROM BLOGTEST");
        // Unlike CreateTable, nothing catches errors here, so BLOGTEST and SEQ_BlogTestID must
        // already exist.
        OracleHelper.ExecuteNonQuery("DROP SEQUENCE SEQ_BlogTestID");
        OracleHelper.ExecuteNonQuery("CREATE SEQUENCE SEQ_BlogTestID START WITH 100");
    }

    static DataRow[] BlogTestRows() =>
        OracleHelper.ExecuteDataTable("SELECT ID, NAME, PICTURE FROM BLOGTEST ORDER BY ID").Rows.Cast<DataRow>().ToArray();

    [Fact]
    public void TestConnect_OpensAGoodConnection() => Assert.Equal("Open", OracleHelper.TestConnect());

    [Fact]
    public void TestConnect_ReturnsTheErrorOfABadConnectionString()
    {
        OracleHelper.connStr = ConnStr.Replace("<password>", "wrong");
        Assert.Contains("password authentication failed", OracleHelper.TestConnect());
        OracleHelper.connStr = "";
        // For an empty string the test asks only for some message other than "Open", not for
        // particular text.
        var message = OracleHelper.TestConnect();
        Assert.False(string.IsNullOrEmpty(message));
        Assert.NotEqual("Open", message);
    }

    [Fact]
    public void ExecuteNonQuery_CountsTheRowsAffected()
    {
        CreateTable("TEST_STATEMENT", "ID NUMBER, NAME VARCHAR(20)");
        Assert.Equal(1, OracleHelper.ExecuteNonQuery("INSERT INTO TEST_STATEMENT VALUES (:ID, :NAME)",
            new OracleParameter(":ID", 1), new OracleParameter(":NAME", "a")));
        // A null value still inserts one row. The NAME column is then null.
        Assert.Equal(1, OracleHelper.ExecuteNonQuery("INSERT INTO TEST_STATEMENT VALUES (:ID, :NAME)",
            new OracleParameter(":ID", 2), new OracleParameter(":NAME", null)));
        // The UPDATE has no WHERE clause, so it touches both rows inserted above and the count is
        // 2.
        Assert.Equal(2, OracleHelper.ExecuteNonQuery("UPDATE TEST_STATEMENT SET NAME = 'b'"));
        Assert.Equal(2, OracleHelper.ExecuteNonQuery("DELETE FROM TEST_STATEMENT"));
    }

    [Fact]
    public void ExecuteDataTable_ReturnsTheRows()
    {
        CreateTable("TEST_QUERY", "ID NUMBER, NAME VARCHAR(20)");
        OracleHelper.ExecuteNonQuery("INSERT INTO TEST_QUERY VALUES (1, 'a')");
        OracleHelper.ExecuteNonQuery("INSERT INTO TEST_QUERY VALUES (2, 'b')");

        var all = OracleHelper.ExecuteDataTable("SELECT ID, NAME FROM TEST_QUERY ORDER BY ID");
        Assert.Equal(new[] { "a", "b" }, all.Rows.Cast<DataRow>().Select(row => (string)row["NAME"]));
        // The parameters are added in the reverse of their order in the SQL, so this only works if
        // they bind by name. ID 1 matches :first and NAME 'b' matches :second, which gives 2 rows.
        var byName = OracleHelper.ExecuteDataTable("SELECT ID FROM TEST_QUERY WHERE NAME = :second OR ID = :first",
            new OracleParameter("first", 1), new OracleParameter("second", "b"));
        Assert.Equal(2, byName.Rows.Count);
    }

    [Fact]
    public void AddImage_InsertsOneRowWithTheNextId()
    {
        ResetBlogTest();
        Assert.Equal(1, OracleHelper.AddImage("one.png", new byte[] { 1, 2, 3 }));
        var row = Assert.Single(BlogTestRows());
        // The sequence was just restarted at 100, so the first insert gets 100. Convert.ToInt32
        // accepts whichever numeric type the ID column comes back as.
        Assert.Equal(100, Convert.ToInt32(row["ID"]));
        Assert.Equal("one.png", row["NAME"]);
        Assert.Equal(new byte[] { 1, 2, 3 }, row["PICTURE"]);
    }

    [Fact]
    public void AddImages_InsertsARowForEachItem()
    {
        ResetBlogTest();
        var images = new List<AddImage>
        {
            new AddImage { Name = "a.png", Image = new byte[] { 1 } },
            new AddImage { Name = "b.png", Image = new byte[] { 2, 3 } },
        };
        Assert.Equal(2, OracleHelper.AddImages(images));
        var rows = BlogTestRows();
        // The two items take consecutive sequence values in list order: 100 and then 101.
        Assert.Equal(new[] { 100, 101 }, rows.Select(row => Convert.ToInt32(row["ID"])));
        Assert.Equal(new[] { "a.png", "b.png" }, rows.Select(row => (string)row["NAME"]));
        Assert.Equal(images.Select(image => image.Image), rows.Select(row => (byte[])row["PICTURE"]));
    }

    [Fact]
    public void GetDBTable_ListsTheUsersTables()
    {
        CreateTable("TEST_LISTED", "ID NUMBER");
        Assert.Contains("TEST_LISTED", OracleHandle.GetDBTable().Rows.Cast<DataRow>().Select(row => (string)row["TABLE_NAME"]));
        // With a name given, GetDBTable returns just that table's row.
        Assert.Equal("TEST_LISTED", Assert.Single(OracleHandle.GetDBTable("TEST_LISTED").Rows.Cast<DataRow>())["TABLE_NAME"]);
    }

    [Fact]
    public void GetDBTableCol_DescribesEachColumn()
    {
        CreateTable("TEST_COLUMNS", "ID NUMBER NOT NULL, NAME VARCHAR(20), BORN DATE, PICTURE BLOB");
        OracleHelper.ExecuteNonQuery("COMMENT ON COLUMN TEST_COLUMNS.NAME IS 'the name'");
        // The column-description rows are keyed by the 字段名 column so that each column can be
        // checked by name.
        var columns = OracleHandle.GetDBTableCol("TEST_COLUMNS").Rows.Cast<DataRow>().ToDictionary(row => (string)row["字段名"]);
        // NAME is created as VARCHAR, yet the expected type is Oracle's VARCHAR2.
        Assert.Equal(new[] { "NUMBER", "VARCHAR2", "DATE", "BLOB" },
            new[] { "ID", "NAME", "BORN", "PICTURE" }.Select(name => columns[name]["数据类型"]));
        Assert.Equal(20, Convert.ToInt32(columns["NAME"]["长度"]));
        // Nullability comes back as the letters N and Y, not as booleans.
        Assert.Equal("N", columns["ID"]["允许空值"]);
        Assert.Equal("Y", columns["NAME"]["允许空值"]);
        Assert.Equal("the name", columns["NAME"]["备注"]);
        Assert.Equal("TEST_COLUMNS", columns["ID"]["表名"]);
    }

    [Fact]
    public void GetDBTablePField_GivesEachPrimaryKeyColumn()
    {
        CreateTable("TEST_KEYED", "A NUMBER, B NUMBER, C NUMBER, PRIMARY KEY (A, B)");
        var key = OracleHandle.GetDBTablePField("TEST_KEYED").Rows.Cast<DataRow>().ToArray();
        // The names are sorted, so the order in which the key columns come back does not matter.
        Assert.Equal(new[] { "A", "B" }, key.Select(row => (string)row["COLUMN_NAME"]).OrderBy(name => name));
        Assert.All(key, row => Assert.Equal("P", row["CONSTRAINT_TYPE"]));
    }

    [Fact]
    public void UnknownNamesAndMissingKeys_GiveNullOrEmpty()
    {
        CreateTable("TEST_UNKEYED", "ID NUMBER UNIQUE");
        // An unknown name gives null from GetDBTable, but GetDBTableCol gives an empty table.
        Assert.Null(OracleHandle.GetDBTable("TEST_NO_SUCH_TABLE"));
        Assert.Empty(OracleHandle.GetDBTableCol("TEST_NO_SUCH_TABLE").Rows);
        // A UNIQUE constraint is not a primary key, so this table yields no key rows.
        Assert.Empty(OracleHandle.GetDBTablePField("TEST_UNKEYED").Rows);
    }

    [Theory]
    [InlineData("NUMBER", "int")]
    [InlineData("number", "int")]
    [InlineData("Date", "DateTime")]
    [InlineData("NVARCHAR2", "string")]
    [InlineData("BLOB", "string")]
    [InlineData(null, "")]
    [InlineData("", "")]
    public void TransFromSqlType_MapsOracleTypes(string type, string expected) =>
        Assert.Equal(expected, OracleHandle.TransFromSqlType(type));

    [Fact]
    public void GetDBView_ListsTheUsersViews()
    {
        // The view selects from BLOGTEST, so that table must exist. CREATE OR REPLACE lets the
        // test run again without dropping the view first.
        OracleHelper.ExecuteNonQuery("CREATE OR REPLACE VIEW TEST_VIEW AS SELECT ID, NAME FROM BLOGTEST");
        var view = OracleHandle.GetDBView().Rows.Cast<DataRow>().Single(row => (string)row["VIEW_NAME"] == "TEST_VIEW");
        // The stored view text is lower-cased first, because its case may differ from the SQL that
        // created the view.
        Assert.Contains("blogtest", ((string)view["TEXT"]).ToLowerInvariant());
    }

    [Fact]
    public void OracleHelper1_RunsSqlOnTheEmrDatabase()
    {
        CreateTable("TEST_EMR", "ID NUMBER");
        // The parameter is named "ID", without the colon that the SQL placeholder carries.
        Assert.Equal(1, OracleHelper1.ExecuteNonQuery("INSERT INTO TEST_EMR VALUES (:ID)", new OracleParameter("ID", 1)));
        Assert.Equal(1, OracleHelper1.ExecuteNonQuery("INSERT INTO TEST_EMR VALUES (:ID)", new OracleParameter("ID", 2)));
        // Convert.ToInt32 accepts whichever numeric type COUNT(*) comes back as.
        Assert.Equal(2, Convert.ToInt32(OracleHelper1.ExecuteScalar("SELECT COUNT(*) FROM TEST_EMR")));
        // Only the row with ID 2 is greater than 1, so one row comes back.
        Assert.Equal(1, OracleHelper1.ExecuteDataTable("SELECT ID FROM TEST_EMR WHERE ID > :low", new OracleParameter("low", 1)).Rows.Count);
    }
}
