using System.Windows.Forms;

namespace RemuxControls
{
	/// <summary>
	/// Summary description for CGenFileDialog.
	/// </summary>
	public class CGenFileDialog
	{
        #region private data
        private string m_gLastFilename;
		#endregion

        public CGenFileDialog()
        {
            m_gLastFilename = "";
        }

        /// <summary>
        /// Let the user pick a file to open (bOpen) or to save; starts at the last file picked.
        /// Returns the file name, or "" when the user cancels.
        /// </summary>
        public string Browse(string gFilter, bool bOpen)
        {
            FileDialog gDialog;
            if (bOpen)
                gDialog = new OpenFileDialog();
            else
                gDialog = new SaveFileDialog();
            using (gDialog)
            {
                gDialog.Filter = gFilter;
                gDialog.FileName = m_gLastFilename;
                if (gDialog.ShowDialog() != DialogResult.OK)
                    return "";
                m_gLastFilename = gDialog.FileName;
                return m_gLastFilename;
            }
        }
    }
}
