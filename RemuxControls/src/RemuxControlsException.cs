using System;

namespace RemuxControls
{
	/// <summary>
	/// Summary description for RemuxControlsException.
	/// </summary>
	public class RemuxControlsException : ApplicationException
	{
		public RemuxControlsException(string message)
			: base(message)
		{
		}
	}
}
