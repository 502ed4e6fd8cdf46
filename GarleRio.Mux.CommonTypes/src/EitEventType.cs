using System;

namespace GarleRio.Mux.CommonTypes
{
    /// <summary>EIT table type; Schedule or Present/Following</summary>
    [Serializable]
    public enum EitEventType
    {
        /// <summary>Don't care/undefined/keep current type</summary>
        Undefined,
        /// <summary>Automatically determine whether to use EIT-Schedule or EIT present/following</summary>
        Automatic,
        /// <summary>Part of EIT-Present/Following</summary>
        Present,
        /// <summary>Part of EIT-Following</summary>
        Following,
        /// <summary>Part of EIT-Schedule</summary>
        Schedule
    }
}
