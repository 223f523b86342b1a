using System;
using System.IO;
using Xunit;

// Windows Forms and the working folder are process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DiskDemon.Tests
{
	/// <summary>
	/// A fresh working folder for one test, laid out as the program's own (Config, Job, Media
	/// copied from the build output), made the current directory for the test's length.
	/// </summary>
	public class TestFolder : IDisposable
	{
		private readonly string m_sPrevious;
		public readonly string Path;

		public TestFolder()
		{
			m_sPrevious = Directory.GetCurrentDirectory();
			Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dd-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path);
			foreach (string sDir in new[] { "Config", "Job", "Media" })
			{
				string sSource = System.IO.Path.Combine(AppContext.BaseDirectory, sDir);
				Directory.CreateDirectory(System.IO.Path.Combine(Path, sDir));
				if (Directory.Exists(sSource))
					foreach (string sFile in Directory.GetFiles(sSource))
						File.Copy(sFile, System.IO.Path.Combine(Path, sDir, System.IO.Path.GetFileName(sFile)));
			}
			Directory.SetCurrentDirectory(Path);
		}

		public void Dispose()
		{
			Directory.SetCurrentDirectory(m_sPrevious);
			try { Directory.Delete(Path, true); } catch (IOException) { }
		}
	}
}
