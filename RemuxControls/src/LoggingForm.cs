using System;
using System.Windows.Forms;

namespace RemuxControls
{
    /// <summary>
    /// Window that shows the message display (LogDisplay) of the program.
    /// </summary>
    public class LoggingForm : System.Windows.Forms.Form
    {
        private LogDisplay m_gLogDisplay;

        public LoggingForm()
        {
            this.Text = "Messages";
            this.StartPosition = FormStartPosition.WindowsDefaultLocation;
        }

        /// <summary>
        /// Show the given message display in this window.
        /// </summary>
        public void InitLoggingForm(LogDisplay gLogDisplay)
        {
            m_gLogDisplay = gLogDisplay;
            this.ClientSize = gLogDisplay.Size;
            gLogDisplay.Location = new System.Drawing.Point(0, 0);
            this.Controls.Add(gLogDisplay);
            gLogDisplay.Show();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // The message display outlives this window: take it out before the window is disposed
            if (m_gLogDisplay != null)
                this.Controls.Remove(m_gLogDisplay);
        }
    }
}
