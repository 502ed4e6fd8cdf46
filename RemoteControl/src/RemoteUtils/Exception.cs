/*
 * Defines an internal, serializable exception type named Exception in RemoteUtils, whose
 * constructors only pass the message, inner exception or serialization data to System.Exception.
 */
using System;
using System.Runtime.CompilerServices;

namespace RemoteUtils
{
    [Serializable]
	class Exception : System.Exception
	{
	public Exception(string message, System.Exception innerException) : base(message, innerException)
	{
	
	}
	
	public Exception(string message) : base(message)
	{
	
	}
	
	protected Exception(
				System.Runtime.Serialization.SerializationInfo info, 
				System.Runtime.Serialization.StreamingContext context
					)
		: base(info, context)
		{
		}
	}
}
