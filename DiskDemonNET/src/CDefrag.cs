namespace DiskDemonNET
{
	using System;
	using System.Text;
	using System.Runtime.InteropServices;

	/// <summary>
	/// State of a volume's job as the engine reports it; CConsole draws its symbol from this.
	/// </summary>
	public enum TASK_STATE : uint
	{
		TASK_ACTIVE = 0,
		TASK_PAUSE = 1,
		TASK_COMPLETE = 2,
		TASK_FRAGMENTED = 3,
		TASK_FORCE_FRAGMENTATION = 4,
		TASK_RESTART = 5,
		TASK_NEED_REBOOT = 6,
		TASK_CONSOLIDATED = 7,
		TASK_PERFORMANCE_COMPLETE = 8,
		TASK_NEED_DEFRAG = 9,
		TASK_REFRAGMENT = 10,
		TASK_INACTIVE = 11,
		TASK_MARKED_FOR_DEFERRED = 12
	}

	/// <summary>
	/// Volume figures filled by CDefrag.GetVolumeStatistics. The fractions run from 0 to 1, the
	/// percent complete of the running job from 0 to 100.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct VOLUME_STATISTICS
	{
		public UInt64 ullTotalClusters;
		public UInt64 ullFreeClusters;
		public UInt32 ulTotalFileCount;
		public UInt32 ulDirectoryCount;
		public UInt32 ulFragmentedFileCount;
		public UInt32 ulVolumeState;
		public double fTotalFramentation;
		public double fPercentFreeSpace;
		public double fPercentComplete;
	}

	/// <summary>
	/// One record (file or folder) as found by LCN or by name. The start LCN and VCN are those of
	/// the fragment that was hit; ullVcn0Offset is the LCN of the record's first cluster.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct RECORD_STATS
	{
		public UInt32 ulSID;
		public UInt32 ulAttributes;
		public UInt32 ulFragCount;
		public UInt32 ulModTime;
		public UInt64 ullSizeBytes;
		public UInt64 ullStartLcn;
		public UInt64 ullStartVcn;
		public UInt64 ullLcnCountRec;
		public UInt64 ullVcnCountRec;
		public UInt64 ullVcn0Offset;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string swName;
	}

	/// <summary>
	/// Wrapper of the native defragmentation engine. Every call takes the volume's slot of
	/// CMainForm.m_aIDefragID first: the engine reads the volume's ID through that pointer.
	/// </summary>
	public class CDefrag
	{
		private const string ENGINE = "DefragEngine";

		public enum VOLUME_STATES : uint
		{
			VOLUME_STATUS_UNINITIALIZED = 0,
			VOLUME_STATUS_ANALYZING = 1,
			VOLUME_STATUS_READY_TO_DEFRAG = 2,
			VOLUME_STATUS_IN_USE = 3
		}

		public enum WIZARD_TYPE : uint
		{
			WIZARD_TYPE_DEFRAG_RECORD = 0,
			WIZARD_TYPE_CONTINUOUS = 1
		}

		public enum JOB_TYPE : uint
		{
			JOB_ANALYZE = 1,
			JOB_DEFRAGMENT = 2
		}

		// Fills sbLetters with the letters of the engine's volumes ("CD") and returns their count.
		[DllImport(ENGINE)]
		public static extern int GetVolumeLetters(StringBuilder sbLetters, int nSize);

		// Opens the volume of the letter: the engine reads its records and hands back the ID.
		[DllImport(ENGINE)]
		public static extern int OpenVolume(out IntPtr pID, string sVolume, StringBuilder sbLabel, int nSize);

		[DllImport(ENGINE)]
		public static extern int CloseVolume(out IntPtr pID);

		[DllImport(ENGINE)]
		public static extern int StartJob(out IntPtr pID, UInt32 ulJobType);

		// One step of the running job; returns the TASK_STATE after the step.
		[DllImport(ENGINE)]
		public static extern UInt32 RunJobStep(out IntPtr pID);

		[DllImport(ENGINE)]
		public static extern int StopJob(out IntPtr pID);

		[DllImport(ENGINE)]
		public static extern int GetVolumeStatistics(out IntPtr pID, ref VOLUME_STATISTICS pStats);

		[DllImport(ENGINE)]
		public static extern int FindRecordByLcnRange(out IntPtr pID, UInt64 ullLcn, ref RECORD_STATS pStats);

		[DllImport(ENGINE)]
		public static extern int FindRecordByName(out IntPtr pID, string sName, ref RECORD_STATS pStats);

		[DllImport(ENGINE)]
		public static extern int GetRecordPath(out IntPtr pID, UInt32 ulSID, StringBuilder sbPath);

		// Fills a 4bpp buffer, two pixels a byte (high nibble first), one pixel per
		// ullClustersPerPixel clusters; aColors holds the palette index of each cluster kind in
		// the order free, selected, fragmented, optimized, metadata, reserved zone, folder, file.
		[DllImport(ENGINE)]
		public static extern int FillClusterMap(out IntPtr pID, IntPtr pPixels, UInt64 ullPixelCount, UInt64 ullClustersPerPixel, byte[] aColors);

		[DllImport(ENGINE)]
		public static extern int SetLogConfig(out IntPtr pID, UInt32 ulFlags);

		[DllImport(ENGINE)]
		public static extern int UnSetLogConfig(out IntPtr pID, UInt32 ulFlags);
	}
}
