/*
 * Draws a status strip for one disk volume onto a supplied Graphics surface. The values come from
 * the main form's disk list row at the volume index and from volume statistics fetched through
 * CDefrag. The constructor or SetVolumeID loads drive, label, operation text and task state from
 * that row and marks the console valid; an index of -1 or a null Graphics leaves it invalid.
 * DisplayConsole draws only when valid, and Display lays out the text fields, progress bar,
 * decorations and a state symbol. Cleanup releases the brushes and fonts.
 */
using System;
using System.Drawing;

namespace DiskDemonNET
{
	/// <summary>
	/// Wrapper to form display class
	/// </summary>
	public class CConsole : IDisposable
	{
		private CMainForm m_cMainFrm = null;
		/// <summary>
		/// Index used both for the row in m_lvDiskItems and for the slot in m_aIDefragID; -1 means
		/// no volume is shown.
		/// </summary>
		private int m_nVolumeID = 0;
		private SolidBrush m_sbrColor1 = null;	        
		private SolidBrush m_sbrColor2 = null;
		private Font m_fnTitleBold = null;
	    private Font m_fnTitleReg = null;
	    private VOLUME_STATISTICS m_oStats;

		/// <summary>
		/// Horizontal base for all drawing: every x coordinate is this value plus or minus a fixed
		/// amount, so changing it moves the whole strip.
		/// </summary>
		private int m_nXOffset = 135;
		private string m_sDrive = "";
		private string m_sLabel = "";
		private bool m_bIsValid = false;
		private string m_sOperation = "";
		/// <summary>
		/// Holds a TASK_STATE value read from the task state column, or TASK_PAUSE when the
		/// operation text is "Paused"; it selects the symbol branch in Display.
		/// </summary>
		private uint m_ulState = (uint)TASK_STATE.TASK_INACTIVE;
		private double m_fRunPercent = 0.0f;

		private Graphics m_gGraphic = null;


		public CConsole( CMainForm cMainFrm, int nVolumeID, Graphics gGraphic )
		{
			m_nVolumeID = nVolumeID;
			m_cMainFrm = cMainFrm;
		    
		    m_sbrColor1 = new SolidBrush(Color.LightSlateGray);
		    m_sbrColor2 = new SolidBrush(Color.DarkSlateGray);
		    m_fnTitleBold = new Font("Tahoma", 7, FontStyle.Bold);
		    m_fnTitleReg = new Font("Tahoma", 7, FontStyle.Regular);		    
		    
		    m_gGraphic = gGraphic;


		    // Both a real volume index and a drawing surface are needed, since every Display
		    // method draws on m_gGraphic.
		    if( (nVolumeID != -1)  &&   (m_gGraphic != null) )		    
			{
				m_oStats = new VOLUME_STATISTICS();



				// Fills m_oStats for this volume and writes the volume's defrag id into the form's
				// array at the same index through the out parameter.
				CDefrag.GetVolumeStatistics( out m_cMainFrm.m_aIDefragID[nVolumeID], ref m_oStats );					

				// The index must name an existing row, or the Items lookup throws before
				// m_bIsValid is set.
				m_sDrive = m_cMainFrm.m_lvDiskItems.Items[nVolumeID].SubItems[(int)CMainForm.DEFRAG_COLUMNS.DRIVE_COLUMN].Text;
				m_sLabel = m_cMainFrm.m_lvDiskItems.Items[nVolumeID].SubItems[(int)CMainForm.DEFRAG_COLUMNS.LABEL_COLUMN].Text;
				m_sOperation = m_cMainFrm.m_lvDiskItems.Items[nVolumeID].SubItems[(int)CMainForm.DEFRAG_COLUMNS.OPERATION_COLUMN].Text;				

                // The task state column must hold an unsigned decimal number; Convert.ToUInt32
                // throws on other text or on a negative value.
                m_ulState = Convert.ToUInt32(m_cMainFrm.m_lvDiskItems.Items[m_nVolumeID].SubItems[(int)CMainForm.DEFRAG_COLUMNS.TASK_STATE_COLUMN].Text);

				// The "Paused" operation text overrides the numeric state so the pause symbol is
				// drawn, whatever the task state column holds.
				if(m_sOperation == "Paused")
				{
					m_ulState = (uint)TASK_STATE.TASK_PAUSE;
				}

				m_bIsValid = true;
			}
			else
			{
				m_bIsValid = false;
			}
		}

