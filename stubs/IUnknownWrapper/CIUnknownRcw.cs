/*
 * Stand-in for the native engine's IUnknown wrapper: CIUnknownRcw is the engine's COM object,
 * created in-process from its class id and class context; every component interface that a
 * wrapper takes from it is served by the one in-process engine object. WrapperException is what
 * the wrappers throw when an interface is not available.
 */
using System;

namespace IUnknownWrapper
{
	public class CIUnknownRcw
	{
		public CIUnknownRcw(Guid rclsid, int iClsContext)
		{
			CSwMuxEngine.GetEngine();
		}
	}

	public class WrapperException : Exception
	{
		public WrapperException(string message) : base(message)
		{
		}
	}
}
