using System.Runtime.InteropServices;

namespace Microsoft.Win32.TaskScheduler.V1Interop
{
	/// <summary>
	/// Identifies a task that runs on a particular day of particular months of the year.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct MonthlyDOW
	{
		public ushort WhichWeek;
		public DaysOfTheWeek DaysOfTheWeek;
		public MonthsOfTheYear Months;

		/// <summary>
		/// Version 1 stores a 1-based week index, version 2 a bit flag, so 3 maps to 1 &lt;&lt; 2 =
		/// 4.
		/// </summary>
		public WhichWeek V2WhichWeek
		{
			get { return (WhichWeek)(1 << WhichWeek - 1); }
			set
			{
				// Only a single flag from 1 to 16 is accepted; combinations throw.
				int i = System.Array.IndexOf(new short[] { 1, 2, 4, 8, 16 }, (short)value);
				if (i >= 0)
					WhichWeek = (ushort)(i + 1);
				else
					throw new NotV1SupportedException("Only a single week can be set with Task Scheduler 1.0.");
			}
		}
	}
}
