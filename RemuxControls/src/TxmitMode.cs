/*
 * A drop-down control chooses between two packet modes, "188" and "188+16", mapped to TxMode.Tm188
 * and TxMode.TmAdd16. m_iSelectedTxMode holds the index of the committed choice. SetTxMode sets
 * that index without raising an event. A user selection is offered through NewTxModeSet and kept
 * only if a handler sets Accepted; otherwise the combo box snaps back to the committed item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;

namespace RemuxControls
{
    public class TxmitMode : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Combo box item indexes; cSelUndefined means no mode has been committed yet.
        /// </summary>
        const int cSelUndefined = -1;
        const int cSelTm188     =  0;
        const int cSelTmAdd16   =  1;


        // Events.
        public event NewTxModeEventHandler NewTxModeSet;

        public class NewTxModeEventArgs : System.EventArgs
        {
            private TxMode m_NewTxMode;
            public      TxMode NewTxMode
            {
                get { return m_NewTxMode; }
                set { m_NewTxMode = value; }
            }

            private bool m_Accepted;
            public bool Accepted
            {
                get { return m_Accepted; }
                set { m_Accepted = value; }
            }
        }

        public delegate void NewTxModeEventHandler(System.Object sender, NewTxModeEventArgs e);
        private System.Windows.Forms.ComboBox TxModeComboBox;
        private System.Windows.Forms.Label SizeLabel;

        private System.ComponentModel.Container components;

        // Internal data.
        private int m_iSelectedTxMode;

        public TxmitMode()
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
            this.TxModeComboBox = new System.Windows.Forms.ComboBox();
            this.SizeLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // TxModeComboBox
            // 
            this.TxModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TxModeComboBox.Items.AddRange(new object[] {
            "188",
            "188+16"});
            this.TxModeComboBox.Location = new System.Drawing.Point(86, 0);
            this.TxModeComboBox.Name = "TxModeComboBox";
            this.TxModeComboBox.Size = new System.Drawing.Size(75, 21);
            this.TxModeComboBox.TabIndex = 0;
            this.TxModeComboBox.SelectedIndexChanged += new System.EventHandler(this.TxModeComboBox_SelectedIndexChanged);
            // 
            // SizeLabel
            // 
            this.SizeLabel.Location = new System.Drawing.Point(0, 3);
            this.SizeLabel.Name = "SizeLabel";
            this.SizeLabel.Size = new System.Drawing.Size(80, 13);
            this.SizeLabel.TabIndex = 10;
            this.SizeLabel.Text = "TS packet size";
            this.SizeLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // TxmitMode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SizeLabel);
            this.Controls.Add(this.TxModeComboBox);
            this.Name = "TxmitMode";
            this.Size = new System.Drawing.Size(179, 21);
            this.ResumeLayout(false);

        }
        #endregion


        #region Event dispatchers
        // Event dispatchers.
        protected void raise_NewTxModeSet(Object sender, NewTxModeEventArgs e)
        {
            NewTxModeEventHandler handler = NewTxModeSet;
            if (null != handler)
                handler(sender, e); /* explicit event */
        }
        #endregion  



        void UserInit()
        {
            m_iSelectedTxMode = cSelUndefined;
        }


        public void SetTxMode(TxMode transmitMode)
        {
            // Any mode other than Tm188 selects the second item. m_iSelectedTxMode is set before
            // SelectedIndex, so the change handler finds the indexes equal and raises no event.
            if(transmitMode == TxMode.Tm188)
            {
                m_iSelectedTxMode = cSelTm188;
                TxModeComboBox.SelectedIndex = cSelTm188;
            }
            else
            {
                m_iSelectedTxMode = cSelTmAdd16;
                TxModeComboBox.SelectedIndex = cSelTmAdd16;
            }
        }
        public void GetTxMode(ref string transmitMode)
        {
            int iSel = m_iSelectedTxMode;
            
            // Returns "" until a mode is committed, otherwise the text of the committed item.
            if (iSel < 0) transmitMode = "";
            else transmitMode = (string)(TxModeComboBox.Items[iSel]);
          
        }

        public void GetTxMode(ref TxMode transmitMode)
        {
            // Reads the combo box, not the committed index; with no selection (-1) this yields
            // TmAdd16.
            transmitMode = (TxModeComboBox.SelectedIndex == cSelTm188) ? TxMode.Tm188 : TxMode.TmAdd16;
        }


        private void TxModeComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Programmatic and reverted changes match the committed index and are ignored here.
            if(TxModeComboBox.SelectedIndex != m_iSelectedTxMode)
            {
                NewTxModeEventArgs args = new NewTxModeEventArgs();
                args.Accepted = false;

                if(TxModeComboBox.SelectedIndex == cSelTm188)
                {
                    args.NewTxMode = TxMode.Tm188;
                }
                else
                {
                    args.NewTxMode = TxMode.TmAdd16;
                }
                raise_NewTxModeSet(this,args);
                if (args.Accepted)
                {
                    m_iSelectedTxMode = TxModeComboBox.SelectedIndex;
                }
            }
            // This runs on every change. After acceptance it changes nothing. After rejection it
            // restores the previous item, which re-enters this handler once, finds the indexes
            // equal and stops. While no mode is committed yet, a rejection clears the selection to
            // -1.
            TxModeComboBox.SelectedIndex = m_iSelectedTxMode;
        }
    }
}
