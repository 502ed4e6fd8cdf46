using System;

namespace Allocator
{
    /// <summary>
    /// This class is used to communicate that the service ids, component tags or PIDs of a
    /// multiplex compose could not be allocated.
    /// </summary>
    public class AllocationException : ApplicationException
    {
        public AllocationException(string message)
            : base(message)
        {
        }
    }
}
