/*
 * The about box: the application's copyright, trademarks, version and copyright years, with an
 * OK button that closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MuxXpert
{
   public class RemuxAbout : System.Windows.Forms.Form
   {
      private Label m_gCopyright;
      private Label m_gTrademarks;
      private Label m_gVersion;
      private Label m_gYears;
      private Button m_gOk;

      public RemuxAbout()
      {
         InitializeComponent();
      }

      private void InitializeComponent()
      {
         m_gCopyright = new Label();
         m_gTrademarks = new Label();
         m_gVersion = new Label();
         m_gYears = new Label();
         m_gOk = new Button();
         SuspendLayout();

         Label[] gLabels = { m_gVersion, m_gCopyright, m_gTrademarks, m_gYears };
         for (int i = 0; i < gLabels.Length; i++)
         {
            gLabels[i].Location = new Point(12, 12 + i * 26);
            gLabels[i].Size = new Size(336, 22);
            Controls.Add(gLabels[i]);
         }
         m_gOk.Text = "OK";
         m_gOk.DialogResult = DialogResult.OK;
         m_gOk.Location = new Point(273, 122);
         m_gOk.Click += new EventHandler(OnOkClick);
         Controls.Add(m_gOk);

         AcceptButton = m_gOk;
         ClientSize = new Size(360, 156);
         FormBorderStyle = FormBorderStyle.FixedDialog;
         MaximizeBox = false;
         MinimizeBox = false;
         StartPosition = FormStartPosition.CenterScreen;
         Text = "About";
         ResumeLayout(false);
      }

      /// <summary>
      /// The labels only show text after this call.
      /// </summary>
      public void SetAboutInfo(String copyright, String trademarks, String version, String years)
      {
         m_gCopyright.Text = copyright;
         m_gTrademarks.Text = trademarks;
         m_gVersion.Text = version;
         m_gYears.Text = "Copyright " + years;
      }

      private void OnOkClick(object sender, EventArgs e)
      {
         Close();
      }
   }
}
