/*
 * Pairs a CDescr with a DescrInsertMode as one value; the constructor only stores the two fields.
 */
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;

namespace TsAdapter
{
    public struct DescrWithInsertModeType
    {
        public CDescr gDescr;
        public DescrInsertMode eInsertMode;

        #region Public Types
        public DescrWithInsertModeType(CDescr gDescr, DescrInsertMode eInsertMode)
        {
            this.gDescr = gDescr;
            this.eInsertMode = eInsertMode;
        }
        #endregion
    }
}
