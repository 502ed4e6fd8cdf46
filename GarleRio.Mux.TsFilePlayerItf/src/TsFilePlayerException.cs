/*
 * Serializable exception type whose two constructors pass their arguments unchanged to
 * ApplicationException.
 */
using System;
using System.Runtime.Serialization;
namespace GarleRio.Mux.TsFilePlayerItf
{
	[Serializable]
	public class TsFilePlayerException : ApplicationException
	{
		public TsFilePlayerException(string message) : base(message)
		{
		}

		/// <summary>
		/// Called during deserialization to rebuild the exception's stored state.
		/// </summary>
		protected TsFilePlayerException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
