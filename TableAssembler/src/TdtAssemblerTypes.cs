using GarleRio.Mux.CommonTypes;

namespace TableAssembler
{
    /// <summary>TDT assembler instructions creating the table from scratch (the current UTC time).</summary>
    public struct TdtFromScratchType : TableAsmAndGenType
    {
    }
}
