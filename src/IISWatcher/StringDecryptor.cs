/*
 * Maps integer keys to fixed string literals through one static switch. GetString returns the
 * literal for a known key and hands its first argument back unchanged for any other key. Several
 * keys share one literal, so different keys can yield equal strings. The literals include log file
 * name parts, the default connection string, validation messages, DNS type names and WMI class and
 * property names.
 */
namespace IISWatcher
{
 /// <summary>
 /// 字符串表：按键取回字符串。
 /// </summary>
 internal class StringDecryptor
 {
  internal static string GetString(string s,int key)
  {
   switch (key)
   {
    //DiskInfo
    case 267478979: return ":\\";
    case 1257758923: return "X";
    //空串：日志模式默认值，WMI 读不到时的返回值
    case 332180675:
    case 277412950:
    case 788781061:
    // Four keys share the empty string. The log test shows that an empty log mode keeps WriteLog
    // and WriteDetailedLog from writing anything.
    case 1215179712: return "";
    //数据库连接类型
    case 444577347: return "OleDb";
    case 226900525:
    case 750673886: return "SqlServer";
    //日志文件名
    case 406869799:
    case 144928959: return "IISWatcher";
    case 1906748633: return "_Log";
    case 829868257: return "_Error";
    case 482493747:
    case 1311018485:
    case 291916685:
    case 987921500:
    case 1030177047: return "-";
    case 259223298:
    case 1449105210: return ".txt";
    case 503065427: return "IISWatcher.ini";
    //默认连接字符串
    case 1938986706: return "server=(local);database=IISWatcher;uid=sa;pwd=";
    case 1097393446: return "sa";
    //日志行
    case 81298442:
    // "1" is the log mode the log test sets before it expects lines in the file.
    case 921451077: return "1";
    case 1885162182:
    case 97544573: return "[";
    case 133425333:
    case 712043182: return ".";
    case 1100086740:
    case 581647467: return "] ";
    case 953277151:
    case 1620372027: return ": ";
    case 209075355:
    case 1304176251: return "\r\n";
    //LookupValue
    case 620159001: return "不能为空";
    case 1941407105: return "['\";<>]";
    case 1629335683: return "含有非法字符";
    case 1961756774: return "长度不能超过10个字符";
    case 1585603111: return "执行SQL语句出错：";
    case 1277726235:
    case 1807857639:
    case 2029697381: return "temp";
    case 1684080345: return "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
    case 2114703160: return "没有找到本机IP地址";
    //DNS 记录类型
    case 1150594131:
    case 283249381: return "A";
    case 1381253268:
    case 1493511549: return "NS";
    case 1348233800:
    case 125797965: return "CNAME";
    case 186036283:
    case 1520080388: return "SOA";
    case 2002778737:
    case 406274033: return "PTR";
    case 1505446953:
    case 1106759364: return "MX";
    case 351027873:
    case 1791717570: return "TXT";
    case 2139414249:
    case 483416695: return "AAAA";
    case 303721889:
    case 1583518675: return "AXFR";
    case 230816718: return "ANY";
    //WMI
    case 1727357150: return "Win32_Processor";
    case 732323684: return "PowerManagementSupported";
    case 688570289: return "ProcessorId";
    case 517907548: return "Win32_DiskDrive";
    case 1971901993: return "SerialNumber";
    case 1803679560: return "Win32_NetworkAdapterConfiguration";
    case 1650644493: return "MacAddress";
    // Any other key returns s as given, so the caller's own text is the fallback; a null s comes
    // back as null.
    default: return s;
   }
  }
 }
}
