/*
 * The program's entry point: one instance at a time, then the application runs (kept apart from
 * the registry functions in Module1.cs, which the I/O handlers use without the start-up classes).
 */
using System;
using System.Threading;
using System.Windows.Forms;

internal partial class Module1
{
  [STAThread]
  internal static int Main(string[] args)
  {
    // A named mutex without a prefix is shared by processes in the same session, so a second
    // instance gets ownsMutex false.
    string mutexName = "LockStreamFusion";
    bool ownsMutex = false;
    Mutex mutex = new Mutex(true, mutexName, out ownsMutex);
    try
    {
      // A second instance waits up to 20000 ms, which gives a closing instance time to release the
      // mutex before this one gives up.
      if (!ownsMutex)
        ownsMutex = mutex.WaitOne(20000, false);
    }
    catch (AbandonedMutexException)
    {
      // AbandonedMutexException means the previous owner ended without releasing the mutex. The
      // wait still grants ownership to this thread, so startup proceeds.
      ownsMutex = true;
    }
    if (!ownsMutex)
    {
      MessageBox.Show("Application failure, application will exit\n" + "Another instance of the application is running.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      return 0;
    }
    // RunAppl is skipped when argument parsing fails, but the mutex is still released below.
    if (new MuxXpert.StartUpParams().ParseStartUpParams(args))
      new ApplRunner().RunAppl();
    // ReleaseMutex must run on the thread that acquired the mutex, which holds because Main does
    // both. An exception from RunAppl skips this line, and the system then marks the mutex
    // abandoned when the process ends.
    mutex.ReleaseMutex();
    return 0;
  }
}
