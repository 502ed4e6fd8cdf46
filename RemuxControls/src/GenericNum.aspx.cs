/*
 * A WinForms user control pairing a caption label with a text box that edits one integer kept
 * within a minimum and maximum. InitGenericNum sets the caption, the read-only look, the range and
 * the box's character limit, then stores the starting value through SetGenericNum. KeyPress
 * filters keystrokes. Return with valid text, or Validating when focus leaves, commits the entry
 * through SetNewGenericNum. That method raises NewGenericNumSet and keeps the value only if the
 * handlers leave Accepted true; otherwise it restores the previous text.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

#endregion Using Directives

namespace RemuxControls
{
   public class GenericNum : System.Windows.Forms.UserControl
   {
      /// <summary>
      /// Carries a proposed value to NewGenericNumSet handlers; SetNewGenericNum sets Accepted to
      /// true before raising, so a handler rejects the value by setting it to false.
      /// </summary>
      public class NewGenericNumEventArgs : System.EventArgs
      {
         public int GenericNum
         {
            get
            {
               return m_number;
            }
            set
            {
               m_number = value;
            }
         }
         public bool Accepted
         {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
               return m_accepted;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
               m_accepted = value;
            }
         }

         private int m_number;
         private bool m_accepted;
      }

      public delegate void NewGenericNumEventHandler(object sender, NewGenericNumEventArgs e);
      public event NewGenericNumEventHandler NewGenericNumSet;

      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.TextBox GenericNumTextBox1;
      private System.ComponentModel.Container components = null;

      /// <summary>
      /// m_number is the committed value; m_newNumber equals it except while NewGenericNumSet runs,
      /// when it holds the candidate so handlers can read it through GetNewGenericNum.
      /// </summary>
      private int m_number;
      private int m_newNumber;
      private int m_minNumber;
      private int m_maxNumber;
      private int m_maxNrDigits;

      public GenericNum()
      {
         // This call is required by the Windows.Forms Designer.
         InitializeComponent();
      }

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      [HandleProcessCorruptedStateExceptions]
      protected override void Dispose( [MarshalAs(UnmanagedType.U1)] bool disposing )
      {
         // Child components are disposed only on explicit disposal; the finally makes sure
         // base.Dispose runs even if that throws.
         if( disposing )
         {
            try
            {
               if (components != null) 
               {
                  components.Dispose();
               }
            }
            finally
            {
               base.Dispose( disposing );
            }
         }
         else
         {
            base.Dispose( disposing );
         }
      }

      #region Component Designer generated code
      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.label1 = new System.Windows.Forms.Label();
         this.GenericNumTextBox1 = new System.Windows.Forms.TextBox();
         this.SuspendLayout();
         // 
         // label1
         // 
         this.label1.Location = new System.Drawing.Point(0, 3);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(80, 13);
         this.label1.TabIndex = 0;
         this.label1.Text = "TPs/IP (0..7)";
         this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
         // 
         // GenericNumTextBox1
         // 
         this.GenericNumTextBox1.Location = new System.Drawing.Point(86, 0);
         this.GenericNumTextBox1.MaxLength = 5;
         this.GenericNumTextBox1.Name = "GenericNumTextBox1";
         this.GenericNumTextBox1.Size = new System.Drawing.Size(49, 20);
         this.GenericNumTextBox1.TabIndex = 1;
         this.GenericNumTextBox1.Text = "99999";
         this.GenericNumTextBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
         this.GenericNumTextBox1.Enter += new System.EventHandler(this.GenericNumTextBox_Enter);
         this.GenericNumTextBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.GenericNumTextBox1_KeyPress);
         this.GenericNumTextBox1.Validating += new System.ComponentModel.CancelEventHandler(this.GenericNumTextBox1_Validating);
         // 
         // GenericNum
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.GenericNumTextBox1);
         this.Controls.Add(this.label1);
         this.Name = "GenericNum";
         this.Size = new System.Drawing.Size(135, 20);
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #endregion

      public void InitGenericNum( string portLabel,
         [MarshalAs(UnmanagedType.U1)] bool readOnly, int number, 
         int minimum, int maximum )
      {
         label1.Text = portLabel;

         if( readOnly )
         {
            GenericNumTextBox1.BackColor = SystemColors.Control;
            GenericNumTextBox1.ReadOnly = true;
         }
         else
         {
            GenericNumTextBox1.BackColor = SystemColors.Window;
            GenericNumTextBox1.ReadOnly = false;
         }

         m_minNumber = minimum;
         m_maxNumber = maximum;
         
         // Counts the digits of maximum by repeated division, e.g. 255 becomes 25 then 2, giving
         // 3; a maximum of 7 gives 1. The loop changes the parameter only after m_maxNumber has
         // been stored.
         m_maxNrDigits = 1;
         if (maximum > 9)
         {
            m_maxNrDigits = 1;
            do
            {
               maximum = maximum/10;
               m_maxNrDigits++;
            }
            while (maximum > 9);
         }
         // A negative minimum needs one more character for the minus sign, e.g. range -50..255
         // gives a limit of 4.
         if (minimum < 0)
         {
            m_maxNrDigits ++;
         }
         GenericNumTextBox1.MaxLength = m_maxNrDigits;

         // The initial value is written without a range check and raises no event.
         SetGenericNum( number );
      }

      public void SetGenericNum( int number )
      {
         GenericNumTextBox1.Text = number.ToString();
         m_number = number;
         m_newNumber = number;

      }

      public void GetGenericNum( ref string number )
      {
         number = m_number.ToString();
      }

      public void GetGenericNum( ref int number )
      {
         number = m_number;
      }

      public void GetNewGenericNum( ref int number )
      {
         number = m_newNumber;
      }

      private void GenericNumTextBox1_KeyPress(object sender, 
         System.Windows.Forms.KeyPressEventArgs e)
      {
         // Return with text that doesn't parse or is out of range falls into the next branch and
         // is swallowed there, because it is neither a digit nor backspace.
         if( (e.KeyChar == (Char)Keys.Return) && IsValid() )
         {
            SetNewGenericNum();
            e.Handled = true;
         }
         else if (
            ( (!Char.IsDigit( e.KeyChar )) && e.KeyChar != 0x08) &&
            !((e.KeyChar == 0x2D) && (m_minNumber < 0))
            ) 
         {
            // Drops every character except digits and backspace, plus the minus sign when the
            // minimum is negative.
            e.Handled = true;
         } 
         else if ( GenericNumTextBox1.SelectionLength != GenericNumTextBox1.Text.Length &&
            GenericNumTextBox1.Text.Length == m_maxNrDigits -1 )
         {
            // Runs when the next character will fill the box and the text isn't fully selected.
            // For a range of 0..255 with "30" typed, the candidate is "300". It exceeds 255, so
            // the whole text is selected and the key is dropped, letting the next key replace it.
            if( e.KeyChar == 0x08)
            {
               GenericNumTextBox1.Text.Remove( GenericNumTextBox1.Text.Length-1, 1 );
            }
            else
            {
               if( IsValid( GenericNumTextBox1.Text + e.KeyChar ) == false )
               {
                  GenericNumTextBox1.SelectAll();
                  e.Handled = true;
               }
            }
         }
      }

      private void GenericNumTextBox_Enter(object sender, System.EventArgs e)
      {
         ((System.Windows.Forms.TextBox)(sender)).SelectAll();
      }

      /// <summary>
      /// Returns false for empty, non-numeric or overflowing text, where Int32.Parse throws, and
      /// for values outside the range.
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      private bool IsValid()
      {
         try
         {
            int number = Int32.Parse( GenericNumTextBox1.Text );
            if( (number >= m_minNumber) && (number <= m_maxNumber) )
               return true;
            else
               return false;
         }
         catch ( Exception )
         {
            return false;
         }
      }

      /// <summary>
      /// Checks a candidate string, the current text plus the pressed key, before it reaches the
      /// box.
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      private bool IsValid( string inString )
      {
         try
         {
            int number = Int32.Parse( inString );
            if( (number >= m_minNumber) && (number <= m_maxNumber) )
               return true;
            else
               return false;
         }
         catch ( Exception )
         {
            return false;
         }
      }

      private void GenericNumTextBox1_Validating(object sender, 
         System.ComponentModel.CancelEventArgs e)
      {
         if( IsValid() )
         {
            SetNewGenericNum();
         }
         else
         {
            // Invalid text is replaced by the committed value; Cancel is not set, so focus may
            // still leave.
            GenericNumTextBox1.Text = m_number.ToString();
         }
      }

      private void SetNewGenericNum()
      {
         // Parse cannot throw here because both callers check IsValid first.
         int number = Int32.Parse( GenericNumTextBox1.Text );
         // Re-entering the committed value raises no event.
         if( number != m_number )
         {
            NewGenericNumEventArgs NewGenNumEventArg = new NewGenericNumEventArgs();
            NewGenNumEventArg.GenericNum = number;
            NewGenNumEventArg.Accepted = true;
            m_newNumber = number;
            
            if( this.NewGenericNumSet != null )
            {
               this.NewGenericNumSet( this, NewGenNumEventArg );
            }

            // A handler that cleared Accepted vetoes the change, so the box shows the committed
            // value again.
            if( NewGenNumEventArg.Accepted )
            {
               m_number = number;
            }
            else
            {
               GenericNumTextBox1.Text = m_number.ToString();
            }
            // Once the event has run, m_newNumber goes back to the committed value, whether it was
            // accepted or not.
            m_newNumber = m_number;
         }
      }
   }
}
