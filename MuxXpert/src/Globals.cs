/*
 * Defines two exception types that only carry a message. They let callers catch a remux failure or
 * a request to restart separately from other ApplicationExceptions.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Runtime.Remoting;

using RemuxConfigDataTypes;
using RmxRemotingMuxConfig;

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

/// <summary>
/// What changed since the worker's last pass; each handler's DoSomethingWork acts on the bits
/// that concern it.
/// </summary>
[Flags]
public enum RemuxChangeType
{
    NoChange = 0,
    ConfigChanged = 0x01,
    CompositionChanged = 0x02,
    AdaptationChanged = 0x04,
    AllocationChange = 0x08,
    NitActualOutChanged = 0x10,
    TsInIfPars = 0x20,
    TsInfoChange = 0x40,
    TsInfoRemoveLevelChange = 0x80
}
