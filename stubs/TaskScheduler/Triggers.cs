// A plain stand-in for the Windows Task Scheduler: saved tasks are text files in .\Tasks.
using System;

namespace TaskScheduler
{
	[Flags]
	public enum DaysOfTheWeek
	{
		Sunday = 1, Monday = 2, Tuesday = 4, Wednesday = 8, Thursday = 16, Friday = 32, Saturday = 64
	}

	[Flags]
	public enum MonthsOfTheYear
	{
		January = 1, February = 2, March = 4, April = 8, May = 16, June = 32, July = 64,
		August = 128, September = 256, October = 512, November = 1024, December = 2048
	}

	/// <summary>
	/// When a task runs. The clock triggers begin today.
	/// </summary>
	public abstract class Trigger
	{
		/// <summary>
		/// The first run at or after dtFrom; DateTime.MinValue when there is none.
		/// </summary>
		internal abstract DateTime NextRun(DateTime dtFrom);
	}

	public class DailyTrigger : Trigger
	{
		private TimeSpan m_tsTime;
		private short m_nDaysInterval;

		public DailyTrigger(short nHour, short nMinutes, short nDaysInterval)
		{
			m_tsTime = new TimeSpan(nHour, nMinutes, 0);
			m_nDaysInterval = nDaysInterval;
		}

		internal override DateTime NextRun(DateTime dtFrom)
		{
			DateTime dtRun = dtFrom.Date + m_tsTime;
			return dtRun >= dtFrom ? dtRun : dtRun.AddDays(Math.Max((short)1, m_nDaysInterval));
		}

		public override string ToString()
		{
			return "Daily " + m_tsTime.ToString(@"hh\:mm") + " every " + m_nDaysInterval + " days";
		}
	}

	public class WeeklyTrigger : Trigger
	{
		private TimeSpan m_tsTime;
		private DaysOfTheWeek m_dowDays;
		private short m_nWeeksInterval;

		public WeeklyTrigger(short nHour, short nMinutes, DaysOfTheWeek dowDays, short nWeeksInterval)
		{
			m_tsTime = new TimeSpan(nHour, nMinutes, 0);
			m_dowDays = dowDays;
			m_nWeeksInterval = nWeeksInterval;
		}

		internal override DateTime NextRun(DateTime dtFrom)
		{
			// Weeks count from the Sunday of this week; only every n-th week runs.
			int nInterval = Math.Max((short)1, m_nWeeksInterval);
			DateTime dtWeek = dtFrom.Date.AddDays(-(int)dtFrom.DayOfWeek);
			for (int nDay = 0; nDay < 7 * (nInterval + 1); nDay++)
			{
				DateTime dtRun = dtWeek.AddDays(nDay) + m_tsTime;
				DaysOfTheWeek dowDay = (DaysOfTheWeek)(1 << (int)dtRun.DayOfWeek);
				if ((nDay / 7) % nInterval == 0 && (m_dowDays & dowDay) != 0 && dtRun >= dtFrom)
					return dtRun;
			}
			return DateTime.MinValue;
		}

		public override string ToString()
		{
			return "Weekly " + m_tsTime.ToString(@"hh\:mm") + " every " + m_nWeeksInterval + " weeks on " + m_dowDays;
		}
	}

	public class MonthlyTrigger : Trigger
	{
		private TimeSpan m_tsTime;
		private int[] m_aDays;
		private MonthsOfTheYear m_moyMonths;

		public MonthlyTrigger(short nHour, short nMinutes, int[] aDays, MonthsOfTheYear moyMonths)
		{
			m_tsTime = new TimeSpan(nHour, nMinutes, 0);
			m_aDays = aDays;
			m_moyMonths = moyMonths;
		}

		internal override DateTime NextRun(DateTime dtFrom)
		{
			// Four years ahead reach every month and every 29 February.
			DateTime dtMonth = new DateTime(dtFrom.Year, dtFrom.Month, 1);
			for (int nMonth = 0; nMonth < 49; nMonth++, dtMonth = dtMonth.AddMonths(1))
			{
				if ((m_moyMonths & (MonthsOfTheYear)(1 << (dtMonth.Month - 1))) == 0)
					continue;
				DateTime dtNext = DateTime.MinValue;
				foreach (int nDay in m_aDays)
				{
					if (nDay < 1 || nDay > DateTime.DaysInMonth(dtMonth.Year, dtMonth.Month))
						continue;
					DateTime dtRun = dtMonth.AddDays(nDay - 1) + m_tsTime;
					if (dtRun >= dtFrom && (dtNext == DateTime.MinValue || dtRun < dtNext))
						dtNext = dtRun;
				}
				if (dtNext != DateTime.MinValue)
					return dtNext;
			}
			return DateTime.MinValue;
		}

		public override string ToString()
		{
			return "Monthly " + m_tsTime.ToString(@"hh\:mm") + " days " + string.Join(",", Array.ConvertAll(m_aDays, nDay => nDay.ToString())) + " months " + m_moyMonths;
		}
	}

	public class RunOnceTrigger : Trigger
	{
		private DateTime m_dtRun;

		public RunOnceTrigger(DateTime dtRun)
		{
			m_dtRun = dtRun;
		}

		internal override DateTime NextRun(DateTime dtFrom)
		{
			return m_dtRun >= dtFrom ? m_dtRun : DateTime.MinValue;
		}

		public override string ToString()
		{
			return "Once " + m_dtRun.ToString("yyyy-MM-dd HH:mm");
		}
	}

	/// <summary>
	/// Runs when the system starts: no clock time.
	/// </summary>
	public class OnSystemStartTrigger : Trigger
	{
		internal override DateTime NextRun(DateTime dtFrom) { return DateTime.MinValue; }
		public override string ToString() { return "Boot"; }
	}

	/// <summary>
	/// Runs when a user logs on: no clock time.
	/// </summary>
	public class OnLogonTrigger : Trigger
	{
		internal override DateTime NextRun(DateTime dtFrom) { return DateTime.MinValue; }
		public override string ToString() { return "Logon"; }
	}

	/// <summary>
	/// Runs when the computer is idle: no clock time.
	/// </summary>
	public class OnIdleTrigger : Trigger
	{
		internal override DateTime NextRun(DateTime dtFrom) { return DateTime.MinValue; }
		public override string ToString() { return "Idle"; }
	}
}
