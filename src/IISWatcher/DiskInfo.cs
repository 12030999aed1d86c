/*
 * Reads a logical drive's volume serial number through the Win32 GetVolumeInformation call and
 * returns it as text, while the volume name and file system buffers it passes are never read back.
 */
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Management;
using System.Runtime.InteropServices;
namespace IISWatcher
{
 public class DiskInfo
 {
  [DllImport(@"kernel32.dll")]
  //取逻辑驱动器的卷标号
  private static extern int GetVolumeInformation(string lpRootPathName,string lpVolumeNameBuffer, int nVolumeNameSize,ref int lpVolumeSerialNumber,int lpMaximumComponentLength,int lpFileSystemFlags,string lpFileSystemNameBuffer,int nFileSystemNameSize);
   public static string GetVolumeSerial(string drive)
   {
    //输入驱动器盘符
    int p_serial_long = 0;
    int maxpath = 0;
    int flags = 0;
    string volumename = null;
    string fsname = null;
    // The drive letter is joined to a fixed suffix to form the root path, and only the serial
    // written through ref is used.
    GetVolumeInformation(drive +StringDecryptor.GetString("",267478979),volumename,256,ref p_serial_long,maxpath,flags,fsname,256);
    return p_serial_long.ToString(StringDecryptor.GetString("",1257758923));
   }
 }
}