		/// <summary>
		/// Frees the brushes and fonts created in the constructor; drawing after this call would
		/// use disposed objects.
		/// </summary>
		public void Cleanup()
		{		
			m_sbrColor1.Dispose();
			m_sbrColor2.Dispose();
			m_fnTitleBold.Dispose();
			m_fnTitleReg.Dispose();
		}

		/// <summary>
		/// Greys the run time box and resets it to "00:00"; Display calls this only for the idle
		/// states.
		/// </summary>
		public void DisplayRunTimeInactive()
		{
			m_cMainFrm.m_tbRunTime.ForeColor = Color.LightSlateGray;

			m_cMainFrm.m_tbRunTime.Text = "00:00";
		}

		public void DisplayRunPercentageInactive()
		{
			m_cMainFrm.m_tbPercentComplete.ForeColor = Color.LightSlateGray;

			m_cMainFrm.m_tbPercentComplete.Text = "00.00";
		}

		/// <summary>
		/// Only stores the value; it appears when DisplayProgressBar next runs from Display.
		/// </summary>
		public void SetRunPercentage(double fPercent)
		{
			m_fRunPercent = fPercent;
		}

		/// <summary>
		/// Repeats the constructor's loading for another row, keeping the Graphics given at
		/// construction, so one console can switch volumes.
		/// </summary>
		public void SetVolumeID(int nID)
		{
			m_nVolumeID = nID;

			if (m_nVolumeID != -1 && m_gGraphic != null)
			{
				m_oStats = new VOLUME_STATISTICS();



				CDefrag.GetVolumeStatistics( out m_cMainFrm.m_aIDefragID[m_nVolumeID], ref m_oStats );					

				m_sDrive = m_cMainFrm.m_lvDiskItems.Items[m_nVolumeID].SubItems[(int)CMainForm.DEFRAG_COLUMNS.DRIVE_COLUMN].Text;
				m_sLabel = m_cMainFrm.m_lvDiskItems.Items[m_nVolumeID].SubItems[(int)CMainForm.DEFRAG_COLUMNS.LABEL_COLUMN].Text;
				m_sOperation = m_cMainFrm.m_lvDiskItems.Items[m_nVolumeID].SubItems[(int)CMainForm.DEFRAG_COLUMNS.OPERATION_COLUMN].Text;				

				m_ulState = Convert.ToUInt32(m_cMainFrm.m_lvDiskItems.Items[m_nVolumeID].SubItems[(int)CMainForm.DEFRAG_COLUMNS.TASK_STATE_COLUMN].Text);

				if(m_sOperation == "Paused")
				{
					m_ulState = (uint)TASK_STATE.TASK_PAUSE;
				}

				m_bIsValid = true;
			}
			else
			{
				m_bIsValid = false;
			}
		}
		


		public void DisplayConsole()
		{
            // An invalid console draws nothing, which keeps the methods below from drawing with
            // empty statistics and strings.
            if (m_bIsValid == true)
            {
                Display();
            }
		}

		/// <summary>
		/// The run percentage as a bar under the two rows of the strip.
		/// </summary>
		public void DisplayProgressBar()
		{
			int nWidth = 462;
			// The percentage is clamped to 0..100 before scaling; for example, 37.5 gives 462 *
			// 37.5 / 100 = 173.25, which rounds to 173 filled pixels, while 150 fills all 462.
			int nDone = Convert.ToInt32(nWidth * Math.Max(0.0, Math.Min(100.0, m_fRunPercent)) / 100.0);

			// The outline and fill share x = m_nXOffset - 117 (18 with the default offset) and y =
			// 210, so the fill grows from the bar's left edge.
			m_gGraphic.DrawRectangle(Pens.LightSlateGray, m_nXOffset - 117, 210, nWidth, 4);
			m_gGraphic.FillRectangle(m_sbrColor2, m_nXOffset - 117, 210, nDone, 4);
		}

