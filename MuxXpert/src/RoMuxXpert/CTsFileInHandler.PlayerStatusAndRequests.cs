using System;
using System.IO;
using System.Xml;

using RemuxControls;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.TsFilePlayerItf;

namespace RoMuxXpert
{
    public partial class CTsFileInHandler
    {
        // Runs a message or Fpi* request in the UI-thread
        private delegate void FihMsgHandler(object inArgs);

        ITsFileIn00.FilePlayInfoType[]                  m_CurFilePlayInfo;          // Last play info seen per play-list item, for the UI
        /// <summary>
        /// DoSomethingUI compares this to m_CurPlayList by reference, not by content, so assigning
        /// any new array to m_CurPlayList makes it rebuild m_CurFilePlayInfo.
        /// </summary>
        ITsFileIn00.PlayListItemType[]                  m_CurFilePlayInfoList;      // The play-list that m_CurFilePlayInfo is for

        //
        // Set the file input parameters of the configuration (worker-thread): a play-list
        // file or a play list with its play settings
        //
        private void SetFileInPars(RemuxConfigDataTypes.TsInParsType tsInPars)
        {
            // The caller must pass file input parameters; any other TsInParsType makes this cast
            // throw InvalidCastException.
            RemuxConfigDataTypes.FileInParsType fileInPars = (RemuxConfigDataTypes.FileInParsType)tsInPars;

            // A play-list file wins over an inline play list: its content is applied and the
            // method returns without touching the inline list or the play settings below.
            if (fileInPars.PlayListFile != null && fileInPars.PlayListFile != "")
            {
                XmlDocument playListXmlDoc = new XmlDocument();
                playListXmlDoc.Load(fileInPars.PlayListFile);
                SetPlayListFileContent(playListXmlDoc, m_gTsFileInControlItfWork);
                m_CurPlayListFilename = fileInPars.PlayListFile;
                // The stored write time is the baseline CheckPlayListFile compares against, so
                // later edits to this file are picked up and applied.
                m_CurPlayListLastModified = File.GetLastWriteTime(fileInPars.PlayListFile);
                return;
            }
            // Without a file and without a play list there is nothing to apply, and the current
            // player state is left as it is.
            if (fileInPars.PlayList == null)
                return;

            RemuxConfigDataTypes.PlayListType cfgPlayList = (RemuxConfigDataTypes.PlayListType)fileInPars.PlayList;
            RemuxConfigDataTypes.PlayListItemType[] cfgItems = cfgPlayList.PlayListItems;
            // A play list with no item array becomes an empty array of length 0, not null, so the
            // loop is skipped and an empty list is validated below.
            int nrItems = (cfgItems == null) ? 0 : cfgItems.Length;
            ITsFileIn00.PlayListItemType[] playList = new ITsFileIn00.PlayListItemType[nrItems];
            for (int i = 0; i < nrItems; i++)
            {
                playList[i].gFilename = cfgItems[i].Filename;
                playList[i].iFileIid = cfgItems[i].FileIid;
                playList[i].iFileBitrate = cfgItems[i].Bitrate.m_Bitrate;
                playList[i].bVarTsRate = cfgItems[i].VarTsRate;
                playList[i].liFileStartPosition = cfgItems[i].StartPosition;
                playList[i].liFileEndPosition = cfgItems[i].EndPosition;
                playList[i].iFileNrLoops = cfgItems[i].NrLoops;
                // The configuration holds local time and the player takes UTC; a missing start
                // time stays null.
                if (cfgItems[i].LocalStartTime != null)
                    playList[i].gUtcStartTime = ((DateTime)cfgItems[i].LocalStartTime).ToUniversalTime();
                else
                    playList[i].gUtcStartTime = null;
            }

            lock (m_Lock)
            {
                // An invalid list is replaced by null, which is then handed to SetPlayList below.
                if (!PlayListIsValid(playList))
                    playList = null;
                // When the new list is not an allowed update of the current one, the player's list
                // is cleared first, so the following SetPlayList loads it from scratch.
                if (!ValidPlayListUpdate(playList, m_CurPlayList))
                    m_gTsFileInControlItfWork.SetPlayList(m_TsFileInIdx, null);

                int iErrorCode = m_gTsFileInControlItfWork.SetPlayList(m_TsFileInIdx, playList);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetPlayList() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                // Stored only after the player accepted it, so on failure m_CurPlayList still
                // describes what the player holds.
                m_CurPlayList = playList;
                // An inline list ends play-list file mode: an empty filename makes
                // CheckPlayListFile return at once, so the old file is no longer watched.
                m_CurPlayListFilename = "";
                m_CurPlayListLastModified = DateTime.MinValue;

                iErrorCode = m_gTsFileInControlItfWork.SetFilePlayPause(m_TsFileInIdx, cfgPlayList.Play);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetFilePlayPause() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                m_CurPlayPause = cfgPlayList.Play;

                // Loop file overrides the loop list setting
                ITsFileIn00.LoopModeType curLoopMode = ITsFileIn00.LoopModeType.None;
                // Loop file is checked first, so with both LoopFile and LoopList true the mode is
                // File; with neither it stays None.
                if (cfgPlayList.LoopFile)
                    curLoopMode = ITsFileIn00.LoopModeType.File;
                else if (cfgPlayList.LoopList)
                    curLoopMode = ITsFileIn00.LoopModeType.List;
                iErrorCode = m_gTsFileInControlItfWork.SetFileLoopMode(m_TsFileInIdx, curLoopMode);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetFileLoopMode() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                m_CurLoopMode = curLoopMode;
                // Makes the next DoSomethingUI push the list, play/pause and loop mode to the UI
                // and tell remote clients, even if the player status did not change.
                m_bUpdateUI = true;
            }
        }

