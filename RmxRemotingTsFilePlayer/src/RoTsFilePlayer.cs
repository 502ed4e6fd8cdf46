using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.In;
using GarleRio.Mux.TsFilePlayerItf;
using RmxRemotingMuxConfig;

namespace RmxRemotingTsFilePlayer {
	// Cb interface for file player
	public interface IRoCbTsFilePlayer
	{
		// Play list
		ValueType FpiGetPlayerInfo();
		PlayListItemType[] FpiGetPlayList();
		void FpiPlayerCommand(PlayerCommand playerCommand);
		void FpiSetLoopMode(PlayerLoopMode loopMode);
		void FpiSetPlayList(PlayListItemType[] playList);
		void FpiSetTsFilePosition(int fileIid, Int64 byteOffset);
		void FpiSetTsPlayRate(BitrateType fileRate);
	}

	// RMX proxy objects for player
	public class RoTsFilePlayer :MarshalByRefObject, ITsFilePlayer
	{
		private delegate void TsPlayerStateChangedDelegate(object sender, LogTsIdType logTsId);

        // Singleton object
        private static RoTsFilePlayer m_RoTsFilePlayer = null;
		private readonly object m_Lock = new object();
		private static readonly object m_EvLock = new object();

		// Event handler for tsPlayer state changed event
		private static TsFilePlayerStateChangedHandler m_TsPlayerStateChanged;
		public virtual event TsFilePlayerStateChangedHandler TsFilePlayerStateChanged
		{
			add
			{
				lock (m_EvLock)
				{
					m_TsPlayerStateChanged += value;
				}
			}

			remove
			{
				lock (m_EvLock)
				{
					m_TsPlayerStateChanged -= value;
				}
			}
		}

		// Raise TS file player state changed event
		public virtual void raise_TsFilePlayerStateChanged(object sender,
				TsFilePlayerStateChangedEventArgs e)
		{
			lock (m_EvLock)
			{
				if (m_TsPlayerStateChanged != null)
					m_TsPlayerStateChanged(sender, e);
			}
		}

		// Managed dictionary with player proxy objects
		private Dictionary<LogTsIdType, IRoCbTsFilePlayer> m_TsFilePlayers;

		// Constructor
		private RoTsFilePlayer() {
			// Only one singlton can be created
			if (m_RoTsFilePlayer == null) {
				// Create management objects
				m_TsFilePlayers = new Dictionary<LogTsIdType, IRoCbTsFilePlayer>();
				m_RoTsFilePlayer = this;
			}
		}

		// Client -> Server API ================================================

		// Raise tsplayerstate changed event
		private void RaiseTsPlayerStateChangedEvent(object sender, LogTsIdType logTsId)
		{
			// Get client object that must notified
			lock (m_EvLock)
			{
				// Check if we have any clients
				if (m_TsPlayerStateChanged != null)
				{
					// Loop clients
					TsFilePlayerStateChangedHandler oDelegate = null;
					Delegate[] invocationList = m_TsPlayerStateChanged.GetInvocationList();
					foreach (Delegate del in invocationList)
					{
						// Try / catch to catch client crashes
						try
						{
							oDelegate = (TsFilePlayerStateChangedHandler)del;
							TsFilePlayerStateChangedEventArgs args = new TsFilePlayerStateChangedEventArgs();
							args.LogTsId = logTsId;
							oDelegate(this, args);
						}
						catch (Exception)
						{
							// Remove event handler for cleint that had a problem
							m_TsPlayerStateChanged =
								(TsFilePlayerStateChangedHandler)Delegate.Remove(m_TsPlayerStateChanged,
								oDelegate);
						}
					}
				}
			}
		}

		public override Object InitializeLifetimeService()
		{
			return null;
		}

		// Return RoTsFilePlayer object (This singlton object will be created if not done so yet)
		public static RoTsFilePlayer GetRoTsFilePlayer() {
			// Only one singlton can be created
			if (m_RoTsFilePlayer == null)
				new RoTsFilePlayer();
			return m_RoTsFilePlayer;			
		}

		// Register remoting service
		public void RegisterService()
		{
			RemotingConfiguration.RegisterWellKnownServiceType(typeof(RoTsFilePlayer), "RoTsFilePlayer", WellKnownObjectMode.Singleton);
		}

		// Set player for proxy
		public void SetTsFilePlayer(LogTsIdType logTsId, IRoCbTsFilePlayer fpiCb)
		{
			lock (m_Lock) { m_TsFilePlayers[logTsId] = fpiCb; }
		}

		// Remove player for proxy
		public void RemoveTsFilePlayer(LogTsIdType logTsId) {
			lock (m_Lock) { m_TsFilePlayers.Remove(logTsId); }
		}

		// Tsplayer state has changed
		public void PlayerStateChanged(LogTsIdType logTsId)
		{
			TsPlayerStateChangedDelegate d = new TsPlayerStateChangedDelegate(RaiseTsPlayerStateChangedEvent);
			AsyncHelper.FireAndForget(d, new object[] { this, logTsId });
		}

		// Server -> Client API ================================================

