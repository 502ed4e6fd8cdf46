using System;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Implementation of SubtableAsmCollection for non-MPEG tables </summary>
    public class NullAsmCollection : MarshalByRefObject, SubtableAsmCollection
    {

        /// <summary>NullAsmCollection default constructor</summary>
        public NullAsmCollection()
        { 
        }
    }
}