        //
        // Reload the play-list file when it has been modified (worker-thread)
        //
        private void CheckPlayListFile()
        {
            // Read once into a local so the empty check, the exists check and the reload all use
            // the same name even if another thread changes the field meanwhile.
            string playListFilename = m_CurPlayListFilename;
            // An empty name means an inline play list is in use; a deleted file is skipped rather
            // than raising an error, and is checked again on the next call.
            if (playListFilename == "" || !File.Exists(playListFilename))
                return;

            DateTime lastModified = File.GetLastWriteTime(playListFilename);
            // Equal times mean no edit since the last load. Any other value, older included,
            // triggers a reload.
            if (lastModified == m_CurPlayListLastModified)
                return;

            XmlDocument playListXmlDoc = new XmlDocument();
            playListXmlDoc.Load(playListFilename);
            SetPlayListFileContent(playListXmlDoc, m_gTsFileInControlItfWork);
            // Set only after a successful load, so if the file is half-written and Load throws,
            // the next call sees the old time again and retries.
            m_CurPlayListLastModified = lastModified;
        }

        //
        // UI poll: read the player status, show it and tell the remote clients when it changed
        //
        public override void DoSomethingUI()
        {
            // After stop the player interfaces are no longer polled.
            if (m_bStop)
                return;

            try
            {
                lock (m_Lock)
                {
                    ITsFileIn00.PlayerStatusType playerStatus = ITsFileIn00.PlayerStatusType.Idle;
                    bool bActivePosition = false;
                    int fileIid = 0, numLoops = 0, tsBitrate = 0;
                    long position = 0, fileSize = 0;
                    System.ValueType playInfo = null;
                    int iErrorCode = m_gTsFileInSwMuxItf.GetFilePlayStatusInfo(m_TsFileInIdx, ref playerStatus,
                                                                               ref tsBitrate, ref bActivePosition,
                                                                               ref fileIid, ref fileSize,
                                                                               ref numLoops, ref position, ref playInfo);
                    if (iErrorCode != 0)
                        throw new RemuxException("TsFileIn::GetFilePlayStatusInfo() Failure, " +
                                                 "ErrorCode : " + iErrorCode.ToString("X"));

                    // The event handler's flag catches a status that changed and changed back
                    // between two polls, which the compare with m_PlayerStatus alone would miss.
                    bool bChanged = m_gITsFileInEventHandler.GetPlayingStatusChanged() ||
                                    playerStatus != m_PlayerStatus;
                    m_PlayerStatus = playerStatus;

                    // Reference for the position shown between the polls
                    m_RefFilePosTime = DateTime.UtcNow;
                    // Reference point for DoSomethingFastUI: it adds elapsed time since
                    // m_RefFilePosTime times m_iBitrate to this position.
                    m_liRefFilePosition = position;
                    m_liFilePlaySize = fileSize;
                    m_iBitrate = tsBitrate;

                    // Keep the play info of the current item, the item before it has finished
                    int nrItems = (m_CurPlayList == null) ? 0 : m_CurPlayList.Length;
                    // Rebuilt on the first call or after the play list was replaced; every item
                    // starts from its play-list settings, with the requested start time kept apart
                    // from the player's own info.
                    if (m_CurFilePlayInfo == null || m_CurFilePlayInfoList != m_CurPlayList)
                    {
                        m_CurFilePlayInfoList = m_CurPlayList;
                        m_CurFilePlayInfo = new ITsFileIn00.FilePlayInfoType[nrItems];
                        for (int i = 0; i < nrItems; i++)
                        {
                            m_CurFilePlayInfo[i].gFilename = m_CurPlayList[i].gFilename;
                            m_CurFilePlayInfo[i].iFileIid = m_CurPlayList[i].iFileIid;
                            m_CurFilePlayInfo[i].iFileBitrate = m_CurPlayList[i].iFileBitrate;
                            m_CurFilePlayInfo[i].bVarTsRate = m_CurPlayList[i].bVarTsRate;
                            m_CurFilePlayInfo[i].liFileStartPosition = m_CurPlayList[i].liFileStartPosition;
                            m_CurFilePlayInfo[i].liFileEndPosition = m_CurPlayList[i].liFileEndPosition;
                            m_CurFilePlayInfo[i].iFileNrLoops = m_CurPlayList[i].iFileNrLoops;
                            m_CurFilePlayInfo[i].gRequestedUtcStartTime = m_CurPlayList[i].gUtcStartTime;
                        }
                        // A new list always needs to be redrawn, even when the player status is
                        // unchanged.
                        bChanged = true;
                    }
                    // playInfo describes only the item now playing; other items keep the last info
                    // seen for them.
                    if (playInfo != null)
                    {
                        ITsFileIn00.FilePlayInfoType curInfo = (ITsFileIn00.FilePlayInfoType)playInfo;
                        m_bVarTsRate = curInfo.bVarTsRate;
                        for (int i = 0; i < nrItems; i++)
                        {
                            // The playing item is found by FileIid. Any other item still shown as
                            // Playing was left by the player and is marked Finished; e.g. items 1,
                            // 2, 3 with item 1 Playing and info for item 2 give item 1 Finished
                            // and item 2 the new info.
                            if (m_CurFilePlayInfo[i].iFileIid == curInfo.iFileIid)
                                m_CurFilePlayInfo[i] = curInfo;
                            else if (m_CurFilePlayInfo[i].FilePlayingStatus == ITsFileIn00.FilePlayingStatusType.Playing)
                                m_CurFilePlayInfo[i].FilePlayingStatus = ITsFileIn00.FilePlayingStatusType.Finished;
                        }
                    }

                    // Folds in the change requests set by SetFileInPars, the play-list handler and
                    // the IntFpi* setters, so one redraw covers them.
                    bChanged = bChanged || m_bUpdateUI;
                    if (bChanged)
                    {
                        LogTsIdType logTsId = m_gLogTsIdMapper.TopoInIdx2LogTsId(m_TsFileInIdx);
                        // Tells remote clients of the state change only when something changed,
                        // not on every poll.
                        m_RoTsFilePlayer.PlayerStateChanged(logTsId);
                    }

                    // Remote notification above does not depend on a UI control; everything here
                    // is skipped without one.
                    if (m_gTsFileInUiControl != null)
                    {
                        if (bChanged)
                        {
                            m_gTsFileInUiControl.SetPlayListInfo(m_CurFilePlayInfo);
                            // Play and pause are shown as opposite buttons from m_CurPlayPause;
                            // the second flag is always false.
                            m_gTsFileInUiControl.SetFilePlayValues(m_CurPlayPause, false, !m_CurPlayPause,
                                                                   m_CurLoopMode == ITsFileIn00.LoopModeType.File,
                                                                   m_CurLoopMode == ITsFileIn00.LoopModeType.List);
                            m_gTsFileInUiControl.SetBitrate(tsBitrate);
                            // With a variable TS rate the shown rate edit is left alone; with a
                            // fixed rate it follows the polled bitrate.
                            if (!m_bVarTsRate)
                                m_gTsFileInUiControl.UpdateBitrate(tsBitrate);
                        }
                        string filename = (playInfo != null) ? ((ITsFileIn00.FilePlayInfoType)playInfo).gFilename : "";
                        // State, filename, loop count, buffer flag and position are updated on
                        // every poll, not only on change, since they move while playing.
                        m_gTsFileInUiControl.SetPlayerState(playerStatus, filename, position);
                        m_gTsFileInUiControl.SetLoopCount(numLoops);
                        m_gTsFileInUiControl.SetStreamStatus(m_gITsFileInEventHandler.GetBufferUnderflowFlag());
                        m_gTsFileInUiControl.SetFilePosition(position, fileSize);
                        // Lets DoSomethingFastUI skip redrawing a position that was just shown.
                        m_liPrevFilePosition = position;
                    }
                    // Cleared even without a UI control, so one request for a redraw is used once.
                    m_bUpdateUI = false;

                    // The PID bitrates of the file played, every 10 seconds, as a TS input does
                    if (DateTime.UtcNow - m_LastTsBitrateUpdate > new TimeSpan(0, 0, 10))
                    {
                        // The timestamp is taken before the read, so a failing read waits another
                        // ten seconds before it is tried again.
                        m_LastTsBitrateUpdate = DateTime.UtcNow;
                        ITsFileIn00.BitrateInfoType[] pidBitrateInfos = null;
                        iErrorCode = m_gTsFileInSwMuxItf.GetAllPidBitrates(m_TsFileInIdx, ref pidBitrateInfos);
                        if (iErrorCode != 0)
                            throw new RemuxException("TsFileIn::GetAllPidBitrates() Failure, " +
                                                     "ErrorCode : " + iErrorCode.ToString("X"));
                        int[] pidBitrates = null;
                        CTypeConvertor.Convert2PidBitrates(pidBitrateInfos, ref pidBitrates);
                        if (m_gTsFileInUiControl != null)
                            m_gTsFileInUiControl.UpdateTsBitrateInfo(pidBitrates);
                        // The rates are reported for the logical TS id even when no UI control is
                        // shown.
                        m_RoTsInfo.SetTsRates(m_gLogTsIdMapper.TopoInIdx2LogTsId(m_TsFileInIdx), tsBitrate, pidBitrates);
                    }
                }
            }
            catch (System.Exception ex)
            {
                m_gLogging.EventLog("TS-File UI failure\n\t" + ex.Message.ToString());
                if (m_gLogging != null && m_gLogging.IsInLevel(5))
                    m_gLogging.DebugLog(5, "TS-File UI failure" + '\n' +
                        ex.Message.ToString() + "\n" + ex.StackTrace.ToString());
                // Any failure is logged and rethrown as RemuxException carrying only the message;
                // the original exception and stack trace are kept only in the debug log.
                throw new RemuxException(ex.Message.ToString());
            }
        }

