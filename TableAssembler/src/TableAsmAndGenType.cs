using System;

namespace TableAssembler
{
    /// <summary>
    /// Marker of the instructions that tell how a table is assembled and/or generated.
    /// </summary>
    public interface TableAsmAndGenType
    {
    }

    /// <summary>Marker of the instructions for one EIT actual subtable.</summary>
    public interface EitActualSubTableAsmInstrType
    {
    }

    /// <summary>Marker of the instructions for one EIT other subtable.</summary>
    public interface EitOtherSubTableAsmInstrType
    {
    }

    /// <summary>Marker of the instructions for one NIT other subtable.</summary>
    public interface NitOtherSubTableAsmInstrType
    {
    }

    /// <summary>Marker of the instructions for one SDT other subtable.</summary>
    public interface SdtOtherSubTableAsmInstrType
    {
    }

    /// <summary>Marker of the instructions for one BAT subtable.</summary>
    public interface BatSubTableAsmInstrType
    {
    }

    /// <summary>
    /// Forces a table to be assembled anew (new version number, even if its content is the same)
    /// and/or generated anew.
    /// </summary>
    [Flags]
    public enum ForceNewAsmGenType
    {
        None = 0,
        Assembly = 1,
        Generation = 2
    }

    /// <summary>
    /// Whether the services that no EIT subtable instruction names get their EIT from the composition.
    /// </summary>
    public enum DefaultEitSubtable
    {
        No = 0,
        Yes = 1
    }

    /// <summary>The table is not generated.</summary>
    public struct TableNotGeneratedType : TableAsmAndGenType
    {
    }

    /// <summary>The table is assembled from the composition of the output TS.</summary>
    public struct TableFromTsCompositionType : TableAsmAndGenType
    {
    }
}
