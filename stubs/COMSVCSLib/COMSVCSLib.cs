// Stand-in for the COM interop assembly of the COM+ services type library
// (COMSVCSLib, from comsvcs.dll on Windows): only the members that
// IISWatcher.ComPlusPackages calls. Mono has no COM activation, so nothing here runs.
namespace COMSVCSLib
{
	/// <summary>
	/// The running COM+ packages, by index.
	/// </summary>
	public interface MtsGrp
	{
		int Count { get; }
		void Item(int lIndex, out object ppUnkDispatcher);
	}

	/// <summary>
	/// One running COM+ package: its process and its name.
	/// </summary>
	public interface COMEvents
	{
		int GetProcessID();
		string PackageName { get; }
	}
}