        //
        // Fast UI poll: show a change of the player's status at once, else move the shown file
        // position on at the bitrate while playing
        //
        public void DoSomethingFastUI()
        {
            // A change of the player status is shown at once by a full poll, forced to redraw
            // through m_bUpdateUI.
            if (!m_bStop && m_gITsFileInEventHandler.GetPlayingStatusChanged())
            {
                m_bUpdateUI = true;
                DoSomethingUI();
                return;
            }
            // Only a playing file moves; paused, idle or stopped players keep the last shown
            // position.
            if (m_bStop || m_gTsFileInUiControl == null ||
                m_PlayerStatus != ITsFileIn00.PlayerStatusType.Playing)
                return;

            TimeSpan elapsed = DateTime.UtcNow - m_RefFilePosTime;
            // Bits per second divided by 8 gives bytes; e.g. reference 1,000,000, rate 8,000,000
            // and 0.5 s elapsed give 1,000,000 + 500,000 = 1,500,000. The product is computed as a
            // double, so a large bitrate does not overflow an int.
            long position = m_liRefFilePosition + (long)(elapsed.TotalSeconds * m_iBitrate / 8);
            // The estimate can run past the end of the file before the next poll, so it is clamped
            // to the file size.
            if (position > m_liFilePlaySize)
                position = m_liFilePlaySize;
            // Redraws only when the estimate moved, which keeps the fast poll cheap when the rate
            // is low.
            if (position != m_liPrevFilePosition)
            {
                m_gTsFileInUiControl.SetFilePosition(position, m_liFilePlaySize);
                m_liPrevFilePosition = position;
            }
        }

