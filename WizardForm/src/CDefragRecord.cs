/*
 * Holds one record's numeric SID, name, volume name and path as plain read/write properties. No
 * setter checks its value, so any string, including null, can be stored.
 */
using System.Windows.Forms;
using WizardForm;
using WizardLibrary;
 
namespace WizardForm
{
	/// <summary>
	/// Summary description for DefragRecord.
	/// </summary>
	public class CDefragRecord
	{
		private uint m_ulSID		= 0;
		private string m_sName		= "";
		private string m_sVolumeName		= "";
		private string m_sPath		= "";
		
		/// <summary>
		/// Sets the same values as the field initializers, so a new record starts with SID 0 and
		/// empty strings rather than null.
		/// </summary>
		public CDefragRecord()
		{
			m_ulSID		= 0;
			m_sName		= "";
			m_sVolumeName		= "";
			m_sPath		= "";
		}
		public uint SID
		{
			get { return m_ulSID; }
			set { m_ulSID = value; }
		}

		public string RecordName
		{
      get { return m_sName; }
			set { m_sName = value;}
		}

		public string RecordPath
		{
			get { return m_sPath; }
			set { m_sPath = value; }
		}

		public string VolumeName
		{
			get { return m_sVolumeName; }
			set { m_sVolumeName = value; }
		}

	}
}
