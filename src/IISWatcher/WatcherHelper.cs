/*
 * Shared helpers for the watcher. The constructor fills in dated log paths, a config path, the
 * provider name and a connection string, and the other methods read those fields. The log writers
 * append to the dated files and discard any I/O failure. The data methods open one connection per
 * call, rethrow failures as a plain Exception carrying the message, and close the connection in
 * finally. GetMachineKey hashes CPU, disk and network adapter values read through WMI, and
 * WatcherState holds a URL, a title and two lists that Reset empties.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Management;
using System.Collections;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Net;
namespace IISWatcher
{
 /// <summary>
 /// 公用函数类。
 /// </summary>
 public class WatcherHelper
 {
  //公用变量保存
  public ArrayList Entries=new ArrayList();
  //公用数组
  public ArrayList Buffer=new ArrayList();
  //默认为空，不可随意造新变量
  public string ConnectionString="";
  //连接字符串变量，初始化为空
  public string ConfigFilePath="";   //配置文件路径
  public string LogFilePath="";  //操作日志文件名
  public string ErrorLogPath="";   //用户操作跟踪记录文件名
  /// <summary>
  /// WriteLog and WriteDetailedLog compare this against fixed strings and write nothing unless it
  /// matches, while WriteErrorLog never checks it.
  /// </summary>
  public string LogMode=StringDecryptor.GetString("",332180675);  //日志模式
  /// <summary>
  /// The constructor overwrites this, and GetDataTable compares it to choose between the SQL Server
  /// and OLE DB paths.
  /// </summary>
  public string ProviderName=StringDecryptor.GetString("",444577347);   //数据库连接类型
  ///生成实例函数
  public WatcherHelper()
  {
   /// <summary>
   /// 设置操作日志文件名，按日期生成
   /// </summary>
   string prefix=StringDecryptor.GetString("",406869799);
   // Built once per instance from a shared prefix and today's year, month and day, appended as
   // plain integers without padding, so an instance that lives past midnight keeps writing to the
   // earlier day's file.
   LogFilePath=prefix+StringDecryptor.GetString("",1906748633)+System.DateTime.Today.Year+StringDecryptor.GetString("",482493747)+System.DateTime.Today.Month+StringDecryptor.GetString("",1311018485)+System.DateTime.Today.Day+StringDecryptor.GetString("",259223298);
   //用户操作记录文件名，按日期生成
   ErrorLogPath=prefix+StringDecryptor.GetString("",829868257)+System.DateTime.Today.Year+StringDecryptor.GetString("",291916685)+System.DateTime.Today.Month+StringDecryptor.GetString("",987921500)+System.DateTime.Today.Day+StringDecryptor.GetString("",1449105210);
   // Resolved against the application base directory rather than the current working directory.
   ConfigFilePath=System.AppDomain.CurrentDomain.BaseDirectory+StringDecryptor.GetString("",503065427);
   ProviderName=StringDecryptor.GetString("",226900525);
   string password=StringDecryptor.GetString("",1097393446);
   // This single string is used by both NonQuery methods and passed by GetDataTable to whichever
   // FillDataSet path is chosen.
   ConnectionString=StringDecryptor.GetString("",1938986706)+password;
  }
  public void WriteLog(string message)
  {
   /// <summary>
   /// 跟踪错误输出函数
   /// 参数：message--捕获的错误字符串
   /// 功　　能：将错误信息写入日志文件
   /// </summary>
   try
   {
    // The message is written exactly as given, with no timestamp or line break added, and any
    // exception from opening or writing the file is swallowed.
    if (LogMode==StringDecryptor.GetString("",81298442))
    {
     StreamWriter sw=new StreamWriter(LogFilePath,true);
     sw.Write(message);
     sw.Flush();
     sw.Close();
    }
   }
   catch
   {
   }
  }
  public void OverwriteConfigFile(string content)
  {
   // Append is false, so the whole config file is replaced by content, and unlike the log writers,
   // failures reach the caller.
   StreamWriter sw=new StreamWriter(this.ConfigFilePath,false);
   sw.Write(content);
   sw.Flush();
   sw.Close();
  }
  public void WriteDetailedLog(string message,string detail)
  {
   //异常处理函数
   try
   {
    string line="";
    if (LogMode==StringDecryptor.GetString("",921451077))
    {
     // The millisecond part is added separately because DateTime's default string form stops at
     // seconds.
     line=StringDecryptor.GetString("",1885162182)+System.DateTime.Now+StringDecryptor.GetString("",133425333)+System.DateTime.Now.Millisecond+StringDecryptor.GetString("",1100086740)+
     message+StringDecryptor.GetString("",953277151)+detail+StringDecryptor.GetString("",209075355);
     StreamWriter sw=new StreamWriter(LogFilePath,true);
     sw.Write(line);
     sw.Flush();
     sw.Close();
    }
   }
   catch
   {
   }
  }
  public void WriteErrorLog(string message,string detail)
  {
   ///跟踪用户操作
   try
   {
    // This writer ignores LogMode and attempts the append to ErrorLogPath on every call.
    string line=StringDecryptor.GetString("",97544573)+System.DateTime.Now+StringDecryptor.GetString("",712043182)+
    System.DateTime.Now.Millisecond+StringDecryptor.GetString("",581647467)+
    message+StringDecryptor.GetString("",1620372027)+detail+StringDecryptor.GetString("",1304176251);
    StreamWriter sw=new StreamWriter(ErrorLogPath,true);
    sw.Write(line);
    sw.Flush();
    sw.Close(); 
   }
   catch
   {
   }
  }
  /// <summary>
  /// Finds name in arrFrom and returns the entry at the same index in arrTo, so the two lists must
  /// stay parallel. A missing name yields an empty string, and with duplicate names the first
  /// occurrence wins.
  /// </summary>
  public string LookupValue(ArrayList arrFrom,ArrayList arrTo,string name,CharacterCheck filter,RequiredCheck required)
  {
   string value="";
   if (arrFrom.IndexOf(name)>-1)
    value=arrTo[arrFrom.IndexOf(name)].ToString();
   // A required field that is missing or empty throws, with the field name leading the message.
   if (required==RequiredCheck.必填项&&value=="")
   {
    throw new Exception(name+StringDecryptor.GetString("",620159001));
   }
   // Under the 不含 check the value must not match the pattern and must be at most 10 characters, so
   // an 11-character value throws even when it matches nothing.
   if (filter==CharacterCheck.不含)
   {
    if (new Regex(StringDecryptor.GetString("",1941407105)).IsMatch(value))throw new Exception(name+StringDecryptor.GetString("",1629335683));
    if (value.Length>10)
    {
     throw new Exception(name+StringDecryptor.GetString("",1961756774));
    }
   }
   return value;
  }
  public int ExecuteSqlNonQuery(string sqlcommand)
  {
        // Receives the rows-affected count from ExecuteNonQuery, and it is only read after the try
        // block succeeds.
        int appendcount;
        ///执行SQL语句－－失败会抛出异常
        SqlConnection sqlconn=new SqlConnection(this.ConnectionString);
        try
        {
         sqlconn.Open();
         SqlCommand sqlcomm=new SqlCommand();
         sqlcomm.Connection=sqlconn;
         sqlcomm.CommandType=System.Data.CommandType.Text;
         sqlcomm.CommandText=sqlcommand;
         appendcount=sqlcomm.ExecuteNonQuery();
        }
        catch(Exception err)
        {
         // Callers receive a new plain Exception holding only the original message, without the
         // original type or stack trace.
         throw new Exception(err.Message);
        }
        finally
        {
         // The connection is closed in finally whether the command succeeded or failed.
         sqlconn.Close();
        }
   return appendcount;
  }
  public void ExecuteOleDbNonQuery(string sqlcommand)
  {
   OleDbConnection myConnection=new OleDbConnection(this.ConnectionString);
   try
   {
    ///执行SQL语句－－
    myConnection.Open();
    OleDbCommand myComm       =myConnection.CreateCommand();
    myComm.CommandText=sqlcommand;
    myComm.CommandType=System.Data.CommandType.Text;
    myComm.ExecuteNonQuery();
   }
   catch(Exception err)
   {
    // The SQL text is written through WriteLog, and so only when LogMode matches, before the
    // message is rethrown.
    WriteLog(StringDecryptor.GetString("",1585603111)+sqlcommand);
    throw new Exception(err.Message);
   }
   finally
   {
    myConnection.Close();
    myConnection.Dispose();
   }
  }
  public DataSet FillDataSetSql(string sqlcommand,string tableName,string strconn,out string error)
  {
   //SQL Server数据库，创建DataAdapter,独立于主类的查询函数
   SqlConnection myConnection=new SqlConnection(strconn);
   DataSet myDataset=new DataSet();
   // The out value is set to a fixed string before any work and is never changed afterwards,
   // because failures are reported by exception instead.
   error=StringDecryptor.GetString("",332180675);
   try
   {
    myConnection.Open();
    SqlCommand myadcomm=new SqlCommand(sqlcommand,myConnection);
    myadcomm.CommandType=System.Data.CommandType.Text;
    SqlDataAdapter adapter=new SqlDataAdapter();
    adapter.SelectCommand=myadcomm;
    // Fill places the result rows in a table named tableName inside the new DataSet.
    adapter.Fill(myDataset,tableName);
   }
   catch(Exception err)
   {
    throw new Exception(err.Message);
   }
   finally
   {
    myConnection.Close();
   }
   return myDataset;
  }
  public DataSet FillDataSetOleDb(string sqlcommand,string tableName,string strconn,out string error)
  {
   //ACCESS2000数据库，执行SQL语句
   DataSet myDataset=new DataSet();
   // As in the SQL Server version, the out value is fixed up front, and errors surface only as
   // exceptions.
   error=StringDecryptor.GetString("",1150594131);
   OleDbConnection myConnection=new OleDbConnection(strconn);
   try
   {
    myConnection.Open();
    OleDbCommand myComm=myConnection.CreateCommand();
    myComm.CommandText=sqlcommand;
    myComm.CommandType=System.Data.CommandType.Text;
    OleDbDataAdapter adapter=new OleDbDataAdapter();
    adapter.SelectCommand=myComm;
    adapter.Fill(myDataset,tableName);
   }
   catch(Exception err)
   {
    throw new Exception(err.Message);
   }
   finally
   {
    myConnection.Close();
   }
   return myDataset;
  }
  public DataTable GetDataTable(string sqlcommand)
  {
   //从SQL Server或Access提取数据库记录，
   string error="";
   DataSet tempDataSet=new DataSet();
   try
   {
    ///全局变量ProviderName决定数据库类型
    ///执行SQL命令
    if (this.ProviderName==StringDecryptor.GetString("",750673886))
    {
     tempDataSet=FillDataSetSql(sqlcommand,StringDecryptor.GetString("",1277726235),ConnectionString,out error);
    }
    else
    {
     tempDataSet  =FillDataSetOleDb(sqlcommand,StringDecryptor.GetString("",1807857639),ConnectionString,out error);
    }
    DataTableCollection myTableCollection=tempDataSet.Tables;
    // The table is fetched by a name given separately from the one passed to Fill, and the
    // DataTableCollection string indexer returns null when no table carries that name.
    return myTableCollection[StringDecryptor.GetString("",2029697381)];
   }
   catch(Exception err)
   {
    throw new Exception(err.Message);
   }
   finally
   {
    if (tempDataSet!=null)
    {
     tempDataSet.Dispose();
    }
   }
  }
  /// <summary>
  /// Returns exactly two characters, each drawn independently from the character set, so the same
  /// character can appear twice.
  /// </summary>
  public string GenerateRandomString()
  {
   string result="";
   string chars=StringDecryptor.GetString("",1684080345);
   Random random=new Random();
   result=result+chars[random.Next(chars.Length)]+chars[random.Next(chars.Length)];
   return result;
  }
  /// <summary>
  /// Collects every address of the local host name. With none found it logs and returns defualtip.
  /// With an empty defualtip, or one not in the list, it returns the first address, and otherwise
  /// it returns defualtip itself. For example, with addresses A and B, passing B gives B and
  /// passing C gives A.
  /// </summary>
  public string GetLocalIpAddress(string defualtip)
  {
   ArrayList arrIP=new ArrayList();
        foreach(IPAddress myipa in Dns.GetHostByName(Dns.GetHostName()).AddressList)
    {
     arrIP.Add(myipa.ToString());
    }
   if (arrIP.Count<1)
   {
    WriteLog(StringDecryptor.GetString("",2114703160));
    return defualtip;
   }
   if (defualtip=="")
    return arrIP[0].ToString();
   if (arrIP.IndexOf(defualtip)<0)
    return arrIP[0].ToString();
   else
    return defualtip;

  }
  /// <summary>
  /// Convert.ToInt32 throws on non-numeric or out-of-range text, which is read as false, while a
  /// null string converts to 0 and so counts as an integer.
  /// </summary>
  public bool IsInteger(string value)
  {
   try
   {
    System.Convert.ToInt32(value);
    return true;
   }
   catch
   {
    return false;
   }
  }
  /// <summary>
  /// Ten codes map to names, and any other code returns an empty string.
  /// </summary>
  public string GetTypeName(int idvalue)
  {
   string datastring;
   switch (idvalue)
   {
    case 1: 
     datastring=StringDecryptor.GetString("",1150594131);
     break;
    case 2: 
     datastring=StringDecryptor.GetString("",1381253268);
     break;
    case 6:
     datastring=StringDecryptor.GetString("",186036283);
     break;
    case 5:
     datastring=StringDecryptor.GetString("",1348233800);
     break;
    case 12:
     datastring=StringDecryptor.GetString("",2002778737);
     break;
    case 15:
     datastring=StringDecryptor.GetString("",1505446953);
     break;
    case 28:
     datastring=StringDecryptor.GetString("",2139414249);
     break;
    case 16:
     datastring=StringDecryptor.GetString("",351027873);
     break;
    case 255:
     datastring=StringDecryptor.GetString("",230816718);
     break;
    case 252:
     datastring=StringDecryptor.GetString("",303721889);
     break;
    default:
     datastring="";
     break;
   }
   return datastring;
  }
  /// <summary>
  /// Nine names map to codes, and any unrecognised name also yields 1, so unknown input cannot be
  /// told apart from the name mapped to 1. Code 255 from GetTypeName is never produced here.
  /// </summary>
  public int GetTypeCode(string strstring)
  {  
   int intvalue;
   if (strstring==StringDecryptor.GetString("",1493511549))
   {
    intvalue=2;
   }
   else if (strstring==StringDecryptor.GetString("",1106759364))
   {
    intvalue=15;
   }
   else if (strstring==StringDecryptor.GetString("",1791717570))
   {
    intvalue=16;
   }
   else if (strstring==StringDecryptor.GetString("",1520080388))
   {
    intvalue=6;
   }
   else if (strstring==StringDecryptor.GetString("",125797965))
   {
    intvalue=5;
   }
   else if (strstring==StringDecryptor.GetString("",406274033))
   {
    intvalue=12;
   }
   else if (strstring==StringDecryptor.GetString("",283249381))
   {
    intvalue=1;
   }
   else if (strstring==StringDecryptor.GetString("",483416695))
   {
    intvalue=28;
   }
   else if (strstring==StringDecryptor.GetString("",1583518675))
   {
    intvalue=252;
   }
   else
   {
    intvalue=1;
   }
   return intvalue;
  }
  public string GetMachineKey()
    {
        string cryptString=null;
        try        
        {
            // Each helper returns a fixed fallback string on a WMI failure, so a key is still
            // computed when a lookup fails, and an empty result needs all three helpers to return
            // empty strings.
            cryptString=GetCpuId()+GetDiskId()+GetMacAddress();
            if (cryptString=="")
            {
                return "";
            }
            MD5CryptoServiceProvider md5=new MD5CryptoServiceProvider();
            // The bytes depend on the system's default code page. BitConverter gives
            // hyphen-separated hex pairs, and Replace strips a fixed string from that output
            // before it is uppercased.
            cryptString=BitConverter.ToString(md5.ComputeHash( System.Text.Encoding.Default.GetBytes(cryptString+StringDecryptor.GetString("",144928959))) ).Replace(StringDecryptor.GetString("",1030177047),"").ToUpper();
        }
        catch
        {
            return "";
        }
        return cryptString;
  }
  private string GetCpuId()
    {
        try 
  {
   String cpuid = "";
   ManagementClass mc = new ManagementClass(StringDecryptor.GetString("",1727357150));
   ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc) 
   {
    // Takes the identifier of the first instance whose boolean property is true, and returns an
    // empty string when no instance has it set.
    if ((bool)mo[StringDecryptor.GetString("",732323684)]) 
    {
    cpuid = mo[StringDecryptor.GetString("",688570289)].ToString();
     break;
    }
   }
   moc = null;
   mc = null;
   return cpuid;
  }
  catch
  {
   return StringDecryptor.GetString("",277412950);
  }
  finally
  {
  }
 }
    private string GetDiskId()
    {
        try 
  {
   String disk_id = "";
   ManagementClass mc = new ManagementClass(StringDecryptor.GetString("",517907548));
   ManagementObjectCollection moc = mc.GetInstances();
   // Each pass overwrites disk_id, so with several instances only the last one counts. A null
   // Value makes ToString throw, which returns the fallback.
   foreach (ManagementObject mo in moc) disk_id = mo.Properties[StringDecryptor.GetString("",1971901993)].Value.ToString();
   moc = null;
   mc = null;
   return disk_id;
  }
  catch
  {
   return StringDecryptor.GetString("",788781061);
  }
  finally
  {
  }
 }
    private string GetMacAddress() 
 {
        try 
  {
   String mac_id = "";
   ManagementClass mc = new ManagementClass(StringDecryptor.GetString("",1803679560));
   ManagementObjectCollection moc = mc.GetInstances();
   // As with the disk, only the last instance is kept. Casting a null Value gives null, which adds
   // nothing when GetMachineKey concatenates it.
   foreach (ManagementObject mo in moc) mac_id = (string)mo.Properties[StringDecryptor.GetString("",1650644493)].Value;
   moc = null;
   mc = null;
   return mac_id;
  }
  catch
  {
   return StringDecryptor.GetString("",1215179712);
  }
  finally
  {
  }
 }
 }
 public class WatcherState
 {
  public string Url="";
  public string Title="No Select";
  public ArrayList Names=new ArrayList();
  public ArrayList Messages  =new ArrayList();

  public WatcherState()
  {
  }
  /// <summary>
  /// Url and Title are both set to empty strings, so the initial No Select title is not restored.
  /// </summary>
  public void Reset()
  {
   this.Url="";
   this.Title="";
   this.Messages.Clear();
   this.Names.Clear();
  }
 }
}
