using System;

namespace TableProcessor00
{
    /// <summary>
    /// This class is used to communicate that a table processor was called with an invalid input TS
    /// or subtable key.
    /// </summary>
    public class TableProcessingException : ApplicationException
    {
        public TableProcessingException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// This class is used to communicate that the sections of a subtable do not hold valid content
    /// (e.g. a section length that does not match the data).
    /// </summary>
    public class TableContentException : ApplicationException
    {
        public TableContentException(string message)
            : base(message)
        {
        }
    }
}
