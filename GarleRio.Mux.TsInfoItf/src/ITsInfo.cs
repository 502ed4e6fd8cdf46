using GarleRio.Mux.CommonTypes;

namespace GarleRio.Mux.TsInfoItf
{
    public interface ITsInfo
    {
        /// <summary>TS contents changed</summary>
        event TsInfoChangedHandler TsContentsChanged;
        /// <summary>TS bitrates updated</summary>
        event TsInfoChangedHandler TsBitratesUpdated;
        /// <summary>TS status changed</summary>
        event TsInfoChangedHandler TsStatusChanged;

        /// <summary>Is the TS demuxing running?</summary>
        /// <returns><c>true</c> iff the TS demuxing is running.</returns>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        bool IsAlive();

        /// <summary>
        /// Returns all configured Transport Streams
        /// </summary>
		LogTsIdType[] GetTss();

        /// <summary>
        /// Fetches the contents of a TS; The services in it and the PIDs in the services
        /// </summary>
        /// <param name="logTsId"> The Transport Stream</param>
        /// <returns>The contents of the stream</returns>
		TsDescriptionType GetTsContents(LogTsIdType logTsId);

        /// <summary>
        /// Fetches the contents of a service; The PIDs in it
        /// </summary>
        /// <param name="logTsId"> The Transport Stream</param>
        /// <param name="svcId">The service</param>
        /// <returns>The description of the Service</returns>
		SvcDescriptionType GetSvcContents(LogTsIdType logTsId, SvcIdType svcId);

        /// <summary>
        /// Fetches the Rates of a TS; The total rate and the rate of all the services in it
        /// </summary>
        /// <param name="logTsId"> The Transport Stream</param>
        /// <returns>The rates of the Transport Stream</returns>
		TsRatesType GetTsRates(LogTsIdType logTsId);

        /// <summary>
        /// Fetches the status of a TS;  exists ? ok ? incompatibility ?
        /// </summary>
        /// <param name="logTsId"> The Transport Stream</param>
        /// <returns>The Status of the Stream</returns>
		TsStatusType GetTsStatus(LogTsIdType logTsId);
    }

    public delegate void TsInfoChangedHandler(object sender, TsInfoChangedEventArgs e);

    /// <summary>
    /// Defines a status of a TS
    /// </summary>
    public interface TsStatusType
    {
        /// <summary>
        /// Compares two Statusses
        /// </summary>
        /// <returns><c>true</c> iff the two are the same</returns>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        bool IsEqualTo(TsStatusType tsStatus);
	}

    /// <summary>
    /// Type-safe definition of TS-file containtment
    /// </summary>
    [System.Serializable]
    public enum TsFileStatus
    {
        /// <summary>188-byte packets</summary>
        Ts188 = 0,
        /// <summary>204-byte packets</summary>
        Ts204 = 1,
        /// <summary>192-byte packets</summary>
        Ts192 = 2,
        /// <summary>Not a TS file</summary>
        TsInvalid = 3,
        /// <summary>File not found</summary>
        NotFound = 4,
        /// <summary>Not a file</summary>
        NoFile = 5,
        /// <summary>Unknown file</summary>
        Unknown = 6
    }
}
