using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ITsFileIn00;
using ITsFileIn00Wrapper;
using IUnknownWrapper;
using Xunit;

public class InteropTests
{
    class TblExEvents : ITblEx00Wrapper.CIEventTblEx00Net
    {
        public List<ITblEx00.SubTableChangedType> Changed = new List<ITblEx00.SubTableChangedType>();
        public override int EventSubTableChanged(uint uiSubscriptionID, ITblEx00.SubTableChangedType[] gTable)
        {
            lock (Changed) Changed.AddRange(gTable);
            return 0;
        }
    }

    class FileInEvents : CIEventTsFileIn00Net
    {
        public int StatusChanges;
        public override int EventFilePlayingStatusChanged(uint uiSubscriptionID)
        {
            Interlocked.Increment(ref StatusChanges);
            return 0;
        }
    }

    static byte[] Section(int tid, int ext, params byte[] body)
    {
        int len = 5 + body.Length + 4;
        byte[] s = new byte[3 + len];
        s[0] = (byte)tid; s[1] = (byte)(0xB0 | (len >> 8)); s[2] = (byte)len;
        s[3] = (byte)(ext >> 8); s[4] = (byte)ext; s[5] = 0xC1;
        body.CopyTo(s, 8);
        return s;
    }

    static byte[] Packet(int pid, byte[] section)
    {
        byte[] p = new byte[188];
        for (int i = 0; i < 188; i++) p[i] = 0xFF;
        p[0] = 0x47; p[1] = (byte)(0x40 | (pid >> 8)); p[2] = (byte)pid; p[3] = 0x10; p[4] = 0;
        section.CopyTo(p, 5);
        return p;
    }

    static ITblEx00.SubTableKeyWildType Key(int pid, int tid)
    {
        ITblEx00.SubTableKeyWildType k = new ITblEx00.SubTableKeyWildType();
        k.SubTableKey.iPid = pid; k.SubTableKey.iTableId = tid;
        return k;
    }

    [Fact]
    public void FilePlayerPlaysTsFileAndExtractorReturnsTheTablesAsked()
    {
        byte[] pat = Section(0x00, 1, 0x00, 0x01, 0xE1, 0x00);
        byte[] pmt = Section(0x02, 1, 0xE1, 0x00, 0xF0, 0x00, 0x02, 0xE1, 0x01, 0xF0, 0x00);
        byte[] sdt = Section(0x42, 1, 0x00, 0x22, 0xFF, 0x00, 0x01, 0xFC, 0x80, 0x00);
        byte[] nit = Section(0x40, 5, 0xF0, 0x00, 0xF0, 0x00);
        string file = Path.Combine(Path.GetTempPath(), "interop_" + Guid.NewGuid().ToString("N") + ".ts");
        using (FileStream fs = File.Create(file))
            for (int i = 0; i < 2000; i++)
            {
                byte[][] cycle = { Packet(0, pat), Packet(0x100, pmt), Packet(0x11, sdt), Packet(0x10, nit) };
                fs.Write(i % 10 < 4 ? cycle[i % 10] : Packet(0x1FFF, new byte[0]), 0, 188);
            }

        const int idx = 7;
        int cookie = 0, fileCookie = 0;
        uint sub = 0;
        CIUnknownRcw iunk = new CIUnknownRcw(new Guid(4195229856u, 37588, 4564, 174, 178, 0, 8, 199, 114, 183, 196), 21);
        CIControlTsFileIn00Rcw player = new CIControlTsFileIn00Rcw(iunk);
        ITblEx00Wrapper.CIControlTblEx00Rcw extractor = new ITblEx00Wrapper.CIControlTblEx00Rcw(iunk);
        TblExEvents tblEvents = new TblExEvents();
        FileInEvents fileEvents = new FileInEvents();
        Assert.Equal(0, extractor.Advice(tblEvents, ref cookie));
        Assert.Equal(0, extractor.SubscribeSubTableChanged(idx, cookie, ref sub));
        extractor.SetTableExtractorDirect(idx, new[] { Key(0, 0x00), Key(0x100, 0x02), Key(0x11, 0x42) }, new ITblEx00.TablePropertiesType[3]);
        Assert.Equal(0, player.Advice(fileEvents, ref fileCookie));
        Assert.Equal(0, player.SubscribeFilePlayingStatusChanged(idx, fileCookie, ref sub));

        PlayListItemType item = new PlayListItemType();
        item.gFilename = file; item.iFileIid = 1; item.iFileBitrate = 200 * 188 * 8;
        Assert.Equal(0, player.SetPlayList(idx, new[] { item }));
        Assert.Equal(0, player.SetFilePlayPause(idx, true));

        PlayerStatusType status = PlayerStatusType.Idle;
        int rate = 0, fileIid = 0, loops = 0;
        bool active = false;
        long size = 0, pos = 0, held = 0;
        ValueType info = null;
        for (int t = 0; t < 100 && (tblEvents.Changed.Count < 3 || pos == 0); t++)
        {
            Thread.Sleep(50);
            player.GetFilePlayStatusInfo(idx, ref status, ref rate, ref active, ref fileIid, ref size, ref loops, ref pos, ref info);
        }
        Assert.Equal(PlayerStatusType.Playing, status);
        Assert.True(active);
        Assert.Equal(2000 * 188L, size);
        Assert.True(pos > 0 && pos < size);

        // Pause holds the position
        player.SetFilePlayPause(idx, false);
        player.GetFilePlayStatusInfo(idx, ref status, ref rate, ref active, ref fileIid, ref size, ref loops, ref held, ref info);
        Thread.Sleep(200);
        player.GetFilePlayStatusInfo(idx, ref status, ref rate, ref active, ref fileIid, ref size, ref loops, ref pos, ref info);
        Assert.Equal(PlayerStatusType.Paused, status);
        Assert.Equal(held, pos);

        // Stop: an empty play list ends playing
        player.SetPlayList(idx, null);
        player.GetFilePlayStatusInfo(idx, ref status, ref rate, ref active, ref fileIid, ref size, ref loops, ref pos, ref info);
        Assert.Equal(PlayerStatusType.Idle, status);
        Assert.False(active);
        Assert.True(fileEvents.StatusChanges >= 3);

        // The extractor handed on PAT, PMT and SDT as written, keyed by their ids, and not the NIT it was not asked for
        lock (tblEvents.Changed)
        {
            Assert.Equal(new[] { 0x00, 0x02, 0x42 }, tblEvents.Changed.ConvertAll(c => c.SubTableKey.iTableId).ToArray());
            Assert.Equal(pat, tblEvents.Changed[0].gSections[0].gSectionData);
            Assert.Equal(0x100, tblEvents.Changed[1].SubTableKey.iPid);
            Assert.Equal(1, tblEvents.Changed[1].SubTableKey.iTableIdExtension);
            Assert.Equal(pmt, tblEvents.Changed[1].gSections[0].gSectionData);
            Assert.Equal(0x22, tblEvents.Changed[2].SubTableKey.iSubTableId1);
            Assert.Equal(sdt, tblEvents.Changed[2].gSections[0].gSectionData);
        }
        player.Dispose();
        fileEvents.Dispose();
        tblEvents.Dispose();
        File.Delete(file);

        // The licence library refuses
        Assert.False(Modulator_Config.Filter_Functions.CheckMuxApiLicense());
        Assert.False(Modulator_Config.Filter_Functions.CheckMuxGuiLicense());
    }
}
