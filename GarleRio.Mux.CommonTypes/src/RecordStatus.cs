using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Bit-mask describing the state of a TS file recording session.</summary>
    /// <remarks>Most state flags are sticky, meaning they are cleared when starting a new 
    /// recording session.
    /// <para>A state flag with a value of zero (0) means that no errors/warnings have been
    /// encountered or that the health of the recording session is nominal.
    /// </para></remarks>
    [Serializable]
    public enum RecordStatus
    {
        /// <summary>Nominal recording session health</summary>
        None = 0,
        /// <summary>Failed to open/create TS file</summary>
        FileOpenError = 1 << 0,
        /// <summary>An error occurred while writing to the TS file</summary>
        FileWriteError = 1 << 1,
        /// <summary>The data, which has to be recorded to file, has overflowed the 
        /// recorder FIFO.</summary>
        Overflow = 1 << 2
    }
}
