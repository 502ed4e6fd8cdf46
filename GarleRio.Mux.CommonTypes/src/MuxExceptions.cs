/*
 * Defines two serializable multiplexer exceptions, each deriving directly from Exception, so a
 * handler for one never catches the other.
 */
using System;
using System.Runtime.Serialization;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>General multiplexer error</summary>
    [Serializable]
    public class MuxGeneralException : Exception
    {
        public MuxGeneralException(string message) : base(message) { }
        /// <summary>
        /// Lets the runtime rebuild the exception from serialized data.
        /// </summary>
        protected MuxGeneralException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>Value outside its valid range</summary>
    [Serializable]
    public class MuxOutOfRangeException : Exception
    {
        public MuxOutOfRangeException(string message) : base(message) { }
        protected MuxOutOfRangeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
