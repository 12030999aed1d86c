/*
 * Each static method creates a fresh "mts.MtsGrp" collection, walks its items by index, casts each
 * item to COMEvents and reads its process id and package name. ListPackages gathers every item as
 * a "pid_name" string, GetProcessId turns a package name into its process id, and GetPackageName
 * turns a process id into its package name. Each item is released through Marshal.ReleaseComObject
 * before the next index is read, and the collection is released before returning. No state is kept
 * between calls, so every call sees the current set of running packages.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using COMSVCSLib;


namespace IISWatcher
{
	/// <summary>
	/// Looks up running COM+ application packages and their process ids.
	/// </summary>
	public class ComPlusPackages
	{
		public ComPlusPackages()
		{
		}


		public static ArrayList ListPackages()
		{
			COMSVCSLib.MtsGrp oCol = null;
			Type oType = Type.GetTypeFromProgID("mts.MtsGrp");
			object oObject = Activator.CreateInstance(oType );

			oCol = (COMSVCSLib.MtsGrp) (oObject);

			object oItem;
			COMSVCSLib.COMEvents oPackage;
			// The capacity is taken from Count, which is read again on every loop test.
			ArrayList aAppList = new ArrayList(oCol.Count);

			for(int i = 0; i < oCol.Count; i++)
			{
				oCol.Item(i, out oItem);
				oPackage = (COMSVCSLib.COMEvents)oItem;

				// For example, process id 412 and package "Sales" give the entry "412_Sales".
				aAppList.Add(oPackage.GetProcessID() + "_" + oPackage.PackageName);
				Marshal.ReleaseComObject(oItem);
				oItem = null;
				Marshal.ReleaseComObject(oPackage);
				oPackage = null;
			}

			Marshal.ReleaseComObject(oObject);
			oObject = null;
			return aAppList;
		}


		public static Int32 GetProcessId(string pPackageName)
		{
            Int32 retVal = 0;
			COMSVCSLib.MtsGrp oCol = null;
			Type oType = Type.GetTypeFromProgID("mts.MtsGrp");
			object oObject = Activator.CreateInstance( oType );

			oCol = (COMSVCSLib.MtsGrp) (oObject);

			object  oItem;
			COMSVCSLib.COMEvents oPackage;

            for (int i = 0; i < oCol.Count; i++)
            {
				oCol.Item(i, out oItem);
				oPackage = (COMSVCSLib.COMEvents)oItem;
				// Upper-casing both sides makes the match case-insensitive, and a null
				// pPackageName throws here. If no name matches, the method returns 0.
				if (oPackage.PackageName.ToUpper() == pPackageName.ToUpper())
				{
					retVal = oPackage.GetProcessID();
					Marshal.ReleaseComObject(oItem);
					oItem = null;
					Marshal.ReleaseComObject(oPackage);
					oPackage = null;
					// Only the first matching package counts, and later items with the same name
					// are never read.
					break;
				}
				Marshal.ReleaseComObject(oItem);
				oItem = null;
				Marshal.ReleaseComObject(oPackage);
				oPackage = null;
			}

			Marshal.ReleaseComObject(oObject);
			oObject = null;
            return retVal;
		}


		public static string GetPackageName(Int32 pPID)
		{
            string retVal = "";
			COMSVCSLib.MtsGrp oCol = null;
			Type oType = Type.GetTypeFromProgID("mts.MtsGrp");
			object oObject = Activator.CreateInstance(oType);

			oCol = (COMSVCSLib.MtsGrp) (oObject);

			object oItem;
			COMSVCSLib.COMEvents oPackage;
			for(int i = 0; i < oCol.Count; i++)
			{
				oCol.Item(i, out oItem);
				oPackage = (COMSVCSLib.COMEvents)oItem;
				// If no item has this process id, the method returns the empty string.
				if (oPackage.GetProcessID() == pPID)
				{
					retVal = oPackage.PackageName;
					Marshal.ReleaseComObject(oItem);
					oItem = null;
					Marshal.ReleaseComObject(oPackage);
					oPackage = null;
					break; 
				}
				Marshal.ReleaseComObject(oItem);
				oItem = null;
				Marshal.ReleaseComObject(oPackage);
				oPackage = null;
			}
			Marshal.ReleaseComObject(oObject);
			oObject = null;
            return retVal;
		}

	}
}
