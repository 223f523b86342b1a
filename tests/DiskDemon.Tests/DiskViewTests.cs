/*
 * Runs the Disk View end to end against a real folder. Run builds the volume, opens the main
 * window on it, waits for Analyze to finish, opens Disk View and passes it to the test body.
 * Afterwards it closes every open form and clears the volume variable, so the next test starts
 * from nothing. The helpers read private fields and call private handlers by name. Pixels unpacks
 * the view's 4-bit cluster buffer into one palette index per cluster. Click scrolls a cluster into
 * view and then fakes a left mouse press on it. The tests then check colours, zoom, selection,
 * search, export, the wizard hand-off and the attribute text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DiskDemonNET;
using Xunit;

namespace DiskDemon.Tests
{
	/// <summary>
	/// The Disk View opened as the main window opens it: a volume folder made by the test,
	/// Action > Analyze run to its end, then Action > Disk View. The view's controls and handlers
	/// are private: they are reached by reflection, a click is its MouseDown handler.
	/// </summary>
	public class DiskViewTests
	{
		/// <summary>
		/// GetField and GetMethod on the runtime type do not return private members of base types,
		/// so every name used here must be declared on CDiskView itself.
		/// </summary>
		const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static object Get(object o, string sName) { return o.GetType().GetField(sName, ANY).GetValue(o); }
		static object Call(object o, string sName, params object[] a) { return o.GetType().GetMethod(sName, ANY).Invoke(o, a); }
		static string Text(CDiskView v, string sName) { return ((Control)Get(v, sName)).Text; }
		/// <summary>
		/// The colour constants are boxed uint values. They must be unboxed as uint before
		/// narrowing to byte, because unboxing straight to byte throws InvalidCastException.
		/// </summary>
		static byte Kind(CDiskView v, string sKind) { return (byte)(uint)Get(v, "DISK_VIEW_COLOR_" + sKind); }

		/// <summary>
		/// Fails the test when WaitFor gives up, rather than going on with a view that never
		/// reached the state.
		/// </summary>
		static void Pump(Func<bool> fDone) { Assert.True(MainFormTests.WaitFor(fDone)); }

		// The volume: a.bin, b.bin, c.bin of 3 clusters (c.bin, the third file of 2+ clusters, is
		// laid out in 2 fragments, its second one after m.bin), m.bin (512 MB, sparse), z.txt.
		static void Run(Action<CDiskView, CMainForm, string> aTest)
		{
			using (TestFolder tf = new TestFolder())
			{
				string sVol = Path.Combine(tf.Path, "vol");
				Directory.CreateDirectory(sVol);
				foreach (string s in new[] { "a.bin", "b.bin", "c.bin" })
					File.WriteAllBytes(Path.Combine(sVol, s), new byte[3 * 4096]);
				// 512L << 20 is 536,870,912 bytes. SetLength makes the file that long without
				// writing its contents.
				using (FileStream fs = File.Create(Path.Combine(sVol, "m.bin"))) fs.SetLength(512L << 20);
				File.WriteAllText(Path.Combine(sVol, "z.txt"), "z");
				try
				{
					// The spec maps drive C to the folder, which is why the wizard test expects
					// the volume name C:.
					CMainForm main = MainFormTests.OpenMainForm("C=" + sVol);
					MainFormTests.Click(main, "Analyze");
					// Disk View is opened only once row 0's operation column reads Analyzed, so
					// its map is built from a finished analysis.
					Pump(() => MainFormTests.Cell(main, 0, CMainForm.DEFRAG_COLUMNS.OPERATION_COLUMN) == "Analyzed");
					MainFormTests.Click(main, "Disk View");
					CDiskView v = Application.OpenForms.OfType<CDiskView>().Single();
					Application.DoEvents();
					aTest(v, main, sVol);
				}
				finally
				{
					// ToList copies the list before any form closes, because closing a form
					// removes it from OpenForms. Reverse closes the newest forms first.
					foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToList()) f.Close();
					Application.DoEvents();
					Environment.SetEnvironmentVariable("DISKDEMON_VOLUMES", null);
				}
			}
		}

		// The palette index of each map pixel, after one more fill unless bFill is false.
		static byte[] Pixels(CDiskView v, bool bFill = true)
		{
			if (bFill) v.RenderDiskViewImage();
			ulong ullCount = (ulong)Get(v, "m_ullVolumeClusterTotal");
			// ab holds two clusters per byte, rounded up; for example, 5 clusters need 3 bytes.
			byte[] ab = new byte[(ullCount + 1) / 2], ap = new byte[ullCount];
			Marshal.Copy((IntPtr)Get(v, "m_pPixelData"), ab, 0, ab.Length);
			// Even pixels are the high nibble and odd ones the low nibble. For example, p = 3
			// reads ab[1] & 15.
			for (int p = 0; p < ap.Length; p++) ap[p] = (byte)(p % 2 == 0 ? ab[p / 2] >> 4 : ab[p / 2] & 15);
			return ap;
		}

		static List<int> Where(byte[] ap, byte bKind) { return Enumerable.Range(0, ap.Length).Where(p => ap[p] == bKind).ToList(); }

		// Scrolls the row of LCN p into view and clicks it.
		static void Click(CDiskView v, int p)
		{
			int nWidth = (int)(uint)Get(v, "m_ulDiskViewImageWidth");
			// Scrolls so the target row sits 10 rows below the top, clamped at row 0.
			Call(v, "m_ctlVertScrollBar_Scroll", v, new ScrollEventArgs(ScrollEventType.ThumbPosition, Math.Max(0, p / nWidth - 10)));
			int nTop = ((Point)Get(v, "m_ptDisplay")).Y;
			// Reads the top row the view actually settled on and gives y relative to it. For
			// example, width 400 and p = 90,000 give row 225 and x 0; with the top at 215, y is
			// 10.
			Call(v, "m_ctlRenderSurface_MouseDown", v, new MouseEventArgs(MouseButtons.Left, 1, p % nWidth, p / nWidth - nTop, 0));
		}

		[Fact]
		public void MapInIniColoursFollowsEngineAndZooms()
		{
			Run((v, main, sVol) =>
			{
				Bitmap bmp = (Bitmap)Get(v, "m_bmpDiskView");
				Assert.Equal(Color.Red.ToArgb(), bmp.Palette.Entries[Kind(v, "FRAG")].ToArgb());
				Assert.Equal(Color.Red.ToArgb(), ((Button)Get(v, "m_btnLegendFragmented")).BackColor.ToArgb());
				Assert.Equal(Color.White.ToArgb(), ((Button)Get(v, "m_btnLegendFree")).BackColor.ToArgb());
				Assert.Equal(1UL, (ulong)Get(v, "m_ullCompressionFactor"));
				Assert.Equal("5 Files", ((StatusBar)Get(v, "m_ctlDiskViewStatus")).Panels[0].Text);
				// One fragmented file out of five gives 20%.
				Assert.Equal("20% Fragmented", ((StatusBar)Get(v, "m_ctlDiskViewStatus")).Panels[2].Text);

				byte[] ap = Pixels(v);
				Assert.Equal(3, Where(ap, Kind(v, "FRAG")).Count);    // c.bin's 3 clusters, nothing else
				Assert.Equal(Kind(v, "MFT"), ap[0]);
				Assert.Equal(Kind(v, "FREE"), ap[ap.Length - 1]);

				// the background job refills a cleared buffer by itself
				IntPtr pPixels = (IntPtr)Get(v, "m_pPixelData");
				// Zeroing the first byte clears pixels 0 and 1. Only a fill by the segment's own
				// thread, which repeats about every 500 ms, can bring back the high nibble,
				// because the test itself calls no fill here.
				Marshal.WriteByte(pPixels, 0);
				Pump(() => Marshal.ReadByte(pPixels) >> 4 == Kind(v, "MFT"));

				ulong ullTotal = (ulong)Get(v, "m_ullVolumeClusterTotal");
				int nWidth = bmp.Width, nHeight = bmp.Height;
				Call(v, "m_btnZoomIn_Click", v, EventArgs.Empty);
				bmp = (Bitmap)Get(v, "m_bmpDiskView");
				Assert.Equal(nWidth / 2, bmp.Width);
				// Zooming in halves the width, and the height becomes total / half-width + 1. For
				// example, 10,000 clusters at width 400 become 200 wide and 51 rows high.
				Assert.Equal((int)(ullTotal / (ulong)(nWidth / 2)) + 1, bmp.Height);
				// A width of 400 gives 26 rows; 2 × 25 = 50 is not above 51.
				Assert.True(bmp.Height >= 2 * (nHeight - 1));
				Call(v, "m_btnZoomOut_Click", v, EventArgs.Empty);
				bmp = (Bitmap)Get(v, "m_bmpDiskView");
				Assert.Equal(new Size(nWidth, nHeight), bmp.Size);

				// a wider window: the map is rebuilt as wide, in the same colours
				v.Width += 64;
				bmp = (Bitmap)Get(v, "m_bmpDiskView");
				// Widening the window by 64 pixels widens the map image by exactly 64.
				Assert.Equal(nWidth + 64, bmp.Width);
				Assert.Equal(Color.Red.ToArgb(), bmp.Palette.Entries[Kind(v, "FRAG")].ToArgb());
			});
		}

		[Fact]
		public void ClickShowsTheRecordAndSelectsIt()
		{
			Run((v, main, sVol) =>
			{
				// The last fragmented pixel belongs to c.bin's second fragment, which lies after
				// the large m.bin and so far down the map.
				int p = Where(Pixels(v), Kind(v, "FRAG")).Last();    // c.bin's last cluster, far down
				Click(v, p);
				Assert.Equal("c.bin", Text(v, "m_tbRecordName"));
				Assert.Equal("12.00 KB", Text(v, "m_tbRecordSize"));
				Assert.Equal("....A.......I.", Text(v, "m_tbRecordAttributes"));
				Assert.Equal("2", Text(v, "m_tbRecordFragmentCount"));
				Assert.Equal(p.ToString(), Text(v, "m_tbRecordDiskCluster"));
				Assert.Equal("2 of 3", Text(v, "m_tbRecordFileCluster"));
				// The expected time is the file's UTC write time cut to whole seconds. The view's
				// text is therefore compared against UTC, not local time.
				DateTime dt = new DateTime(1970, 1, 1).AddSeconds((long)(File.GetLastWriteTimeUtc(Path.Combine(sVol, "c.bin")) - new DateTime(1970, 1, 1)).TotalSeconds);
				Assert.Equal(dt.Month + "/" + dt.Day + "/" + dt.Year + " " + dt.ToShortTimeString(), Text(v, "m_tbRecordModifiedTime"));
				byte[] ap = Pixels(v, false);    // the click refilled the map for its repaint
				// Once the record is selected, its three clusters are drawn in the selected colour
				// instead of the fragmented one.
				Assert.Empty(Where(ap, Kind(v, "FRAG")));
				Assert.Equal(3, Where(ap, Kind(v, "BUSY")).Count);
			});
		}

		[Fact]
		public void SearchByNameAndByFullPath()
		{
			Run((v, main, sVol) =>
			{
				int nFirst = Where(Pixels(v), Kind(v, "FRAG")).First();
				RECORD_STATS oStats = new RECORD_STATS();
				// The engine is asked directly so the expected first cluster of z.txt comes from
				// outside the view.
				CDefrag.FindRecordByName(out main.m_aIDefragID[0], "z.txt", ref oStats);
				((TextBox)Get(v, "m_tbRecordName")).Text = "z.txt";
				Call(v, "m_btnRecordFind_Click", v, EventArgs.Empty);
				Assert.Equal("z.txt", Text(v, "m_tbRecordName"));
				Assert.Equal("1", Text(v, "m_tbRecordFragmentCount"));
				Assert.Equal(oStats.ullVcn0Offset.ToString(), Text(v, "m_tbRecordDiskCluster"));
				ulong ullRow = oStats.ullVcn0Offset / (ulong)((Control)Get(v, "m_ctlRenderSurface")).Width;
				// A row past 200 shows that the search really scrolled, since z.txt lies beyond
				// m.bin.
				Assert.True(ullRow > 200, oStats.ullVcn0Offset + " / " + ((Control)Get(v, "m_ctlRenderSurface")).Width);
				Assert.Equal((int)ullRow, ((VScrollBar)Get(v, "m_ctlVertScrollBar")).Value);

				((TextBox)Get(v, "m_tbRecordName")).Text = Path.Combine(sVol, "c.bin");
				Call(v, "m_btnRecordFind_Click", v, EventArgs.Empty);
				Assert.Equal("c.bin", Text(v, "m_tbRecordName"));
				Assert.Equal("2", Text(v, "m_tbRecordFragmentCount"));
				// Unlike a click, a search shows the record's first cluster, which here is c.bin's
				// first fragmented pixel.
				Assert.Equal(nFirst.ToString(), Text(v, "m_tbRecordDiskCluster"));
				Assert.Equal(3, Where(Pixels(v, false), Kind(v, "BUSY")).Count);

				// a path relative to the working folder
				((TextBox)Get(v, "m_tbRecordName")).Text = Path.Combine("vol", "z.txt");
				Call(v, "m_btnRecordFind_Click", v, EventArgs.Empty);
				Assert.Equal("z.txt", Text(v, "m_tbRecordName"));

				// zoomed in, the row counts the image's narrower width
				Call(v, "m_btnZoomIn_Click", v, EventArgs.Empty);
				// The text box still holds the relative path, so this repeats the same search at
				// the new width.
				Call(v, "m_btnRecordFind_Click", v, EventArgs.Empty);
				Assert.Equal((int)(oStats.ullVcn0Offset / (uint)Get(v, "m_ulDiskViewImageWidth")), ((VScrollBar)Get(v, "m_ctlVertScrollBar")).Value);
			});
		}

		[Fact]
		public void ExportViewWritesThePng()
		{
			Run((v, main, sVol) =>
			{
				// The handler's SaveFileDialog is modal (Mono's own dialog form): a timer presses its
				// Save with the name the handler offers, in the folder it offers (.\Reports\).
				string sFile = Path.Combine(Directory.GetCurrentDirectory(), "Reports", "C-View.png");
				// The handler blocks in the modal dialog, so this timer polls every 200 ms for the
				// dialog from inside its message loop.
				System.Windows.Forms.Timer tm = new System.Windows.Forms.Timer { Interval = 200 };
				tm.Tick += (s, e) =>
				{
					Form fDialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm");
					if (fDialog == null) return;
					tm.Stop();
					List<Control> aAll = new List<Control>();
					Action<Control> fWalk = null;
					// Walks the control tree recursively, because the file name box and the Save
					// button sit in nested containers.
					fWalk = c => { aAll.Add(c); foreach (Control k in c.Controls) fWalk(k); };
					fWalk(fDialog);
					Assert.Contains(aAll.OfType<ComboBox>(), c => c.Text == "C-View.png");
					// Strips the & mnemonic marker before comparing the button text.
					aAll.OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
				};
				tm.Start();
				Call(v, "m_btnExportView_Click", v, EventArgs.Empty);
				tm.Dispose();

				Assert.True(File.Exists(sFile), string.Join(",", Directory.GetFiles(Directory.GetCurrentDirectory(), "*", SearchOption.AllDirectories)));
				// 0x89 followed by PNG are the first four bytes of every PNG file.
				Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(sFile).Take(4).ToArray());
				int p = Where(Pixels(v), Kind(v, "FRAG")).First(), nWidth = (int)(uint)Get(v, "m_ulDiskViewImageWidth");
				using (Bitmap bmp = new Bitmap(sFile))
				{
					Assert.Equal(((Bitmap)Get(v, "m_bmpDiskView")).Size, bmp.Size);
					// Pixel (0,0) is cluster 0, which the first test found in the MFT colour.
					Assert.Equal(Color.Green.ToArgb(), bmp.GetPixel(0, 0).ToArgb());
					Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(p % nWidth, p / nWidth).ToArgb());
				}
			});
		}

		[Fact]
		public void DefragOpensTheWizardForTheRecord()
		{
			Run((v, main, sVol) =>
			{
				Click(v, Where(Pixels(v), Kind(v, "FRAG")).First());
				Call(v, "m_btnDefragment_Click", v, EventArgs.Empty);
				WizardForm.WizardApp wa = Application.OpenForms.OfType<WizardForm.WizardApp>().Single();
				WizardForm.CDefragRecord rec = (WizardForm.CDefragRecord)((object[])Get(wa, "m_arDiskItems"))[0];
				Assert.Equal(Path.Combine(sVol, "c.bin"), rec.RecordPath);
				Assert.Equal("c.bin", rec.RecordName);
				Assert.Equal("C:", rec.VolumeName);
				wa.Close();
				Application.DoEvents();

				((TextBox)Get(v, "m_tbRecordName")).Text = "";
				Call(v, "m_btnDefragment_Click", v, EventArgs.Empty);
				Assert.Empty(Application.OpenForms.OfType<WizardForm.WizardApp>());
			});
		}

		[Fact]
		public void AttributeFlagsAndFreeClickClears()
		{
			Run((v, main, sVol) =>
			{
				Assert.Equal("............I.", Call(v, "GetAttributeString", 0));
				Assert.Equal(".H.D........I.", Call(v, "GetAttributeString", 0x12));
				Assert.Equal("RHSDA-NT~PCO.E", Call(v, "GetAttributeString", 0x7FF7));

				byte[] ap = Pixels(v);
				Click(v, Where(ap, Kind(v, "FRAG")).First());
				Assert.Equal("c.bin", Text(v, "m_tbRecordName"));
				// The last cluster is free, so clicking it clears every record field.
				Click(v, ap.Length - 1);
				foreach (string s in new[] { "Name", "ModifiedTime", "Size", "FileCluster", "Attributes", "FragmentCount", "DiskCluster" })
					Assert.Equal("", Text(v, "m_tbRecord" + s));
				// With the selection gone, c.bin's clusters are drawn as fragmented again.
				Assert.Equal(3, Where(Pixels(v, false), Kind(v, "FRAG")).Count);
			});
		}
	}
}