        //
        // Set the rate back to the bitrate of the file playing
        //
        private void DefaultBitrateEventHandler(object sender, EventArgs e)
        {
            // Without a play list there is no file bitrate to go back to.
            if (m_bStop || m_CurPlayList == null)
                return;

            lock (m_Lock)
            {
                // IntFpiGetPlayerInfo throws on a player error, so the handler fails without
                // changing the rate.
                int fileIid = ((PlayerInfoType)IntFpiGetPlayerInfo()).FileIid;
                // The first item whose FileIid matches the playing file gives the rate; if none
                // matches, the rate is left as it is.
                foreach (ITsFileIn00.PlayListItemType item in m_CurPlayList)
                {
                    if (item.iFileIid == fileIid)
                    {
                        // IntFpiSetTsPlayRate takes m_Lock again; C# locks can be re-entered on
                        // the same thread, so this nested lock does not block.
                        IntFpiSetTsPlayRate(new BitrateType(item.iFileBitrate));
                        if (!m_bVarTsRate)
                            m_gTsFileInUiControl.UpdateBitrate(item.iFileBitrate);
                        break;
                    }
                }
            }
        }

        //
        // Play-list edits from the UI: load or store a play-list file, a new play list
        // (add, modify, remove, move) or go to a file of the play list
        //
        private void FilePlayListEventHandler(object sender, RemuxControls.PlayList.NewPlayListEventArgs e)
        {
            // After stop every edit is refused, so the UI can undo it.
            if (m_bStop)
            {
                e.Accepted = false;
                return;
            }

            // Requests are tried in a fixed order (load file, store file, new list, go to file),
            // and only the first that applies is handled.
            if (e.LoadPlayListFile != null)
            {
                XmlDocument playListXmlDoc = new XmlDocument();
                playListXmlDoc.Load(e.LoadPlayListFile);
                // Loaded outside m_Lock through the UI-thread interface.
                SetPlayListFileContent(playListXmlDoc, m_gTsFileInSwMuxItf);
                m_CurPlayListFilename = e.LoadPlayListFile;
                m_CurPlayListLastModified = File.GetLastWriteTime(e.LoadPlayListFile);
                // Accepted only when a play list is current after the load.
                e.Accepted = (m_CurPlayList != null);
                return;
            }

            lock (m_Lock)
            {
                int iErrorCode;
                if (e.StorePlayListFile != null)
                {
                    XmlDocument playListXmlDoc = new XmlDocument();
                    XmlElement root = playListXmlDoc.CreateElement("PlayList");
                    playListXmlDoc.AppendChild(root);
                    // With no play list an empty array is used, so the file gets a PlayList root
                    // with only PlaySettings.
                    ITsFileIn00.PlayListItemType[] playList = m_CurPlayList ?? new ITsFileIn00.PlayListItemType[0];
                    foreach (ITsFileIn00.PlayListItemType item in playList)
                    {
                        XmlElement itemElem = playListXmlDoc.CreateElement("PlayListItem");
                        itemElem.SetAttribute("Filename", item.gFilename);
                        itemElem.SetAttribute("FileIid", item.iFileIid.ToString());
                        itemElem.SetAttribute("Bitrate", item.iFileBitrate.ToString());
                        // XmlConvert writes the booleans as "true" or "false".
                        itemElem.SetAttribute("VarTsRate", XmlConvert.ToString(item.bVarTsRate));
                        itemElem.SetAttribute("StartPosition", item.liFileStartPosition.ToString());
                        itemElem.SetAttribute("EndPosition", item.liFileEndPosition.ToString());
                        itemElem.SetAttribute("NrLoops", item.iFileNrLoops.ToString());
                        // Start times are stored in local time in the sortable "s" form without a
                        // zone, matching the configuration's local start time; items without one
                        // get no attribute.
                        if (item.gUtcStartTime != null)
                            itemElem.SetAttribute("LocalStartTime",
                                ((DateTime)item.gUtcStartTime).ToLocalTime().ToString("s"));
                        root.AppendChild(itemElem);
                    }
                    XmlElement playSettings = playListXmlDoc.CreateElement("PlaySettings");
                    playSettings.SetAttribute("Play", XmlConvert.ToString(m_CurPlayPause));
                    // Loop mode is split back into two flags, at most one of them true, as
                    // SetFileInPars reads LoopFile and LoopList.
                    playSettings.SetAttribute("Loop", XmlConvert.ToString(m_CurLoopMode == ITsFileIn00.LoopModeType.File));
                    playSettings.SetAttribute("LoopList", XmlConvert.ToString(m_CurLoopMode == ITsFileIn00.LoopModeType.List));
                    root.AppendChild(playSettings);
                    playListXmlDoc.Save(e.StorePlayListFile);
                    e.Accepted = true;
                }
                else if (e.PlayList != null)
                {
                    // An invalid list is refused and the player and m_CurPlayList are left
                    // untouched.
                    if (!PlayListIsValid(e.PlayList))
                    {
                        e.Accepted = false;
                        return;
                    }
                    if (!ValidPlayListUpdate(e.PlayList, m_CurPlayList))
                        m_gTsFileInSwMuxItf.SetPlayList(m_TsFileInIdx, null);
                    iErrorCode = m_gTsFileInSwMuxItf.SetPlayList(m_TsFileInIdx, e.PlayList);
                    if (iErrorCode != 0)
                        throw new RemuxException("TsFileIn::SetPlayList() Failure, " +
                                                 "ErrorCode : " + iErrorCode.ToString("X"));
                    // A copy of the array, so later changes to the UI's own array do not change
                    // m_CurPlayList. The new reference also makes DoSomethingUI rebuild its play
                    // info.
                    m_CurPlayList = (ITsFileIn00.PlayListItemType[])e.PlayList.Clone();
                    // Like an inline configured list, a list edited in the UI ends play-list file
                    // mode, so the file is no longer reloaded when it changes.
                    m_CurPlayListFilename = "";
                    m_CurPlayListLastModified = DateTime.MinValue;
                    m_bUpdateUI = true;
                    e.Accepted = true;
                }
                else
                {
                    // Goto file
                    iErrorCode = m_gTsFileInSwMuxItf.SetFilePlayPosition(m_TsFileInIdx, e.FileIid, 0);
                    // Goto starts the file with this FileIid at byte 0; a player error is reported
                    // as not accepted instead of thrown.
                    e.Accepted = (iErrorCode == 0);
                }
            }
        }

