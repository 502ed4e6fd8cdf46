using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace RemuxControls
{
    /// <summary>
    /// Specialized control with message list and tabbing.
    /// This control have no own business logic.
    /// </summary>
    public class LogDisplay : System.Windows.Forms.UserControl
    {
        #region public type definition
        public delegate void SendLogType(string gLogMsg);
        #endregion
        #region private type definition
        /// <summary>
        /// Implements logic to accumulate log messages while log window is scrolling.
        /// </summary>
        private class CLogSendHelper
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="gLogRichTextBox">(IN) richtextbox for rendering log messages.</param>
            /// <param name="maxNumLines">(IN) max number of lines displayed.</param>
            public CLogSendHelper(RichTextBox gLogRichTextBox, int maxNumLines)
            {
                m_gLogRichTextBox = gLogRichTextBox;
                m_gBufferedMsgs = new StringBuilder();
                m_bEnabled = true;
                m_bOverflow = false;
                m_MaxNumLines = maxNumLines;
            }
            /// <summary>
            /// callback for entering mouse pointer
            /// </summary>
            /// <param name="sender">(IN) sender of message</param>
            /// <param name="e">(IN) message object </param>
            public void MouseEnter(	object sender, EventArgs e )
            {
                m_bEnabled = false;
            }
            /// <summary>
            /// callback for leaving mouse pointer
            /// </summary>
            /// <param name="sender">(IN) sender of message</param>
            /// <param name="e">(IN) message object</param>
            public void MouseLeave(	object sender,	System.EventArgs e )
            {
                m_bEnabled = true;
                if( m_gBufferedMsgs.Length > 0 )
                {
                    // send buffered messages to richtextbox
                    m_gLogRichTextBox.AppendText( m_gBufferedMsgs.ToString() );

                    int iFirstIndex;
                    int iFirstInvLine = m_gLogRichTextBox.Lines.Length - m_MaxNumLines;

                    // truncate message list to max_number of lines
                    if( iFirstInvLine > 0 )
                    {
                        iFirstIndex = m_gLogRichTextBox.GetFirstCharIndexFromLine( iFirstInvLine );
                        m_gLogRichTextBox.Text = m_gLogRichTextBox.Text.Substring( iFirstIndex );
                    }

                    // scroll to last message line
                    iFirstIndex = m_gLogRichTextBox.GetFirstCharIndexFromLine( m_gLogRichTextBox.Lines.Length - 1 );
                    iFirstIndex = Math.Max( 0, iFirstIndex );
                    m_gLogRichTextBox.SelectionStart = iFirstIndex;
                    m_gLogRichTextBox.ScrollToCaret();

                    // clear buffer
                    m_gBufferedMsgs = new StringBuilder();
                    m_bOverflow = false;
                }
            }
            /// <summary>
            /// Stores the message, but don't render it while the mouse pointer is over the log.
            /// </summary>
            /// <param name="gLogMsg">(IN) log message</param>
            public void SendLogMsg( string gLogMsg )
            {
                if( m_bEnabled )
                {
                    // render log message
                    m_gLogRichTextBox.AppendText( gLogMsg );

                    int iFirstInvLine = m_gLogRichTextBox.Lines.Length - m_MaxNumLines;

                    // truncate message list to max_number of lines
                    if( iFirstInvLine > 0 )
                    {
                        int iFirstIndex = m_gLogRichTextBox.GetFirstCharIndexFromLine( iFirstInvLine );
                        m_gLogRichTextBox.Text = m_gLogRichTextBox.Text.Substring( iFirstIndex );
                    }

                    // scroll to last message line
                    int iLastIndex = m_gLogRichTextBox.GetFirstCharIndexFromLine( m_gLogRichTextBox.Lines.Length - 1 );
                    iLastIndex = Math.Max( 0, iLastIndex );
                    m_gLogRichTextBox.SelectionStart = iLastIndex;
                    m_gLogRichTextBox.ScrollToCaret();
                }
                else if( ( gLogMsg.Length + m_gBufferedMsgs.Length ) < (m_gLogRichTextBox.MaxLength ) )
                {
                    // buffer log message
                    m_gBufferedMsgs.Append( gLogMsg );
                }
                else if( m_bOverflow == false )
                {
                    // buffer capacity exceeded
                    string overflowText = "WARNING: Logging is temporarily disabled, messages are lost";
                    m_gLogRichTextBox.AppendText( overflowText );
                    m_bOverflow = true;
                }
            }

            #region private data
            private RichTextBox	m_gLogRichTextBox;
            private StringBuilder m_gBufferedMsgs;
            private bool m_bEnabled;
            private bool m_bOverflow;
            private int	m_MaxNumLines;
            #endregion
        }
        #endregion
        #region Windows.Forms variables

        private System.Windows.Forms.GroupBox MessagesGroupBox;
        private System.Windows.Forms.TabControl MsgsTabControl;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #endregion

        #region private data
        private bool m_bEnableScrolling;
        private int m_ExtraSize;
        #endregion
        #region constructor
        public LogDisplay()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            UserInit();
        }
        #endregion
        #region public methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.MessagesGroupBox = new System.Windows.Forms.GroupBox();
            this.MsgsTabControl = new System.Windows.Forms.TabControl();
            this.MessagesGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // MessagesGroupBox
            // 
            this.MessagesGroupBox.Controls.Add(this.MsgsTabControl);
            this.MessagesGroupBox.Location = new System.Drawing.Point(0, 0);
            this.MessagesGroupBox.Name = "MessagesGroupBox";
            this.MessagesGroupBox.Size = new System.Drawing.Size(770, 126);
            this.MessagesGroupBox.TabIndex = 0;
            this.MessagesGroupBox.TabStop = false;
            this.MessagesGroupBox.Text = "Messages";
            // 
            // MsgsTabControl
            // 
            this.MsgsTabControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.MsgsTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MsgsTabControl.Location = new System.Drawing.Point(3, 16);
            this.MsgsTabControl.Name = "MsgsTabControl";
            this.MsgsTabControl.SelectedIndex = 0;
            this.MsgsTabControl.Size = new System.Drawing.Size(764, 107);
            this.MsgsTabControl.TabIndex = 0;
            // 
            // LogDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MessagesGroupBox);
            this.Name = "LogDisplay";
            this.Size = new System.Drawing.Size(770, 126);
            this.MessagesGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #region private methods
        private void UserInit()
        {
            m_ExtraSize = 0;
            m_bEnableScrolling = true;
        }
        #endregion
        #region public methods
        public void SetBigSize()
        {
            m_ExtraSize = 300;
            this.MessagesGroupBox.Size = new Size( 770, 126 + m_ExtraSize );
            this.MsgsTabControl.Size = new System.Drawing.Size( 764, 107 + m_ExtraSize );
            this.Size = new System.Drawing.Size( 770, 126 + m_ExtraSize );
        }
        /// <summary>
        /// AddTabPage
        /// </summary>
        /// <param name="gName">(IN) name of the new tab page</param>
        /// <param name="maxNumLines">(IN) max number of lines displayed</param>
        /// <returns>Delegate for sending log messages to the new tab page</returns>
        public SendLogType AddTabPage( string gName, int maxNumLines)
        {
            RichTextBox newLog = new System.Windows.Forms.RichTextBox();
            System.Windows.Forms.TabPage newTabPage = new System.Windows.Forms.TabPage();
            MessagesGroupBox.SuspendLayout();
            MsgsTabControl.SuspendLayout();
            newTabPage.SuspendLayout();
            SuspendLayout();
            // 
            // MsgsTabControl
            // 
            MsgsTabControl.Controls.Add( newTabPage );
            // 
            // newLog
            // 
            newTabPage.Controls.Add( newLog );
            //
            // newTabPage
            //
            newTabPage.Location = new System.Drawing.Point(4, 4);
            newTabPage.Name = gName + "TabPage";
            newTabPage.Padding = new System.Windows.Forms.Padding(3);
            newTabPage.Size = new System.Drawing.Size(756, 81 + m_ExtraSize);
            newTabPage.TabIndex = 0;
            newTabPage.Text = gName;
            newTabPage.UseVisualStyleBackColor = true;

            newLog.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            newLog.Dock = System.Windows.Forms.DockStyle.Fill;
            newLog.Location = new System.Drawing.Point(3, 3);
            newLog.Name = gName + "RichTextBox";
            newLog.ReadOnly = true;
            newLog.Size = new System.Drawing.Size(750, 75 + m_ExtraSize);
            newLog.TabIndex = 0;
            newLog.Text = "";

            CLogSendHelper gLogHelper = new CLogSendHelper(newLog, maxNumLines );
            newLog.MouseLeave += new EventHandler( gLogHelper.MouseLeave );
            newLog.MouseEnter += new EventHandler( gLogHelper.MouseEnter );

            MessagesGroupBox.ResumeLayout( false );
            MsgsTabControl.ResumeLayout( false );
            newTabPage.ResumeLayout( false );
            ResumeLayout( false );
            return gLogHelper.SendLogMsg;
        }
        /// <summary>
        /// RemoveTabPage
        /// </summary>
        /// <param name="gName">(IN) name of the tab page to remove</param>
        public void RemoveTabPage( string gName )
        {
            string tabPageName = gName + "TabPage";
            TabPage foundTabPage = null;
            int counter = 0;
            while( foundTabPage == null )
            {
                if( counter >= MsgsTabControl.Controls.Count )
                {
                    break;
                }
                if( tabPageName.Equals( MsgsTabControl.Controls[counter].Name ) )
                {
                    foundTabPage = (TabPage)MsgsTabControl.Controls[counter];
                    MsgsTabControl.Controls.RemoveAt( counter );
                }
                ++counter;
            }
            if( foundTabPage != null )
            {
                foundTabPage.Hide();
                foundTabPage.Dispose();
            }
        }
        #endregion
    }
}
