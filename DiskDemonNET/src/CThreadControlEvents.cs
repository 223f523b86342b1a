namespace DiskDemonNET
{
	using System.Threading;

	/// <summary>
	/// These events are active-low: a stop or pause request is the non-signalled state, so the Set
	/// methods call Reset.
	/// </summary>
	public class CThreadControlEvents
	{
		//field varibles define the various control events
		private ManualResetEvent m_hStopEvent;
		private ManualResetEvent m_hStopConfirmedEvent;
		private ManualResetEvent m_hPauseEvent;
		private ManualResetEvent m_hPauseConfirmedEvent;
		
		//constructor taking an array of initialized events as its one and only arg
		public CThreadControlEvents(ManualResetEvent[] colEvents)
		{
			//assign event objects based on order of events in the array.

			m_hStopEvent = colEvents[0];
			// The array needs at least four events, in the order stop, stop-confirmed, pause,
			// pause-confirmed.
			m_hStopConfirmedEvent = colEvents[1];
			m_hPauseEvent = colEvents[2];
			m_hPauseConfirmedEvent = colEvents[3];
		}
		
		//a series of methods to control the state of the events
		public void SetStopEvent ()
		{
			// reset the state to non-signalled so thread stops...
			m_hStopEvent.Reset();
		}

		public void SetStopConfirmedEvent ()
		{
			// reset the state to non-signalled to confirm that thread has stopped...
			m_hStopConfirmedEvent.Reset();
		}

		/// <summary>
		/// True pauses the worker, and false signals the event so it runs again.
		/// </summary>
		public void SetPauseEvent (bool bSetPause)
		{
			if (bSetPause)			
				// reset state to pause thread...
				m_hPauseEvent.Reset();
			else
				// set state to signalled to allow thread to run..
				m_hPauseEvent.Set();
		}

		public void SetPauseConfirmedEvent ()
		{
			// reset the state to non-signalled...
			m_hPauseConfirmedEvent.Reset();
		}

		//some simple accessor methods for the events
		public ManualResetEvent GetStopEvent()
		{
			return m_hStopEvent;
		}

		public ManualResetEvent GetStopConfirmedEvent()
		{
			return m_hStopConfirmedEvent;
		}

		public ManualResetEvent GetPauseEvent()
		{
			return m_hPauseEvent;
		}

		public ManualResetEvent GetPauseConfirmedEvent()
		{
			return m_hPauseConfirmedEvent;
		}

		/// <summary>
		/// A zero timeout polls without blocking, and non-signalled means a stop was requested.
		/// </summary>
		public bool IsStopEventSet()
		{
			return !m_hStopEvent.WaitOne(0, false);
		}

		public bool IsPauseEventSet()
		{
			return !m_hPauseEvent.WaitOne(0, false);
		}

	}
}
