using System;

namespace RemuxControls
{
    public class TsOutControlSmall : TsOutControl
    {
        private System.ComponentModel.Container components;

        public TsOutControlSmall()
            : base()
        {
            try {
                InitializeComponent();

                //Add any constructor code after InitializeComponent call
                UserInit();
            }
            catch {
                base.Dispose(true);
                throw;
            }
        }

        private void DisposeComponents()
        {
            System.ComponentModel.Container container = components;
            if (container != null) ((IDisposable)container).Dispose();
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Size = ((System.Drawing.Size)(new System.Drawing.Size(300, 300)));
            this.Text = "TsOutControlSmall";
            this.Padding = ((System.Windows.Forms.Padding)(new System.Windows.Forms.Padding(0)));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion

        private void UserInit()
        {
            // Suspend the layout logic for the form.
            this.SuspendLayout();

            this.tsRecorder1.Location = ((System.Drawing.Point)(new
              System.Drawing.Point(6, 161)));
            this.serviceList1.Size = ((System.Drawing.Size)(new
              System.Drawing.Size(302, 141)));
            this.TsOutGroupBox.Size = ((System.Drawing.Size)(new
              System.Drawing.Size(380, 188)));
            this.Size = ((System.Drawing.Size)(new System.Drawing.Size(380, 188)));

            // Resume the layout logic for the form.
            this.ResumeLayout(false);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(
          System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
