/*
 * Exercises WatcherHelper's helpers that need no database, plus WatcherState's reset. Each test
 * builds a fresh instance. The logging test sends both log paths into a throwaway temp folder, so
 * no log lands beside the test binary.
 */
using System;
using System.Collections;
using System.IO;
using IISWatcher;
using Xunit;

public class WatcherHelperTests
{
	[Fact]
	public void LookupValueChecksRequiredAndIllegalCharacters()
	{
		WatcherHelper helper = new WatcherHelper();
		ArrayList names = new ArrayList(new[] { "site", "quote", "semi", "long" });
		ArrayList values = new ArrayList(new[] { "web1", "a'b", "a;b", "12345678901" });
		// 不含 rejects a quote, a semicolon or more than 10 characters, while 不限 skips these checks,
		// so the 11-character value passes at the last assert. 必填项 throws when the name is absent.
		Assert.Equal("web1", helper.LookupValue(names, values, "site", CharacterCheck.不含, RequiredCheck.必填项));
		Assert.Contains("不能为空", Assert.Throws<Exception>(() => helper.LookupValue(names, values, "none", CharacterCheck.不限, RequiredCheck.必填项)).Message);
		Assert.Contains("含有非法字符", Assert.Throws<Exception>(() => helper.LookupValue(names, values, "quote", CharacterCheck.不含, RequiredCheck.选填项)).Message);
		Assert.Contains("含有非法字符", Assert.Throws<Exception>(() => helper.LookupValue(names, values, "semi", CharacterCheck.不含, RequiredCheck.选填项)).Message);
		Assert.Contains("长度不能超过10个字符", Assert.Throws<Exception>(() => helper.LookupValue(names, values, "long", CharacterCheck.不含, RequiredCheck.选填项)).Message);
		Assert.Equal("12345678901", helper.LookupValue(names, values, "long", CharacterCheck.不限, RequiredCheck.选填项));
	}

	[Fact]
	public void DnsTypeNamesGoToTheirCodesAndBack()
	{
		WatcherHelper helper = new WatcherHelper();
		foreach (string name in new[] { "A", "NS", "CNAME", "SOA", "PTR", "MX", "TXT", "AAAA", "AXFR" })
			Assert.Equal(name, helper.GetTypeName(helper.GetTypeCode(name)));
		Assert.Equal(1, helper.GetTypeCode("HINFO"));
		Assert.Equal("", helper.GetTypeName(99));
	}

	[Fact]
	public void LogsAreWrittenByLogMode()
	{
		WatcherHelper helper = new WatcherHelper();
		DateTime today = DateTime.Today;
		// Month and day are concatenated ints, so they are not zero-padded.
		Assert.Equal("IISWatcher_Log" + today.Year + "-" + today.Month + "-" + today.Day + ".txt", helper.LogFilePath);
		Assert.Equal("IISWatcher_Error" + today.Year + "-" + today.Month + "-" + today.Day + ".txt", helper.ErrorLogPath);
		string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(folder);
		helper.LogFilePath = Path.Combine(folder, "log.txt");
		helper.ErrorLogPath = Path.Combine(folder, "error.txt");

		// The log mode defaults to empty, so neither call creates the file.
		helper.WriteLog("off");
		helper.WriteDetailedLog("off", "detail");
		Assert.False(File.Exists(helper.LogFilePath));

		helper.LogMode = "1";
		// WriteLog writes the text as given, and its own \r\n ends the first line.
		// WriteDetailedLog frames its entry as [time.fraction] step: detail.
		helper.WriteLog("on\r\n");
		helper.WriteDetailedLog("step", "detail");
		string[] log = File.ReadAllLines(helper.LogFilePath);
		Assert.Equal("on", log[0]);
		Assert.Matches(@"^\[.+\.\d+\] step: detail$", log[1]);

		// WriteErrorLog still writes with the log mode empty, and it ends its entry with \r\n.
		helper.LogMode = "";
		helper.WriteErrorLog("failed", "why");
		Assert.Matches(@"^\[.+\.\d+\] failed: why\r\n$", File.ReadAllText(helper.ErrorLogPath));
		Directory.Delete(folder, true);
	}

	[Fact]
	public void SmallHelpersAnswer()
	{
		WatcherHelper helper = new WatcherHelper();
		helper.ConfigFilePath = Path.GetTempFileName();
		helper.OverwriteConfigFile("first content");
		// The second call replaces the file rather than appending, so only "second" remains.
		helper.OverwriteConfigFile("second");
		Assert.Equal("second", File.ReadAllText(helper.ConfigFilePath));
		File.Delete(helper.ConfigFilePath);

		string random = helper.GenerateRandomString();
		Assert.Equal(2, random.Length);
		Assert.All(random.ToCharArray(), c => Assert.Contains(c, "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789"));

		// An empty or non-local preferred address yields the first local address, and passing that
		// address back returns it unchanged.
		string first = helper.GetLocalIpAddress("");
		Assert.NotEqual("", first);
		Assert.Equal(first, helper.GetLocalIpAddress(first));
		Assert.Equal(first, helper.GetLocalIpAddress("not a local address"));

		Assert.True(helper.IsInteger("42"));
		Assert.False(helper.IsInteger("4x2"));
	}

	[Fact]
	public void WatcherStateResets()
	{
		WatcherState state = new WatcherState();
		state.Url = "http://site/";
		state.Names.Add("pkg");
		state.Messages.Add("busy");
		// Reset sets the URL and title to empty strings and empties both lists.
		state.Reset();
		Assert.Equal("", state.Url);
		Assert.Equal("", state.Title);
		Assert.Empty(state.Names);
		Assert.Empty(state.Messages);
	}
}
