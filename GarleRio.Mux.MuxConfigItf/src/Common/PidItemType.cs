using GarleRio.Mux.CommonTypes;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    public partial struct PidItemType
    {
        /// <summary>True iff item is this PID, or a PidItemType with this PID</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AreEqual(object item)
        {
            if (item is PidType)
                return (Pid == (PidType)item);
            if (item is PidItemType)
                return (Pid == ((PidItemType)item).Pid);
            return false;
        }
    }
}
