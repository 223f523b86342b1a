// A plain stand-in for the Windows Task Scheduler: saved tasks are text files in .\Tasks.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace TaskScheduler
{
	/// <summary>
	/// One scheduled task: what to start, as whom, and when.
	/// </summary>
	public class Task
	{
		private string m_sName;
		private string m_sAccount = "";
		private List<Trigger> m_lstTriggers = new List<Trigger>();

		public string Parameters = "";
		public string ApplicationName = "";
		public string WorkingDirectory = "";
		public string Comment = "";
		public string Creator = "";
		public ProcessPriorityClass Priority = ProcessPriorityClass.Normal;

		internal Task(string sName)
		{
			m_sName = sName;
		}

		public List<Trigger> Triggers
		{
			get { return m_lstTriggers; }
		}

		/// <summary>
		/// The account the task runs as. The password is not kept.
		/// </summary>
		public void SetAccountInformation(string sAccount, string sPassword)
		{
			m_sAccount = sAccount;
		}

		/// <summary>
		/// Writes the task to Tasks\&lt;name&gt;.job, replacing a task of that name.
		/// </summary>
		public void Save(string sName)
		{
			m_sName = sName;
			List<string> lstLines = new List<string>();
			lstLines.Add("Name=" + m_sName);
			lstLines.Add("ApplicationName=" + ApplicationName);
			lstLines.Add("Parameters=" + Parameters);
			lstLines.Add("WorkingDirectory=" + WorkingDirectory);
			lstLines.Add("Comment=" + Comment);
			lstLines.Add("Creator=" + Creator);
			lstLines.Add("Account=" + m_sAccount);
			lstLines.Add("Priority=" + Priority);
			foreach (Trigger trTrigger in m_lstTriggers)
				lstLines.Add("Trigger=" + trTrigger);

			string sFile = ScheduledTasks.TaskFile(m_sName);
			Directory.CreateDirectory(Path.GetDirectoryName(sFile));
			File.WriteAllLines(sFile, lstLines.ToArray());
		}

		/// <summary>
		/// The earliest run of any trigger at or after now; DateTime.MinValue when there is none.
		/// </summary>
		public DateTime NextRunTime
		{
			get
			{
				DateTime dtNow = DateTime.Now;
				DateTime dtNext = DateTime.MinValue;
				foreach (Trigger trTrigger in m_lstTriggers)
				{
					DateTime dtRun = trTrigger.NextRun(dtNow);
					if (dtRun != DateTime.MinValue && (dtNext == DateTime.MinValue || dtRun < dtNext))
						dtNext = dtRun;
				}
				return dtNext;
			}
		}

		/// <summary>
		/// Runs the task now: the run is recorded in the task's file.
		/// </summary>
		public void Run()
		{
			string sFile = ScheduledTasks.TaskFile(m_sName);
			Directory.CreateDirectory(Path.GetDirectoryName(sFile));
			File.AppendAllText(sFile, "LastRun=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + Environment.NewLine);
		}
	}
}
