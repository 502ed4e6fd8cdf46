using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RemuxControls
{
	/// <summary>
	/// Summary description for GenUpDown.
	/// </summary>
	public class GenUpDown : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// When a selection must be modified this happens only when NewSelection, which is a handle
        /// to the newly selected option, is returned.
        /// If the selection is accepted, thereturn Accepted must be set to true. 
        /// </summary>
        public class NewGenUpDownEventArgs: EventArgs
        {
            private Object m_newSelection;
            private bool m_accepted;
            public Object NewSelection
            {
                get { return m_newSelection;}
                set { m_newSelection = value;}
            }
            public bool Accepted
            {
                get { return m_accepted;}
                set { m_accepted = value;}
            }

        };
        /// <summary>
        /// Signals a new selection 
        /// </summary>
        /// <param name="sender">sender of the event: in this case the GenUpDown object</param>
        /// <param name="e">An EventArgs object that contains the object of the new selection</param>

        // declare delegate
        public delegate void NewGenUpDownEventHandler( System.Object sender, NewGenUpDownEventArgs e);
        // declare event 
        public event NewGenUpDownEventHandler OnNewGenUpDown;

        /// <summary>
        /// Only valid event source GenDomainUpDown
        /// </summary>
        void OnNewGenUpDownKey( object sender, NewGenUpDownEventArgs e )
        {
            // if anyone is subscribe for the event
            if(OnNewGenUpDown != null)
            {
                // raise event
                OnNewGenUpDown( this, e );
            }
        }


        
 
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.DomainUpDown GenDomainUpDown;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        object[] m_SelectionItems;
        int      m_CurSelection;

		public GenUpDown()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.GenDomainUpDown = new System.Windows.Forms.DomainUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(0, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "label1";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// GenDomainUpDown
			// 
			this.GenDomainUpDown.BackColor = System.Drawing.SystemColors.Window;
			this.GenDomainUpDown.Location = new System.Drawing.Point(86, 1);
			this.GenDomainUpDown.Name = "GenDomainUpDown";
			this.GenDomainUpDown.ReadOnly = true;
			this.GenDomainUpDown.Size = new System.Drawing.Size(75, 20);
			this.GenDomainUpDown.TabIndex = 1;
			this.GenDomainUpDown.Text = "GenDomainUpDown";
			this.GenDomainUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.GenDomainUpDown.SelectedItemChanged += new System.EventHandler(this.GenDomainUpDown_SelectedItemChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(161, 3);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(40, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "labe";
			// 
			// GenUpDown
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label2);
			this.Controls.Add(this.GenDomainUpDown);
			this.Controls.Add(this.label1);
			this.Name = "GenUpDown";
			this.Size = new System.Drawing.Size(201, 22);
			this.ResumeLayout(false);

		}
		#endregion


        //----------------------------------
        /// <summary>
        /// Initialize with Label-String and selection possibilities
        /// Will select the influenced event which determines the the selection is accepted and
        /// may alter NewSelection
        /// </summary>
        /// <param name="strLabel1">Label of the genupdown</param>
        /// <param name="strLabel2">Label behind the genupdown; hidden when empty</param>
        /// <param name="selItems">array of selection objects which will be substituted into the list</param>
        /// <param name="selItemNames">Alternativly the Require ToString on the selItems the names can
        /// also be specified</param>
        /// <param name="defaultSel">Default selection index selecting from selItems 
        /// or selItemNames</param>
        /// <exception cref="RemuxControlsException"/>
        /// <exception cref="InvalidCastException"/>
        public void Init( string strLabel1, string strLabel2, object[] selItems, string[] selItemNames, int defaultSel )
        {
            label1.Text = strLabel1;
            if( strLabel2 == "" )
            {
                label2.Visible = false;
                label2.Text = strLabel2;
            }
            else
            {
                label2.Visible = true;
                label2.Text = strLabel2;
            }
            m_SelectionItems = selItems;
            m_CurSelection = -1;
            GenDomainUpDown.Items.Clear();
            if( selItems != null )
            {
                if( selItemNames != null )
                {
                    foreach( string itemName in selItemNames )
                    {
                        GenDomainUpDown.Items.Add( itemName );
                    }
                }
                else
                {
                    foreach( object item in selItems )
                    {
                        GenDomainUpDown.Items.Add( item.ToString() );
                    }
                }
                SetSelection( defaultSel );
            }
        }

        /// <summary>
        /// Sets the selection to an object of SelectItems
        /// if the object is not found it is not changed and an exception is called 
        /// </summary>
        /// <param name="selObj">Handl to one of the SelectItems objects</param>
        /// <exception cref="RemuxControlsException"/>
        public void SetSelection( object selObj )
        {
            int selIdx = 0;
            foreach( object item in m_SelectionItems )
            {
                if( selObj.Equals( item ) )
                    break;
                selIdx++;
            }
            if( selIdx >= m_SelectionItems.Length )
                throw new RemuxControlsException( "Invalid GenUpDown Selection" );
            SetSelection( selIdx );
        }

        /// <summary>
        /// Sets the selection to an object of SelectItems
        /// if the object is not found it is not changed and an exception is called 
        /// </summary>
        /// <param name="selIdx">Index of one of the SelectItems objects</param>
        /// <exception cref="RemuxControlsException"/>
        public void SetSelection( int selIdx )
        {
            if( selIdx >= GenDomainUpDown.Items.Count )
                throw new RemuxControlsException( "Invalid GenUpDown Selection" );
            m_CurSelection = selIdx;
            GenDomainUpDown.SelectedIndex = selIdx;
        }

        /// <summary>
        /// The control is either disabled in which case the first menu option displayed or enabled
        /// in which case the last selection is used.
        /// </summary>
        /// <param name="enable">true: enable the GenUpDown control to make selections, false: inhibit selection</param>
        public void Enable( bool enable )
        {
            
            if( enable )
            {
                GenDomainUpDown.Enabled = true;
                GenDomainUpDown.SelectedIndex = m_CurSelection;
            }
            else
            {
                GenDomainUpDown.Enabled = false;
                if( GenDomainUpDown.Items.Count > 0 )
                    GenDomainUpDown.SelectedIndex = 0;
            }
        }
        
        /// <summary>
        /// Determines if the control is enabled
        /// </summary>
        /// <returns>true if the control is enabled false otherwise</returns>
        public bool IsEnabled()
        {
            bool enab = GenDomainUpDown.Enabled;

            
            return enab;
        }
        
        /// <summary>
        /// Set the visible state of the GenUpDown
        /// This does not work with <see cref="Enable"/> 
        /// </summary>
        /// <param name="visible">If true the visbility of all elements of the control is set</param>
        public void Visible( bool visible )
        {
            
            GenDomainUpDown.Visible = visible;
            label1.Visible = visible;
            label2.Visible = visible && label2.Text != "" ? true : false;
        }

        /// <summary>
        /// Returns the state of Visible respectively of the GenUpDown element
        /// </summary>
        /// <returns>true if the elements are visible</returns>
        public bool IsVisible()
        {
            return GenDomainUpDown.Visible;
        }

        /// <summary>
        /// Get the selected item
        /// </summary>
        /// <param name="selString">item that is selected</param>
        public void GetSelection( ref string selString )
        {
            // current selection is never out of range 
            int curSel = m_CurSelection;
            if( curSel < 0 )
                selString = "";
            else
                selString = GenDomainUpDown.Items[ curSel ].ToString();
        }

        /// <summary>
        /// Get the selected item
        /// </summary>
        /// <param name="selObj">item that is selected</param>
        public void GetSelection( ref object selObj )
        {
            // current selection is never out of range 
            int curSel = m_CurSelection;
            if( curSel < 0 )
                selObj = null;
            else
                selObj = m_SelectionItems[ curSel ];
        }

        /// <summary>
        /// Returns the object of the, if the drop down is still open, 
        /// newly select option instead of the one the has been selcted
        /// by the user and accepted
        /// </summary>
        /// <param name="selObj">the handle of the new selection</param>
        public void GetNewSelection( ref object selObj )
        {
            if( GenDomainUpDown.SelectedIndex < 0 )
                selObj = null;
            else
                selObj = m_SelectionItems[ GenDomainUpDown.SelectedIndex ];
        }

        /// <summary>
        /// User selects one of the options
        /// </summary>
        private void GenDomainUpDown_SelectedItemChanged( object sender, System.EventArgs e )
        {
            if( GenDomainUpDown.Enabled && GenDomainUpDown.SelectedIndex != m_CurSelection )
            {
                // another option is selected signal this
                NewGenUpDownEventArgs args = new NewGenUpDownEventArgs( );

                // set values to detect whether the event is being processed at all
                args.Accepted = false;
                args.NewSelection = m_SelectionItems[GenDomainUpDown.SelectedIndex];

                // Raise event
                OnNewGenUpDownKey( this, args );

                if( args.Accepted )
                {
                    // the options was accepted:
                    // all other methods then will have to provide the new index, therefore
                    // if the selection is accepted:
                    m_CurSelection = GenDomainUpDown.SelectedIndex;
                }
                GenDomainUpDown.SelectedIndex = m_CurSelection;
            }
        }

	}
}
