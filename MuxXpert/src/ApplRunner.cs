using System;
using System.Windows.Forms;

public class ApplRunner
{
  public void RunAppl()
  {
    try
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.ThreadException +=
          new System.Threading.ThreadExceptionEventHandler(OnThreadException);
      m_RemuxMainForm = null;
      // Run WinForm UI unless NoGUI flag was defined or not GUI license
      if (!MuxXpert.StartUpParams.NoGui)
      {
        if (!Module1.CheckMuxApiLicense() || Module1.CheckMuxGuiLicense() || MuxXpert.StartUpParams.Gui10)
        { // MUX XPERT API or GUI or FORCE GUI
          m_RemuxMainForm = new MuxXpert.RemuxMainForm();
          Application.Run(m_RemuxMainForm);
        }
        else
        { // Only MUX XPERT API -> Notify Icon
          Application.Run(new RemuxNotifyIcon.MuxXpertContext());
        }
      }
      else
      { // No GUI -> Notify icon
        Application.Run(new RemuxNotifyIcon.MuxXpertContext());
      }
    }
    catch (Exception exc)
    {
      MessageBox.Show("Application failure, application will exit\n"
                     + exc.Message.ToString()
                     , "Error"
                     , MessageBoxButtons.OK, MessageBoxIcon.Hand);
      if (m_RemuxMainForm != null)
        m_RemuxMainForm.StopRemux();      // terminate instance
      Application.Exit();
    }
    // Keep this alive.
    GC.KeepAlive(this);
  }

  private void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs t)
  {
    Exception exc = t.Exception;
    MessageBox.Show("Application failure, application will exit\n"
                                   + exc.Message.ToString()
                                   , "Error"
                                   , MessageBoxButtons.OK, MessageBoxIcon.Hand);
    if (m_RemuxMainForm != null)
      m_RemuxMainForm.StopRemux();      // terminate instance
    Application.Exit();
    // Keep this alive.
    GC.KeepAlive(this);
  }
  private MuxXpert.RemuxMainForm m_RemuxMainForm;
}