		public void DisplayDecorations()
		{
			// Two small dots between the label columns and the text rows, with a "%" drawn next to
			// them.
			m_gGraphic.FillEllipse(m_sbrColor1, m_nXOffset + 45, 186, 5, 5);
			m_gGraphic.FillEllipse(m_sbrColor1, m_nXOffset + 45, 196, 5, 5);

			m_gGraphic.DrawString("%", m_fnTitleReg, m_sbrColor1, m_nXOffset + 27, 193);
		}

		public void Display()
		{
			// Text fields, bar and decorations are drawn first; the switch then adds the state
			// symbol at the left and a time unit label, "m:s" or "h:m". A state not listed in any
			// case draws neither.
			DisplayOperation();
			DisplayVolumeLetter();
			DisplayVolumeLabel();
			DisplayFileCount();
			DisplayDirectoryCount();	
			DisplayVolumeFragPercent();
			DisplayProgressBar();
			DisplayDecorations();

			switch(m_ulState)
			{
				case (uint)TASK_STATE.TASK_ACTIVE:
					// A right-pointing triangle marks a running task.
					Point	oPoint1 = new Point(m_nXOffset - 117,189);
					Point	oPoint2 = new Point(m_nXOffset - 117,199);
					Point	oPoint3 = new Point(m_nXOffset - 109,194);

					Point[] oPoints =  {oPoint1, oPoint2, oPoint3	};
					m_gGraphic.FillPolygon(m_sbrColor1, oPoints);
					
					m_gGraphic.DrawString("m:s", m_fnTitleReg, m_sbrColor1, m_nXOffset - 50, 193);
					break;

				case (uint)TASK_STATE.TASK_FRAGMENTED:
				case (uint)TASK_STATE.TASK_FORCE_FRAGMENTATION:
				case (uint)TASK_STATE.TASK_RESTART:
	                Point oPoint4 = new Point(m_nXOffset - 117,189);
					Point oPoint5 = new Point(m_nXOffset - 117,199);
	                Point oPoint6 = new Point(m_nXOffset - 109,194);

					Point[] oPoints2 =  {oPoint4, oPoint5, oPoint6	};
					m_gGraphic.FillPolygon(m_sbrColor1, oPoints2);
					
					m_gGraphic.DrawString("h:m", m_fnTitleReg, m_sbrColor1, m_nXOffset - 50, 193);	                
					break; 

				case  (uint)TASK_STATE.TASK_COMPLETE:
					// Complete draws a square and resets only the percentage box, so the last run
					// time stays visible.
					m_gGraphic.FillRectangle(m_sbrColor1, m_nXOffset - 117, 189, 9, 10);

					DisplayRunPercentageInactive();
					
					m_gGraphic.DrawString("m:s", m_fnTitleReg, m_sbrColor1, m_nXOffset - 50, 193);
					break;

				case  (uint)TASK_STATE.TASK_NEED_REBOOT:
				case  (uint)TASK_STATE.TASK_CONSOLIDATED:
				case  (uint)TASK_STATE.TASK_PERFORMANCE_COMPLETE:
					m_gGraphic.FillRectangle(m_sbrColor1, m_nXOffset - 117, 189, 9, 10);

					DisplayRunPercentageInactive();
					
					m_gGraphic.DrawString("h:m", m_fnTitleReg, m_sbrColor1, m_nXOffset - 50, 193);
					break;

				case (uint)TASK_STATE.TASK_INACTIVE:
				case  (uint)TASK_STATE.TASK_NEED_DEFRAG:
				case  (uint)TASK_STATE.TASK_REFRAGMENT:
				case  (uint)TASK_STATE.TASK_MARKED_FOR_DEFERRED:	
					// Idle states draw the same square but reset both the time and percentage
					// boxes.
					m_gGraphic.FillRectangle(m_sbrColor1, m_nXOffset - 117, 189, 9, 10);
					
					DisplayRunTimeInactive();
					DisplayRunPercentageInactive();

					m_gGraphic.DrawString("h:m", m_fnTitleReg, m_sbrColor1, m_nXOffset - 50, 193);
					break;

				case  (uint)TASK_STATE.TASK_PAUSE:	
					m_gGraphic.FillRectangle(m_sbrColor1, m_nXOffset - 117, 189, 3, 10);
					// The pause case reads the state column again only to choose the time unit;
					// m_ulState keeps the pause, so a later Display draws the pause symbol again.
					m_gGraphic.FillRectangle(m_sbrColor1, m_nXOffset - 112, 189, 3, 10);			
					
					uint ulColumnState = Convert.ToUInt32(m_cMainFrm.m_lvDiskItems.Items[m_nVolumeID].SubItems[(int)CMainForm.DEFRAG_COLUMNS.TASK_STATE_COLUMN].Text);

					if(ulColumnState == (uint)TASK_STATE.TASK_ACTIVE)
					{
						m_gGraphic.DrawString("m:s", m_fnTitleReg, m_sbrColor1, m_nXOffset - 50, 193);
					}
					else
					{
						m_gGraphic.DrawString("h:m", m_fnTitleReg, m_sbrColor1, m_nXOffset - 50, 193);
					}
					break;
			}
		}

