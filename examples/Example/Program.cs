using System;
using System.Data;
using IISWatcher;

/// <summary>
/// Uses IISWatcher as a caller would: a table through the default connection string
/// (SQL Server on this machine, port 1433), and the serial of drive C.
/// </summary>
class Program
{
	static void Main()
	{
		WatcherHelper helper = new WatcherHelper();
		helper.ExecuteSqlNonQuery("create table sites(name varchar(50), cpu int)");
		helper.ExecuteSqlNonQuery("insert into sites values ('web1', 12), ('web2', 40), ('web3', 7)");
		foreach (DataRow row in helper.GetDataTable("select name, cpu from sites").Rows)
			Console.WriteLine(row["name"] + " cpu " + row["cpu"]);
		// GetVolumeSerial returns uppercase hex, or "0" when the drive cannot be read.
		Console.WriteLine("drive C serial " + DiskInfo.GetVolumeSerial("C"));
	}
}
