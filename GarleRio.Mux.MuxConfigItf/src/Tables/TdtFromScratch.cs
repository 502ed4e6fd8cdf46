/*
 * Defines a TDT subtable assembly with no data of its own, created by TdtAsmCollection.Add and
 * Set.
 */
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>TDT subtable assembly from scratch</summary>
    public class TdtFromScratch : MarshalByRefObject, TdtSubtableAssembly
    {

        internal TdtFromScratch()
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            // Returns true for any item, even null, so every comparison reports a match.
            return true;
        }
    }
}
