/*
 * Keeps one named mux configuration in memory as three collections: IO ports, TS inputs and TS
 * outputs. It moves these collections to and from a CRemuxConfigData store. GetCurrent and
 * LoadFromFile read the store with GetConfig, then clear and refill the collections through the
 * Convert overloads that take a source and a target. SetCurrent, SaveToFile and Validate go the
 * other way, building storage objects from the collections with the parameterless Convert methods.
 * SetCurrent works on the shared store and waits until it reports the written version as
 * processed, while the file operations use a fresh store. An ApplicationException from this work
 * is rethrown as MuxGeneralException with only its message kept, except in Validate, which returns
 * the message through info.
 */
using System;
using GarleRio.Mux.MuxConfigItf;
using GarleRio.Mux.MuxConfigItf.Ports;
using GarleRio.Mux.MuxConfigItf.In;
using GarleRio.Mux.MuxConfigItf.Out;
using GarleRio.Mux.CommonTypes;
using RemuxConfigData;
using RemuxConfigDataTypes;
using TsComposer;
using System.Collections.Generic;
using System.Runtime.InteropServices; 
using TableAssembler;

namespace RmxRemotingMuxConfig
{
	public partial class RoMuxConfig : MarshalByRefObject, MuxConfig
	{
		/// <summary>
		/// Set once in the constructor; when the IO ports differ from the stored ones, SetCurrent
		/// throws unless this is true.
		/// </summary>
		bool m_ApiMode;
		string m_ConfigName;
		/// <summary>
		/// GetCurrent and LoadFromFile clear and refill these instances rather than replacing them,
		/// so references handed out through the properties stay valid.
		/// </summary>
		IoPortCollection m_IoPorts;
		TsInCollection m_TsIns;
		TsOutCollection m_TsOuts;

		public virtual string ConfigName
		{
			get { return m_ConfigName; }
			private set { m_ConfigName = value; }
		}
		
		/// <summary>
		/// Compares only names. It accepts exactly a RoMuxConfig or a string, so a config named "A"
		/// equals "A" and another config named "A". Null, a subclass or any other type gives false.
		/// </summary>
		[return:MarshalAs(UnmanagedType.U1)]
		public virtual bool AreEqual(object item)
		{
			if (item == null)
				return false;
				
			if (item.GetType() == typeof(RoMuxConfig))
			{
				RoMuxConfig rmc = (RoMuxConfig)item;
				return ConfigName == rmc.ConfigName;
			}
			else if (item.GetType() == typeof(string))
			{
				string s = (string)item;
				return ConfigName == s;
			}
			else
				return false;
		}

		public virtual IoPortCollection IoPorts
		{
		  get { return m_IoPorts; }
		  private set { m_IoPorts = value; }
		}
		
		public virtual TsOutCollection TsOuts
		{
		  get { return m_TsOuts; }
		  private set { m_TsOuts = value; }
		}
		
