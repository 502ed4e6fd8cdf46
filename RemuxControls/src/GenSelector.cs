using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RemuxControls
{
	/// <summary>
	/// Summary description for GenSelector.
	/// </summary>
	public class GenSelector : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// When a selection must be modified this happens only when NewSelection, which is a handle
        /// to the newly selected option, is returned.
        /// If the selection is accepted, thereturn Accepted must be set to true. 
        /// </summary>
        public class NewGenSelectorEventArgs: EventArgs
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
        /// <param name="sender">sender of the event: in this case the GenSelector object</param>
        /// <param name="e">An EventArgs object that contains the object of the new selection</param>

        // declare delegate
        public delegate void NewGenSelectorEventHandler( System.Object sender, NewGenSelectorEventArgs e);
        // declare event 
        public event NewGenSelectorEventHandler OnNewGenSelector;

        /// <summary>
        /// Only valid event source GenSelectorComboBox
        /// </summary>
        void OnNewGenSelectorKey( object sender, NewGenSelectorEventArgs e )
        {
            // if anyone is subscribe for the event
            if(OnNewGenSelector != null)
            {
                // raise event
                OnNewGenSelector( this, e );
            }
        }




		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox GenSelectorComboBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        object[]            m_SelectionItems;
        int                 m_CurSelection;

		public GenSelector()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            m_CurSelection = -1;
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
			this.GenSelectorComboBox = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(0, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "label1";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// GenSelectorComboBox
			// 
			this.GenSelectorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.GenSelectorComboBox.FormattingEnabled = true;
			this.GenSelectorComboBox.Location = new System.Drawing.Point(86, 0);
			this.GenSelectorComboBox.Name = "GenSelectorComboBox";
			this.GenSelectorComboBox.Size = new System.Drawing.Size(75, 21);
			this.GenSelectorComboBox.TabIndex = 1;
			this.GenSelectorComboBox.SelectedIndexChanged += new System.EventHandler(this.GenSelectorComboBox_SelectedIndexChanged);
			// 
			// GenSelector
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.GenSelectorComboBox);
			this.Controls.Add(this.label1);
			this.Name = "GenSelector";
			this.Size = new System.Drawing.Size(162, 21);
			this.ResumeLayout(false);

		}
		#endregion

        //----------------------------------
        /// <summary>
        /// Initialize with Label-String and selection possibilities (with extra settings for resizing the label or selctor)
        /// Will select the influenced event which determines the the selection is accepted and
        /// may alter NewSelection
        /// </summary>
        /// <param name="strLabel">Label of the genselector</param>
        /// <param name="selItems">array of selection objects which will be substituted into the list</param>
        /// <param name="selItemNames">Alternativly the Require ToString on the selItems the names can
        /// also be specified</param>
        /// <param name="defaultSel">Default selection index selecting from selItems 
        /// or selItemNames</param>
        /// <param name="moveLeft">If nonNull: move selector and label left</param>
        /// <param name="extraSize">If set the group will be resize to modfy its size</param>
        /// <exception cref="RemuxControlsException"/>
        /// <exception cref="InvalidCastException"/>
        public void Init( string strLabel, object[] selItems, string[] selItemNames, int defaultSel, 
                                                                          int moveLeft, int extraSize )
        {
            label1.Text = strLabel;

            m_SelectionItems = selItems;
            m_CurSelection = -1;
            GenSelectorComboBox.Items.Clear();
            if( selItems != null )
            {
                // also check 
                if( selItemNames != null )
                {
                    foreach( string itemName in selItemNames )
                    {
                        GenSelectorComboBox.Items.Add( itemName );
                    }
                }
                else
                {
                    foreach( object item in selItems )
                    {
                        GenSelectorComboBox.Items.Add( item.ToString() );
                    }
                }
                SetSelection( defaultSel );

                // -----------------------------------------
                // Extra Resize to change label size, to move the list etc
                if( extraSize != 0 || moveLeft != 0 )
                {
                    // label1 is narrowed by moveLeft
                    label1.Size = new Size( label1.Size.Width-moveLeft, label1.Size.Height );
                    // GenSelectorComboBox is moved to the left (to close the gap)
                    GenSelectorComboBox.Location = new Point( GenSelectorComboBox.Location.X-moveLeft, GenSelectorComboBox.Location.Y );
                    // combobox is being made wider
                    GenSelectorComboBox.Size = new Size( GenSelectorComboBox.Size.Width+extraSize, GenSelectorComboBox.Size.Height );
                    // increase size of group 1 to the right (box is moving to the left each Label group makes this the exact difference)
                    this.Size = new Size( this.Size.Width+extraSize, this.Size.Height );
                }
            }
        }
        //----------------------------------
        /// <summary>
        /// Initialize with Label-String and selection possibilities (backward compatibility)
        /// Will select the influenced event which determines the the selection is accepted and
        /// may alter NewSelection
        /// </summary>
        /// <param name="strLabel">Label of the genselector</param>
        /// <param name="selItems">array of selection objects which will be substituted into the list</param>
        /// <param name="selItemNames">Alternativly the Require ToString on the selItems the names can
        /// also be specified</param>
        /// <param name="defaultSel">Default selection index selecting from selItems 
        /// or selItemNames</param>
        /// <exception cref="RemuxControlsException"/>
        /// <exception cref="InvalidCastException"/>
        public void Init( string strLabel, object[] selItems, string[] selItemNames, int defaultSel )
        {
            Init( strLabel, selItems, selItemNames, defaultSel, 0, 0 );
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
                throw new RemuxControlsException( "Invalid GenSelector Selection" );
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
            if( selIdx >= GenSelectorComboBox.Items.Count )
                throw new RemuxControlsException( "Invalid GenSelector Selection" );
            m_CurSelection = selIdx;
            GenSelectorComboBox.SelectedIndex = selIdx;
        }

        /// <summary>
        /// The control is either disabled in which case the first menu option displayed or enabled
        /// in which case the last selection is used.
        /// </summary>
        /// <param name="enable">true: enable the GenSelector control to make selections, false: inhibit selection</param>
        public void Enable( bool enable )
        {
            
            if( enable )
            {
                GenSelectorComboBox.Enabled = true;
                GenSelectorComboBox.SelectedIndex = m_CurSelection;
            }
            else
            {
                GenSelectorComboBox.Enabled = false;
                if( GenSelectorComboBox.Items.Count != 0 )
                    GenSelectorComboBox.SelectedIndex = 0;
            }
        }
        
        /// <summary>
        /// Determines if the control is enabled
        /// </summary>
        /// <returns>true if the control is enabled false otherwise</returns>
        public bool IsEnabled()
        {
            bool enab = GenSelectorComboBox.Enabled;

            
            return enab;
        }
        
        /// <summary>
        /// Set the visible state of the GenSelector
        /// This does not work with <see cref="Enable"/> 
        /// </summary>
        /// <param name="visible">If true the visbility of all elements of the control is set</param>
        public void Visible( bool visible )
        {
            
            GenSelectorComboBox.Visible = visible;
            label1.Visible = visible;
        }

        /// <summary>
        /// Returns the state of Visible respectively of the GenSelector element
        /// </summary>
        /// <returns>true if the elements are visible</returns>
        public bool IsVisible()
        {
            return GenSelectorComboBox.Visible;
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
                selString = GenSelectorComboBox.Items[ curSel ].ToString();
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
            if( GenSelectorComboBox.SelectedIndex < 0 )
                selObj = null;
            else
                selObj = m_SelectionItems[ GenSelectorComboBox.SelectedIndex ];
        }

        /// <summary>
        /// User selects one of the options
        /// </summary>
        private void GenSelectorComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if( GenSelectorComboBox.Enabled && GenSelectorComboBox.SelectedIndex != m_CurSelection )
            {
                // another option is selected signal this
                NewGenSelectorEventArgs args = new NewGenSelectorEventArgs( );

                // set values to detect whether the event is being processed at all
                args.Accepted = false;
                args.NewSelection = m_SelectionItems[ GenSelectorComboBox.SelectedIndex ];

                // Raise event
                OnNewGenSelectorKey( this, args );

                if( args.Accepted )
                {
                    // the options was accepted:
                    // all other methods then will have to provide the new index, therefore
                    // if the selection is accepted:
                    int newIdx = Array.IndexOf( m_SelectionItems, args.NewSelection );
                    m_CurSelection = newIdx >= 0 ? newIdx : GenSelectorComboBox.SelectedIndex;
                }
                GenSelectorComboBox.SelectedIndex = m_CurSelection;
            }
        }

	}
}