        //
        // Player mode and state as the remote control tells them
        //
        private RemoteControl.PlayerMode GetPlayerMode()
        {
            RemoteControl.PlayerMode playerMode = new RemoteControl.PlayerMode();
            // Continuity counters and PCRs are adapted (Init), TDT/TOT not
            playerMode.AdaptCtyCtr = true;
            playerMode.AdaptPcrTs = true;
            playerMode.AdaptTdtTot = false;
            lock (m_Lock)
            {
                // List looping maps to a loop-program mode; file looping and no looping each have
                // one mode for a single file (m_SingleFile) and another for a play list.
                if (m_CurLoopMode == ITsFileIn00.LoopModeType.List)
                    playerMode.LoopMode = RemoteControl.LoopMode.LoopModeLoopProgram;
                else if (m_CurLoopMode == ITsFileIn00.LoopModeType.File)
                    playerMode.LoopMode = m_SingleFile ? RemoteControl.LoopMode.LoopModeFileLoop
                                                       : RemoteControl.LoopMode.LoopModeFileLoopProgramLoop;
                else
                    playerMode.LoopMode = m_SingleFile ? RemoteControl.LoopMode.LoopModeNone
                                                       : RemoteControl.LoopMode.LoopModeNoLoop;
            }
            return playerMode;
        }

