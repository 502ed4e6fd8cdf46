/*
 * Hardware categories; value 2 names no member, so Ip is 3.
 */
using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>Hardware category</summary>
    [Serializable]
    public enum HwCategory
    {
        Pci = 0,
        Usb = 1,
        Ip = 3,
        Nic = 4
    }
}
