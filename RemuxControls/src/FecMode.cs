/*
 * Shows a labelled drop-down of IP FEC modes, each stored as an int with the row count in the high
 * 16 bits and the column count in the low 16 bits; entry 0 is always "No FEC". InitFecMode must be
 * called before use to build the tables. Output mode lists every D×L grid with D from 4 to 20, L
 * from 1 to 20 and D·L at most 100, while input mode offers only a generic "FEC 2D" entry. When
 * the user picks an entry, NewFecModeSet is raised with Accepted false. The pick is kept only if a
 * handler sets Accepted; otherwise the combo snaps back to the last accepted entry.
 * AllowFullFecModeSelection switches between the full list and a list that holds only "No FEC".
 */
namespace RemuxControls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using GarleRio.Mux.CommonTypes;

    public partial class FecMode : UserControl
    {
        private Container components;
        private Label label1;
        private ComboBox FecModeComboBox;
        /// <summary>
        /// Backing delegate for the NewFecModeSet event.
        /// </summary>
        private NewFecModeEventHandler NewFecModeEvent;
        /// <summary>
        /// Index of the last accepted mode in m_fecModes and m_FullFecModeCollection; while a
        /// change is being offered, the combo's SelectedIndex can briefly differ from it.
        /// </summary>
        private int m_iSelectedFecMode;
        /// <summary>
        /// Packed as (rows &lt;&lt; 16) + cols, parallel to m_FullFecModeCollection; entry 0 is no
        /// FEC.
        /// </summary>
        private int[] m_fecModes;
        private string[] m_FullFecModeCollection;
        /// <summary>
        /// Single-entry list shown when full selection is turned off.
        /// </summary>
        private string[] m_NoFecModeCollection;

        public FecMode()
        {
            this.InitializeComponent();
            this.UserInit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void FecModeComboBox_SelectedItemChanged(object sender, EventArgs e)
        {
            if (this.m_iSelectedFecMode != this.FecModeComboBox.SelectedIndex)
            {
                NewFecModeEventArgs args = new NewFecModeEventArgs();
                IpFecMode fecMode = IpFecMode.Disable;
                int num2 = 0;
                int num = 0;
                this.Sel2FecMode(this.FecModeComboBox.SelectedIndex, ref fecMode, ref num2, ref num);
                args.FecMode = fecMode;
                args.NumRows = num2;
                args.NumCols = num;
                // Handlers must set Accepted to true to keep the new mode; otherwise the combo is
                // set back to the previous one.
                args.Accepted = false;
                this.OnNewFecModeEvent(this, args);
                if (args.Accepted)
                {
                    this.m_iSelectedFecMode = this.FecModeComboBox.SelectedIndex;
                }
                this.FecModeComboBox.SelectedIndex = this.m_iSelectedFecMode;
            }
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.FecModeComboBox = new ComboBox();
            base.SuspendLayout();
            Point location = new Point(0, 3);
            this.label1.Location = location;
            this.label1.Name = "label1";
            Size size = new Size(80, 13);
            this.label1.Size = size;
            this.label1.TabIndex = 0;
            this.label1.Text = "FEC mode";
            ContentAlignment topRight = ContentAlignment.TopRight;
            this.label1.TextAlign = topRight;
            ComboBoxStyle dropDownList = ComboBoxStyle.DropDownList;
            this.FecModeComboBox.DropDownStyle = dropDownList;
            location = new Point(0x56, 0);
            this.FecModeComboBox.Location = location;
            this.FecModeComboBox.Name = "FecModeComboBox";
            size = new Size(0x55, 0x15);
            this.FecModeComboBox.Size = size;
            this.FecModeComboBox.TabIndex = 1;
            this.FecModeComboBox.SelectedIndexChanged += new EventHandler(this.FecModeComboBox_SelectedItemChanged);
            SizeF ef = new SizeF(6f, 13f);
            base.AutoScaleDimensions = ef;
            AutoScaleMode fontt = AutoScaleMode.Font;
            base.AutoScaleMode = fontt;
            base.Controls.Add(this.FecModeComboBox);
            base.Controls.Add(this.label1);
            this.Name = "FecMode";
            size = new Size(180, 0x15);
            this.Size = size;
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Reverses Sel2FecMode. Disable is valid only with 0 rows and 0 columns and maps to 0. Any
        /// other mode searches from index 1 for a matching row and column pair, for example D=4 L=1
        /// gives 1 in the output table. If nothing matches, a RemuxControlsException is thrown.
        /// </summary>
        private int IpFecMode2Sel(IpFecMode fecMode, int numRows, int numCols)
        {
            if (fecMode == IpFecMode.Disable)
            {
                if ((numRows == 0) && (numCols == 0))
                {
                    return 0;
                }
                throw new RemuxControlsException("Invalid FecMode");
            }
            for (int index = 1; index < this.m_fecModes.Length; index++)
            {
                int mode = this.m_fecModes[index];
                // Unpacks the high and low 16 bits the same way InitFecMode packed them.
                int rows = (mode >> 16) & 0xffff;
                int cols = mode & 0xffff;
                if ((rows == numRows) && (cols == numCols))
                {
                    return index;
                }
            }
            throw new RemuxControlsException("Invalid FecMode");
        }

        /// <summary>
        /// Index 0 means Disable with 0×0. Any other index is Fec2D with the packed grid, for
        /// example a stored value of 327683 ((5 &lt;&lt; 16) + 3) gives 5 rows and 3 columns. In
        /// input mode, index 1 holds 0, so it reports Fec2D with 0×0.
        /// </summary>
        private void Sel2FecMode(int sel, ref IpFecMode fecMode, ref int numRows, ref int numCols)
        {
            if (sel == 0)
            {
                fecMode = IpFecMode.Disable;
                numRows = 0;
                numCols = 0;
                return;
            }
            int mode = this.m_fecModes[sel];
            fecMode = IpFecMode.Fec2D;
            numRows = (mode >> 16) & 0xffff;
            numCols = mode & 0xffff;
        }

        /// <summary>
        /// Starts with empty tables until InitFecMode fills them.
        /// </summary>
        private void UserInit()
        {
            this.m_fecModes = new int[0];
            this.m_FullFecModeCollection = new string[0];
            this.m_NoFecModeCollection = new string[0];
        }

        /// <summary>
        /// This only swaps the visible list. Turning the full list back on restores the stored
        /// selection, while the reduced list always shows index 0; m_iSelectedFecMode is not
        /// changed here.
        /// </summary>
        public void AllowFullFecModeSelection(bool enable)
        {
            if (enable)
            {
                this.FecModeComboBox.Items.Clear();
                this.FecModeComboBox.Items.AddRange(this.m_FullFecModeCollection);
                this.FecModeComboBox.SelectedIndex = this.m_iSelectedFecMode;
            }
            else
            {
                this.FecModeComboBox.Items.Clear();
                this.FecModeComboBox.Items.AddRange(this.m_NoFecModeCollection);
                this.FecModeComboBox.SelectedIndex = 0;
            }
        }

        public void GetFecMode(ref string fecMode)
        {
            // Reads from the full collection, so it reports the stored mode even while only "No
            // FEC" is shown.
            fecMode = this.m_FullFecModeCollection[this.m_iSelectedFecMode];
        }

        public void GetFecMode(ref IpFecMode fecMode, ref int numRows, ref int numCols)
        {
            this.Sel2FecMode(this.m_iSelectedFecMode, ref fecMode, ref numRows, ref numCols);
        }

        public void InitFecMode(bool input)
        {
            string[] strArray3;
            strArray3 = new string[400];
            this.m_FullFecModeCollection = strArray3;
            this.m_NoFecModeCollection = new string[1];
            this.m_fecModes = new int[400];
            strArray3[0] = " No FEC";
            this.m_NoFecModeCollection[0] = " No FEC";
            this.m_fecModes[0] = 0;
            int index = 1;
            if (input)
            {
                this.m_FullFecModeCollection[1] = " FEC 2D";
                this.m_fecModes[1] = 0;
                index = 2;
            }
            else
            {
                for (int numRows = 4; numRows <= 20; numRows++)
                {
                    for (int numCols = 1; numCols <= 20; numCols++)
                    {
                        if (numRows * numCols <= 100)
                        {
                            this.m_FullFecModeCollection[index] = " D=" + numRows.ToString() + " L=" + numCols.ToString();
                            // For example, D=5 L=3 packs to 327683; IpFecMode2Sel and Sel2FecMode
                            // unpack the same layout.
                            this.m_fecModes[index] = (numRows << 16) + numCols;
                            index++;
                        }
                    }
                }
            }
            Array.Resize<int>(ref this.m_fecModes, index);
            Array.Resize<string>(ref this.m_FullFecModeCollection, index);
            // A fresh control shows only "No FEC", and the owner must call
            // AllowFullFecModeSelection(true) to show the grid list.
            this.AllowFullFecModeSelection(false);
            this.m_iSelectedFecMode = 0;
        }

        public void SetFecMode(IpFecMode fecMode, int numRows, int numCols)
        {
            // If no entry matches, the lookup throws before the assignment, so the stored
            // selection stays as it was.
            this.m_iSelectedFecMode = this.IpFecMode2Sel(fecMode, numRows, numCols);
            int index = this.m_iSelectedFecMode;
            // With the reduced list shown, only index 0 fits, so the stored mode can change while
            // the combo stays on "No FEC". Because the stored index already equals the new one,
            // setting the combo here raises no NewFecModeSet event.
            if (this.FecModeComboBox.Items.Count > index)
            {
                this.FecModeComboBox.SelectedIndex = index;
            }
        }

        public event NewFecModeEventHandler NewFecModeSet
        {
            add
            {
                this.NewFecModeEvent += value;
            
            }
            remove
            {
                this.NewFecModeEvent -= value;
            }
        }

        protected void OnNewFecModeEvent(object sender, NewFecModeEventArgs e)
        {
            // Copying to a local before the null test means a handler removed between the test and
            // the call cannot leave a null delegate to invoke.
            NewFecModeEventHandler handler = this.NewFecModeEvent;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Carries the proposed mode to handlers. Accepted is the reply: it starts false, and a
        /// handler sets it to true to keep the new selection.
        /// </summary>
        public class NewFecModeEventArgs : EventArgs
        {
            private IpFecMode fecMode;
            private int numRows;
            private int numCols;
            private bool accepted;

            public IpFecMode FecMode
            {
                get
                {
                    return this.fecMode;
                }
                set
                {
                    this.fecMode = value;
                }
            }

            public int NumRows
            {
                get
                {
                    return this.numRows;
                }
                set
                {
                    this.numRows = value;
                }
            }

            public int NumCols
            {
                get
                {
                    return this.numCols;
                }
                set
                {
                    this.numCols = value;
                }
            }

            public bool Accepted
            {
                get
                {
                    return this.accepted;
                }
                set
                {
                    this.accepted = value;
                }
            }
        }

        public delegate void NewFecModeEventHandler(object sender, NewFecModeEventArgs e);
    }
}
