/*
 * Wraps one input-type parameter value in a remotable MarshalByRefObject holder. The value starts
 * as null until a caller assigns a struct such as the ATSC or DVB types.
 */
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.In
{
    /// <summary>Classe storing input-type specific parameters</summary>
    public class TsInPars : MarshalByRefObject
    {
        /// <summary>
        /// This field holds any boxed struct that implements TsInParsType.
        /// </summary>
        private TsInParsType m_InPars;

        /// <summary>Gets/sets the input-type specific parameters</summary>
        public TsInParsType InPars
        {
            get { return m_InPars; }
            // Assigning a struct boxes a copy of it, so later edits to the caller's variable do
            // not change the stored value.
            set { m_InPars = value; }
        }

        /// <summary>Constructor</summary>
        internal TsInPars() { m_InPars = null; }
    }
}
