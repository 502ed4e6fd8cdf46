// Contains data related to TableGeneration modes

using GarleRio.Mux.CommonTypes;
using System;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    [Serializable]
    public enum DefaultEitSubtable
    {
        Empty = 0,
        FromComposition = 1
    }

    // Defines the modes of the table generator
    [Serializable]
    public enum TableGenerationMode
    {
        NotGenerated = 0,        // Table is not generated
        FromComposition = 1,     // Filter mode, table data is from the composition
        Assembled = 2,           // Actually creating the table
        ExternalData = 3,        // Table data is from an external data file
    }
}
