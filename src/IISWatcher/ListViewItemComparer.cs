/*
 * Orders ListView rows by the trimmed text of one column, as plain strings when SortType is 0 and
 * as doubles for any other SortType. Descending order comes from swapping the two texts before
 * either comparison runs.
 */
using System;
using System.Collections;
using System.Management;
/// <summary>
/// ListView 列排序比较类，按字符串或实数比较，实现升序和降序的转换。
/// </summary>
public class ListViewItemComparer:IComparer
{
 //ListView 列排序比较类
    public int SortColumn=0;
 public int SortType=0;
 public bool Ascending=true;
 public ListViewItemComparer(int Column,bool bAsc)
 {
  SortColumn=Column;
  Ascending=bAsc;
 }
 public ListViewItemComparer(int Column,bool bAsc,int SortType)
 {
  SortColumn=Column;
  this.SortType=SortType;
  Ascending=bAsc;
 }
 int IComparer.Compare(Object x, Object y)
 {
  string first=((System.Windows.Forms.ListViewItem)x).SubItems[SortColumn].Text.Trim();
  string second=((System.Windows.Forms.ListViewItem)y).SubItems[SortColumn].Text.Trim();
  string a;
  if (Ascending==false)
  //降序
  {
   //原串倒置
   a=first;
   first=second;
   second=a;
  }
  switch(SortType)
  {
   /// <summary>
   /// 字符串排序
   /// </summary>
   case 0 :
    int result;
    result=string.Compare(first,second);
    return result;
   /// <summary>
   /// 实数排序
   /// </summary>
   default:
    break;
  }
  double firstValue;
  double secondValue;
  firstValue=0;
  secondValue=0;
  // The swap has already happened, so in numeric mode empty cells end up last when ascending and
  // first when descending.
  if (first=="")
  {
   return 1;
  }
  if (second=="")
  {
   return -1;
  }
  try
  {
   firstValue=double.Parse(first);
   secondValue=double.Parse(second);
  }
  catch
  {
   // If either text fails to parse as a double, the pair compares as equal.
   return 0;
  }
  if (firstValue>=secondValue)
  {
   return firstValue==secondValue?0:1;
  }
  else
  {
   return -1;
  }
 }
}
