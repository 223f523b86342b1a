namespace DiskDemonNET
{
	using System;
	using System.Threading;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The background job of a Disk View: keeps the view's pixel buffer filled from the engine.
	/// A thread asks the engine for the cluster map about every 500 ms until the segment is
	/// disposed. The segment owns the buffer: Dispose stops the thread and frees it.
	/// </summary>
	public class Segment : IDisposable
	{
		// time between two fills of the background job
		private const int FILL_INTERVAL_MS = 500;

		private CMainForm m_pMain;
		private int m_nIndex;
		private IntPtr m_pPixels;
		private UInt64 m_ullPixelCount;
		private UInt64 m_ullClustersPerPixel;
		private byte[] m_aColors;

		// one fill at a time: the thread's and Fill's calls never overlap
		private readonly object m_oFillLock = new object();
		private ManualResetEvent m_hStopEvent = new ManualResetEvent(false);
		private Thread m_thFill;
		private bool m_bDisposed = false;

		/// <summary>
		/// Starts the background job for the volume in row nIndex of the main window.
		/// pPixels is a 4bpp buffer (two pixels a byte, high nibble first) allocated with
		/// Marshal.AllocHGlobal and of at least (ullPixelCount + 1) / 2 bytes; the segment
		/// frees it. aColors holds the palette index of each cluster kind in the engine's order:
		/// free, selected, fragmented, optimized, metadata, reserved zone, folder, file.
		/// </summary>
		public Segment(CMainForm pMain, int nIndex, IntPtr pPixels, UInt64 ullPixelCount, UInt64 ullClustersPerPixel, byte[] aColors)
		{
			m_pMain = pMain;
			m_nIndex = nIndex;
			m_pPixels = pPixels;
			m_ullPixelCount = ullPixelCount;
			m_ullClustersPerPixel = (ullClustersPerPixel == 0) ? 1 : ullClustersPerPixel;
			m_aColors = aColors;

			m_thFill = new Thread(new ThreadStart(FillLoop));
			m_thFill.Name = "Disk View segment";
			// a view left open must not keep the program alive
			m_thFill.IsBackground = true;
			m_thFill.Start();
		}

		/// <summary>
		/// Fills the buffer once, now, on the caller's thread.
		/// </summary>
		public void Fill()
		{
			lock (m_oFillLock)
			{
				if (m_bDisposed || m_pPixels == IntPtr.Zero)
				{
					return;
				}

				CDefrag.FillClusterMap(out m_pMain.m_aIDefragID[m_nIndex], m_pPixels, m_ullPixelCount, m_ullClustersPerPixel, m_aColors);
			}
		}

		//
		// The background job: one fill, then wait for the interval or the stop event.
		//
		private void FillLoop()
		{
			try
			{
				do
				{
					Fill();
				}
				while (!m_hStopEvent.WaitOne(FILL_INTERVAL_MS, false));
			}
			catch (Exception ex)
			{
				// an engine that can't be reached won't answer the next time either: the job
				// ends and the view keeps what it has
				Console.WriteLine("Disk View segment stopped: " + ex.Message);
			}
		}

		/// <summary>
		/// Stops the background job (waits for its last fill) and frees the pixel buffer.
		/// </summary>
		public void Dispose()
		{
			if (m_bDisposed)
			{
				return;
			}

			m_hStopEvent.Set();
			if (m_thFill != null && m_thFill.IsAlive && m_thFill != Thread.CurrentThread)
			{
				m_thFill.Join();
			}

			lock (m_oFillLock)
			{
				m_bDisposed = true;
				if (m_pPixels != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(m_pPixels);
					m_pPixels = IntPtr.Zero;
				}
			}

			m_hStopEvent.Close();
			GC.SuppressFinalize(this);
		}
	}
}
