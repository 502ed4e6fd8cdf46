// Stand-in for the DVB-C2 modulation parameter structures of the device driver API (DTAPI):
// DtDvbC2Pars with its general parameters and its one data slice, whose PLP parameters
// (DtDvbC2PlpPars, 92 bytes each natively) lie between Plp.Pars and Plp.Next.
namespace Dtapi
{
    public struct DtDvbC2ParamInfo
    {
        public int Bandwidth;
        public int C2Bandwidth;
        public int StartFrequency;
        public int GuardInterval;
        public int Reserved_1;
        public int L1TiMode;
        public int NetworkId;
        public int C2SystemId;
    }

    public unsafe struct DtDvbC2PlpList
    {
        public byte* Pars;
        public byte* Next;
    }

    public struct DtDvbC2DSlicePars
    {
        public int Type;
        public int TunePosition;
        public int OffsetLeft;
        public int OffsetRight;
        public int FecHdr;
        public int TiDepth;
        public DtDvbC2PlpList Plp;
    }

    public struct DtDvbC2PlpPars
    {
        public int Modulation;
        public int CodeRate;
        public int Fec;
        public int Issy;
        public int IssyBufs;
        public int Hem;
        public int Npd;
        public int HeaderCounter;
        public int TsRate;
    }

    public struct DtDvbC2Pars
    {
        public DtDvbC2ParamInfo General;
        public int NumDSlice;
        public DtDvbC2DSlicePars DSlice0;
    }
}
