/*
 * Wraps two failures in one exception: the primary failure travels as the usual inner exception,
 * and a second one is kept in NestedException. Both survive serialization, and ToString prints
 * them in separate marked sections.
 */
namespace b
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ConstrainedExecution;
    using System.Runtime.Serialization;
    using System.Security;

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// The placeholders take, in order, the runtime type, the message, the inner exception text
        /// and the nested exception text. A missing exception leaves its section empty between the
        /// start and end markers.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        private Exception nestedException;

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Type type = typeof(Exception);
            string name = "NestedException";
            // The key must match the one GetObjectData writes, or the nested exception is lost
            // after a round trip.
            this.NestedException = (Exception) info.GetValue(name, type);
            // GC.KeepAlive holds this object reachable until the method ends.
            GC.KeepAlive(this);
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        public Exception NestedException
        {
            get
            {
                return this.nestedException;
            }
            set
            {
                this.nestedException = value;
            }
        }

        public override string ToString()
        {
            string innerExceptionString;
            string nestedExceptionString;
            if (base.InnerException != null)
            {
                innerExceptionString = base.InnerException.ToString();
            }
            else
            {
                innerExceptionString = string.Empty;
            }
            if (this.NestedException != null)
            {
                nestedExceptionString = this.NestedException.ToString();
            }
            else
            {
                nestedExceptionString = string.Empty;
            }
            // A null Message becomes an empty string, so the output always has all four sections,
            // whatever is missing.
            object[] objArray1 = new object[] { base.GetType(), Message ?? string.Empty, innerExceptionString, nestedExceptionString };
            string retval = string.Format(formatString, objArray1);
            GC.KeepAlive(this);
            return retval;
        }

        /// <summary>
        /// The base data is written first, then the nested exception, stored as type Exception
        /// under the same key the serialization constructor reads.
        /// </summary>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            Type type = typeof(Exception);
            Exception value = this.NestedException;
            string name = "NestedException";
            info.AddValue(name, value, type);
            GC.KeepAlive(this);
        }
    }
}