		// Return list of players
		private LogTsIdType[] IntGetPlayers()
		{
			LogTsIdType[] result;
			lock (m_Lock)
			{
				result = new LogTsIdType[m_TsFilePlayers.Keys.Count];
				int idx = 0;
				foreach (LogTsIdType i in m_TsFilePlayers.Keys)
				{
					result[idx] = i;
					idx++;
				}
			}
			return result;
		}

		// Get player information
		private PlayerInfoType IntGetPlayerInfo(LogTsIdType logTsId)
		{
			PlayerInfoType result;
			IRoCbTsFilePlayer opi = null;
			lock (m_Lock)
			{
				if (!m_TsFilePlayers.TryGetValue(logTsId, out opi))
					throw new TsFilePlayerException("Player not found");
			}
			// The player answers from its UI thread, which takes the lock to remove a player
			ValueType o = opi.FpiGetPlayerInfo();
			if (o == null)
				throw new TsFilePlayerException("GetPlayerInfo failed");
			result = (PlayerInfoType)o;
			return result;
		}

		// Return play list
		private PlayListItemType[] IntGetPlayList(LogTsIdType logTsId)
		{
			PlayListItemType[] result;
			IRoCbTsFilePlayer opi = null;
			lock (m_Lock)
			{
				if (!m_TsFilePlayers.TryGetValue(logTsId, out opi))
					throw new TsFilePlayerException("Player not found");
			}
			result = opi.FpiGetPlayList();
			return result;
		}

		// Execute player command
		private void IntPlayerCommand(LogTsIdType logTsId, PlayerCommand command)
		{
			IRoCbTsFilePlayer opi = null;
			lock (m_Lock)
			{
				if (!m_TsFilePlayers.TryGetValue(logTsId, out opi))
					throw new TsFilePlayerException("Player not found");
			}
			opi.FpiPlayerCommand(command);
		}

		// Set player play mode
		private void IntSetLoopMode(LogTsIdType logTsId, PlayerLoopMode loopMode)
		{
			IRoCbTsFilePlayer opi = null;
			lock (m_Lock)
			{
				if (!m_TsFilePlayers.TryGetValue(logTsId, out opi))
					throw new TsFilePlayerException("Player not found");
			}
			opi.FpiSetLoopMode(loopMode);
		}

		// Set play list
		private void IntSetPlayList(LogTsIdType logTsId, PlayListItemType[] playList)
		{
			IRoCbTsFilePlayer opi = null;
			lock (m_Lock)
			{
				if (!m_TsFilePlayers.TryGetValue(logTsId, out opi))
					throw new TsFilePlayerException("Player not found");
			}
			opi.FpiSetPlayList(playList);
		}

		// Set ts play rate
		private void IntSetTsPlayRate(LogTsIdType logTsId, BitrateType tsRate)
		{
			IRoCbTsFilePlayer opi = null;
			lock (m_Lock)
			{
				if (!m_TsFilePlayers.TryGetValue(logTsId, out opi))
					throw new TsFilePlayerException("Player not found");
			}
			opi.FpiSetTsPlayRate(tsRate);
		}

		// Set ts file position
		private void IntSetTsFilePosition(LogTsIdType logTsId, int fileIid, Int64 byteOffset)
		{
			IRoCbTsFilePlayer opi = null;
			lock (m_Lock)
			{
				if (!m_TsFilePlayers.TryGetValue(logTsId, out opi))
					throw new TsFilePlayerException("Player not found");
			}
			opi.FpiSetTsFilePosition(fileIid, byteOffset);
		}

		// Operations
		public virtual bool IsAlive()
		{
			return true;
		}

		// Return list of players
		public virtual LogTsIdType[] GetPlayers()
		{
			LogTsIdType[] result = m_RoTsFilePlayer.IntGetPlayers();
			return result;
		}

		// Get player information
		public virtual PlayerInfoType GetPlayerInfo(LogTsIdType logTsId)
		{
			PlayerInfoType result = m_RoTsFilePlayer.IntGetPlayerInfo(logTsId);
			return result;
		}

		// Get play list
		public virtual PlayListItemType[] GetPlayList(LogTsIdType logTsId)
		{
			PlayListItemType[] result = m_RoTsFilePlayer.IntGetPlayList(logTsId);
			return result;
		}

		// Player command
		public virtual void PlayerCommand(LogTsIdType logTsId, PlayerCommand command)
		{
			m_RoTsFilePlayer.IntPlayerCommand(logTsId, command);
		}

		// Set play mode
		public virtual void SetLoopMode(LogTsIdType logTsId, PlayerLoopMode loopMode)
		{
			m_RoTsFilePlayer.IntSetLoopMode(logTsId, loopMode);
		}

		// Set play list
		public virtual void SetPlayList(LogTsIdType logTsId, PlayListItemType[] playList)
		{
			m_RoTsFilePlayer.IntSetPlayList(logTsId, playList);
		}

		// Set ts play rate
		public virtual void SetTsPlayRate(LogTsIdType logTsId, BitrateType tsRate)
		{
			m_RoTsFilePlayer.IntSetTsPlayRate(logTsId, tsRate);
		}

		// Set file position
		public virtual void SetTsFilePosition(LogTsIdType logTsId, int fileIid, Int64 byteOffset)
		{
			m_RoTsFilePlayer.IntSetTsFilePosition(logTsId, fileIid, byteOffset);
		}
	}
}
