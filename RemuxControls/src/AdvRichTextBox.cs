/*
 * Two WinForms controls live here. AdvRichTextBox is a RichTextBox whose BeginUpdate and EndUpdate
 * calls are counted, so they may nest. Only the outermost pair sends window messages: the first
 * zeroes the event mask and sends message 11, the second sends message 11 again and restores the
 * mask. Rate is a numeric entry box. Its owner shows a value with an InitRate overload or SetRate.
 * Each user edit is parsed and offered through NewRateSet, and the handler's Accepted flag decides
 * whether the value is committed and how the box is coloured. When the box validates, its text is
 * reset from the committed rate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
namespace RemuxControls
{
    public class AdvRichTextBox:global::System.Windows.Forms.RichTextBox
    {
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        protected static extern IntPtr SendMessage(IntPtr hWnd, Int32 msg, Int32 wParam, IntPtr lParam);
        /// <summary>
        /// Message number sent through SendMessage to replace the control's event mask; the call
        /// returns the mask that was in force before, which BeginUpdate keeps.
        /// </summary>
        const int EM_SETEVENTMASK = 1093;

        /// <summary>
        /// Nesting depth of BeginUpdate calls; messages are sent only when it goes from 0 to 1 and
        /// when it returns to 0.
        /// </summary>
        private int updating;
        /// <summary>
        /// Event mask returned by the outermost BeginUpdate and written back by the matching
        /// EndUpdate.
        /// </summary>
        private IntPtr oldEventMask;
        protected System.ComponentModel.Container components;

        public AdvRichTextBox()
            : base()
        {
            InitializeComponent();
            UserInit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                System.ComponentModel.Container components = this.components;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        protected void InitializeComponent()
        {
        }

        void UserInit()
        {
            updating = 0;
            oldEventMask = new IntPtr (0);
        }

        ///<summary>Start updating the records, reducing the flickering.</summary> 
        public void BeginUpdate()
        {
            // Only the outermost call acts: with updating at 0 the increment gives 1 and the
            // messages are sent, while a nested call reaches 2 and does nothing.
            if ( ++updating <= 1)
            {
                IntPtr prevMode = new IntPtr(0);
                // Sets the event mask to zero and saves the previous mask so EndUpdate can
                // reinstate it.
                oldEventMask = SendMessage(this.Handle, EM_SETEVENTMASK, 0, prevMode);

                IntPtr param = new IntPtr(0);
                // Sends message 11 with wParam 0; EndUpdate sends the same message with wParam 1.
                SendMessage(this.Handle, 11, 0, param);
            }
        }
        ///<summary>End updating</summary> 
        public void EndUpdate()
        {
            // Each Begin needs one End: after two Begins the first End drops the count to 1 and
            // does nothing, and the second reaches 0 and restores.
            if (--updating <= 0)
            {
                IntPtr param = new IntPtr(0);
                // The messages go out in the reverse order of BeginUpdate: message 11 with wParam
                // 1 first, then the saved event mask.
                SendMessage(this.Handle, 11, 1, param);
                SendMessage(this.Handle, EM_SETEVENTMASK, 0, oldEventMask);
            }
        }
    }

    public partial class Rate : System.Windows.Forms.UserControl
    {
        // Events.
        public event NewRateEventHandler NewRateSet;

        /// <summary>
        /// Carries a parsed rate to NewRateSet handlers; a handler sets Accepted to true to commit
        /// the value, otherwise it stays false and the edit is rejected.
        /// </summary>
        public class NewRateEventArgs : System.EventArgs
        {
            private int m_NewRate;
            public int NewRate
            {
                get { return m_NewRate; }
                set { m_NewRate = value; }
            }

            private bool m_Accepted;
            public bool Accepted
            {
                get { return m_Accepted; }
                set { m_Accepted = value; }
            }
        }

        public delegate void NewRateEventHandler(System.Object sender, NewRateEventArgs e);
        private System.Windows.Forms.Label UnitsLabel;
        private System.Windows.Forms.Label RateLabel;
        private System.Windows.Forms.TextBox RateTextBox;

        private System.ComponentModel.Container components;

        // Internal data.
        private int m_iRate;
        /// <summary>
        /// Last value parsed from the box, whether accepted or not; m_iRate holds only the
        /// committed value.
        /// </summary>
        private int m_NewRate;
        /// <summary>
        /// Set while code, not the user, writes RateTextBox.Text, so that TextChanged and
        /// Validating skip their handling; every method here that writes the text brackets the
        /// write with it.
        /// </summary>
        private bool m_PreventRecursion;
        private bool m_bEditingRate;
        /// <summary>
        /// When true, an accepted user edit is shown on yellow instead of white.
        /// </summary>
        private bool m_bMarkUserInput;

        public Rate()
        {
            InitializeComponent();
            UserInit();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                System.ComponentModel.Container components = this.components;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.UnitsLabel = new System.Windows.Forms.Label();
            this.RateLabel = new System.Windows.Forms.Label();
            this.RateTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // UnitsLabel
            // 
            this.UnitsLabel.AutoSize = true;
            this.UnitsLabel.Location = new System.Drawing.Point(127, 4);
            this.UnitsLabel.Name = "UnitsLabel";
            this.UnitsLabel.Size = new System.Drawing.Size(24, 13);
            this.UnitsLabel.TabIndex = 6;
            this.UnitsLabel.Text = "bps";
            // 
            // RateLabel
            // 
            this.RateLabel.Location = new System.Drawing.Point(0, 4);
            this.RateLabel.Name = "RateLabel";
            this.RateLabel.Size = new System.Drawing.Size(49, 13);
            this.RateLabel.TabIndex = 7;
            this.RateLabel.Text = "File Rate";
            // 
            // RateTextBox
            // 
            this.RateTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.RateTextBox.Location = new System.Drawing.Point(58, 0);
            this.RateTextBox.Name = "RateTextBox";
            this.RateTextBox.ShortcutsEnabled = false;
            this.RateTextBox.Size = new System.Drawing.Size(69, 20);
            this.RateTextBox.TabIndex = 5;
            this.RateTextBox.Text = "0";
            this.RateTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.RateTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.RateTextBox_Validating);
            this.RateTextBox.TextChanged += new System.EventHandler(this.RateTextBox_TextChanged);
            // 
            // Rate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.UnitsLabel);
            this.Controls.Add(this.RateLabel);
            this.Controls.Add(this.RateTextBox);
            this.Name = "Rate";
            this.Size = new System.Drawing.Size(151, 20);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        #region Event dispatchers
        // Event dispatchers.
        protected void raise_NewRateSet(Object sender, NewRateEventArgs e)
        {
            // The delegate is copied to a local so the null check and the invocation see the same
            // subscriber list.
            NewRateEventHandler handler = NewRateSet;
            if (null != handler)
                handler(sender, e); /* explicit event */
        }
        #endregion  



        void UserInit()
        {
            // The flag brackets the text write so the change handler does not treat the initial
            // "0" as user input.
            m_PreventRecursion = true;
            RateTextBox.Text = "0"; 
            m_iRate = 0;
            m_NewRate = 0;
            m_bEditingRate = false;
            m_bMarkUserInput = false;
            m_PreventRecursion = false;
        }

        public void InitRate(bool bSmallRate, string gUnitsLabel, bool bReadOnly, bool bMarkUserInput, int iInitialRate)
        {
            // This overload removes the caption label from the control and packs the box and units
            // label against the left edge.
            m_PreventRecursion = true;
            this.SuspendLayout();
            this.Controls.Remove(this.RateLabel);
            this.ResumeLayout(false);
            this.PerformLayout();

            UnitsLabel.Text = gUnitsLabel;
            RateTextBox.ReadOnly = bReadOnly;
            m_iRate = iInitialRate;
            m_NewRate = iInitialRate;
            m_bMarkUserInput = bMarkUserInput;
            // Format "##,###,##0" always shows at least one digit and groups thousands with the
            // current culture's separator; for example, 0 gives "0" and 1500000 gives "1,500,000"
            // under an English culture.
            RateTextBox.Text = iInitialRate.ToString("##,###,##0");

            // bSmallRate picks the narrower layout: a 69-pixel box in a 93-pixel control, against
            // 75 and 101 otherwise.
            if (bSmallRate)
            {
                UnitsLabel.Location = new System.Drawing.Point(69,3);
                RateTextBox.Location = new System.Drawing.Point(0,0);
                RateTextBox.Size = new System.Drawing.Size(69, 20);
                this.Size = new System.Drawing.Size(93,20);                        
            }
            else
            {
                UnitsLabel.Location = new System.Drawing.Point(77,3);
                RateTextBox.Location = new System.Drawing.Point(0,0);
                RateTextBox.Size = new System.Drawing.Size(75, 20);
                this.Size = new System.Drawing.Size(101,20);            
            }
            m_PreventRecursion = false;
        }

        /// <summary>
        /// Keeps the caption label: the small layout left-aligns an auto-sized 49-pixel caption,
        /// and the large layout right-aligns a fixed 80-pixel caption before an 86-pixel offset
        /// box.
        /// </summary>
        public void InitRate(bool bSmallRate, string gRateLabel, string gUnitsLabel, bool bReadOnly, bool bMarkUserInput, int iInitialRate)
        {
            m_PreventRecursion = true;
            RateLabel.Text = gRateLabel;
            UnitsLabel.Text = gUnitsLabel;
            RateTextBox.ReadOnly = bReadOnly;
            m_iRate = iInitialRate;
            m_NewRate = iInitialRate;
            m_bMarkUserInput = bMarkUserInput;
            RateTextBox.Text =iInitialRate.ToString("##,###,##0");

            if (bSmallRate)
            {
                UnitsLabel.Location = new System.Drawing.Point(127,3);
                RateLabel.AutoSize = true;
                RateLabel.Location = new System.Drawing.Point(0,3);
                RateLabel.Size = new System.Drawing.Size(49, 13);
                RateLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
                RateTextBox.Location = new System.Drawing.Point(58,0);
                RateTextBox.Size = new System.Drawing.Size(69,20);
                this.Size = new System.Drawing.Size(151,20);                
            }
            else
            {
                UnitsLabel.Location = new System.Drawing.Point(163,3);
                RateLabel.AutoSize = false;
                RateLabel.Location = new System.Drawing.Point(0,3);
                RateLabel.Size = new System.Drawing.Size(80, 13);
                RateLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
                RateTextBox.Location = new System.Drawing.Point(86,0);
                RateTextBox.Size = new System.Drawing.Size(75,20);
                this.Size = new System.Drawing.Size(187,20);            
            }
            m_PreventRecursion = false;
        }

        public void SetRate(int iRate)
        {
            m_PreventRecursion = true;
            m_iRate = iRate;
            m_NewRate = iRate;

            // Clears any red or yellow marking left by earlier edits; a read-only box keeps its
            // colour.
            if (false == RateTextBox.ReadOnly) RateTextBox.BackColor = System.Drawing.Color.White;

            // A rate of -1 is shown as "-". That text never parses back, since the parse allows
            // thousands separators but no sign.
            if (m_iRate != -1)
                RateTextBox.Text = m_iRate.ToString("##,###,##0");
            else
                RateTextBox.Text = "-";

            m_PreventRecursion = false;
        }

        /// <summary>
        /// Returns the displayed text, which while editing may be an unparsed or rejected entry.
        /// </summary>
        public void GetRate(ref string iRate)
        {            
            iRate = RateTextBox.Text;
        }
        /// <summary>
        /// Returns only the last committed rate, set by InitRate, SetRate or an accepted edit.
        /// </summary>
        public void GetRate(ref int iRate)
        {            
            iRate = m_iRate;
        }

        /// <summary>
        /// Returns the last parsed value even if handlers rejected it.
        /// </summary>
        public void GetNewRate(ref int iRate)
        {
            iRate = m_NewRate;
        }


        private void RateTextBox_TextChanged(object sender, System.EventArgs e)
        {
            if (false == m_PreventRecursion)
            {
                // Each edit of the user is offered as new rate; red marks a rate not accepted
                int iRate;
                m_bEditingRate = true;
                // Only digits and the current culture's group separators are allowed, so a sign,
                // spaces or decimals make the parse fail. For example, "1,500" gives 1500 under an
                // English culture, while "-1" or " 15" fails.
                if (Int32.TryParse(RateTextBox.Text, System.Globalization.NumberStyles.AllowThousands,
                                   System.Globalization.CultureInfo.CurrentCulture, out iRate))
                {
                    NewRateEventArgs args = new NewRateEventArgs();
                    args.NewRate = iRate;
                    args.Accepted = false;
                    // m_NewRate is updated before the event is raised, so a handler calling
                    // GetNewRate sees the candidate value.
                    m_NewRate = iRate;
                    raise_NewRateSet(this, args);
                    // Only an accepted value becomes m_iRate. Rejected or unparsable text falls
                    // through to the red marking, and m_iRate keeps its old value.
                    if (args.Accepted)
                    {
                        m_iRate = iRate;
                        RateTextBox.BackColor = m_bMarkUserInput ? System.Drawing.Color.Yellow : System.Drawing.Color.White;
                        return;
                    }
                }
                RateTextBox.BackColor = System.Drawing.Color.Red;
            }
        }

        private void RateTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (false == m_PreventRecursion)
            {
                // Set before the text is rewritten so the resulting TextChanged does not offer the
                // value again.
                m_PreventRecursion = true;
                // Leaving the box drops the red marking and rewrites the text from the committed
                // rate. A rejected entry is discarded and an accepted one is reformatted; for
                // example, a typed "1500" becomes "1,500".
                if (RateTextBox.BackColor == System.Drawing.Color.Red)
                {
                    RateTextBox.BackColor = System.Drawing.Color.White;
                }
                if(m_iRate != -1)
                    RateTextBox.Text = m_iRate.ToString("##,###,##0");
                else
                    RateTextBox.Text = "-";
 
                m_bEditingRate = false;
                m_PreventRecursion = false;

            }
        }
    }
}
