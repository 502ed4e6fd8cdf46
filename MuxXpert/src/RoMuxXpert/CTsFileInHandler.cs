/*
 * Bridges one transport-stream file-player input port to its UI control, to the remote-control
 * protocol and to two remoting registries, driving the port through a wrapper whose calls return
 * integer error codes. Init puts the port into a known idle, empty, paused state, wires UI events
 * and player event subscriptions, and registers the port; InitWorker adds a second wrapper for the
 * worker thread, and CleanUp (via Dispose) undoes both. Play-list, loop and pause changes arrive
 * from UI events, from a playlist XML document, from remote-control messages and from the Fpi
 * methods. Most remote entry points are marshalled onto the UI thread with Control.Invoke, state
 * changes are serialised on m_Lock, and the m_bStop flag gates the UI handlers and the worker
 * pass.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;

using RemuxControls;
using GarleRio.Mux.CommonTypes;
using GarleRio.RemuxCommon;
using MuxXpert;
using GarleRio.Mux.TsFilePlayerItf;

namespace RoMuxXpert
{
    public partial class CTsFileInHandler : IHandler, RmxRemotingTsFilePlayer.IRoCbTsFilePlayer, IDisposable
    {
        ITsFileIn00Wrapper.CIControlTsFileIn00Rcw       m_gTsFileInSwMuxItf;        // Wrapper for the CMux class
        RemuxControls.ITsFileInControl                  m_gTsFileInUiControl;       // The TsFileIn control
        Control                                         m_gTsFileInContextUi;       // The user control context level with TsFileIn UI
        int                                             m_TsFileInIdx;              // Input port number (only set to alow free run mux to access the info)
        CLogTsIdMapper                                  m_gLogTsIdMapper;           // Mapping from logical transport stream ID to index in various
                                                                                    //  internal arrays
        RemuxConfigData.CRemuxConfigData                m_gConfigData;              // Reference to global config data
        CMyEventTsFileIn00Net                           m_gITsFileInEventHandler;   // ITsFileIn00 Event callbacks handler
        /// <summary>
        /// Filled by Advice in Init; both subscription calls that follow pass this cookie, so
        /// Advice has to succeed before either subscription can be made.
        /// </summary>
        int                                             m_iTsFileInEventCookie;     //  Cookie for that handler
        uint                                            m_uiFileChangeSubscrId;     // Subscription id for file playing status changed event
        uint                                            m_uiBufUvlSubscrId;         // Subscription id for input buffer underflow event
        /// <summary>
        /// Set by CleanUp and cleared as the last step of a successful Init; UI handlers refuse
        /// events and DoSomethingWork returns at once while it is true.
        /// </summary>
        bool                                            m_bStop;                    // Stops all the interaction with input after start
        /// <summary>
        /// Cleared in Init and set in DoSomethingWork whenever a ConfigChanged pass reloads the
        /// port parameters.
        /// </summary>
        bool                                            m_bNewConfig;               // Indicates new configuration

        DateTime                                        m_RefFilePosTime;           // Last UTC time when file was playing
        long                                            m_liFilePlaySize;           // Total file size 
        long                                            m_liRefFilePosition;        // Last file position when playing
        /// <summary>
        /// Set together with m_liRefFilePosition when a seek is made while the player reports
        /// Waiting.
        /// </summary>
        long                                            m_liPrevFilePosition;
        int                                             m_iBitrate;                 // Bitrate for calculating the file position
        bool                                            m_bVarTsRate;               // Indicates if input stream has variable rate
        double                                          m_PacketSize;               // Assumed frame size for calculating the elapsed time
        RmxRemotingTsInfo.RoTsInfo                      m_RoTsInfo;                 // Remoting object shared with TsInfo
        GarleRio.Mux.TsInfoItf.TsFileStatus               m_RoTsInfoFileStatus;       // FileStatus from TsInfo
        ITsFileIn00.PlayerStatusType                    m_PlayerStatus;             // Player status of the ts file player
        Logger.CLogging                                 m_gLogging;                 // Logging class
        DateTime                                        m_LastTsBitrateUpdate;      // Time that the TS bitrate was updated, now() if variable bitrate
        bool                                            m_bUpdateUI;                // Force UI update.

        bool                                            m_CurPlayPause;             // Sever interface extensions: Indicates if paused is requested.
        ITsFileIn00.LoopModeType                        m_CurLoopMode;              // Sever interface extensions: Indicates the play loop mode
        /// <summary>
        /// Set by RmcSetPlayerMode: true for LoopModeNone and LoopModeFileLoop, false for the other
        /// remote loop modes; Init starts it at false and IntFpiSetLoopMode leaves it untouched.
        /// </summary>
        bool                                            m_SingleFile;               // True if single file mode

        /// <summary>
        /// Serialises playlist, play/pause and loop-mode changes coming from the UI handlers, from
        /// the playlist XML path, from remote control and from the Fpi methods, so the player call
        /// and its m_Cur* mirror field change together.
        /// </summary>
        readonly object                                 m_Lock = new object();      // For locking

        /// <summary>
        /// ValidPlayListUpdate compares each new list against this one to decide whether the player
        /// must be emptied before the new list is loaded.
        /// </summary>
        ITsFileIn00.PlayListItemType[]                  m_CurPlayList;              // Play-liste, null for not set
        string                                          m_CurPlayListFilename;      // Playlist file name if one is set, else ""
        DateTime                                        m_CurPlayListLastModified;  // Playlist file last modified time if one it set, DateTime.MinValue if none.
        /// <summary>
        /// LoadPlayList takes its value for each XML item that has no FileIid attribute and then
        /// increments it, so generated ids keep growing across loads within this instance.
        /// </summary>
        int                                             m_iGenerateFileIid;         // Next FileIid to generate

        DateTime                                        m_LastPlayListCheckTime;    // Last time play-list was checked.
        /// <summary>
        /// Read from the player once in Init; PlayListIsValid rejects any list with more items than
        /// this, and the UI control is given the same limit.
        /// </summary>
        int                                             m_iMaxPlayListSize;         // Maximum number of item in play-list.

        /// <summary>
        /// Built by InitWorker from the IUnknown it receives, kept apart from m_gTsFileInSwMuxItf,
        /// and disposed by CleanUp.
        /// </summary>
        ITsFileIn00Wrapper.CIControlTsFileIn00Rcw       m_gTsFileInControlItfWork;  // Wrapper for the CMux class for use by worker-thread
        /// <summary>
        /// Registry that Init enters this handler into under the port's logical TS id, and that
        /// CleanUp removes it from again.
        /// </summary>
        RmxRemotingTsFilePlayer.RoTsFilePlayer          m_RoTsFilePlayer;

        //
        // Release the TS registration and the interfaces
        //
        private void CleanUp()
        {
            // Remove TS from list
            if (m_gLogTsIdMapper != null && m_RoTsFilePlayer != null)
            {
                // The logical id is derived from the port index again rather than stored, so the
                // mapper must still answer here; the port is taken out of both registries Init
                // added it to.
                LogTsIdType logTsInId     = m_gLogTsIdMapper.TopoInIdx2LogTsId(m_TsFileInIdx);
                m_RoTsFilePlayer.RemoveTsFilePlayer(logTsInId);
                m_RoTsInfo.RemoveTs(logTsInId);
            }

            // Ensure no more interaction
            m_bStop = true;

            // m_bStop is set before the wrappers are released, so UI handlers and the worker pass
            // return early instead of calling into them. Each wrapper is disposed only when
            // present and the field is then nulled, so running CleanUp again does not dispose a
            // wrapper twice.
            if (m_gTsFileInSwMuxItf != null)
                m_gTsFileInSwMuxItf.Dispose();
            m_gTsFileInSwMuxItf = null;

            if (m_gTsFileInControlItfWork != null)
                m_gTsFileInControlItfWork.Dispose();
            m_gTsFileInControlItfWork = null;

            // The event sink created in Init is released after both wrappers.
            if (m_gITsFileInEventHandler != null)
                m_gITsFileInEventHandler.Dispose();
            m_gITsFileInEventHandler = null;
        }

        /// <summary>
        /// Order matters: the logger comes first so the catch block can report; the player is then
        /// forced into a known state (empty list, paused, no loop, bitrate 0) before the UI is
        /// seeded to match; events are subscribed next and the handler is registered remotely last.
        /// Every non-zero error code becomes a RemuxException, which the catch logs and replaces
        /// with a new RemuxException carrying only the message.
        /// </summary>
        public void Init(IUnknownWrapper.CIUnknownRcw         gIunkRcw,
                         ITsFileInControl                     gTsFileInControl,
                         Control                              controlContext,
                         Logger.LogHandlerType                gSendEventLog,
                         Logger.LogHandlerType                gSendDebugLog,
                         int                                  iLogLevel,
                         CLogTsIdMapper                       logTsIdMapper,
                         RemuxConfigData.CRemuxConfigData     gConfigData,
                         int                                  iInIdx)
        {
            int                                 iErrorCode = 0;
            int                                 maxPlayListSize = 0;

            try
            {
                m_gLogging = new Logger.CLogging(gSendEventLog, gSendDebugLog, iLogLevel);

                m_gConfigData = gConfigData;
                m_LastTsBitrateUpdate = DateTime.MinValue;
                // MinValue makes the first one-second playlist check in DoSomethingWork fire
                // straight away, because DateTime.Now minus MinValue is far more than a second.
                m_LastPlayListCheckTime = DateTime.MinValue;
                // Current Playlist file is unknown initially
                m_CurPlayListLastModified = DateTime.MinValue;
                m_CurPlayListFilename = "";

                // Copy the interfaces pointers
                m_gTsFileInSwMuxItf = new ITsFileIn00Wrapper.CIControlTsFileIn00Rcw(gIunkRcw);
                m_gTsFileInUiControl = gTsFileInControl;
                m_gTsFileInContextUi = controlContext;
                m_TsFileInIdx = iInIdx;
                m_gLogTsIdMapper = logTsIdMapper;

                m_bNewConfig = false;
                // The maximum list size is fetched once and reused both for playlist validation
                // and as the UI control's limit.
                iErrorCode = m_gTsFileInSwMuxItf.GetMaxPlayListSize(iInIdx, ref maxPlayListSize);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::GetMaxPlayListSize() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                m_iMaxPlayListSize = maxPlayListSize;

                // Empty playlist and stop playing the file
                iErrorCode = m_gTsFileInSwMuxItf.SetPlayList(m_TsFileInIdx, null);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetPlayList() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                // The mirror fields m_CurPlayList, m_CurPlayPause and m_CurLoopMode are written
                // only after the matching player call has returned success, so they reflect what
                // the player accepted.
                m_CurPlayList = null;

                // Do not automatically start playing
                iErrorCode = m_gTsFileInSwMuxItf.SetFilePlayPause(m_TsFileInIdx, false);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetFilePlayPause() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                m_CurPlayPause = false;

                // Initialize the ts file player status
                m_PlayerStatus = ITsFileIn00.PlayerStatusType.Idle;
                
                // Register the TS in the input table vector
                m_RoTsInfo = RmxRemotingTsInfo.RoTsInfo.GetRoTsInfo();
                // The TS is added to TsInfo under the same logical id that CleanUp later removes,
                // and its file status starts as NoFile.
                LogTsIdType logTsId = logTsIdMapper.TopoInIdx2LogTsId(iInIdx);
                m_RoTsInfo.AddTs(logTsId);
                m_RoTsInfoFileStatus = GarleRio.Mux.TsInfoItf.TsFileStatus.NoFile;

                // Default loop mode is set to no loop
                iErrorCode = m_gTsFileInSwMuxItf.SetFileLoopMode(m_TsFileInIdx, ITsFileIn00.LoopModeType.None);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetFileLoopMode() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                m_CurLoopMode = ITsFileIn00.LoopModeType.None;
                m_SingleFile = false;

                // Set some reasonable init value for the bitrate
                iErrorCode = m_gTsFileInSwMuxItf.SetFileBitrate(m_TsFileInIdx, 0);
                // A zero file bitrate is the starting value; the UI bitrate is seeded with the
                // same zero further down.
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetFileBitrate() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                // Continuity counter correction need for CBR stuffing
                iErrorCode = m_gTsFileInSwMuxItf.SetCtyCtrCorrection(m_TsFileInIdx, true);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetCtyCtrCorrection() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                // For LTC discontinuity indicator in TOT timestamps
                iErrorCode = m_gTsFileInSwMuxItf.SetPcrDiscIndication(m_TsFileInIdx, true);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetPcrDiscIndication() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));

                // If a control is specified, setup the event handlers
                if (m_gTsFileInUiControl != null)
                {
                    // Set some invariant control values
                    LogTsIdType portLogTsId = m_gLogTsIdMapper.TopoInIdx2LogTsId(iInIdx);
                    m_gTsFileInUiControl.SetTsFileInControlPortInfo(portLogTsId,
                            m_gLogTsIdMapper.TopoInIdx2DescrName(iInIdx));
                    m_gTsFileInUiControl.SetMaxPlayListSize(maxPlayListSize);

                    // Initialize values in the user control
                    m_gTsFileInUiControl.SetLoopCount(0);
                    // Seeds the control to match the player state just set: not playing, paused,
                    // no looping, zero loops, zero bitrate and an empty playlist, using the same
                    // argument layout as the SetFilePlayValues calls in RmcSetPlayerMode and
                    // IntFpiSetLoopMode.
                    m_gTsFileInUiControl.SetFilePlayValues(false, false,
                                                           true, false, false);
                    m_gTsFileInUiControl.SetStreamStatus(false);
                    m_gTsFileInUiControl.SetBitrate(0);
                    ITsFileIn00.FilePlayInfoType[] emptyFilePlayList = new ITsFileIn00.FilePlayInfoType[0];
                    m_gTsFileInUiControl.SetPlayListInfo(emptyFilePlayList);

                    // Setup event handlers
                    RemuxControls.FilePlay.FilePlayControlEventHandler playControlHandler =
                        new RemuxControls.FilePlay.FilePlayControlEventHandler(PlayControlEventHandler);
                    // Each UI event is routed to a handler of this class; those handlers check
                    // m_bStop first and report the outcome through the event args' Accepted flag.
                    m_gTsFileInUiControl.SetFilePlayControlEventHandler(playControlHandler);
                    RemuxControls.Rate.NewRateEventHandler bitrateChangedHandler =
                        new RemuxControls.Rate.NewRateEventHandler(BitrateChangedEventHandler);
                    m_gTsFileInUiControl.SetBitrateChangedEventHandler(bitrateChangedHandler);
                    EventHandler btnDefaultRateHandler = new EventHandler(DefaultBitrateEventHandler);
                    m_gTsFileInUiControl.SetDefaultBitrateEventHandler(btnDefaultRateHandler);
                    RemuxControls.FilePosition.NewFilePositionEventHandler newFilePosHandlerUI =
                        new RemuxControls.FilePosition.NewFilePositionEventHandler(FilePlayPosEventHandler);
                    m_gTsFileInUiControl.SetFilePositionEventHandler(newFilePosHandlerUI);
                    RemuxControls.PlayList.NewPlayListEventHandler newPlayListHandlerUI =
                        new RemuxControls.PlayList.NewPlayListEventHandler(FilePlayListEventHandler);
                    m_gTsFileInUiControl.SetFilePlayListEventHandler(newPlayListHandlerUI);
                }
                // The playlist setters raise this flag again whenever they load a new list.
                m_bUpdateUI = false;

                // Create and register the event handler
                m_gITsFileInEventHandler = new CMyEventTsFileIn00Net();
                iErrorCode = m_gTsFileInSwMuxItf.Advice(m_gITsFileInEventHandler, ref m_iTsFileInEventCookie);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::Advice() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                // Subscribe for File Play Status Changed events
                iErrorCode = m_gTsFileInSwMuxItf.SubscribeFilePlayingStatusChanged(m_TsFileInIdx,
                                                    m_iTsFileInEventCookie, ref m_uiFileChangeSubscrId);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SubscribeFilePlayingStatusChanged() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                // Subscribe for Input Buffer Underflow events
                iErrorCode = m_gTsFileInSwMuxItf.SubscribeInputBufferUnderflow(m_TsFileInIdx,
                                                    m_iTsFileInEventCookie, ref m_uiBufUvlSubscrId);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SubscribeInputBufferUnderflow() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));

                // The handler is entered into the file-player registry only after every earlier
                // step has succeeded; if any step throws, the catch leaves m_bStop as it was.
                LogTsIdType ltsInId = m_gLogTsIdMapper.TopoInIdx2LogTsId(m_TsFileInIdx);

                m_RoTsFilePlayer = RmxRemotingTsFilePlayer.RoTsFilePlayer.GetRoTsFilePlayer();
                m_RoTsFilePlayer.SetTsFilePlayer(ltsInId, this);

                // No more stop
                m_bStop = false;
            }
            catch (System.Exception ex)
            {
                // The original stack trace reaches only the level-5 debug log; the exception
                // rethrown to the caller carries the message alone.
                m_gLogging.EventLog("TS-File Init failure\n\t" + ex.Message.ToString());
                if (m_gLogging != null && m_gLogging.IsInLevel(5))
                    m_gLogging.DebugLog(5, "TS-File Init failure" + '\n' +
                        ex.Message.ToString() + "\n" + ex.StackTrace.ToString());
                throw new RemuxException(ex.Message.ToString());
            }
        }

        //
        // Set the log level
        //
        public override void SetLogLevel(int iNewLogLevel)
        {
            // Forwards to the logger created in Init, so calling it before Init would dereference
            // a null logger.
            m_gLogging.SetLogLevel(iNewLogLevel);
        }

        //
        // Init worker (second phase init)
        // 
        public void InitWorker(IUnknownWrapper.CIUnknownRcw gIunkRcw)
        {
            // Second init phase: builds a separate wrapper from the given IUnknown for use by the
            // worker thread; failures are logged and rethrown the same way as in Init.
            try
            {
                // Copy the interfaces pointers for the worker-thread
                m_gTsFileInControlItfWork = new ITsFileIn00Wrapper.CIControlTsFileIn00Rcw(gIunkRcw);
            }
            catch (System.Exception ex)
            {
                m_gLogging.EventLog("TS-File Init Worker failure\n\t" + ex.Message.ToString());
                if (m_gLogging != null && m_gLogging.IsInLevel(5))
                    m_gLogging.DebugLog(5, "TS-File Init Worker failure" + '\n' +
                        ex.Message.ToString() + "\n" + ex.StackTrace.ToString());
                throw new RemuxException(ex.Message.ToString());
            }
        }

        //
        // Worker thread method, read from port, check if everything is as expected and
        // update only if something has changed
        //
        public void DoSomethingWork(ref RemuxChangeType RemuxChange)
        {
            // RemuxChange is a flags value and only ConfigChanged is examined. A config change
            // reloads this port's parameters and restarts the one-second playlist timer, so the
            // playlist file is not also checked in that same pass.
            try
            {
                // Check if this port has been closed
                // if so, skip the rest
                if (m_bStop)
                    return;

                // Local configuration changed
                if ((RemuxChange & RemuxChangeType.ConfigChanged) != 0)
                {
                    // Update our config
                    LogTsIdType logTsInId = m_gLogTsIdMapper.TopoInIdx2LogTsId(m_TsFileInIdx);
                    RemuxConfigDataTypes.TsInParsType tsFileInPars = m_gConfigData.GetTsInPars(logTsInId);
                    SetFileInPars(tsFileInPars);
                    m_bNewConfig = true;
                    m_LastPlayListCheckTime = DateTime.Now;
                }
                else
                {
                    // Without a config change the playlist file is checked at most once per
                    // second, strictly after the interval: passes 0.4 s and 0.9 s after the last
                    // check do nothing, while a pass at 1.2 s calls CheckPlayListFile and resets
                    // the timer.
                    TimeSpan mySpan = new TimeSpan(0, 0, 1);
                    if ((DateTime.Now - m_LastPlayListCheckTime) > mySpan)
                    {
                        // Look for changes in Playlist File
                        CheckPlayListFile();

                        m_LastPlayListCheckTime = DateTime.Now;
                    }
                }

            }
            catch (RemuxConfigDataTypes.ConfigDataException ex)
            {
                // Configuration errors are logged and added to the shared config-error list but
                // not rethrown, so the worker keeps running; any other exception ends the pass
                // with a RemuxException.
                m_gLogging.EventLog("Configuration Error\n\t" + ex.Message.ToString());
                if (m_gLogging != null && m_gLogging.IsInLevel(5))
                    m_gLogging.DebugLog(5, 
                        "Configuration Error" + '\n' + ex.Message.ToString() + "\n" +
                        ex.StackTrace.ToString());
                
                RmxRemotingMuxConfig.RoMuxConfigs m_RoMuxConfigs =
                    RmxRemotingMuxConfig.RoMuxConfigs.GetRoMuxConfigs();
                m_RoMuxConfigs.AddCurrentConfigErrors("Configuration Error: " + ex.Message.ToString());

            }
            catch (System.Exception ex)
            {
                m_gLogging.EventLog("TS-File Worker failure\n\t" + ex.Message.ToString());
                if (m_gLogging != null && m_gLogging.IsInLevel(5))
                    m_gLogging.DebugLog(5, "TS-File Worker failure" + '\n' + 
                        ex.Message.ToString() + "\n" + ex.StackTrace.ToString());
                throw new RemuxException(ex.Message.ToString());
            }
        }


        // Control interface extension
        private void SetPlayListFileContent(System.Xml.XmlDocument gPlayListXmlDoc,
                                            ITsFileIn00Wrapper.CIControlTsFileIn00Rcw gTsFileInControlItf)
        {
            // Applies a playlist XML document in one locked step: list first, then play/pause,
            // then loop mode, each mirrored into its m_Cur* field only after the player accepts
            // it.
            int iErrorCode;

            ITsFileIn00.PlayListItemType[] playList = null;
            bool playFile = false;
            bool loopFile = false;
            bool loopList = false;

            lock (m_Lock)
            {
                playList = null;
                // LoadPlayList leaves playList null when the XML is malformed or fails validation;
                // ValidPlayListUpdate then returns true and that null is passed to SetPlayList,
                // the same call Init uses to empty the list. When an item keeps its FileIid but
                // changes any field, the player is first emptied through the main wrapper and then
                // given the new list through gTsFileInControlItf.
                LoadPlayList(gPlayListXmlDoc, ref playList);

                // if no update or no changes is detected don't need to stop the playing
                // which will cause short hichup in the stream
                if (!ValidPlayListUpdate(playList, m_CurPlayList))
                {
                    // Empty playlist and stop playing the file
                    m_gTsFileInSwMuxItf.SetPlayList(m_TsFileInIdx, null);
                }

                iErrorCode = gTsFileInControlItf.SetPlayList(m_TsFileInIdx, playList);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetPlayList() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                m_CurPlayList = playList;

                // Without a PlaySettings element the defaults are play with no looping; because
                // the locals start false, a document with no PlayList root leaves play false and
                // both loop flags off.
                GetPlaySettings(gPlayListXmlDoc, ref playFile, ref loopFile, ref loopList);            
                
                iErrorCode = gTsFileInControlItf.SetFilePlayPause(m_TsFileInIdx, playFile);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetFilePlayPause() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                m_CurPlayPause = playFile;

                ITsFileIn00.LoopModeType curLoopMode = ITsFileIn00.LoopModeType.None;
                // Loop=true with LoopList=true yields File; Loop=false with LoopList=true yields
                // List; both false yields None.
                if (loopFile)
                {
                    // Loop file overrides the loop list setting
                    curLoopMode = ITsFileIn00.LoopModeType.File;
                }
                else
                    curLoopMode = (loopList) ? ITsFileIn00.LoopModeType.List : ITsFileIn00.LoopModeType.None;
                iErrorCode = gTsFileInControlItf.SetFileLoopMode(m_TsFileInIdx, curLoopMode);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetFileLoopMode() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                m_CurLoopMode = curLoopMode;
                // Requests a UI refresh for the new list and settings.
                m_bUpdateUI = true;
            }
        }
        //
        //
        // Small helpers
        //
        //
        private void PlayControlEventHandler(object sender, RemuxControls.FilePlay.FilePlayControlEventArgs e)
        {
            // After shutdown the request is refused through Accepted=false rather than reaching
            // the released wrapper.
            if (m_bStop)
            {
                e.Accepted = false;
                return;
            }

            // Each command changes the player and then its mirror field; a failing call throws out
            // of the lock, so the mirror keeps its old value and e.Accepted is not set to true.
            lock (m_Lock)
            {
                int iErrorCode = 0;
                switch (e.FilePlayControl)
                {
                    case FilePlayControlType.Play:
                        iErrorCode = m_gTsFileInSwMuxItf.SetFilePlayPause(m_TsFileInIdx, true);
                        if (iErrorCode != 0)
                            throw new RemuxException("TsFileIn::SetFilePlayPause() Failure, " +
                                                     "ErrorCode : " + iErrorCode.ToString("X"));
                        m_CurPlayPause = true;
                        break;

                    // Pause and Stop make the same SetFilePlayPause(false) call; Pause
                    // additionally reads the current file index and byte position and writes them
                    // straight back to the player. With an Idle player there is no position to
                    // write back, so that step is skipped.
                    case FilePlayControlType.Pause:
                        iErrorCode = m_gTsFileInSwMuxItf.SetFilePlayPause(m_TsFileInIdx, false);
                        if (iErrorCode != 0)
                            throw new RemuxException("TsFileIn::SetFilePlayPause() Failure, " +
                                                     "ErrorCode : " + iErrorCode.ToString("X"));
                        m_CurPlayPause = false;

                        // Need to jog a little to refresh the status display
                        ITsFileIn00.PlayerStatusType statusPause;
                        int curIndex = 0;
                        long position = 0;
                        long size = 0;
                        bool bActivePosition = false;
                        int tsBitrate = 0;
                        int numLoops = 0;

                        statusPause = ITsFileIn00.PlayerStatusType.Idle;
                        System.ValueType plusPause = null;
                        iErrorCode = m_gTsFileInSwMuxItf.GetFilePlayStatusInfo(
                                                m_TsFileInIdx, ref statusPause, ref tsBitrate,
                                     ref bActivePosition, ref curIndex, ref size, ref numLoops, ref position,
                                     ref plusPause);
                        if (iErrorCode != 0)
                            throw new RemuxException("TsFileIn::GetFilePlayStatusInfo() Failure, " +
                                                     "ErrorCode : " + iErrorCode.ToString("X"));
                        if (statusPause != ITsFileIn00.PlayerStatusType.Idle)
                        {
                            iErrorCode = m_gTsFileInSwMuxItf.SetFilePlayPosition(m_TsFileInIdx, curIndex, position);
                            if (iErrorCode != 0)
                                throw new RemuxException("TsFileIn::SetFilePlayPosition() Failure, " +
                                                         "ErrorCode : " + iErrorCode.ToString("X"));
                        }

                        break;

                    case FilePlayControlType.Stop:
                        iErrorCode = m_gTsFileInSwMuxItf.SetFilePlayPause(m_TsFileInIdx, false);
                        if (iErrorCode != 0)
                            throw new RemuxException("TsFileIn::SetFilePlayPause() Failure, " +
                                                     "ErrorCode : " + iErrorCode.ToString("X"));
                        m_CurPlayPause = false;
                        break;

                    // The three loop buttons map one-to-one onto the player's None, File and List
                    // loop modes.
                    case FilePlayControlType.LoopOff:
                        iErrorCode = m_gTsFileInSwMuxItf.SetFileLoopMode(m_TsFileInIdx,
                                                            ITsFileIn00.LoopModeType.None);
                        if (iErrorCode != 0)
                            throw new RemuxException("TsFileIn::SetFileLoopMode() Failure, " +
                                                     "ErrorCode : " + iErrorCode.ToString("X"));
                        m_CurLoopMode = ITsFileIn00.LoopModeType.None;
                        break;

                    case FilePlayControlType.LoopFile:
                        iErrorCode = m_gTsFileInSwMuxItf.SetFileLoopMode(m_TsFileInIdx,
                                                            ITsFileIn00.LoopModeType.File);
                        if (iErrorCode != 0)
                            throw new RemuxException("TsFileIn::SetFileLoopMode() Failure, " +
                                                     "ErrorCode : " + iErrorCode.ToString("X"));
                        m_CurLoopMode = ITsFileIn00.LoopModeType.File;
                        break;

                    case FilePlayControlType.LoopList:
                        iErrorCode = m_gTsFileInSwMuxItf.SetFileLoopMode(m_TsFileInIdx,
                                                            ITsFileIn00.LoopModeType.List);
                        if (iErrorCode != 0)
                            throw new RemuxException("TsFileIn::SetFileLoopMode() Failure, " +
                                                     "ErrorCode : " + iErrorCode.ToString("X"));
                        m_CurLoopMode = ITsFileIn00.LoopModeType.List;
                        break;

                }
                e.Accepted = true;
            }
        }

        /// <summary>
        /// Sends the UI's new rate to the player and reports success through Accepted; the
        /// control's displayed bitrate is updated only when m_bVarTsRate is false. An event
        /// arriving with no control attached is treated as an error and throws.
        /// </summary>
        private void BitrateChangedEventHandler(object sender, RemuxControls.Rate.NewRateEventArgs e)
        {
            if (m_bStop)
            {
                e.Accepted = false;
                return;
            }

            // Sanity check
            if (m_gTsFileInUiControl == null)
            {
                throw new RemuxException("There is no UI");
            }

            int iErrorCode = m_gTsFileInSwMuxItf.SetFileBitrate(m_TsFileInIdx, e.NewRate);
            e.Accepted = (iErrorCode == 0);
            if (iErrorCode == 0 && m_bVarTsRate == false)
                m_gTsFileInUiControl.UpdateBitrate(e.NewRate);
        }

        /// <summary>
        /// Converts the UI's relative position into a byte offset within the current file: fileSize
        /// 1,880,000 and RelativeFilePos 0.5 give bytePos 940,000, which is set on the file at the
        /// reported index.
        /// </summary>
        private void FilePlayPosEventHandler(object sender, RemuxControls.FilePosition.NewFilePositionEventArgs e)
        {
            if (m_bStop)
            {
                e.Accepted = false;
                return;
            }

            ITsFileIn00.PlayerStatusType playerState = ITsFileIn00.PlayerStatusType.Idle;
            bool isActivePosition = false;
            int indexNr = 0, numLoops = 0, iErrorCode, bitrate = 0;
            long curPosition = 0, bytePos, fileSize = 0;
            System.ValueType playInfo = null;
            iErrorCode = m_gTsFileInSwMuxItf.GetFilePlayStatusInfo(m_TsFileInIdx, ref playerState,
                                                                   ref bitrate, ref isActivePosition,
                                                                   ref indexNr, ref fileSize,
                                                                   ref numLoops, ref curPosition, ref playInfo);
            if (iErrorCode != 0)
                throw new RemuxException("TsFileIn::GetFilePlayStatusInfo() Failure, " +
                                         "ErrorCode : " + iErrorCode.ToString("X"));


            // Calculate the new position and set it
            double fPosFactor = e.RelativeFilePos;
            // An Idle player has no current file, so nothing is set, yet the event is still
            // accepted.
            if (playerState != ITsFileIn00.PlayerStatusType.Idle)
            {
                bytePos = (long)(fileSize * fPosFactor);
                iErrorCode = m_gTsFileInSwMuxItf.SetFilePlayPosition(m_TsFileInIdx, indexNr, bytePos);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetFilePlayPosition() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                // While the player is Waiting, the reference UTC time and both reference positions
                // are re-based to the offset just sought.
                if (playerState == ITsFileIn00.PlayerStatusType.Waiting)
                {
                    m_RefFilePosTime = System.DateTime.UtcNow;
                    m_liRefFilePosition = bytePos;
                    m_liPrevFilePosition = bytePos;
                }
            }
            e.Accepted = true;
        }

        /// <summary>
        /// Returns false only when some item in pl1 shares a FileIid with an item in pl2 but
        /// differs in filename, start time, bitrate, variable-rate flag, loop count, or start or
        /// end position. Ids found in only one list, reordering, and a null on either side all
        /// count as a valid update. Example: old {1:a.ts, 2:b.ts} and new {2:b.ts, 3:c.ts} give
        /// true; new {1:a.ts at another bitrate} gives false, and callers then empty the player
        /// first.
        /// </summary>
        private bool ValidPlayListUpdate(ITsFileIn00.PlayListItemType[] pl1, ITsFileIn00.PlayListItemType[] pl2)
        {
            if (pl1 == null || pl2 == null)
                return true;
            for (int i = 0; i < pl1.Length; ++i)
            {
                ITsFileIn00.PlayListItemType i1 = pl1[i];

                for (int j = 0; j < pl2.Length; j++)
                {
                    ITsFileIn00.PlayListItemType i2 = pl2[j];
                    if (i1.iFileIid == i2.iFileIid)
                    {
                        // The start time can be null, so object.Equals is used; it treats two
                        // unset times as equal and compares set times by value.
                        if (i1.gFilename != i2.gFilename ||
                            !object.Equals(i1.gUtcStartTime, i2.gUtcStartTime) ||
                            i1.iFileBitrate != i2.iFileBitrate ||
                            i1.bVarTsRate != i2.bVarTsRate ||
                            i1.iFileNrLoops != i2.iFileNrLoops ||
                            i1.liFileStartPosition != i2.liFileStartPosition ||
                            i1.liFileEndPosition != i2.liFileEndPosition)
                        {
                            return false;
                        }
                        // Only the first item in pl2 with a matching id is compared; the inner
                        // loop stops there.
                        break;
                    }
                }
            }
            return true;
        }

        // Helper routines
        private void LoadPlayList(System.Xml.XmlDocument gPlayListXmlDoc, 
                                ref ITsFileIn00.PlayListItemType[] rgPlayList)
        {
            // The output list stays null unless every item parses and PlayListIsValid accepts the
            // whole array; a parse failure logs the 1-based item number and returns early.
            rgPlayList = null;
            int playListCount = 0;

            XmlNode root = gPlayListXmlDoc.SelectSingleNode("PlayList");
            if (root == null)
            {
                m_gLogging.EventLog("Invalid Playlist Content: No root found");
                return;
            }

            XmlNodeList xmlPlayListItemNodes = root.SelectNodes("PlayListItem");
            // The array is sized from the item count up front and filled in place; playListCount
            // is the slot being filled.
            ITsFileIn00.PlayListItemType[] playList = new ITsFileIn00.PlayListItemType[xmlPlayListItemNodes.Count];

            playListCount = 0;
            foreach (System.Xml.XmlNode node in xmlPlayListItemNodes)
            {
                // Get the  Filename
                XmlAttribute filenameAttr = (XmlAttribute)node.Attributes["Filename"];
                // Filename and Bitrate are required; a missing or unparsable one aborts the load.
                if (filenameAttr == null)
                {
                    // Should not happen: Schema check
                    int itemNr = playListCount + 1;
                    m_gLogging.EventLog("Filename missing in Item: " + itemNr.ToString());
                    return;
                }
                playList[playListCount].gFilename = filenameAttr.Value;

                // A missing FileIid is taken from m_iGenerateFileIid; duplicate ids, whether
                // explicit or generated, are rejected later by PlayListIsValid.
                XmlAttribute fileIidAttr = (XmlAttribute)node.Attributes["FileIid"];
                if (fileIidAttr != null)
                {
                    if (!int.TryParse((string)fileIidAttr.Value, out playList[playListCount].iFileIid))
                    {
                        // Should not happen: Schema check
                        int itemNr = playListCount + 1;
                        m_gLogging.EventLog("Invalid FileIid in Item: " + itemNr.ToString());
                        return;
                    }
                }
                else
                {
                    playList[playListCount].iFileIid = m_iGenerateFileIid;
                    m_iGenerateFileIid++;
                }

                XmlAttribute bitrateAttr = (XmlAttribute)node.Attributes["Bitrate"];
                if (bitrateAttr == null ||
                    int.TryParse((string)bitrateAttr.Value, out playList[playListCount].iFileBitrate) == false)
                {
                    // Should not happen: Schema check
                    int itemNr = playListCount + 1;
                    m_gLogging.EventLog("Invalid Bitrate in Item: " + itemNr.ToString());
                    return;
                }

                // VarTsRate is optional, and unlike the other attributes a bad value quietly falls
                // back to false instead of aborting.
                XmlAttribute varTsRateAttr = (XmlAttribute)node.Attributes["VarTsRate"];
                if (varTsRateAttr == null ||
                    bool.TryParse((string)varTsRateAttr.Value, out playList[playListCount].bVarTsRate) == false)
                {
                    playList[playListCount].bVarTsRate = false;
                }

                // An absent start or end position defaults to 0, which PlayListIsValid treats as
                // unset when comparing the two.
                XmlAttribute startPositionAttr = (XmlAttribute)node.Attributes["StartPosition"];
                if (startPositionAttr != null)
                {
                    if (!long.TryParse((string)startPositionAttr.Value, out playList[playListCount].liFileStartPosition))
                    {
                        // Should not happen: Schema check
                        int itemNr = playListCount + 1;
                        m_gLogging.EventLog("Invalid StartPosition in Item: " + itemNr.ToString());
                        return;
                    }
                }
                else
                    playList[playListCount].liFileStartPosition = 0;

                XmlAttribute endPositionAttr = (XmlAttribute)node.Attributes["EndPosition"];
                if (endPositionAttr != null)
                {
                    if (!long.TryParse((string)endPositionAttr.Value, out playList[playListCount].liFileEndPosition))
                    {
                        // Should not happen: Schema check
                        int itemNr = playListCount + 1;
                        m_gLogging.EventLog("Invalid EndPosition in Item: " + itemNr.ToString());
                        return;
                    }
                }
                else
                    playList[playListCount].liFileEndPosition = 0;

                // An absent NrLoops defaults to 0; validation accepts -1 and any value from 0 up.
                XmlAttribute nrLoopsAttr = (XmlAttribute)node.Attributes["NrLoops"];
                if (nrLoopsAttr != null)
                {
                    if (!int.TryParse((string)nrLoopsAttr.Value, out playList[playListCount].iFileNrLoops))
                    {
                        // Should not happen: Schema check
                        int itemNr = playListCount + 1;
                        m_gLogging.EventLog("Invalid NrLoops in Item: " + itemNr.ToString());
                        return;
                    }
                }
                else
                    playList[playListCount].iFileNrLoops = 0;

                // LocalStartTime is parsed with the current culture's rules and converted to UTC
                // with ToUniversalTime; an absent attribute leaves the start time null.
                XmlAttribute startTimeAttr = (XmlAttribute)node.Attributes["LocalStartTime"];
                if (startTimeAttr != null)
                {
                    DateTime startTime;
                    if (!DateTime.TryParse((string)startTimeAttr.Value, out startTime))
                    {
                        // Should not happen: Schema check
                        int itemNr = playListCount + 1;
                        m_gLogging.EventLog("Invalid StartTime in Item: " + itemNr.ToString());
                        return;
                    }
                    DateTime utcStartTime = startTime.ToUniversalTime();
                    playList[playListCount].gUtcStartTime = utcStartTime;
                }
                else
                {
                    playList[playListCount].gUtcStartTime = null;
                }
                playListCount++;
            }

            if (PlayListIsValid(playList))
                rgPlayList = playList;
        }

        /// <summary>
        /// Checks each item in order: the list fits m_iMaxPlayListSize, the file exists and has a
        /// rooted path, the FileIid is unique among earlier items, the bitrate is above 0 and at
        /// most 214000000, start and end positions are non-negative, end is not below start when
        /// both are non-zero, NrLoops is -1 or more, and no earlier start time is later. The first
        /// failure is logged with its 1-based item number.
        /// </summary>
        private bool PlayListIsValid(ITsFileIn00.PlayListItemType[] playList)
        {
            // A null list and an over-long list both fall through to the same 'Too many playlist
            // items' log and return false; an empty list passes.
            if (playList != null)
            {
                int nrItems = playList.Length;
                if (nrItems <= m_iMaxPlayListSize)
                {
                    for (int i = 0; i < nrItems; i++)
                    {
                        if (!File.Exists(playList[i].gFilename))
                        {
                            int itemNr1 = i + 1;
                            m_gLogging.EventLog("File :" + playList[i].gFilename +
                                                " does not exist in Item: " + itemNr1.ToString());
                            return false;
                        }
                        if (!Path.IsPathRooted(playList[i].gFilename))
                        {
                            int itemNr1 = i + 1;
                            m_gLogging.EventLog("File :" + playList[i].gFilename +
                                " is not a full path in Item: " + itemNr1.ToString());
                            return false;
                        }
                        // Check for double FileIid's
                        for (int j = 0; j < i; j++)
                        {
                            if (playList[j].iFileIid == playList[i].iFileIid)
                            {
                                int itemNr = i + 1;
                                m_gLogging.EventLog("FileIid is not unique in Item: " + itemNr.ToString());
                                return false;
                            }
                        }

                        if (playList[i].iFileBitrate <= 0 ||
                            playList[i].iFileBitrate > 214000000)
                        {
                            int itemNr = i + 1;
                            m_gLogging.EventLog("Invalid Bitrate in Item: " + itemNr.ToString());
                            return false;
                        }
                        if (playList[i].liFileStartPosition < 0)
                        {
                            int itemNr = i + 1;
                            m_gLogging.EventLog("StartPosition in Item: " + itemNr.ToString() + " must be >= 0");
                            return false;
                        }
                        if (playList[i].liFileEndPosition < 0)
                        {
                            int itemNr = i + 1;
                            m_gLogging.EventLog("EndPosition in Item: " + itemNr.ToString() + " must be >= 0");
                            return false;
                        }
                        // Zero means unset for either position, so start 5000 with end 0 passes,
                        // while start 5000 with end 4000 fails.
                        if (playList[i].liFileEndPosition != 0 && playList[i].liFileStartPosition != 0 &&
                            playList[i].liFileEndPosition < playList[i].liFileStartPosition)
                        {
                            int itemNr = i + 1;
                            m_gLogging.EventLog("EndPosition in Item: " + itemNr.ToString() + " must be >= StartPosition");
                            return false;
                        }
                        if (playList[i].iFileNrLoops < -1)
                        {
                            int itemNr = i + 1;
                            m_gLogging.EventLog("NrLoops in Item: " + itemNr.ToString() + " must be -1 or must be >= 0");
                            return false;
                        }
                        // Every earlier item with a start time is compared, not only the previous
                        // one: times 10:00, unset, 09:00 fail at item 3 because item 1 is later.
                        for (int j = 0; j < i; ++j)
                        {
                            if (playList[j].gUtcStartTime != null &&
                                playList[i].gUtcStartTime != null &&
                                (DateTime)playList[j].gUtcStartTime > (DateTime)playList[i].gUtcStartTime)
                            {
                                int itemNr = i + 1;
                                m_gLogging.EventLog("StartTime of Item: " + itemNr.ToString() +
                                    " must be later than the items earlier in the list");
                                return false;
                            }
                        }
                    }
                    return true;
                }
            }

            m_gLogging.EventLog("Too many playlist items");
            return false;
        }

        /// <summary>
        /// Reads the optional PlaySettings element; a missing element, or a missing or unparsable
        /// attribute, yields Play=true, Loop=false and LoopList=false. With no PlayList root the
        /// ref values are left exactly as the caller passed them.
        /// </summary>
        private void GetPlaySettings(System.Xml.XmlDocument gPlayListXmlDoc,
                                     ref bool play, ref bool loopFile, ref bool loopList)
        {
            XmlNode root = gPlayListXmlDoc.SelectSingleNode("PlayList");
            if (root == null)
            {
                m_gLogging.EventLog("Invalid Playlist Content: No root found");
                return;
            }

            XmlNode playSettings = root.SelectSingleNode("PlaySettings");
            if (playSettings == null)
            {
                play = true;
                loopFile = false;
                loopList = false;
            }
            else
            {
                XmlAttribute playAttr = (XmlAttribute)playSettings.Attributes["Play"];

                if (playAttr != null)
                {
                    // bool.TryParse accepts 'True' or 'false' in any letter case but not '1' or
                    // '0', which fall back to the default.
                    if (!bool.TryParse(playAttr.Value, out play))
                        play = true;
                }
                else
                    play = true;

                XmlAttribute loopFileAttr = (XmlAttribute)playSettings.Attributes["Loop"];
                if (loopFileAttr != null)
                {
                    if (!bool.TryParse(loopFileAttr.Value, out loopFile))
                        loopFile = false;
                }
                else
                    loopFile = false;

                XmlAttribute loopListAttr = (XmlAttribute)playSettings.Attributes["LoopList"];
                if (loopListAttr != null)
                {
                    if (!bool.TryParse(loopListAttr.Value, out loopList))
                        loopList = false;
                }
                else
                    loopList = false;
            }
        }


        //
        // 
        //  Client side RMC methods
        //
        //

        // TS File player control
        public bool HandleRmcMsg(RemoteControl.RcFilePlayerMsg msg, RemoteControl.RcReqMsg reqMsgIn, 
                                RemoteControl.ResultCode parseResult, ref RemoteControl.RcRespMsg respMsg)
        {
            // The request, parse result and response travel in one args object so the same data
            // can be handed to another thread and read back afterwards.
            RmcHandleMsgArgs msgArg = new RmcHandleMsgArgs();
            msgArg.Handled = false;
            msgArg.Msg = msg;
            msgArg.ParseResult = parseResult;
            msgArg.ReqMsg = reqMsgIn;
            msgArg.RespMsg = null;
            // WaitForPlayerStateChange runs on the calling thread because it sleeps in a polling
            // loop; running it through Invoke would block the UI thread for the whole wait. All
            // other messages run on the UI thread via Control.Invoke, which returns only after
            // HandleRmcMsgInGui has finished, so msgArg is complete when read below.
            if (msg == RemoteControl.RcFilePlayerMsg.WaitForPlayerStateChange)
            {
                HandleRmcMsgNonGui(msgArg);
            }
            else
            {
                object[] oargs = { msgArg };
                m_gTsFileInContextUi.Invoke(new FihMsgHandler(HandleRmcMsgInGui), oargs);
            }
            // An unknown message throws inside the handler and that exception surfaces from
            // Invoke, so returning normally means the response was built.
            respMsg = msgArg.RespMsg;

            return msgArg.Handled;
        }
        
        private void HandleRmcMsgInGui(object inArgs)
        {
            // Each case follows one pattern: run the Rmc* operation, merge its result with the
            // parse result via MostImportant, and send a typed response carrying data on success
            // or a bare RcRespMsg otherwise. Set-type requests and PlayerCommand always get their
            // typed response, carrying the merged code.
            RmcHandleMsgArgs msgArg = (RmcHandleMsgArgs)inArgs;
            RemoteControl.RcFilePlayerMsg msg = msgArg.Msg;            
            RemoteControl.RcReqMsg reqMsg = msgArg.ReqMsg;
            RemoteControl.ResultCode parseResult = msgArg.ParseResult;
            RemoteControl.RcRespMsg respMsg;

            respMsg = null;
            switch (msg)
            {
                case RemoteControl.RcFilePlayerMsg.GetFileStatus:
                    {
                        RemoteControl.FileStatus fileStatus = RemoteControl.FileStatus.FileClosed;
                        RemoteControl.GetFileStatusReq rmcReq = (RemoteControl.GetFileStatusReq)reqMsg;
                        RemoteControl.ResultCode result = RmcGetFileStatus(ref fileStatus);
                        RemoteControl.ResultCode resultAll =
                            RemoteControl.ResultCodeCheck.MostImportant(parseResult, result);

                        if (RemoteControl.ResultCodeCheck.Succeeded(resultAll))
                            respMsg = new RemoteControl.GetFileStatusResp(rmcReq, resultAll, fileStatus);
                        else
                            respMsg = new RemoteControl.RcRespMsg(rmcReq, resultAll);
                    }
                    break;
                case RemoteControl.RcFilePlayerMsg.GetPlayerInfo:
                    {
                        RemoteControl.PlayerInfo playerInfo = new RemoteControl.PlayerInfo();
                        RemoteControl.GetPlayerInfoReq rmcReq = (RemoteControl.GetPlayerInfoReq)reqMsg;
                        RemoteControl.ResultCode result = RmcGetPlayerInfo(ref playerInfo);
                        RemoteControl.ResultCode resultAll =
                            RemoteControl.ResultCodeCheck.MostImportant(parseResult, result);

                        if (RemoteControl.ResultCodeCheck.Succeeded(resultAll))
                            respMsg = new RemoteControl.GetPlayerInfoResp(rmcReq, resultAll, playerInfo);
                        else
                            respMsg = new RemoteControl.RcRespMsg(rmcReq, resultAll);
                    }
                    break;
                // Getting the player mode or state cannot fail here, so Success is merged with the
                // parse result and only a parse failure turns the reply into a bare response.
                case RemoteControl.RcFilePlayerMsg.GetPlayerMode:
                    {
                        RemoteControl.PlayerMode playerMode = new RemoteControl.PlayerMode();
                        RemoteControl.GetPlayerModeReq rmcReq = (RemoteControl.GetPlayerModeReq)reqMsg;
                        playerMode = GetPlayerMode();
                        RemoteControl.ResultCode resultAll =
                            RemoteControl.ResultCodeCheck.MostImportant(parseResult,
                                                                        RemoteControl.ResultCode.Success);

                        if (RemoteControl.ResultCodeCheck.Succeeded(resultAll))
                            respMsg = new RemoteControl.GetPlayerModeResp(rmcReq, resultAll, playerMode);
                        else
                            respMsg = new RemoteControl.RcRespMsg(rmcReq, resultAll);
                    }
                    break;
                case RemoteControl.RcFilePlayerMsg.GetPlayerState:
                    {
                        RemoteControl.PlayerState playerState = new RemoteControl.PlayerState();
                        RemoteControl.GetPlayerStateReq rmcReq = (RemoteControl.GetPlayerStateReq)reqMsg;
                        playerState = GetPlayerState();
                        RemoteControl.ResultCode resultAll =
                            RemoteControl.ResultCodeCheck.MostImportant(parseResult,
                                                                        RemoteControl.ResultCode.Success);

                        if (RemoteControl.ResultCodeCheck.Succeeded(resultAll))
                            respMsg = new RemoteControl.GetPlayerStateResp(rmcReq, resultAll, playerState);
                        else
                            respMsg = new RemoteControl.RcRespMsg(rmcReq, resultAll);
                    }
                    break;
                case RemoteControl.RcFilePlayerMsg.GetPlayList:
                    {
                        RemoteControl.PlayListItem[] playList = null;
                        RemoteControl.GetPlayListReq rmcReq = (RemoteControl.GetPlayListReq)reqMsg;
                        RemoteControl.ResultCode result = RmcGetPlayList(ref playList);
                        RemoteControl.ResultCode resultAll =
                            RemoteControl.ResultCodeCheck.MostImportant(parseResult, result);

                        if (RemoteControl.ResultCodeCheck.Succeeded(resultAll))
                            respMsg = new RemoteControl.GetPlayListResp(rmcReq, resultAll, playList);
                        else
                            respMsg = new RemoteControl.RcRespMsg(rmcReq, resultAll);
                    }
                    break;
                case RemoteControl.RcFilePlayerMsg.GetTsFile:
                    {
                        string filename = null;
                        RemoteControl.GetTsFileReq rmcReq = (RemoteControl.GetTsFileReq)reqMsg;
                        RemoteControl.ResultCode result = RmcGetTsFile(ref filename);
                        RemoteControl.ResultCode resultAll =
                            RemoteControl.ResultCodeCheck.MostImportant(parseResult, result);

                        if (RemoteControl.ResultCodeCheck.Succeeded(resultAll))
                            respMsg = new RemoteControl.GetTsFileResp(rmcReq, resultAll, filename);
                        else
                            respMsg = new RemoteControl.RcRespMsg(rmcReq, resultAll);
                    }
                    break;
                case RemoteControl.RcFilePlayerMsg.GetTsFileRate:
                    {
                        int fileRate = 0;
                        RemoteControl.GetTsFileRateReq rmcReq = (RemoteControl.GetTsFileRateReq)reqMsg;
                        RemoteControl.ResultCode result = RmcGetTsFileRate(ref fileRate);
                        RemoteControl.ResultCode resultAll =
                            RemoteControl.ResultCodeCheck.MostImportant(parseResult, result);

                        if (RemoteControl.ResultCodeCheck.Succeeded(resultAll))
                            respMsg = new RemoteControl.GetTsFileRateResp(rmcReq, resultAll, fileRate);
                        else
                            respMsg = new RemoteControl.RcRespMsg(rmcReq, resultAll);
                    }
                    break;
                case RemoteControl.RcFilePlayerMsg.PlayerCommand:
                    {
                        RemoteControl.PlayerCommandReq playerCommandReq = (RemoteControl.PlayerCommandReq)reqMsg;
                        RemoteControl.ResultCode result = RmcPlayerCommand(playerCommandReq.PlayerCommand);
                        RemoteControl.ResultCode resultAll =
                            RemoteControl.ResultCodeCheck.MostImportant(parseResult, result);
                        respMsg = new RemoteControl.PlayerCommandResp(playerCommandReq, resultAll);
                    }
                    break;
                case RemoteControl.RcFilePlayerMsg.SetPlayerMode:
                    {
                        RemoteControl.SetPlayerModeReq setPlayerModeReq = (RemoteControl.SetPlayerModeReq)reqMsg;
                        RemoteControl.PlayerMode playerMode = setPlayerModeReq.PlayerMode;
                        RemoteControl.ResultCode result = RmcSetPlayerMode(playerMode);
                        RemoteControl.ResultCode resultAll =
                            RemoteControl.ResultCodeCheck.MostImportant(parseResult, result);
                        respMsg = new RemoteControl.SetPlayerModeResp(setPlayerModeReq, resultAll);
                    }
                    break;
                case RemoteControl.RcFilePlayerMsg.SetPlayList:
                    {
                        RemoteControl.SetPlayListReq setPlayListReq = (RemoteControl.SetPlayListReq)reqMsg;
                        RemoteControl.ResultCode result = RmcSetPlayList(setPlayListReq.PlayList);
                        RemoteControl.ResultCode resultAll =
                            RemoteControl.ResultCodeCheck.MostImportant(parseResult, result);
                        respMsg = new RemoteControl.SetPlayListResp(setPlayListReq, resultAll);
                    }
                    break;
                case RemoteControl.RcFilePlayerMsg.SetTsFile:
                    {
                        RemoteControl.SetTsFileReq setTsFileReq = (RemoteControl.SetTsFileReq)reqMsg;
                        RemoteControl.ResultCode result = RmcSetTsFile(setTsFileReq.Filename);
                        RemoteControl.ResultCode resultAll =
                            RemoteControl.ResultCodeCheck.MostImportant(parseResult, result);
                        respMsg = new RemoteControl.SetTsFileResp(setTsFileReq, resultAll);
                    }
                    break;
                case RemoteControl.RcFilePlayerMsg.SetTsFilePosition:
                    {
                        RemoteControl.SetTsFilePositionReq setTsFilePositionReq =
                            (RemoteControl.SetTsFilePositionReq)reqMsg;
                        RemoteControl.ResultCode result = RmcSetTsFilePosition(setTsFilePositionReq.FileIid,
                                                                               setTsFilePositionReq.ByteOffset);
                        RemoteControl.ResultCode resultAll =
                            RemoteControl.ResultCodeCheck.MostImportant(parseResult, result);
                        respMsg = new RemoteControl.SetTsFilePositionResp(setTsFilePositionReq, resultAll);
                    }
                    break;
                case RemoteControl.RcFilePlayerMsg.SetTsFileRate:
                    {
                        RemoteControl.SetTsFileRateReq setTsFileRateReq = (RemoteControl.SetTsFileRateReq)reqMsg;
                        RemoteControl.ResultCode result = RmcSetTsFileRate(setTsFileRateReq.FileRate);
                        RemoteControl.ResultCode resultAll =
                            RemoteControl.ResultCodeCheck.MostImportant(parseResult, result);
                        respMsg = new RemoteControl.SetTsFileRateResp(setTsFileRateReq, resultAll);
                    }
                    break;
                // Messages without a case raise ApplicationException, which Control.Invoke
                // re-raises on the thread that called HandleRmcMsg.
                default:
                    throw new ApplicationException("No implementation for: " + reqMsg.GetMsgName());
            }
            msgArg.RespMsg = respMsg;
            msgArg.Handled = true;        
        }

        /// <summary>
        /// Only WaitForPlayerStateChange is accepted here; the remaining timeout and the observed
        /// state are copied into the response.
        /// </summary>
        private void HandleRmcMsgNonGui(RmcHandleMsgArgs args)
        {
            RemoteControl.ResultCode resultAll;
            RemoteControl.RcRespMsg respMsg = null;
            RemoteControl.RcFilePlayerMsg msg = args.Msg;
            RemoteControl.RcReqMsg reqMsg = args.ReqMsg;
            RemoteControl.ResultCode parseResult = args.ParseResult;
            RemoteControl.ResultCode result;

            if (msg != RemoteControl.RcFilePlayerMsg.WaitForPlayerStateChange)
            {
                throw new ApplicationException("No implementation for: " + reqMsg.GetMsgName());
            }
            else
            {
                RemoteControl.PlayerState playerState = new RemoteControl.PlayerState();
                RemoteControl.WaitForPlayerStateChangeReq rmcReq =
                    (RemoteControl.WaitForPlayerStateChangeReq)reqMsg;
                int timeOut = rmcReq.TimeOut;
                playerState = rmcReq.PlayerState;

                result = WaitForPlayerStateChange(ref timeOut, ref playerState);
                resultAll = RemoteControl.ResultCodeCheck.MostImportant(parseResult, result);

                if (RemoteControl.ResultCodeCheck.Succeeded(resultAll))
                {
                    respMsg = new RemoteControl.WaitForPlayerStateChangeResp(
                        rmcReq, resultAll, timeOut, playerState);
                }
                else
                    respMsg = new RemoteControl.RcRespMsg(rmcReq, resultAll);
            }
            args.RespMsg = respMsg;
            args.Handled = true;
        }

        
        /// <summary>
        /// Returns Success around GetPlayerMode; HandleRmcMsgInGui calls GetPlayerMode and
        /// GetPlayerState directly rather than through these two wrappers.
        /// </summary>
        private RemoteControl.ResultCode RmcGetPlayerMode(ref RemoteControl.PlayerMode playerMode)
        {
            playerMode = GetPlayerMode();
            return RemoteControl.ResultCode.Success;
        }

        private RemoteControl.ResultCode RmcGetPlayerState(ref RemoteControl.PlayerState playerState)
        {
            playerState = GetPlayerState();
            return RemoteControl.ResultCode.Success;
        }

        /// <summary>
        /// Any non-zero error from the player is reported as TsFileNotStarted; the error code
        /// itself is not passed on.
        /// </summary>
        private RemoteControl.ResultCode RmcGetTsFileRate(ref int fileRate)
        {
            int iErrorCode = m_gTsFileInSwMuxItf.GetFileBitrate(m_TsFileInIdx, ref fileRate);
            if (iErrorCode != 0)
                return RemoteControl.ResultCode.TsFileNotStarted;
            else
                return RemoteControl.ResultCode.Success;
        }

        private RemoteControl.ResultCode RmcSetPlayerMode(RemoteControl.PlayerMode playerMode)
        {
            bool bDone = false;
            lock (m_Lock)
            {
                // Since bDone is false here and == binds tighter than &&, this reads as
                // AdaptCtyCtr && AdaptPcrTs && !AdaptTdtTot; any other combination returns
                // NotSupported without changing anything.
                if (playerMode.AdaptCtyCtr && playerMode.AdaptPcrTs && playerMode.AdaptTdtTot == bDone)
                {
                    ITsFileIn00.LoopModeType loopMode;
                    // Remote loop modes map onto the player's three loop types plus m_SingleFile:
                    // LoopModeNone and LoopModeFileLoop set single-file mode, the others clear it.
                    // An unrecognised mode returns BadValue before the player is touched.
                    switch (playerMode.LoopMode)
                    {
                        case RemoteControl.LoopMode.LoopModeNone:
                            loopMode = ITsFileIn00.LoopModeType.None;
                            m_SingleFile = true;
                            break;
                        case RemoteControl.LoopMode.LoopModeFileLoop:
                            loopMode = ITsFileIn00.LoopModeType.File;
                            m_SingleFile = true;
                            break;
                        case RemoteControl.LoopMode.LoopModeNoLoop:
                            loopMode = ITsFileIn00.LoopModeType.None;
                            m_SingleFile = false;
                            break;
                        case RemoteControl.LoopMode.LoopModeFileLoopProgramLoop:
                            loopMode = ITsFileIn00.LoopModeType.File;
                            m_SingleFile = false;
                            break;
                        case RemoteControl.LoopMode.LoopModeLoopProgram:
                            loopMode = ITsFileIn00.LoopModeType.List;
                            m_SingleFile = false;
                            break;
                        default:
                            return RemoteControl.ResultCode.BadValue;
                    }
                    // Change the TsFileIn play-mode
                    int iErrorCode = m_gTsFileInSwMuxItf.SetFileLoopMode(m_TsFileInIdx, loopMode);
                    if (iErrorCode != 0)
                        throw new RemuxException("TsFileIn::SetFileContLoop() Failure, " +
                                                 "ErrorCode : " + iErrorCode.ToString("X"));
                    m_CurLoopMode = loopMode;

                    // Update GUI controls
                    RemuxControls.ITsFileInControl tsFileInControl = m_gTsFileInUiControl;
                    if (tsFileInControl != null)
                    {
                        // The loop mode becomes byte flags that are turned back into bools, and
                        // pause is the inverse of the cached play state: playing in List mode
                        // sends play=true, pause=false, loopFile=false, loopProgram=true.
                        byte bLoopProgram = 0;
                        byte bLoopFile;
                        if (loopMode == ITsFileIn00.LoopModeType.List)
                            bLoopProgram = 1;
                        if (loopMode == ITsFileIn00.LoopModeType.File)
                            bLoopFile = 1;
                        else
                            bLoopFile = 0;
                        bool bPlay = m_CurPlayPause;
                        byte bPause = (byte)((bPlay) ? 0 : 1);
                        tsFileInControl.SetFilePlayValues(bPlay, 
                                                          false,
                                                          bPause != 0,
                                                          bLoopFile != 0,
                                                          bLoopProgram != 0);
                    }
                }
                else
                    return RemoteControl.ResultCode.NotSupported;
            }
            return RemoteControl.ResultCode.Success;
        }

        /// <summary>
        /// Blocks until the sub-state differs from the one given, the main state changes, or
        /// timeOut runs out, polling every 100 ms; -1 waits without limit. If the main state
        /// already differs it returns at once. Example: timeOut 250 sleeps three times (250 to 150
        /// to 50 to 0) and returns 0 with the state from the last poll before the final sleep.
        /// </summary>
        private RemoteControl.ResultCode WaitForPlayerStateChange(ref int timeOut,
                                                                  ref RemoteControl.PlayerState playerState)
        {
            RemoteControl.PlayerState state = GetPlayerState();
            if (playerState.MainState == state.MainState)
            {
                while (playerState.SubState == state.SubState)
                {
                    Thread.Sleep(100);
                    if (timeOut != -1)
                    {
                        if (timeOut <= 100)
                        {   // Done
                            timeOut = 0;
                            break;
                        }
                        timeOut -= 100;
                    }
                    state = GetPlayerState();
                    if (playerState.MainState != state.MainState)
                        break;
                }
            }
            // The caller's playerState is replaced by the last observed state and timeOut holds
            // what was left; the result is Success even when the wait ran out.
            playerState = state;
            return RemoteControl.ResultCode.Success;
        }


     
        //
        // Like DoSomething do work but for remoting/direct control
        //

        private class FpiGetPlayerInfoMsgArgs
        {
            /// <summary>
            /// Carries a result and an error message between the thread calling the Fpi method and
            /// its UI-thread handler; the other Fpi*MsgArgs classes have the same shape.
            /// </summary>
            private System.ValueType m_Info;
            private string m_ExceptionMsg;

            public System.ValueType Info
            {
                get { return m_Info; }
                set { m_Info = value; }
            }

            public string ExceptionMsg
            {
                get { return m_ExceptionMsg; }
                set { m_ExceptionMsg = value; }
            }
        }

        /// <summary>
        /// Runs IntFpiGetPlayerInfo on the UI thread; the handler catches any exception there, and
        /// a non-empty message is re-raised here as TsFilePlayerException carrying only that
        /// message.
        /// </summary>
        public virtual System.ValueType FpiGetPlayerInfo()
        {
            // Need to do it in UI-thread

            FpiGetPlayerInfoMsgArgs arg = new FpiGetPlayerInfoMsgArgs();
            arg.Info = null;
            arg.ExceptionMsg = "";
            object[] oargs = { arg };
            m_gTsFileInContextUi.Invoke(new FihMsgHandler(FpiGetPlayerInfoMsgHndler), oargs);
            if (arg.ExceptionMsg != "")
                throw new TsFilePlayerException(arg.ExceptionMsg);

            return arg.Info;
        }

        /// <summary>
        /// Catching everything here turns any failure into a message on the args object instead of
        /// an exception crossing Invoke.
        /// </summary>
        private void FpiGetPlayerInfoMsgHndler(object inArgs)
        {
            FpiGetPlayerInfoMsgArgs args = (FpiGetPlayerInfoMsgArgs)inArgs;
            try
            {
                args.Info = IntFpiGetPlayerInfo();
            }
            catch (System.Exception ex)
            {
                args.ExceptionMsg = ex.Message;
            }
        }


        private class FpiGetPlayListMsgArgs
        {
            private GarleRio.Mux.MuxConfigItf.In.PlayListItemType[] m_PlayList;
            private string m_ExceptionMsg;

            public GarleRio.Mux.MuxConfigItf.In.PlayListItemType[] PlayList
            {
                get { return m_PlayList; }
                set { m_PlayList = value; }
            }
            public string ExceptionMsg
            {
                get { return m_ExceptionMsg; }
                set { m_ExceptionMsg = value; }
            }
        }

        /// <summary>
        /// Same UI-thread marshalling as FpiGetPlayerInfo, returning the list built by
        /// IntFpiGetPlayList.
        /// </summary>
        public virtual GarleRio.Mux.MuxConfigItf.In.PlayListItemType[] FpiGetPlayList()
        {
            // Need to do it in UI-thread
            FpiGetPlayListMsgArgs arg = new FpiGetPlayListMsgArgs();
            arg.PlayList = null;
            arg.ExceptionMsg = "";
            object[] oargs = { arg };
            m_gTsFileInContextUi.Invoke(new FihMsgHandler(FpiGetPlayListMsgHndler), oargs);
            if (arg.ExceptionMsg != "")
                throw new TsFilePlayerException(arg.ExceptionMsg);

            return arg.PlayList;
        }

        private void FpiGetPlayListMsgHndler(object inArgs)
        {
            FpiGetPlayListMsgArgs args = (FpiGetPlayListMsgArgs)inArgs;
            try
            {
                args.PlayList = IntFpiGetPlayList();
            }
            catch (System.Exception ex)
            {
                args.ExceptionMsg = ex.Message;
            }
        }

        private class FpiPlayerCommandMsgArgs
        {
            private GarleRio.Mux.TsFilePlayerItf.PlayerCommand m_PlayerCommand;
            private string m_ExceptionMsg;

            public GarleRio.Mux.TsFilePlayerItf.PlayerCommand Command
            {
                get { return m_PlayerCommand; }
                set { m_PlayerCommand = value; }
            }
            public string ExceptionMsg
            {
                get { return m_ExceptionMsg; }
                set { m_ExceptionMsg = value; }
            }
        }

        /// <summary>
        /// Same marshalling; the command travels in the args object and IntFpiPlayerCommand runs on
        /// the UI thread.
        /// </summary>
        public virtual void FpiPlayerCommand(GarleRio.Mux.TsFilePlayerItf.PlayerCommand playerCommand)
        {
            // Need to do it in UI-thread
            FpiPlayerCommandMsgArgs arg = new FpiPlayerCommandMsgArgs();
            arg.ExceptionMsg = "";
            arg.Command = playerCommand;
            object[] oargs = { arg };
            m_gTsFileInContextUi.Invoke(new FihMsgHandler(FpiPlayerCommandMsgHndler), oargs);
            if (arg.ExceptionMsg != "")
                throw new TsFilePlayerException(arg.ExceptionMsg);
        }

        private void FpiPlayerCommandMsgHndler(object inArgs)
        {
            FpiPlayerCommandMsgArgs args = (FpiPlayerCommandMsgArgs)inArgs;
            try
            {
                IntFpiPlayerCommand(args.Command);
            }
            catch (System.Exception ex)
            {
                args.ExceptionMsg = ex.Message;
            }
        }

        private class FpiSetLoopModeMsgArgs
        {
            private GarleRio.Mux.TsFilePlayerItf.PlayerLoopMode m_LoopMode;
            private string m_ExceptionMsg;

            public GarleRio.Mux.TsFilePlayerItf.PlayerLoopMode LoopMode
            {
                get { return m_LoopMode; }
                set { m_LoopMode = value; }
            }
            public string ExceptionMsg
            {
                get { return m_ExceptionMsg; }
                set { m_ExceptionMsg = value; }
            }
        }

        /// <summary>
        /// Same marshalling for a loop-mode change handled by IntFpiSetLoopMode.
        /// </summary>
        public virtual void FpiSetLoopMode(GarleRio.Mux.TsFilePlayerItf.PlayerLoopMode loopMode)
        {
            // Need to do it in UI-thread
            FpiSetLoopModeMsgArgs arg = new FpiSetLoopModeMsgArgs();
            arg.ExceptionMsg = "";
            arg.LoopMode = loopMode;
            object[] oargs = { arg };
            m_gTsFileInContextUi.Invoke(new FihMsgHandler(FpiSetLoopModeMsgHndler), oargs);
            if (arg.ExceptionMsg != "")
                throw new TsFilePlayerException(arg.ExceptionMsg);
        }

        private void FpiSetLoopModeMsgHndler(object inArgs)
        {
            FpiSetLoopModeMsgArgs args = (FpiSetLoopModeMsgArgs)inArgs;
            try
            {
                IntFpiSetLoopMode(args.LoopMode);
            }
            catch (System.Exception ex)
            {
                args.ExceptionMsg = ex.Message;
            }
        }

        /// <summary>
        /// Unlike RmcSetPlayerMode, an unknown mode maps quietly to None and m_SingleFile is left
        /// as it is.
        /// </summary>
        private void IntFpiSetLoopMode(GarleRio.Mux.TsFilePlayerItf.PlayerLoopMode loopMode)
        {
            ITsFileIn00.LoopModeType loopModeX;
            switch (loopMode)
            {
                case GarleRio.Mux.TsFilePlayerItf.PlayerLoopMode.None:
                    loopModeX = ITsFileIn00.LoopModeType.None;
                    break;
                case GarleRio.Mux.TsFilePlayerItf.PlayerLoopMode.File:
                    loopModeX = ITsFileIn00.LoopModeType.File;
                    break;
                case GarleRio.Mux.TsFilePlayerItf.PlayerLoopMode.List:
                    loopModeX = ITsFileIn00.LoopModeType.List;
                    break;
                default:
                    loopModeX = ITsFileIn00.LoopModeType.None;
                    break;
            }
            // The player is changed first; the cached mode and the UI flags follow only when the
            // call succeeds.
            lock (m_Lock)
            {
                // Change the TsFileIn play-mode
                int iErrorCode = m_gTsFileInSwMuxItf.SetFileLoopMode(m_TsFileInIdx, loopModeX);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetFileContLoop() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                m_CurLoopMode = loopModeX;

                // Update GUI controls
                RemuxControls.ITsFileInControl tsFileInControl = m_gTsFileInUiControl;
                if (tsFileInControl != null)
                {
                    byte bLoopProgram = 0;
                    byte bLoopFile;
                    if (loopModeX == ITsFileIn00.LoopModeType.List)
                        bLoopProgram = 1;
                    if (loopModeX == ITsFileIn00.LoopModeType.File)
                        bLoopFile = 1;
                    else
                        bLoopFile = 0;
                    bool bPlay = m_CurPlayPause;
                    byte bPause = (byte)((bPlay) ? 0 : 1);
                    tsFileInControl.SetFilePlayValues(bPlay,
                                                      false,
                                                      bPause != 0,
                                                      bLoopFile != 0,
                                                      bLoopProgram != 0);
                }
            }
        }

        private class FpiSetPlayListMsgArgs
        {
            private GarleRio.Mux.MuxConfigItf.In.PlayListItemType[] m_PlayList;
            private string m_ExceptionMsg;

            public GarleRio.Mux.MuxConfigItf.In.PlayListItemType[] PlayList
            {
                get { return m_PlayList; }
                set { m_PlayList = value; }
            }
            public string ExceptionMsg
            {
                get { return m_ExceptionMsg; }
                set { m_ExceptionMsg = value; }
            }
        }

        /// <summary>
        /// Same marshalling; the new list is applied by IntFpiSetPlayList on the UI thread.
        /// </summary>
        public virtual void FpiSetPlayList(GarleRio.Mux.MuxConfigItf.In.PlayListItemType[] playList)
        {
            // Need to do it in UI-thread
            FpiSetPlayListMsgArgs arg = new FpiSetPlayListMsgArgs();
            arg.PlayList = playList;
            arg.ExceptionMsg = "";
            object[] oargs = { arg };
            m_gTsFileInContextUi.Invoke(new FihMsgHandler(FpiSetPlayListMsgHndler), oargs);
            if (arg.ExceptionMsg != "")
                throw new TsFilePlayerException(arg.ExceptionMsg);
        }

        private void FpiSetPlayListMsgHndler(object inArgs)
        {
            FpiSetPlayListMsgArgs args = (FpiSetPlayListMsgArgs)inArgs;
            try
            {
                IntFpiSetPlayList(args.PlayList);
            }
            catch (System.Exception ex)
            {
                args.ExceptionMsg = ex.Message;
            }
        }

        /// <summary>
        /// Converts remote items to player items, validates them and loads them under m_Lock. A
        /// null list becomes an empty array, which passes validation and so empties the player.
        /// </summary>
        private void IntFpiSetPlayList(GarleRio.Mux.MuxConfigItf.In.PlayListItemType[] playList)
        {
            lock (m_Lock)
            {
                int nrPLs = 0;
                if (playList != null)
                    nrPLs = playList.Length;
                ITsFileIn00.PlayListItemType[] pli = new ITsFileIn00.PlayListItemType[nrPLs];
                for (int i = 0; i < nrPLs; i++)
                {
                    pli[i].gFilename = playList[i].Filename;
                    // DateTime.MinValue marks 'no start time' and becomes null; any other value is
                    // converted to UTC with ToUniversalTime.
                    if (playList[i].LocalStartTime != DateTime.MinValue)
                    {
                        DateTime ltime = playList[i].LocalStartTime;
                        DateTime utcStartTime = ltime.ToUniversalTime();
                        pli[i].gUtcStartTime = utcStartTime;
                    }
                    else
                    {
                        pli[i].gUtcStartTime = null;
                    }
                    BitrateType itemBitrate = playList[i].Bitrate;
                    pli[i].iFileBitrate = itemBitrate.m_Bitrate;
                    pli[i].bVarTsRate = playList[i].VarTsRate;
                    pli[i].iFileIid = playList[i].FileIid;
                    pli[i].iFileNrLoops = playList[i].NrLoops;
                    pli[i].liFileEndPosition = playList[i].EndPosition;
                    pli[i].liFileStartPosition = playList[i].StartPosition;
                }
                // A validation failure throws before the player is touched, so the current list
                // stays active.
                if (!PlayListIsValid(pli))
                    throw new RemuxException("Invalid PlayList");

                // if no update or no changes is detected don't need to stop the playing
                // which will cause short hichup in the stream
                if (!ValidPlayListUpdate(pli, m_CurPlayList))
                {
                    // Same stop-then-load rule as SetPlayListFileContent: the player is emptied
                    // first only when an item keeps its id but changes.
                    m_gTsFileInSwMuxItf.SetPlayList(m_TsFileInIdx, null);
                }

                // Write directly
                int iErrorCode = m_gTsFileInSwMuxItf.SetPlayList(m_TsFileInIdx, pli);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetPlayList() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));

                // So we don't have to read it back.
                m_CurPlayList = pli;
                // Resetting the file name and timestamp to their 'none' values detaches the new
                // list from any playlist file, since it was set directly.
                m_CurPlayListLastModified = DateTime.MinValue;
                m_CurPlayListFilename = "";

                m_bUpdateUI = true;
            }
        }

        private class FpiSetTsFilePositionMsgArgs
        {
            private int m_FileIid;
            private long m_Offset;
            private string m_ExceptionMsg;

            public int FileIid
            {
                get { return m_FileIid; }
                set { m_FileIid = value; }
            }

            public long Offset
            {
                get { return m_Offset; }
                set { m_Offset = value; }
            }

            public string ExceptionMsg
            {
                get { return m_ExceptionMsg; }
                set { m_ExceptionMsg = value; }
            }
        }

        /// <summary>
        /// Marshals a seek to a file id and byte offset onto the UI thread, re-raising any failure
        /// as TsFilePlayerException.
        /// </summary>
        public virtual void FpiSetTsFilePosition(int fileIid, long byteOffset)
        {
            // Need to do it in UI-thread
            FpiSetTsFilePositionMsgArgs arg = new FpiSetTsFilePositionMsgArgs();
            arg.FileIid = fileIid;
            arg.Offset = byteOffset;
            arg.ExceptionMsg = "";
            object[] oargs = { arg };
            m_gTsFileInContextUi.Invoke(new FihMsgHandler(FpiSetTsFilePositionMsgHndler), oargs);

            if (arg.ExceptionMsg != "")
                throw new TsFilePlayerException(arg.ExceptionMsg);
        }

        private void FpiSetTsFilePositionMsgHndler(object inArgs)
        {
            FpiSetTsFilePositionMsgArgs args = (FpiSetTsFilePositionMsgArgs)inArgs;
            try
            {
                IntFpiSetTsFilePosition(args.FileIid, args.Offset);
            }
            catch (System.Exception ex)
            {
                args.ExceptionMsg = ex.Message;
            }
        }

        private class FpiSetTsPlayRateMsgArgs
        {
            private GarleRio.Mux.CommonTypes.BitrateType m_TsRate;
            private string m_ExceptionMsg;

            public GarleRio.Mux.CommonTypes.BitrateType TsRate
            {
                get { return m_TsRate; }
                set { m_TsRate = value; }
            }

            public string ExceptionMsg
            {
                get { return m_ExceptionMsg; }
                set { m_ExceptionMsg = value; }
            }
        }

        /// <summary>
        /// Marshals a bitrate change onto the UI thread; IntFpiSetTsPlayRate receives the
        /// BitrateType unchanged.
        /// </summary>
        public virtual void FpiSetTsPlayRate(GarleRio.Mux.CommonTypes.BitrateType tsRate)
        {
            // Need to do it in UI-thread
            FpiSetTsPlayRateMsgArgs arg = new FpiSetTsPlayRateMsgArgs();
            arg.TsRate = tsRate;
            arg.ExceptionMsg = "";
            object[] oargs = { arg };
            m_gTsFileInContextUi.Invoke(new FihMsgHandler(FpiSetTsPlayRateMsgHndler), oargs);
            if (arg.ExceptionMsg != "")
                throw new TsFilePlayerException(arg.ExceptionMsg);
        }

        private void FpiSetTsPlayRateMsgHndler(object inArgs)
        {
            FpiSetTsPlayRateMsgArgs args = (FpiSetTsPlayRateMsgArgs)inArgs;
            try
            {
                BitrateType bitrate = args.TsRate;

                IntFpiSetTsPlayRate(bitrate);
            }
            catch (System.Exception ex)
            {
                args.ExceptionMsg = ex.Message;
            }
        }

        //
        // Destructor
        //
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Both branches call CleanUp, so the disposing flag does not change what is released.
            if (disposing)
            {
                // Both managed and unmanaged resources
                CleanUp();
            }
            else
            {
                // Only touch unmanaged resources
                CleanUp();
            }
        }

        public void Dispose()
        {
            // SuppressFinalize tells the runtime not to finalize this object after explicit
            // disposal, and KeepAlive keeps it reachable until that call has run.
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }

}
