/*
 * An exception type that carries only a message, derived from ApplicationException.
 */
using System;

namespace TsAdapter
{
    public class TsAdaptationException : ApplicationException
    {
        public TsAdaptationException(string message)
            : base(message)
        {
        }
    }
}
