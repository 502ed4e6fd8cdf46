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
    }
}