        private RemoteControl.PlayerState GetPlayerState()
        {
            PlayerInfoType playerInfo = (PlayerInfoType)IntFpiGetPlayerInfo();
            RemoteControl.PlayerState playerState = new RemoteControl.PlayerState();
            // Both conversions cast by numeric value, so the values of PlayerInfoType.State must
            // match those of PlayerMainState; the sub state carries the FileIid of the playing
            // file.
            playerState.MainState = (RemoteControl.PlayerMainState)playerInfo.State;
            playerState.SubState = playerInfo.FileIid;
            return playerState;
        }

        //
        // Remote control requests (UI-thread)
        //
        private RemoteControl.ResultCode RmcGetFileStatus(ref RemoteControl.FileStatus fileStatus)
        {
            ITsFileIn00.PlayerStatusType playerStatus = ITsFileIn00.PlayerStatusType.Idle;
            bool bActivePosition = false;
            int fileIid = 0, numLoops = 0, tsBitrate = 0;
            long position = 0, fileSize = 0;
            System.ValueType playInfo = null;
            int iErrorCode = m_gTsFileInSwMuxItf.GetFilePlayStatusInfo(m_TsFileInIdx, ref playerStatus,
                                                                       ref tsBitrate, ref bActivePosition,
                                                                       ref fileIid, ref fileSize,
                                                                       ref numLoops, ref position, ref playInfo);
            // Any player error is reported to the remote client as "not started" instead of
            // thrown.
            if (iErrorCode != 0)
                return RemoteControl.ResultCode.TsFileNotStarted;

            // With no file playing the status stays FileClosed.
            fileStatus = RemoteControl.FileStatus.FileClosed;
            if (playInfo != null)
            {
                switch (((ITsFileIn00.FilePlayInfoType)playInfo).FileStatus)
                {
                    case ITsFileIn00.FileStatusType.TS188: fileStatus = RemoteControl.FileStatus.Ts188; break;
                    case ITsFileIn00.FileStatusType.TS204: fileStatus = RemoteControl.FileStatus.Ts204; break;
                    case ITsFileIn00.FileStatusType.TS192: fileStatus = RemoteControl.FileStatus.Ts192; break;
                    case ITsFileIn00.FileStatusType.TsInvalid: fileStatus = RemoteControl.FileStatus.TsInvalid; break;
                    case ITsFileIn00.FileStatusType.NotFound: fileStatus = RemoteControl.FileStatus.NotFound; break;
                    // File status values without a remote counterpart are reported as Unknown.
                    default: fileStatus = RemoteControl.FileStatus.Unknown; break;
                }
            }
            return RemoteControl.ResultCode.Success;
        }

        private RemoteControl.ResultCode RmcGetPlayerInfo(ref RemoteControl.PlayerInfo playerInfo)
        {
            ITsFileIn00.PlayerStatusType playerStatus = ITsFileIn00.PlayerStatusType.Idle;
            bool bActivePosition = false;
            int fileIid = 0, numLoops = 0, tsBitrate = 0;
            long position = 0, fileSize = 0;
            System.ValueType playInfo = null;
            int iErrorCode = m_gTsFileInSwMuxItf.GetFilePlayStatusInfo(m_TsFileInIdx, ref playerStatus,
                                                                       ref tsBitrate, ref bActivePosition,
                                                                       ref fileIid, ref fileSize,
                                                                       ref numLoops, ref position, ref playInfo);
            // Without a playing file there is no filename to report, so this also counts as not
            // started.
            if (iErrorCode != 0 || playInfo == null)
                return RemoteControl.ResultCode.TsFileNotStarted;

            playerInfo.Filename = ((ITsFileIn00.FilePlayInfoType)playInfo).gFilename;
            playerInfo.FileIid = fileIid;
            playerInfo.FileRate = tsBitrate;
            playerInfo.ByteOffset = position;
            playerInfo.FileSize = fileSize;
            return RemoteControl.ResultCode.Success;
        }

