// One short example of the library, against the Oracle stand-in that stubs/ starts:
// dotnet run --project example -- a.png b.png
using System;
using System.Data;
using System.IO;
using System.Linq;
using GARROTIX;
using ZALRENO;

// Runs the GARROTIX and ZALRENO helpers once against the database named in the connection string,
// which is set before any helper is called. It checks the connection, stores the files given as
// arguments in BLOGTEST, then prints BLOGTEST's rows and the results of the schema queries. The
// last line counts BLOGTEST's rows through OracleHelper1.
OracleHelper.connStr = "User ID=emruser;Password=<password>;Data Source=127.0.0.1/emrdb;";
Console.WriteLine("TestConnect: " + OracleHelper.TestConnect());
// The first file goes in alone through AddImage. Only the files after it go to AddImages, so with
// a single argument AddImages is never called.
if (args.Length > 0)
    Console.WriteLine("AddImage: " + OracleHelper.AddImage(Path.GetFileName(args[0]), File.ReadAllBytes(args[0])));
if (args.Length > 1)
    Console.WriteLine("AddImages: " + OracleHelper.AddImages(args.Skip(1)
        .Select(file => new AddImage { Name = Path.GetFileName(file), Image = File.ReadAllBytes(file) }).ToList()));

Console.WriteLine("BLOGTEST:");
foreach (DataRow row in OracleHelper.ExecuteDataTable("SELECT ID, NAME, PICTURE FROM BLOGTEST ORDER BY ID").Rows)
    Console.WriteLine($"  {row["ID"]} | {row["NAME"]} | {(row["PICTURE"] as byte[])?.Length} bytes");
Print("GetDBTable()", OracleHandle.GetDBTable());
Console.WriteLine("GetDBTableCol(BLOGTEST), with TransFromSqlType:");
foreach (DataRow row in OracleHandle.GetDBTableCol("BLOGTEST").Rows)
    Console.WriteLine("  " + string.Join(" | ", row.ItemArray) + " -> " + OracleHandle.TransFromSqlType(row["数据类型"] as string));
Print("GetDBTablePField(BLOGTEST)", OracleHandle.GetDBTablePField("BLOGTEST"));
Print("GetDBView()", OracleHandle.GetDBView());
Console.WriteLine("OracleHelper1.ExecuteScalar, rows in BLOGTEST: " + OracleHelper1.ExecuteScalar("SELECT COUNT(*) FROM BLOGTEST"));

static void Print(string title, DataTable table)
{
    Console.WriteLine(title + ":");
    // GetDBTable can give null, so a null table prints "null" instead of throwing.
    if (table == null) Console.WriteLine("  null");
    else foreach (DataRow row in table.Rows) Console.WriteLine("  " + string.Join(" | ", row.ItemArray));
}
