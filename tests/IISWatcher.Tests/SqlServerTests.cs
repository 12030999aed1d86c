/*
 * Runs WatcherHelper's SQL calls against a Python script started as a child process that answers
 * SQL Server connections on a local port. The xUnit class fixture starts the script once for the
 * test class and kills it on dispose. Each test's constructor points the helper's connection
 * string at the port the script reported.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using IISWatcher;
using Xunit;

/// <summary>
/// Starts the SQL Server stand-in (stubs/sqlserver) on a free port, and stops it afterwards.
/// </summary>
public class SqlServerStandIn : IDisposable
{
	readonly Process server;
	public readonly string Port;

	public SqlServerStandIn()
	{
		string root = AppDomain.CurrentDomain.BaseDirectory;
		// Walks up from the output directory until it finds a folder that contains
		// stubs/sqlserver.
		while (!Directory.Exists(Path.Combine(root, "stubs", "sqlserver")))
			root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
		ProcessStartInfo start = new ProcessStartInfo("python3", "stubs/sqlserver/tds_server.py 0")
		{ WorkingDirectory = root, UseShellExecute = false, RedirectStandardOutput = true };
		server = Process.Start(start);
		// Only the script's first output line is read; the port is the part after its first colon.
		Port = server.StandardOutput.ReadLine().Split(':')[1];
	}

	public void Dispose()
	{
		server.Kill();
		server.WaitForExit();
	}
}

public class SqlServerTests : IClassFixture<SqlServerStandIn>
{
	readonly WatcherHelper helper = new WatcherHelper();

	public SqlServerTests(SqlServerStandIn server)
	{
		helper.ConnectionString = "server=127.0.0.1," + server.Port + ";database=IISWatcher;uid=sa;pwd=sa";
	}

	[Fact]
	public void StatementsRunAndRowsComeBack()
	{
		helper.ExecuteSqlNonQuery("create table sites(name varchar(50), cpu int)");
		Assert.Equal(2, helper.ExecuteSqlNonQuery("insert into sites values ('web1', 12), ('web2', 40)"));
		DataTable table = helper.GetDataTable("select name, cpu from sites order by name");
		Assert.Equal(2, table.Rows.Count);
		Assert.Equal("web1", table.Rows[0]["name"]);
		// The cpu column comes back as the string "12", not as an int.
		Assert.Equal("12", table.Rows[0]["cpu"]);
		Assert.Equal("web2", table.Rows[1]["name"]);
		Assert.Equal("40", table.Rows[1]["cpu"]);
	}

	[Fact]
	public void BadStatementThrowsTheDatabaseMessage()
	{
		// Assert.Throws requires exactly Exception, so the helper must raise a plain Exception
		// whose message keeps the database's own text.
		Exception err = Assert.Throws<Exception>(() => helper.ExecuteSqlNonQuery("delete from missing"));
		Assert.Contains("no such table: missing", err.Message);
	}
}
