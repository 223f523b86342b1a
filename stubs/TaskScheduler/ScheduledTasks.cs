// A plain stand-in for the Windows Task Scheduler: saved tasks are text files in .\Tasks.
using System;
using System.IO;

namespace TaskScheduler
{
	/// <summary>
	/// The scheduler: hands out new tasks by name.
	/// </summary>
	public class ScheduledTasks
	{
		/// <summary>
		/// The folder of the saved tasks: Tasks in the current working folder.
		/// </summary>
		internal static string TaskFile(string sName)
		{
			return Path.Combine(Path.Combine(Directory.GetCurrentDirectory(), "Tasks"), sName + ".job");
		}

		/// <summary>
		/// A new, unsaved task. Throws when a task of that name is saved already.
		/// </summary>
		public Task CreateTask(string sName)
		{
			if (File.Exists(TaskFile(sName)))
				throw new ArgumentException("A task named '" + sName + "' already exists.");
			return new Task(sName);
		}
	}
}
