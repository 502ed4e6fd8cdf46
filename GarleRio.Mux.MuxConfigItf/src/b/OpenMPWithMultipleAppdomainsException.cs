/*
 * Exception type with only a default and a serialization constructor. It adds no data of its own.
 */
namespace b
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }
}
