/*
 * Checks that drive C's serial parses as nonzero hex, is stable across calls, and that drive Q
 * gives "0".
 */
using System;
using IISWatcher;
using Xunit;

public class DiskInfoTests
{
	[Fact]
	public void VolumeSerialOfDriveC()
	{
		string serial = DiskInfo.GetVolumeSerial("C");
		Assert.NotEqual(0u, Convert.ToUInt32(serial, 16));
		Assert.Equal(serial, DiskInfo.GetVolumeSerial("C"));
		Assert.Equal("0", DiskInfo.GetVolumeSerial("Q"));
	}
}
