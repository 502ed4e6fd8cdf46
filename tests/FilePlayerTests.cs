/*
 * Drives the transport-stream file player end to end, as a user, the remote control and the remote
 * API would, and checks that all three see the same player state. Each test builds a Player, which
 * puts the UI control on a shown form, initialises a CTsFileInHandler with it and keeps the log
 * messages. Calls that need the UI thread run on a pool thread through Player.Wait, while the test
 * thread keeps pumping the UI polls. Private controls are reached by reflection, and temporary TS
 * files of 188-byte packets are made for each test and deleted at its end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.TsFilePlayerItf;
using GarleRio.RemuxCommon;
using RemoteControl;
using RemuxControls;
using RmxRemotingTsFilePlayer;
using RoMuxXpert;
using Xunit;
using ApiItem = GarleRio.Mux.MuxConfigItf.In.PlayListItemType;

public class FilePlayerTests
{
    /// <summary>
    /// Includes non-public instance members so that Field and Call can reach the private child
    /// controls and handlers of the UI.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
    /// <summary>
    /// Reads an instance field by name and casts it to T. A misspelled name leaves GetField null,
    /// so the read fails with an exception rather than giving a default.
    /// </summary>
    static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);
    /// <summary>
    /// Invokes an instance method by name; the name must match a single method, since GetMethod
    /// throws on an ambiguous overload.
    /// </summary>
    static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, Any).Invoke(o, args);

    // A TS file of 188-byte null packets
    static string TsFile(int packets)
    {
        // A GUID in the name keeps files from parallel or earlier runs apart; the caller deletes
        // the file.
        string file = Path.Combine(Path.GetTempPath(), "fp_" + Guid.NewGuid().ToString("N") + ".ts");
        // Every packet is the same 188 bytes, so a file of N packets is N × 188 bytes long; 2000
        // packets make 376,000 bytes, which the byte-offset ranges in the tests count on.
        byte[] p = new byte[188];
        p[0] = 0x47; p[1] = 0x1F; p[2] = 0xFF; p[3] = 0x10;
        using (FileStream fs = File.Create(file))
            for (int i = 0; i < packets; i++)
                fs.Write(p, 0, 188);
        return file;
    }

    /// <summary>
    /// One player under test, made of a form, its TsFileInControl and the handler bound to them;
    /// the log collects every message the handler reports, and tests search it for error texts.
    /// </summary>
    class Player : IDisposable
    {
        public readonly Form Form = new Form();
        public readonly TsFileInControl Ui = new TsFileInControl();
        public readonly CTsFileInHandler Handler = new CTsFileInHandler();
        public readonly List<string> Log = new List<string>();
        public readonly LogTsIdType LogTsId;
        /// <summary>
        /// Each test uses a different index, so each test's player has its own LogTsId.
        /// </summary>
        public readonly int Idx;

        public Player(int idx, RemuxConfigData.CRemuxConfigData config = null)
        {
            Idx = idx;
            // The control is placed on a shown form before the handler is initialised with it.
            Form.Controls.Add(Ui);
            Form.Show();
            var iunk = new IUnknownWrapper.CIUnknownRcw(new Guid(0xfa0d8fe0, 0x92d4, 0x11d4, 0xae, 0xb2, 0x00, 0x08, 0xc7, 0x72, 0xb7, 0xc4), 21);
            var mapper = new CLogTsIdMapper();
            // The log callback appends to Log, which is read later from the test thread.
            Handler.Init(iunk, Ui, Form, m => Log.Add(m), null, 0, mapper, config, idx);
            Handler.InitWorker(iunk);
            // The LogTsId from the same mapper the handler was given is the key that the remote
            // API calls below use.
            LogTsId = mapper.TopoInIdx2LogTsId(idx);
        }

        // The program's UI timer: the polls, and what other threads ask of the UI thread
        public void Poll()
        {
            Application.DoEvents();
            Handler.DoSomethingUI();
            Handler.DoSomethingFastUI();
        }

        /// <summary>
        /// Runs f on a pool thread and pumps Poll on this thread until it ends, so a call that
        /// waits for the UI thread gets served instead of blocking forever. A fault in f comes back
        /// from Result wrapped in an AggregateException.
        /// </summary>
        public T Wait<T>(Func<T> f)
        {
            Task<T> t = Task.Run(f);
            while (!t.IsCompleted)
                Poll();
            return t.Result;
        }

        /// <summary>
        /// Builds the request as the remote-control path would, converting the request's XML into a
        /// request message and a result code. It then lets the handler answer on a pool thread
        /// while the UI is pumped, and returns the response the handler set.
        /// </summary>
        public RcRespMsg Rmc(RcFilePlayerMsg msg, GenericFilePlayerReq req)
        {
            // As RemuxRemoteControl hands a message on: parsed from its XML text
            RcReqMsg reqMsg = null;
            int playerIdx = -1;
            ResultCode code = RcFilePlayerMsgConversion.ToReqMsg(msg, req.ToXml(), ref reqMsg, ref playerIdx);
            RcRespMsg resp = null;
            Wait(() => Handler.HandleRmcMsg(msg, reqMsg, code, ref resp));
            return resp;
        }

        /// <summary>
        /// Edits the play list through the control; tests check the Accepted flag of the returned
        /// arguments.
        /// </summary>
        public PlayList.NewPlayListEventArgs PlayListEdit(Action<PlayList.NewPlayListEventArgs> set) => Sample.PlayListEdit(Ui, set);

        /// <summary>
        /// Presses a named tool-strip button inside the private play control.
        /// </summary>
        public void Click(string button) => Field<ToolStripButton>(Field<FilePlay>(Ui, "filePlay1"), button).PerformClick();
        public int Shown => Field<TrackBar>(Field<FilePosition>(Ui, "filePosition1"), "FilePositionTrackBar").Value;
        /// <summary>
        /// Each row of the list view as "file name:status", taken from its text and first sub-item,
        /// for example "fp_….ts:Playing".
        /// </summary>
        public string[] ShownList => Field<ListView>(Field<PlayList>(Ui, "playList1"), "PlayListView").Items.Cast<ListViewItem>()
            .Select(i => i.Text + ":" + i.SubItems[1].Text).ToArray();

        /// <summary>
        /// The handler is disposed before the form that hosts its control is closed.
        /// </summary>
        public void Dispose()
        {
            Handler.Dispose();
            Form.Close();
        }
    }

    /// <summary>
    /// A play-list item of the UI interface with file, FileIid and bitrate only.
    /// </summary>
    static ITsFileIn00.PlayListItemType Item(string file, int iid, int rate) =>
        new ITsFileIn00.PlayListItemType { gFilename = file, iFileIid = iid, iFileBitrate = rate };

    [Fact]
    public void PlayListPlaysFromTheUiTheRemoteControlAndTheRemoteApi()
    {
        // a is 2000 packets and b is 500; stored is an empty temp file that the list is stored
        // into later.
        string a = TsFile(2000), b = TsFile(500), stored = Path.GetTempFileName();
        using (var p = new Player(31))
        {
            // A play list of two files, set from the play list's edit
            Assert.True(p.PlayListEdit(e => e.PlayList = new[] { Item(a, 1, 200000), Item(b, 2, 200000) }).Accepted);
            p.Poll();
            Assert.Equal(new[] { Path.GetFileName(a) + ":Playing", Path.GetFileName(b) + ":Waiting" }, p.ShownList);

            // Play, with the list looped; the position shown moves on
            p.Click("PlayStripButton1");
            // Two presses of the loop button are what leave the mode read back below as
            // LoopModeLoopProgram.
            p.Click("LoopToolStripButton4");
            p.Click("LoopToolStripButton4");
            // Gives playback time to move, so the position bar is past zero at the next poll.
            System.Threading.Thread.Sleep(300);
            p.Poll();
            var state = (GetPlayerStateResp)p.Rmc(RcFilePlayerMsg.GetPlayerState, new GetPlayerStateReq(1, 0));
            Assert.Equal(PlayerMainState.Playing, state.PlayerState.MainState);
            Assert.True(p.Shown > 0);
            var mode = (GetPlayerModeResp)p.Rmc(RcFilePlayerMsg.GetPlayerMode, new GetPlayerModeReq(1, 0));
            Assert.Equal(RemoteControl.LoopMode.LoopModeLoopProgram, mode.PlayerMode.LoopMode);

            // A seek to the middle of the first file, then a new rate typed in
            TrackBar bar = Field<TrackBar>(Field<FilePosition>(p.Ui, "filePosition1"), "FilePositionTrackBar");
            // Half of the bar is about packet 1000 of the 2000 in a. The accepted range of 1000 to
            // 1400 packets (188,000 to 263,200 bytes) allows for playback between the seek and the
            // read.
            bar.Value = bar.Maximum / 2;
            // Invokes the bar's private mouse-up handler with the bar as sender and no event
            // arguments, as releasing a drag would.
            Call(Field<FilePosition>(p.Ui, "filePosition1"), "FilePositionTrackBar_MouseUp", bar, null);
            PlayerInfoType info = p.Wait(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayerInfo(p.LogTsId));
            Assert.Equal(1, info.FileIid);
            Assert.InRange(info.ByteOffset, 1000 * 188, 1400 * 188);
            // A step of the bar from the keyboard seeks as well, with no mouse up to follow
            bar.Value = bar.Maximum * 3 / 4;
            Assert.InRange(p.Wait(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayerInfo(p.LogTsId)).ByteOffset, 1500 * 188, 1900 * 188);
            // The rate box takes text with thousands separators, and 1,504,000 becomes a play rate
            // of 1504000.
            Field<Rate>(p.Ui, "rate1").Controls.OfType<TextBox>().Single().Text = "1,504,000";
            Assert.Equal(1504000, p.Wait(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayerInfo(p.LogTsId)).TsPlayRate.m_Bitrate);
            // The default-rate button restores the item's own rate of 200000.
            Field<Button>(p.Ui, "btnDefaultRate").PerformClick();
            Assert.Equal(200000, p.Wait(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayerInfo(p.LogTsId)).TsPlayRate.m_Bitrate);

            // Pause holds the position
            p.Click("PauseStripButton2");
            // The offset read just after pause is the one that must still hold 200 ms later.
            long held = p.Wait(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayerInfo(p.LogTsId)).ByteOffset;
            System.Threading.Thread.Sleep(200);
            info = p.Wait(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayerInfo(p.LogTsId));
            Assert.Equal(GarleRio.Mux.TsFilePlayerItf.PlayerState.Paused, info.State);
            Assert.Equal(held, info.ByteOffset);
            // A held offset of at least 1000 packets shows the pause came after the seeks, not at
            // the start of the file.
            Assert.True(held >= 1000 * 188);

            // The play list stored to a file, an other list set, and the file loaded back
            Assert.True(p.PlayListEdit(e => e.StorePlayListFile = stored).Accepted);
            Assert.True(p.PlayListEdit(e => e.PlayList = new[] { Item(b, 5, 300000) }).Accepted);
            Assert.True(p.PlayListEdit(e => e.LoadPlayListFile = stored).Accepted);
            ApiItem[] list = p.Wait(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayList(p.LogTsId));
            // Full paths, FileIids and rates come back from the stored file as they were set.
            Assert.Equal(new[] { a + ":1:200000", b + ":2:200000" }, list.Select(i => i.Filename + ":" + i.FileIid + ":" + i.Bitrate.m_Bitrate));
            Assert.Equal(GarleRio.Mux.TsFilePlayerItf.PlayerState.Paused, p.Wait(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayerInfo(p.LogTsId)).State);

            // The remote control: a play list of the second file, played
            var item = new PlayListItem { Filename = b, FileIid = 7, Bitrate = 400000 };
            Assert.Equal(ResultCode.Success, p.Rmc(RcFilePlayerMsg.SetPlayList, new SetPlayListReq(1, 0, new[] { item })).Result);
            Assert.Equal(ResultCode.Success, p.Rmc(RcFilePlayerMsg.PlayerCommand, new PlayerCommandReq(1, 0, RemoteControl.PlayerCommand.Play)).Result);
            state = (GetPlayerStateResp)p.Rmc(RcFilePlayerMsg.GetPlayerState, new GetPlayerStateReq(1, 0));
            Assert.Equal(PlayerMainState.Playing, state.PlayerState.MainState);
            // The sub-state carries the FileIid of the item playing, here 7 from the
            // remote-control list.
            Assert.Equal(7, state.PlayerState.SubState);
            Assert.Equal(FileStatus.Ts188, ((GetFileStatusResp)p.Rmc(RcFilePlayerMsg.GetFileStatus, new GetFileStatusReq(1, 0))).FileStatus);

            // The remote API: a play list of the first file, paused, then played
            ITsFilePlayer api = RoTsFilePlayer.GetRoTsFilePlayer();
            // Each action returns 0 only because Wait needs a result type.
            p.Wait(() => { api.SetPlayList(p.LogTsId, new[] { new ApiItem(a, 9, new BitrateType(500000), false, 0, 0, 0) }); return 0; });
            p.Wait(() => { api.PlayerCommand(p.LogTsId, GarleRio.Mux.TsFilePlayerItf.PlayerCommand.Pause); return 0; });
            Assert.Equal(GarleRio.Mux.TsFilePlayerItf.PlayerState.Paused, p.Wait(() => api.GetPlayerInfo(p.LogTsId)).State);
            p.Wait(() => { api.PlayerCommand(p.LogTsId, GarleRio.Mux.TsFilePlayerItf.PlayerCommand.Play); return 0; });
            info = p.Wait(() => api.GetPlayerInfo(p.LogTsId));
            Assert.Equal(GarleRio.Mux.TsFilePlayerItf.PlayerState.Playing, info.State);
            Assert.Equal(9, info.FileIid);
            Assert.Equal(500000, info.TsPlayRate.m_Bitrate);
            p.Poll();
            // A list set through the API reaches the UI at the next poll.
            Assert.Equal(new[] { Path.GetFileName(a) + ":Playing" }, p.ShownList);

            // A file that does not exist is refused, with the player's message, and the list stays
            string missing = Path.Combine(Path.GetTempPath(), "missing.ts");
            item.Filename = missing;
            // The remote control answers a missing file with BadValue instead of an exception.
            Assert.Equal(ResultCode.BadValue, p.Rmc(RcFilePlayerMsg.SetPlayList, new SetPlayListReq(1, 0, new[] { item })).Result);
            // The API call throws; Wait surfaces it as an AggregateException whose inner exception
            // is the player's own.
            var ex = Assert.Throws<AggregateException>(() => p.Wait(() => { api.SetPlayList(p.LogTsId, new[] { new ApiItem(missing, 3, new BitrateType(500000), false, 0, 0, 0) }); return 0; }));
            Assert.IsType<TsFilePlayerException>(ex.InnerException);
            // Items are counted from 1 in the message.
            Assert.Contains("File :" + missing + " does not exist in Item: 1", p.Log);
            // After both refusals the player still holds the list of a set through the API.
            Assert.Equal(a, p.Wait(() => api.GetPlayList(p.LogTsId)).Single().Filename);
        }
        // The files are deleted only after the using block has disposed the player.
        File.Delete(a); File.Delete(b); File.Delete(stored);
    }

    /// <summary>
    /// Reads the player's info through the remote API while the UI is pumped.
    /// </summary>
    static PlayerInfoType Info(Player p) => p.Wait(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayerInfo(p.LogTsId));

    // A Goto shows at the next poll; an edit of the list that keeps the item playing keeps it where it is
    [Fact]
    public void GotoShowsAtOnceAndAnEditKeepsTheItemPlayingWhereItIs()
    {
        // Two files of 2000 packets, so neither ends during the test.
        string a = TsFile(2000), b = TsFile(2000);
        using (var p = new Player(37))
        {
            p.PlayListEdit(e => e.PlayList = new[] { Item(a, 1, 500000), Item(b, 2, 500000) });
            p.Click("PlayStripButton1");
            p.Poll();
            // Setting FileIid in the edit jumps to item 2.
            Assert.True(p.PlayListEdit(e => e.FileIid = 2).Accepted);
            // The fast poll (every 100 ms) shows the switch, before the next full UI poll
            p.Handler.DoSomethingFastUI();
            Assert.Equal(new[] { Path.GetFileName(a) + ":Finished", Path.GetFileName(b) + ":Playing" }, p.ShownList);

            // Lets item 2 play so its offset is past zero before the list is edited.
            System.Threading.Thread.Sleep(300);
            long at = Info(p).ByteOffset;
            // The new list still holds FileIid 2, so that item keeps playing; a third item is
            // added behind it.
            Assert.True(p.PlayListEdit(e => e.PlayList = new[] { Item(a, 1, 500000), Item(b, 2, 500000), Item(a, 3, 500000) }).Accepted);
            PlayerInfoType info = Info(p);
            Assert.Equal(2, info.FileIid);
            // The offset did not go back, so the edit neither restarted nor reloaded the item
            // playing.
            Assert.True(info.ByteOffset >= at && at > 0);
        }
        File.Delete(a); File.Delete(b);
    }

    // An item plays its number of loops before the next; one with a start time to come waits for it, then plays
    [Fact]
    public void ItemsPlayTheirNumberOfLoopsAndWaitForTheirStartTime()
    {
        // a is short (100 packets) so its loops end fast; b is long.
        string a = TsFile(100), b = TsFile(2000);
        using (var p = new Player(38))
        {
            ITsFileIn00.PlayListItemType twice = Item(a, 1, 500000), later = Item(b, 2, 500000);
            twice.iFileNrLoops = 2;
            // b may start only 2.5 s from now, after both loops of a.
            later.gUtcStartTime = DateTime.UtcNow.AddSeconds(2.5);
            p.PlayListEdit(e => e.PlayList = new[] { twice, later });
            p.Click("PlayStripButton1");
            // A rate set while the item plays holds for its next loop
            Field<Rate>(p.Ui, "rate1").Controls.OfType<TextBox>().Single().Text = "400,000";
            // Each start of the item sets its position back
            int starts = 0, rate = 0;
            long last = long.MaxValue;
            // Polls until the player leaves FileIid 1 or five starts are seen. A drop in the byte
            // offset marks a new start, and the first read counts as one because last begins at
            // long.MaxValue. The cap of five stops the loop if the item never moves on.
            for (PlayerInfoType info = Info(p); info.FileIid == 1 && starts < 5; last = info.ByteOffset, info = Info(p))
                if (info.ByteOffset < last)
                {
                    starts++;
                    // Keeps the rate seen at the latest start; two starts with 400000 show the
                    // typed rate took effect at the second loop.
                    rate = info.TsPlayRate.m_Bitrate;
                }
            Assert.Equal((2, 400000), (starts, rate));

            p.Poll();
            // After its loops a is Finished, and b is Waiting for its start time.
            Assert.Equal(new[] { Path.GetFileName(a) + ":Finished", Path.GetFileName(b) + ":Waiting" }, p.ShownList);
            Assert.Equal(GarleRio.Mux.TsFilePlayerItf.PlayerState.Waiting, Info(p).State);
            // Sleeps until 300 ms past b's start time before the next poll.
            System.Threading.Thread.Sleep((DateTime)later.gUtcStartTime - DateTime.UtcNow + TimeSpan.FromMilliseconds(300));
            p.Poll();
            Assert.Equal(new[] { Path.GetFileName(a) + ":Finished", Path.GetFileName(b) + ":Playing" }, p.ShownList);
        }
        File.Delete(a); File.Delete(b);
    }

    /// <summary>
    /// Loads a play list given as XML text through a temporary file and reports whether the control
    /// accepted it.
    /// </summary>
    static bool Load(Player p, string xml)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, xml);
        bool accepted = p.PlayListEdit(e => e.LoadPlayListFile = file).Accepted;
        File.Delete(file);
        return accepted;
    }

    [Fact]
    public void PlayListFileRules()
    {
        string a = TsFile(100);
        // A copy in the working directory, named by a relative path, for the full-path rule.
        File.Copy(a, "relative.ts", true);
        using (var p = new Player(33))
        {
            // The tag is left open so each use can add attributes before closing it with "/>".
            string item = "<PlayListItem Filename='" + a + "' Bitrate='1000000'";
            // Full paths only, unique FileIids, a valid bitrate, start times in order
            Assert.False(Load(p, "<PlayList><PlayListItem Filename='relative.ts' Bitrate='1000000'/></PlayList>"));
            Assert.Contains("File :relative.ts is not a full path in Item: 1", p.Log);
            // Two items with FileIid 4; the error names the second.
            Assert.False(Load(p, "<PlayList>" + item + " FileIid='4'/>" + item + " FileIid='4'/></PlayList>"));
            Assert.Contains("FileIid is not unique in Item: 2", p.Log);
            // An item with no Bitrate attribute is refused.
            Assert.False(Load(p, "<PlayList><PlayListItem Filename='" + a + "'/></PlayList>"));
            Assert.Contains("Invalid Bitrate in Item: 1", p.Log);
            // The second start time is earlier than the first, so item 2 is refused.
            Assert.False(Load(p, "<PlayList>" + item + " LocalStartTime='2030-01-02T10:00:00'/>" + item + " LocalStartTime='2030-01-01T10:00:00'/></PlayList>"));
            Assert.Contains("StartTime of Item: 2 must be later than the items earlier in the list", p.Log);

            // Without FileIids they are numbered; Loop outranks LoopList; Play is the default
            Assert.True(Load(p, "<PlayList>" + item + "/>" + item + "/><PlaySettings Loop='true' LoopList='true'/></PlayList>"));
            ApiItem[] list = p.Wait(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayList(p.LogTsId));
            Assert.NotEqual(list[0].FileIid, list[1].FileIid);
            PlayerInfoType info = p.Wait(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayerInfo(p.LogTsId));
            Assert.Equal(PlayerLoopMode.File, info.LoopMode);
            Assert.Equal(GarleRio.Mux.TsFilePlayerItf.PlayerState.Playing, info.State);

            // The worker reloads a play-list file that changed on disk
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<PlayList>" + item + " FileIid='1'/></PlayList>");
            Assert.True(p.PlayListEdit(e => e.LoadPlayListFile = file).Accepted);
            // The rewritten file holds two items and Play='false'.
            File.WriteAllText(file, "<PlayList>" + item + " FileIid='2'/>" + item + " FileIid='3'/><PlaySettings Play='false'/></PlayList>");
            // Moves the write time a minute ahead so it differs from the one seen at the load,
            // even if both writes fall within the timestamp resolution.
            File.SetLastWriteTime(file, DateTime.Now.AddMinutes(1));
            RemuxChangeType change = RemuxChangeType.NoChange;
            // One worker step on the test thread with no change flagged; it sees the newer file
            // and loads it.
            p.Handler.DoSomethingWork(ref change);
            Assert.Equal(new[] { 2, 3 }, p.Wait(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayList(p.LogTsId)).Select(i => i.FileIid));
            // The reloaded file's Play='false' leaves the player paused.
            Assert.Equal(GarleRio.Mux.TsFilePlayerItf.PlayerState.Paused, p.Wait(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayerInfo(p.LogTsId)).State);
            File.Delete(file);
        }
        File.Delete(a); File.Delete("relative.ts");
    }

    [Fact]
    public void ConfigurationGivesThePlayListOrThePlayListFile()
    {
        // config is handed to the player at construction, and each configure call below changes it
        // in place.
        string a = TsFile(100), file = Path.GetTempFileName();
        var config = RemuxConfigData.CRemuxConfigData.CreateNewRemuxConfigData();
        using (var p = new Player(36, config))
        {
            // Puts the given input parameters on this player's LogTsId, with no descriptors or
            // outputs, and runs one worker step flagged as a configuration change so the handler
            // applies them.
            Action<RemuxConfigDataTypes.FileInParsType> configure = pars =>
            {
                var tsIns = new Dictionary<LogTsIdType, RemuxConfigData.TsInConfigType>();
                tsIns[p.LogTsId] = new RemuxConfigData.TsInConfigType { m_TsInParams = pars };
                config.SetConfig(new RemuxConfigDataTypes.LogTsIdDescrType[0], new Dictionary<LogTsIdType, RemuxConfigData.TsOutConfigType>(), tsIns);
                RemuxChangeType change = RemuxChangeType.ConfigChanged;
                p.Handler.DoSomethingWork(ref change);
            };

            // A play list in the configuration, with its play settings
            var items = new[] { new RemuxConfigDataTypes.PlayListItemType(a, 4, new BitrateType(300000), false, 0, 0, 0, null) };
            // A play list given directly, with no play-list file; it plays with loop mode File at
            // item 4's rate of 300000.
            configure(new RemuxConfigDataTypes.FileInParsType(null, new RemuxConfigDataTypes.PlayListType(true, true, false, items)));
            PlayerInfoType info = p.Wait(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayerInfo(p.LogTsId));
            Assert.Equal((GarleRio.Mux.TsFilePlayerItf.PlayerState.Playing, PlayerLoopMode.File, 4, 300000), (info.State, info.LoopMode, info.FileIid, info.TsPlayRate.m_Bitrate));

            // A play-list file named in the configuration
            File.WriteAllText(file, "<PlayList><PlayListItem Filename='" + a + "' FileIid='6' Bitrate='400000'/><PlaySettings Play='false'/></PlayList>");
            // Only a play-list file is named; its Play='false' and lack of loop settings give
            // Paused and loop mode None.
            configure(new RemuxConfigDataTypes.FileInParsType(file, null));
            info = p.Wait(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayerInfo(p.LogTsId));
            Assert.Equal((GarleRio.Mux.TsFilePlayerItf.PlayerState.Paused, PlayerLoopMode.None, 6, 400000), (info.State, info.LoopMode, info.FileIid, info.TsPlayRate.m_Bitrate));
        }
        File.Delete(a); File.Delete(file);
    }

    [Fact]
    public void RemoteControlMessagesMapToThePlayer()
    {
        string a = TsFile(100);
        using (var p = new Player(34))
        {
            // Nothing to play
            Assert.Equal(FileStatus.FileClosed, ((GetFileStatusResp)p.Rmc(RcFilePlayerMsg.GetFileStatus, new GetFileStatusReq(1, 0))).FileStatus);
            Assert.Equal(ResultCode.TsFileNotStarted, p.Rmc(RcFilePlayerMsg.GetTsFile, new GetTsFileReq(1, 0)).Result);

            // Each loop mode is kept as set; TDT/TOT adaptation is not supported
            foreach (RemoteControl.LoopMode loop in Enum.GetValues(typeof(RemoteControl.LoopMode)))
            {
                var mode = new PlayerMode { AdaptCtyCtr = true, AdaptPcrTs = true, LoopMode = loop };
                Assert.Equal(ResultCode.Success, p.Rmc(RcFilePlayerMsg.SetPlayerMode, new SetPlayerModeReq(1, 0, mode)).Result);
                Assert.Equal(mode, ((GetPlayerModeResp)p.Rmc(RcFilePlayerMsg.GetPlayerMode, new GetPlayerModeReq(1, 0))).PlayerMode);
            }
            Assert.Equal(PlayerLoopMode.List, p.Wait(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayerInfo(p.LogTsId)).LoopMode);
            var tdt = new PlayerMode { AdaptCtyCtr = true, AdaptPcrTs = true, AdaptTdtTot = true };
            // The same adaptations plus TDT/TOT adaptation are refused as NotSupported.
            Assert.Equal(ResultCode.NotSupported, p.Rmc(RcFilePlayerMsg.SetPlayerMode, new SetPlayerModeReq(1, 0, tdt)).Result);

            // One file at the rate set; its position, name, rate and list read back
            Assert.Equal(ResultCode.Success, p.Rmc(RcFilePlayerMsg.SetTsFileRate, new SetTsFileRateReq(1, 0, 300000)).Result);
            Assert.Equal(ResultCode.Success, p.Rmc(RcFilePlayerMsg.SetTsFile, new SetTsFileReq(1, 0, a)).Result);
            var list = ((GetPlayListResp)p.Rmc(RcFilePlayerMsg.GetPlayList, new GetPlayListReq(1, 0))).PlayList;
            Assert.Equal(a, list.Single().Filename);
            Assert.Equal(300000, list.Single().Bitrate);
            // Seeks to packet 50, byte offset 9,400.
            Assert.Equal(ResultCode.Success, p.Rmc(RcFilePlayerMsg.SetTsFilePosition, new SetTsFilePositionReq(1, 0, list[0].FileIid, 188 * 50)).Result);
            var info = ((GetPlayerInfoResp)p.Rmc(RcFilePlayerMsg.GetPlayerInfo, new GetPlayerInfoReq(1, 0))).PlayerInfo;
            // The whole info must match: offset 9,400 and a file size of 100 × 188 = 18,800 bytes.
            Assert.Equal(new PlayerInfo { Filename = a, FileIid = list[0].FileIid, FileRate = 300000, ByteOffset = 188 * 50, FileSize = 188 * 100 }, info);
            Assert.Equal(a, ((GetTsFileResp)p.Rmc(RcFilePlayerMsg.GetTsFile, new GetTsFileReq(1, 0))).Filename);
            Assert.Equal(300000, ((GetTsFileRateResp)p.Rmc(RcFilePlayerMsg.GetTsFileRate, new GetTsFileRateReq(1, 0))).FileRate);

            // Stop holds the file as pause does; a wait for a change ends at its time-out
            Assert.Equal(ResultCode.Success, p.Rmc(RcFilePlayerMsg.PlayerCommand, new PlayerCommandReq(1, 0, RemoteControl.PlayerCommand.Stop)).Result);
            // After Stop the state reads Paused with the file's FileIid, the same as the state
            // given to wait on.
            var state = new RemoteControl.PlayerState { MainState = PlayerMainState.Paused, SubState = list[0].FileIid };
            var wait = (WaitForPlayerStateChangeResp)p.Rmc(RcFilePlayerMsg.WaitForPlayerStateChange, new WaitForPlayerStateChangeReq(1, 0, 300, state));
            Assert.Equal(0, wait.TimeOut);
            Assert.Equal(state, wait.PlayerState);
        }
        File.Delete(a);
    }

    [Fact]
    public void ClosingThePlayerWhileARemoteCallWaitsForTheUiEndsBoth()
    {
        // No using block: the handler is disposed by hand below, and Dispose would dispose it
        // again.
        var p = new Player(35);
        // Started before any UI pumping, so the call blocks waiting for the UI thread.
        Task<PlayerInfoType> call = Task.Run(() => RoTsFilePlayer.GetRoTsFilePlayer().GetPlayerInfo(p.LogTsId));
        // Gives the call time to reach its wait before the handler goes away.
        System.Threading.Thread.Sleep(200);
        p.Handler.Dispose();
        // Only DoEvents is pumped here, as the handler's polls must not run after its disposal.
        while (!call.IsCompleted)
            Application.DoEvents();
        // Disposal ends the waiting call with the player's exception rather than leaving it
        // blocked.
        Assert.IsType<TsFilePlayerException>(call.Exception.InnerException);
        p.Form.Close();
    }
}