        private RemoteControl.ResultCode RmcGetPlayList(ref RemoteControl.PlayListItem[] playList)
        {
            // IntFpiGetPlayList returns an empty array when there is no list, so an empty list is
            // reported, not null.
            GarleRio.Mux.MuxConfigItf.In.PlayListItemType[] curPlayList = IntFpiGetPlayList();
            playList = new RemoteControl.PlayListItem[curPlayList.Length];
            for (int i = 0; i < curPlayList.Length; i++)
            {
                // The remote item has no start time, so LocalStartTime from the play list is not
                // passed on.
                playList[i].Filename = curPlayList[i].Filename;
                playList[i].FileIid = curPlayList[i].FileIid;
                playList[i].Bitrate = curPlayList[i].Bitrate.m_Bitrate;
                playList[i].VarTsRate = curPlayList[i].VarTsRate;
                playList[i].StartPosition = curPlayList[i].StartPosition;
                playList[i].EndPosition = curPlayList[i].EndPosition;
                playList[i].NrLoops = curPlayList[i].NrLoops;
            }
            return RemoteControl.ResultCode.Success;
        }

        private RemoteControl.ResultCode RmcGetTsFile(ref string filename)
        {
            RemoteControl.PlayerInfo playerInfo = new RemoteControl.PlayerInfo();
            // On failure the filename is whatever the fresh PlayerInfo held, returned along with
            // the error result.
            RemoteControl.ResultCode result = RmcGetPlayerInfo(ref playerInfo);
            filename = playerInfo.Filename;
            return result;
        }

        private RemoteControl.ResultCode RmcPlayerCommand(RemoteControl.PlayerCommand playerCommand)
        {
            // Stop holds the file as the Stop button does
            if (playerCommand == RemoteControl.PlayerCommand.Play)
                IntFpiPlayerCommand(GarleRio.Mux.TsFilePlayerItf.PlayerCommand.Play);
            else
                IntFpiPlayerCommand(GarleRio.Mux.TsFilePlayerItf.PlayerCommand.Pause);
            // Success is returned without checking the result; a player error thrown by
            // IntFpiPlayerCommand reaches the caller as an exception.
            return RemoteControl.ResultCode.Success;
        }

        private RemoteControl.ResultCode RmcSetPlayList(RemoteControl.PlayListItem[] playList)
        {
            // A null list becomes an empty one, which is passed on as a list with no items.
            int nrItems = (playList == null) ? 0 : playList.Length;
            GarleRio.Mux.MuxConfigItf.In.PlayListItemType[] newPlayList =
                new GarleRio.Mux.MuxConfigItf.In.PlayListItemType[nrItems];
            for (int i = 0; i < nrItems; i++)
            {
                // No start time is given, so items set by a remote client start when the list
                // reaches them.
                newPlayList[i] = new GarleRio.Mux.MuxConfigItf.In.PlayListItemType(
                    playList[i].Filename, playList[i].FileIid, new BitrateType(playList[i].Bitrate),
                    playList[i].VarTsRate, playList[i].StartPosition, playList[i].EndPosition, playList[i].NrLoops);
            }
            try
            {
                IntFpiSetPlayList(newPlayList);
            }
            catch (RemuxException)
            {
                // Only RemuxException becomes BadValue; other exceptions reach the caller.
                return RemoteControl.ResultCode.BadValue;
            }
            return RemoteControl.ResultCode.Success;
        }

        private RemoteControl.ResultCode RmcSetTsFile(string filename)
        {
            // A play list of the one file, at the rate playing now
            int fileRate = 0;
            // The result code of the rate read is ignored, and the new file is played at whatever
            // fileRate holds afterwards.
            RmcGetTsFileRate(ref fileRate);
            RemoteControl.PlayListItem[] playList = new RemoteControl.PlayListItem[1];
            playList[0].Filename = filename;
            // Each call takes the next generated FileIid, so two files set one after the other
            // never share an IID; the remaining item fields keep their defaults.
            playList[0].FileIid = m_iGenerateFileIid;
            m_iGenerateFileIid++;
            playList[0].Bitrate = fileRate;
            return RmcSetPlayList(playList);
        }

        private RemoteControl.ResultCode RmcSetTsFilePosition(int fileIid, long byteOffset)
        {
            try
            {
                IntFpiSetTsFilePosition(fileIid, byteOffset);
            }
            catch (RemuxException)
            {
                // A player error, e.g. an unknown FileIid or an offset the player rejects, is
                // reported as BadValue.
                return RemoteControl.ResultCode.BadValue;
            }
            return RemoteControl.ResultCode.Success;
        }

        private RemoteControl.ResultCode RmcSetTsFileRate(int fileRate)
        {
            try
            {
                IntFpiSetTsPlayRate(new BitrateType(fileRate));
            }
            catch (RemuxException)
            {
                return RemoteControl.ResultCode.BadValue;
            }
            return RemoteControl.ResultCode.Success;
        }