		public virtual TsInCollection TsIns
		{
		  get { return m_TsIns; }
		  private set { m_TsIns = value; }
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="name"> the name. </param>
		public RoMuxConfig(string name, [MarshalAs(UnmanagedType.U1)]bool apiMode)
		{
			ConfigName = name;
			m_ApiMode = apiMode;
			IoPorts = new IoPortCollection();
			TsIns = new TsInCollection();
			TsOuts = new TsOutCollection();
		}

		/// <summary>
		/// Convert ts ins to storage compatible objects.
		/// </summary>
		private Dictionary<LogTsIdType, TsInConfigType> ConvertTsIns()
		{
			TsInConfigType tsInCfg = default(TsInConfigType);
			Dictionary<LogTsIdType, TsInConfigType> tsInsConfig = new Dictionary<LogTsIdType, TsInConfigType>();	
			// Walks the IO ports, not TsIns, so only inputs that have a port get an entry. An
			// input port with no matching TsIn still gets an entry with null parameters and a zero
			// time offset. A repeated LogTsId overwrites the earlier entry through the indexer.
			for (int i = 0; i < IoPorts.Count; i++)
			{
				// Skip if not tsin
				if (IoPorts[i].IsInput == false)
					continue;
									
                LogTsIdType lTsId = IoPorts[i].LogTsId;
				TsIn tsIn = TsIns.Get(lTsId);
				if (tsIn != null)
				{
                    tsInCfg.m_TsInParams = TsInUtils.ConvertTsInPars(tsIn.InPars.InPars);
                    tsInCfg.m_TsTimeOffset = tsIn.TimeOffset.TimeOffset;
                    tsInCfg.m_TsTimeCorrection = TsInUtils.ConvertTsTimeCorrection(tsIn.TimeCorrection.TimeCorrection);
                    tsInCfg.m_TableProps = TsInUtils.ConvertTableProperties(tsIn.TableProperties);
				}
				else
				{
					tsInCfg.m_TsInParams = null;
                    tsInCfg.m_TsTimeOffset = new TimeSpan();
					tsInCfg.m_TsTimeCorrection = null;
					tsInCfg.m_TableProps = null;
				}
				tsInsConfig[lTsId] = tsInCfg;
			}
			return tsInsConfig;
		}

		/// <summary>
		/// Set current configuration.
		/// </summary>
		public virtual int SetCurrent([MarshalAs(UnmanagedType.U1)]bool restartAllowed, ref bool restartRequired)
		{
			// If the IO port layout differs from the stored one and restartAllowed is false, this
			// returns -1 without storing anything. restartRequired is already set when that
			// happens.
			try
			{
				// Load config
				CRemuxConfigData rConfig = CRemuxConfigData.GetSharedRemuxConfigData();
				var ioPorts = default(LogTsIdDescrType[]);
                var tsOutConfig = default(System.Collections.Generic.Dictionary<GarleRio.Mux.CommonTypes.LogTsIdType, TsOutConfigType>);
                var tsInConfig = default(System.Collections.Generic.Dictionary<GarleRio.Mux.CommonTypes.LogTsIdType, TsInConfigType>);
				// The config currently in the shared store is read here only so that its IO ports
				// can be compared with the new ones.
				rConfig.GetConfig(ref ioPorts, ref tsOutConfig, ref tsInConfig);
				
			    // Convert objects
			    LogTsIdDescrType[] newIoPorts = ConvertIoPorts();
			    
			    // Check for restart required
			    bool ioPortsRestartRequired = !CompareIoPorts(ioPorts, newIoPorts);
			    restartRequired = ioPortsRestartRequired;
			    
			    // Return, we're done
			    if (!restartAllowed && ioPortsRestartRequired)
			        return -1;

				// Throw an exception if we cannot restart
				if (!m_ApiMode && ioPortsRestartRequired)
					throw new MuxGeneralException("Not in MuxXpert API mode. Cannot restart application.");

				// Convert objects
				Dictionary<LogTsIdType, TsInConfigType> newTsInConfig = ConvertTsIns();
				Dictionary<LogTsIdType, TsOutConfigType> newTsOutConfig = ConvertTsOuts();
				
				// Store config
				int retVal = rConfig.SetConfig(newIoPorts, newTsOutConfig, newTsInConfig);
				
				// TIMEOUT
				DateTime waitUntil = DateTime.Now;
				// Polls every 10 ms until the store reports the version just written as processed.
				// waitUntil holds the start time, so the call throws once more than 100 seconds
				// have passed since then.
				while(rConfig.ProcessedLastVersion == false)
				{
					System.Threading.Thread.Sleep(10);
					DateTime now = DateTime.Now;
					if ((now-waitUntil).TotalSeconds > 100)
						throw new MuxGeneralException("MuxConfig::SetCurrent() TimeOut");
				}

				return retVal;
			}
			catch (System.ApplicationException e)
			{
				// Translates store failures into the interface's exception type, keeping only the
				// message.
				throw new GarleRio.Mux.CommonTypes.MuxGeneralException(e.Message);
			}
		}
		
		/// <summary>
		/// Never allows a restart. When the IO ports differ, the inner call sets restartRequired
		/// and returns -1, and this overload throws instead, so it never returns that -1.
		/// </summary>
		public virtual int SetCurrent()
		{
		    bool restartRequired = false;
		    int ret = SetCurrent(false, ref restartRequired);
		    
		    // Check if restart required
		    if (restartRequired)
		        throw new MuxGeneralException("Restart is required.");
		    
		    // Return
		    return ret;
		}

		/// <summary>
		/// Compares two sets of ioports.
		/// </summary>
		[return:MarshalAs(UnmanagedType.U1)]
		private bool CompareIoPorts(LogTsIdDescrType[] ioPorts1, LogTsIdDescrType[] ioPorts2)
		{
		    // Catch nulls
		    if ((ioPorts1 == null) && (ioPorts2 == null))
		        return true;
                    
            // Return
            if ((ioPorts1 == null) || (ioPorts2 == null))
                return false;
            
            // Catch lengths
            int cnt = ioPorts1.Length;
            if (cnt != ioPorts2.Length)
                return false;
            
            // Compare
            for (int i=0; i<cnt; i++)
            {
                // Ignores order: each entry of the first array must match an entry in the second
                // with the same LogTsId and an equal IoPort. With equal lengths, [A,B] and [B,A]
                // compare equal. Matches are not counted off, so [A,A] against [A,B] also returns
                // true.
                bool logTsIdFound = false;
                for (int j=0; j<ioPorts2.Length; j++)
                {
                    LogTsIdType logTsId = ioPorts2[j].LogTsId;
                    if (ioPorts1[i].LogTsId == logTsId)
                    {
                        // Compare io ports
                        if (ioPorts1[i].IoPort.Equals(ioPorts2[j].IoPort))
                        {
                            logTsIdFound = true;
                            break;
                        }
                    }                                                                                                                            
                }
                if (!logTsIdFound)
                    return false;
            }
            
            // Return, they are equal
            return true;
		}

		/// <summary>
		/// Load.
		/// </summary>
		public virtual void LoadFromFile(string filename)
		{
			// Uses a new store, not the shared one, so loading a file leaves the current
			// configuration alone. The collections are cleared only after Load and GetConfig have
			// succeeded, so a failure in either leaves them unchanged.
			try
			{
				CRemuxConfigData rConfig = CRemuxConfigData.CreateNewRemuxConfigData();
				rConfig.Load(filename);
				
				// Convert objects
			    var ioPorts = default(LogTsIdDescrType[]);
                var tsOutConfig = default(System.Collections.Generic.Dictionary<GarleRio.Mux.CommonTypes.LogTsIdType, TsOutConfigType>);
                var tsInConfig = default(System.Collections.Generic.Dictionary<GarleRio.Mux.CommonTypes.LogTsIdType, TsInConfigType>);
				rConfig.GetConfig(ref ioPorts, ref tsOutConfig, ref tsInConfig);

                IoPorts.Clear();
				ConvertIoPorts(ioPorts, IoPorts);
                TsIns.Clear();
				ConvertTsIns(tsInConfig, TsIns);
                TsOuts.Clear();
				ConvertTsOuts(tsOutConfig, TsOuts);
			}
			catch (System.ApplicationException e)
			{
				throw new GarleRio.Mux.CommonTypes.MuxGeneralException(e.Message);
			}
		}

		/// <summary>
		/// Save.
		/// </summary>
		public virtual void SaveToFile(string filename)
		{
			// Conversion runs before the store is created, so a collection that cannot be
			// converted fails before anything is saved.
			try
			{
			    // Convert objects
			    LogTsIdDescrType[] ioPorts = ConvertIoPorts();
			    Dictionary<LogTsIdType, TsInConfigType> tsInConfig = ConvertTsIns();
			    Dictionary<LogTsIdType, TsOutConfigType> tsOutConfig = ConvertTsOuts();

				CRemuxConfigData rConfig = CRemuxConfigData.CreateNewRemuxConfigData();
				rConfig.SetConfig(ioPorts, tsOutConfig, tsInConfig);
				rConfig.Save(filename);
			}
			catch (System.ApplicationException e)
			{
				throw new GarleRio.Mux.CommonTypes.MuxGeneralException(e.Message);
			}
		}

		/// <summary>
		/// Get current version.
		/// </summary>
		public virtual int GetCurrent()
		{
			// Replaces the three collections with the shared store's contents and returns the
			// version number that GetConfig reports. The initial -1 is overwritten whenever
			// GetConfig returns.
			try
			{
				int versionNr = -1;
				CRemuxConfigData rConfig = CRemuxConfigData.GetSharedRemuxConfigData();
				var ioPorts = default(LogTsIdDescrType[]);
                var tsOutConfig = default(System.Collections.Generic.Dictionary<GarleRio.Mux.CommonTypes.LogTsIdType, TsOutConfigType>);
                var tsInConfig = default(System.Collections.Generic.Dictionary<GarleRio.Mux.CommonTypes.LogTsIdType, TsInConfigType>);
				versionNr = rConfig.GetConfig(ref ioPorts, ref tsOutConfig, ref tsInConfig);

				IoPorts.Clear();
				ConvertIoPorts(ioPorts, IoPorts);
				TsIns.Clear();
				ConvertTsIns(tsInConfig, TsIns);
				TsOuts.Clear();
				ConvertTsOuts(tsOutConfig, TsOuts);
				
				return versionNr;
			}
			catch (System.ApplicationException e)
			{
				throw new GarleRio.Mux.CommonTypes.MuxGeneralException(e.Message);
			}
		}

		[return:MarshalAs(UnmanagedType.U1)]
		public virtual bool Validate(ref string info)
		{
			// Runs the same conversions as SetCurrent and throws the results away. Only an
			// ApplicationException marks the config invalid, with its message put in info; other
			// exceptions propagate.
			info = "";
			try
			{
				// Convert objects
				ConvertIoPorts();
				ConvertTsIns();
				ConvertTsOuts();
			}
			catch (System.ApplicationException e)
			{
				info = e.Message;
				return false;
			}
			
			return true;
		}
	}
}
