/*
 * Defines two exception types that only carry a message. They let callers catch a remux failure or
 * a request to restart separately from other ApplicationExceptions.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Runtime.Remoting;

using RemuxConfigReader;
using RemuxConfigDataTypes;
using RmxRemotingMuxConfig;
using RmxRemotingMuxApp;

using ITblIns00;
using ITsFileIn00;
using ITblEx00;
using IMux00;

#endregion


//---------------------------------------------------------------------------
// Exception class
public class RemuxException : System.ApplicationException
{
    public RemuxException(string message) : base(message)
    {}
}

/// <summary>
/// Distinct from RemuxException, so a handler can catch it specifically and restart rather than
/// fail.
/// </summary>
public class SystemRestartRequest : System.ApplicationException
{
    public SystemRestartRequest(string message) : base(message)
    {}
}