		public void DisplayOperation()
		{
			// Row one at y 182 holds Drive, Label and Status; row two at y 196 holds Frag%, Files
			// and Folders. Each caption sits about 30 to 35 pixels left of its value.
			m_gGraphic.DrawString(m_sOperation, m_fnTitleBold, m_sbrColor2, 250 + m_nXOffset, 182);
			m_gGraphic.DrawString("Status", m_fnTitleReg, m_sbrColor1, 215 + m_nXOffset, 182);
		}

		public void DisplayVolumeFragPercent()
		{	
			int nTemp = 0;

			// The statistic is scaled by 100 and rounded; for example, 0.237 becomes 23.7 and is
			// shown as 24.
			nTemp = Convert.ToInt32(m_oStats.fTotalFramentation * 100f);
			m_gGraphic.DrawString(nTemp.ToString(), m_fnTitleBold, m_sbrColor2, 90 + m_nXOffset, 196);
			m_gGraphic.DrawString("Frag%", m_fnTitleReg, m_sbrColor1, 55 + m_nXOffset, 196);
		}

		public void DisplayVolumeLetter()
		{	
			m_gGraphic.DrawString(m_sDrive, m_fnTitleBold, m_sbrColor2, 90 + m_nXOffset, 182);
			m_gGraphic.DrawString("Drive", m_fnTitleReg, m_sbrColor1, 55 + m_nXOffset, 182);
		}

		public void DisplayVolumeLabel()
		{	
			m_gGraphic.DrawString(m_sLabel, m_fnTitleBold, m_sbrColor2, 155 + m_nXOffset, 182);
			m_gGraphic.DrawString("Label", m_fnTitleReg, m_sbrColor1, 125 + m_nXOffset, 182);
		}

		public void DisplayFileCount()
		{	
			String sTemp = "?";

            // A count of 0 or 1 shows "?": 1 file gives "?", while 2 files gives "2".
            if (m_oStats.ulTotalFileCount > 1)
            {
                sTemp = m_oStats.ulTotalFileCount.ToString();
            }
			m_gGraphic.DrawString(sTemp, m_fnTitleBold, m_sbrColor2, 155 + m_nXOffset, 196);
			m_gGraphic.DrawString("Files", m_fnTitleReg, m_sbrColor1, 125 + m_nXOffset, 196);
		}

		public void DisplayDirectoryCount()
		{
			String sTemp = "?";
			
            // The folder count is gated on the file count rather than its own value, so Folders
            // shows "?" whenever Files does.
            if (m_oStats.ulTotalFileCount > 1)
            {
                sTemp = m_oStats.ulDirectoryCount.ToString();
            }            
            
            m_gGraphic.DrawString(sTemp, m_fnTitleBold, m_sbrColor2, 250 + m_nXOffset, 196);
			m_gGraphic.DrawString("Folders", m_fnTitleReg, m_sbrColor1, 215 + m_nXOffset, 196);
		}
    
	    #region IDisposable Members

	    public void Dispose()
	    {
		    
	    }

	    #endregion

    }
}
