/*
 * Shows the system's availability state and CPU load as text in two fixed-width labels of a status
 * strip. The owner pushes values in through SetAvailabilityStatus and SetCpuLoad. InitSystemStatus
 * replaces the designer's bare "Status : " and "Load : " with placeholder dots until real values
 * arrive.
 */
namespace RemuxControls
{
    using ISwe00;

    using System;
    using System.ComponentModel;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>Control to display the status of the system.</summary>
    public partial class SystemStatus : UserControl
    {
        //========================================================================
        // CONSTRUCTORS
        //========================================================================
        public SystemStatus()
        {
            try
            {
                // If designer setup throws, the half-built control is disposed through the base
                // class and the same exception is rethrown.
                this.InitializeComponent();
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        //========================================================================
        // OTHER PUBLIC FUNCTIONS
        //========================================================================
        /// <summary>Initial setting of controls for system status.</summary>
        public void InitSystemStatus()
        {
            // Placeholder text shown before the first availability or load value is set. A later
            // Set call overwrites it.
            StatusToolStripStatusLabel.Text = "Status : ...";
            LoadToolStripStatusLabel.Text = "Load :  ...%";
        }

        public void SetAvailabilityStatus(AvailabilityStatus status)
        {
            // Any enum value without a case below, including one outside the named members, leaves
            // this default in place, so the label reads "Status : Unknown".
            String statusText = "Unknown";
            switch (status)
            {
                case AvailabilityStatus.AS_AVAILABLE: statusText = "Available"; break;
                case AvailabilityStatus.AS_INIT: statusText = "Initializing"; break;
                case AvailabilityStatus.AS_TEST: statusText = "In Test"; break;
                case AvailabilityStatus.AS_FAILED: statusText = "Failed"; break;
                case AvailabilityStatus.AS_DEPENDENCY: statusText = "Dependency"; break;
                case AvailabilityStatus.AS_MISMATCH: statusText = "Mismatch"; break;
                case AvailabilityStatus.AS_NOLICENSE: statusText = "No License"; break;
                case AvailabilityStatus.AS_EXIT: statusText = "Exiting"; break;
                case AvailabilityStatus.AS_CREATED: statusText = "Created"; break;
                default: break;
            }
            StatusToolStripStatusLabel.Text = "Status : " + statusText;
        }

        public void SetCpuLoad(double dLoad)
        {
            double dHelp = dLoad;
            // The "#0.0" format keeps one decimal, rounded, and at least one integer digit. For
            // example, 37.46 shows "Load : 37.5%" and 0.04 shows "0.0%". No range check is made,
            // so 150 shows "150.0%". The decimal separator follows the current culture.
            LoadToolStripStatusLabel.Text = "Load : " + dHelp.ToString("#0.0") + "%";
        }
        //========================================================================
        // LOCAL FUNCTIONS
        //========================================================================
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(
            [MarshalAs(UnmanagedType.U1)]
            bool          disposing)
        {
            if (disposing)
            {
                try
                {
                    // The container is only non-null if the designer creates one.
                    // InitializeComponent here never assigns it, so only the base class disposal
                    // does real work.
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
            {
                 base.Dispose(disposing);
            }
        }
    }
}
