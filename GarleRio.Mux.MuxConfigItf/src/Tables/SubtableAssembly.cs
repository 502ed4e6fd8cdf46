using System;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Collection of the subtable assemblies of one table</summary>
    public interface SubtableAsmCollection { }

    /// <summary>NIT actual subtable assembly</summary>
    public interface NitActualSubtableAssembly : CommonTypes.CollectionItemType { }
    /// <summary>Key of a NIT actual subtable assembly</summary>
    public interface NitActualSubtableAssemblyType { }
    /// <summary>NIT other subtable assembly</summary>
    public interface NitOtherSubtableAssembly : CommonTypes.CollectionItemType { }
    /// <summary>Key of a NIT other subtable assembly</summary>
    public interface NitOtherSubtableAssemblyType { }
    /// <summary>SDT actual subtable assembly</summary>
    public interface SdtActualSubtableAssembly : CommonTypes.CollectionItemType { }
    /// <summary>Key of a SDT actual subtable assembly</summary>
    public interface SdtActualSubtableAssemblyType { }
    /// <summary>SDT other subtable assembly</summary>
    public interface SdtOtherSubtableAssembly : CommonTypes.CollectionItemType { }
    /// <summary>Key of a SDT other subtable assembly</summary>
    public interface SdtOtherSubtableAssemblyType { }
    /// <summary>BAT subtable assembly</summary>
    public interface BatSubtableAssembly : CommonTypes.CollectionItemType { }
    /// <summary>Key of a BAT subtable assembly</summary>
    public interface BatSubtableAssemblyType { }
    /// <summary>EIT actual subtable assembly</summary>
    public interface EitActualSubtableAssembly : CommonTypes.CollectionItemType { }
    /// <summary>Key of an EIT actual subtable assembly</summary>
    public interface EitActualSubtableAssemblyType { }
    /// <summary>EIT other subtable assembly</summary>
    public interface EitOtherSubtableAssembly : CommonTypes.CollectionItemType { }
    /// <summary>Key of an EIT other subtable assembly</summary>
    public interface EitOtherSubtableAssemblyType { }
    /// <summary>TDT subtable assembly</summary>
    public interface TdtSubtableAssembly : CommonTypes.CollectionItemType { }
    /// <summary>Key of a TDT subtable assembly</summary>
    public interface TdtSubtableAssemblyType { }
    /// <summary>TOT subtable assembly</summary>
    public interface TotSubtableAssembly : CommonTypes.CollectionItemType { }
    /// <summary>Key of a TOT subtable assembly</summary>
    public interface TotSubtableAssemblyType { }

    /// <summary>NIT actual subtable assembly from scratch</summary>
    [Serializable]
    public struct NitActualFromScratchType : NitActualSubtableAssemblyType { }

    /// <summary>TDT subtable assembly from scratch</summary>
    [Serializable]
    public struct TdtFromScratchType : TdtSubtableAssemblyType { }

    /// <summary>TOT subtable assembly from scratch</summary>
    [Serializable]
    public struct TotFromScratchType : TotSubtableAssemblyType { }
}
