/*
 * Gives the program a window that is never meant to be shown. The window exists only so that it
 * owns a native handle. The constructor builds the designer layout and then reads Handle, which
 * makes Windows Forms create the underlying window at once instead of waiting until the form is
 * first shown. Dispose releases the designer's component container before the base form's own
 * cleanup.
 */
#region Using directives

using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

#endregion
//-----------------------------------------------------------------------------

namespace MuxXpert
{
   public class HiddenForm : System.Windows.Forms.Form
   {
      private System.ComponentModel.Container components;

      //==========================================================================


      //--------------------------------------------------------------------------
      public HiddenForm()
      {
         //
         // Required for Windows Form Designer support
         //
         InitializeComponent();

         // Reading Handle creates the native window now. Without it, calls that need a handle,
         // such as Invoke or BeginInvoke, fail while the form is unshown. The ToInt32 result is
         // discarded.
         Handle.ToInt32(); // Force the handle creation of the form !
      }

      //---------------------------------------------------------------------
      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      [HandleProcessCorruptedStateExceptions]
      protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
         // Both branches reach base.Dispose. The finally ensures it still runs if disposing the
         // components throws.
         if (disposing)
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
               base.Dispose(disposing);
            }
         }
         else
            base.Dispose(disposing);
      }

      #region Windows Form Designer generated code
      //---------------------------------------------------------------------
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         this.SuspendLayout();
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.ClientSize = new System.Drawing.Size(577, 287);
         this.Name = "HiddenForm";
         this.Text = "HiddenForm";
         this.ResumeLayout(false);
      }
      #endregion
   }
}
