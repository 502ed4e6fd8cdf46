/*
 * A combo box for picking the IP protocol, UDP or RTP, plus Automatic when InitProtocol is called
 * with input set to true. Combo indices map to IpProtocol through ProtocolType2Sel and
 * Sel2Protocol. InitProtocol must fill the list before SetProtocol selects an index. A user's
 * choice is offered to the host through NewProtocolSet. If the host does not accept it, the combo
 * reverts to m_iSelectedProtocol, the last accepted or programmatically set index. Both
 * GetProtocol overloads read that stored index rather than the combo.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;

namespace RemuxControls
{
    //#####################################################################
    /// <summary>
    /// User control to select the IP protocol
    /// </summary>
    //#####################################################################
    public class Protocol : System.Windows.Forms.UserControl
    {

        //*************************************************************
        // Event support
        //*************************************************************
        /// <summary>
        /// Definition of NewProtocol event arguments
        /// </summary>
        public class NewProtocolEventArgs : System.EventArgs
        {
            /// <summary>
            /// Protocol the user selected, offered to the host for acceptance.
            /// </summary>
            private IpProtocol m_Protocol;
            /// <summary>
            /// Stays false unless a handler sets it; false makes the combo revert.
            /// </summary>
            private bool m_Accepted;

            /// <summary>
            /// Get/Set the protocol
            /// </summary>
            public IpProtocol Protocol
            {
                get
                {
                    return m_Protocol;
                }
                set
                {
                    m_Protocol = value;
                }
            }

            /// <summary>
            /// Get/Set accepted
            /// </summary>
            public bool Accepted
            {
                [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
                get { return m_Accepted; }
                [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
                set { m_Accepted = value; }
            }
        }

        /// <summary>
        /// Definition of NewProtocol event handler
        /// </summary>
        public delegate void NewProtocolEventHandler(object sender, NewProtocolEventArgs e);

        /// <summary>
        /// Event for new protocol selection
        /// </summary>
        new public event NewProtocolEventHandler NewProtocolSet;

        //*************************************************************
        // Members for implementation
        //*************************************************************
        private System.Windows.Forms.ComboBox ProtocolComboBox;
        /// <summary>
        /// Static caption shown to the left of the combo box.
        /// </summary>
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.Container components = null;

        // Selection order in dialogue    
        const int cPtSelUdp = 0;
        /// <summary>
        /// The selection constants match the order in which InitProtocol adds the items: UDP, RTP,
        /// then Automatic.
        /// </summary>
        const int cPtSelRtp = 1;
        const int cPtSelAuto = 2;

        /// <summary>
        /// Index of the last accepted or set protocol. It is 0 (UDP) until SetProtocol runs or a
        /// selection is accepted.
        /// </summary>
        int m_iSelectedProtocol;


        //#####################################################################
        // Member functions
        //#####################################################################

        //#####################################################################
        /// <summary>
        /// Default constructor
        /// </summary>
        //#####################################################################
        public Protocol()
        {
            // Leaves the combo empty; the owner must call InitProtocol before SetProtocol or any
            // GetProtocol.
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the components container; it is called only from Dispose(true).
        /// </summary>
        void Removed()
        {
            // Clean-up any resources being used.
            if (components != null)
            {
                components.Dispose();
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ProtocolComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ProtocolComboBox
            // 
            this.ProtocolComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.ProtocolComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ProtocolComboBox.Location = new System.Drawing.Point(86, 0);
            this.ProtocolComboBox.Name = "ProtocolComboBox";
            this.ProtocolComboBox.Size = new System.Drawing.Size(85, 21);
            this.ProtocolComboBox.TabIndex = 2;
            this.ProtocolComboBox.SelectedIndexChanged += new System.EventHandler(this.ProtocolComboBox_SelectedItemChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Protocol";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // Protocol
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ProtocolComboBox);
            this.Name = "Protocol";
            this.Size = new System.Drawing.Size(213, 21);
            this.ResumeLayout(false);

        }
        #endregion

        //-------------------------------------------------------------
        // Init list of protocols
        //-------------------------------------------------------------
        public void InitProtocol([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool input)
        {
            // Item order must match the cPtSel constants, because selections are converted by
            // index.
            this.ProtocolComboBox.Items.Add(" UDP");
            this.ProtocolComboBox.Items.Add(" RTP");
            // Without input the list has only two items, so selecting Auto through SetProtocol
            // would use index 2, which the combo does not have.
            if (input)
            {
                // In/Out flag is true on input 
                this.ProtocolComboBox.Items.Add(" Automatic");
            }
        }

        //-------------------------------------------------------------
        // Set new protocol
        //-------------------------------------------------------------
        public void SetProtocol(IpProtocol protocol)
        {
            // Throws RemuxControlsException for an IpProtocol value other than Udp, Rtp or Auto.
            int selection = ProtocolType2Sel(protocol);
            // Stored before SelectedIndex is assigned, so the change handler sees matching indices
            // and raises no NewProtocolSet event.
            this.m_iSelectedProtocol = selection;
            this.ProtocolComboBox.SelectedIndex = selection;
        }

        //-------------------------------------------------------------
        // Get current protocol (Name)
        //-------------------------------------------------------------
        public void GetProtocol(ref string protocol)
        {
            // Returns the displayed item text, including its leading space, for example " RTP".
            protocol = this.ProtocolComboBox.Items[m_iSelectedProtocol].ToString();
        }

        //------------------------------------------------------------------
        // Get current protocol (IpProtocol Enum)
        //------------------------------------------------------------------
        public void GetProtocol(ref IpProtocol protocol)
        {
            // Gives the enum for the stored selection, for example index 1 gives IpProtocol.Rtp.
            protocol = Sel2Protocol(m_iSelectedProtocol);
        }

        //-------------------------------------------------------------
        // New Protocol selected
        //-------------------------------------------------------------
        private void ProtocolComboBox_SelectedItemChanged(object sender, EventArgs e)
        {
            // Matching indices come from SetProtocol or from the revert below, which re-enters
            // this handler; returning here keeps either from raising the event.
            if (m_iSelectedProtocol == this.ProtocolComboBox.SelectedIndex)
            {
                return;
            }
            NewProtocolEventArgs evArgs = new NewProtocolEventArgs();
            // The converted protocol is offered before m_iSelectedProtocol changes, so the host
            // can still refuse it.
            evArgs.Protocol = Sel2Protocol(this.ProtocolComboBox.SelectedIndex);
            evArgs.Accepted = false;
            // With no subscriber, Accepted stays false and the selection is reverted.
            NewProtocolSet?.Invoke(this, evArgs);
            if (evArgs.Accepted)
            {
                // Accepted: the new index becomes the value both GetProtocol overloads return.
                m_iSelectedProtocol = this.ProtocolComboBox.SelectedIndex;
            }
            else
            {
                // Refused: restoring the old index raises SelectedIndexChanged again, which then
                // returns at the equality check.
                this.ProtocolComboBox.SelectedIndex = m_iSelectedProtocol;
            }
        }

        //-------------------------------------------------------------
        // Protocol conversion to protocol selection
        //-------------------------------------------------------------
        private int ProtocolType2Sel(IpProtocol protocol)
        {
            // Maps each enum value to its combo index; this is the inverse of Sel2Protocol.
            switch (protocol)
            {
                case IpProtocol.Udp:
                    return cPtSelUdp;
                case IpProtocol.Rtp:
                    return cPtSelRtp;
                case IpProtocol.Auto:
                    return cPtSelAuto;
                default:
                    // Any other enum value is rejected with an exception rather than a guessed
                    // index.
                    throw new RemuxControlsException("Invalid Protocol");
            }
        }

        //-------------------------------------------------------------
        // Protocol selection to protocol conversion
        //-------------------------------------------------------------
        private IpProtocol Sel2Protocol(int protocolSel)
        {
            // Maps a combo index back to IpProtocol; indices outside 0 to 2 throw.
            switch (protocolSel)
            {
                case cPtSelUdp:
                    return IpProtocol.Udp;
                case cPtSelRtp:
                    return IpProtocol.Rtp;
                case cPtSelAuto:
                    return IpProtocol.Auto;
                default:
                    throw new RemuxControlsException("Invalid Protocol selection");
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]  bool disposing)
        {
            // The container is disposed only when disposing is true; base.Dispose runs in both
            // branches.
            if (disposing)
            {
                Removed();
                base.Dispose(disposing);
            }
            else
            {
                base.Dispose(disposing);
            }
        }
    }
}