        //
        // Remoting requests (UI-thread)
        //
        private System.ValueType IntFpiGetPlayerInfo()
        {
            // Not locked: it only reads the player and m_CurLoopMode.
            ITsFileIn00.PlayerStatusType playerStatus = ITsFileIn00.PlayerStatusType.Idle;
            bool bActivePosition = false;
            int fileIid = 0, numLoops = 0, tsBitrate = 0;
            long position = 0, fileSize = 0;
            System.ValueType playInfo = null;
            int iErrorCode = m_gTsFileInSwMuxItf.GetFilePlayStatusInfo(m_TsFileInIdx, ref playerStatus,
                                                                       ref tsBitrate, ref bActivePosition,
                                                                       ref fileIid, ref fileSize,
                                                                       ref numLoops, ref position, ref playInfo);
            // Unlike the Rmc* readers this throws on a player error, so callers such as
            // DefaultBitrateEventHandler and GetPlayerState get an exception.
            if (iErrorCode != 0)
                throw new RemuxException("TsFileIn::GetFilePlayStatusInfo() Failure, " +
                                         "ErrorCode : " + iErrorCode.ToString("X"));

            PlayerInfoType playerInfo = new PlayerInfoType();
            // State and loop mode are cast by numeric value between the player, configuration and
            // remoting enums.
            playerInfo.State = (GarleRio.Mux.TsFilePlayerItf.PlayerState)playerStatus;
            playerInfo.LoopMode = (PlayerLoopMode)m_CurLoopMode;
            playerInfo.TsPlayRate = new BitrateType(tsBitrate);
            playerInfo.FileIid = fileIid;
            playerInfo.ByteOffset = position;
            // Returned boxed as ValueType; callers cast it back to PlayerInfoType.
            return playerInfo;
        }

        private GarleRio.Mux.MuxConfigItf.In.PlayListItemType[] IntFpiGetPlayList()
        {
            lock (m_Lock)
            {
                // Converts the current list under m_Lock so a concurrent replacement cannot change
                // it halfway; with no list the result is an empty array.
                int nrItems = (m_CurPlayList == null) ? 0 : m_CurPlayList.Length;
                GarleRio.Mux.MuxConfigItf.In.PlayListItemType[] playList =
                    new GarleRio.Mux.MuxConfigItf.In.PlayListItemType[nrItems];
                for (int i = 0; i < nrItems; i++)
                {
                    ITsFileIn00.PlayListItemType item = m_CurPlayList[i];
                    playList[i] = new GarleRio.Mux.MuxConfigItf.In.PlayListItemType(
                        item.gFilename, item.iFileIid, new BitrateType(item.iFileBitrate), item.bVarTsRate,
                        item.liFileStartPosition, item.liFileEndPosition, item.iFileNrLoops);
                    if (item.gUtcStartTime != null)
                        playList[i].LocalStartTime = ((DateTime)item.gUtcStartTime).ToLocalTime();
                }
                return playList;
            }
        }

        private void IntFpiPlayerCommand(GarleRio.Mux.TsFilePlayerItf.PlayerCommand playerCommand)
        {
            // Every command other than Play pauses.
            bool bPlay = (playerCommand == GarleRio.Mux.TsFilePlayerItf.PlayerCommand.Play);
            lock (m_Lock)
            {
                int iErrorCode = m_gTsFileInSwMuxItf.SetFilePlayPause(m_TsFileInIdx, bPlay);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetFilePlayPause() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                // Recorded only after the player accepted it, so the UI and stored play-list files
                // show the real state.
                m_CurPlayPause = bPlay;
                m_bUpdateUI = true;
            }
        }

        private void IntFpiSetTsFilePosition(int fileIid, long byteOffset)
        {
            lock (m_Lock)
            {
                int iErrorCode = m_gTsFileInSwMuxItf.SetFilePlayPosition(m_TsFileInIdx, fileIid, byteOffset);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetFilePlayPosition() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                // Resets the reference of DoSomethingFastUI at once, so the shown position jumps
                // to the new offset instead of waiting for the next poll.
                m_RefFilePosTime = DateTime.UtcNow;
                m_liRefFilePosition = byteOffset;
                m_bUpdateUI = true;
            }
        }

        private void IntFpiSetTsPlayRate(BitrateType tsRate)
        {
            lock (m_Lock)
            {
                // Only the player and the rate field of the UI change here; m_iBitrate, used by
                // the position estimate, takes the new rate on the next DoSomethingUI poll.
                int iErrorCode = m_gTsFileInSwMuxItf.SetFileBitrate(m_TsFileInIdx, tsRate.m_Bitrate);
                if (iErrorCode != 0)
                    throw new RemuxException("TsFileIn::SetFileBitrate() Failure, " +
                                             "ErrorCode : " + iErrorCode.ToString("X"));
                if (m_gTsFileInUiControl != null)
                    m_gTsFileInUiControl.SetBitrate(tsRate.m_Bitrate);
            }
        }
    }
}
