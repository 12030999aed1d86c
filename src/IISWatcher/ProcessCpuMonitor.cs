/*
 * Measures the CPU share of one process, or of the calling process, through the "% Processor Time"
 * counter of the "Process" category. Each constructor finds the counter instance by scanning every
 * instance's "ID Process" value for the wanted pid, then takes a start sample. GetCpuUsage
 * compares a fresh sample with that start sample and never moves the start, so each reading covers
 * the time since the last Refresh. ReleaseCounter disposes the counter when it is no longer
 * needed.
 */
using System;
using System.Diagnostics;

namespace IISWatcher
{
    public class ProcessCpuMonitor
    {
		private CounterSample _startSample;
		private PerformanceCounter _counter;
        public ProcessCpuMonitor()
        {
			string instName = GetCurrentInstanceName();
            _counter = new PerformanceCounter("Process", "% Processor Time", instName, true);
			Refresh();
        }

		public ProcessCpuMonitor(Int32 pid)
		{
			string instName = GetInstanceName(pid);
			_counter = new PerformanceCounter("Process", "% Processor Time", instName, true);
			Refresh();
		}

        public void Refresh()
		{
			//This marks the start of an interval. Required because we need 
			//two samples.
			_startSample = _counter.NextSample();
		}

		public double GetCpuUsage()
		{
			CounterSample cs = _counter.NextSample();
			long raw0 = cs.RawValue;
			// The change in raw processor time is divided by the elapsed 100-nanosecond ticks and
			// scaled to a percentage. For example, 5,000,000 over 10,000,000 gives 50. Equal
			// timestamps make the double division yield NaN or infinity.
			return ((raw0 - _startSample.RawValue) / (double)(cs.TimeStamp100nSec - _startSample.TimeStamp100nSec)) * 100;
		}


		private static string GetCurrentInstanceName()
        {
			Process pr = Process.GetCurrentProcess();
            Int32 pid = pr.Id;
			return GetInstanceName(pid);
        }

		
		private static string GetInstanceName(Int32 pid)
		{
			// Instance names are not process ids, so every instance is opened and its "ID Process"
			// value is compared with the pid.
			string[] instances = new PerformanceCounterCategory("Process").GetInstanceNames();
			foreach (string instName in instances)
			{
				using (PerformanceCounter cnt = new PerformanceCounter("Process",
					"ID Process", instName, true))
				{
					int val = (int)cnt.RawValue;
					if (val == pid) return instName;
				}
			}
			// This is reached when no instance has the pid, such as after the process has exited.
			throw new Exception("Could not find performance counter " +
				"instance name for current process. This is truly strange ...");
		}



		public void ReleaseCounter()
		{
			if (_counter != null)
				_counter.Dispose();
		}
    }
}
