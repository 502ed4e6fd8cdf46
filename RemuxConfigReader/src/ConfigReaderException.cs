/*
 * An application exception type, built only from a message, for configuration reading errors.
 */
namespace RemuxConfigReader
{
    public class ConfigReaderException : System.ApplicationException
    {
        public ConfigReaderException(string message)
            : base(message)
        {
        }
    }    // class ConfigReaderException
}
