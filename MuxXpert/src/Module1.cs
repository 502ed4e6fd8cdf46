/*
 * Reads and writes the application's settings under HKEY_CURRENT_USER and runs startup.
 * Per-assembly values such as the config file name, ports, message flag and character table go
 * through ReadAppConfigValue and WriteAppConfigValue. These store everything as strings in a
 * subkey named after the executing assembly. Shared keys for topology, player counts, I/O
 * locations and graph memory are written directly. InitAppConfigRegistry fills in defaults only
 * where keys are missing, and ClearIoLocations relies on the IoLocations key already existing.
 * Main holds a named mutex for the process lifetime so only one instance runs, then parses
 * arguments and runs the application.
 */
using GarleRio.Mux.CommonTypes;
using Microsoft.Win32;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

internal class Module1
{
  /// <summary>
  /// These are implemented in the licence library (Modulator_Config.Filter_Functions).
  /// </summary>
  internal static void LcCheck1() => Modulator_Config.Filter_Functions.LcCheck1();

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool CheckMuxGuiLicense() => Modulator_Config.Filter_Functions.CheckMuxGuiLicense();

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool CheckMuxApiLicense() => Modulator_Config.Filter_Functions.CheckMuxApiLicense();

  internal static int GetSystemMetrics(int nIndex) => User32.GetSystemMetrics(nIndex);

  /// <summary>
  /// Overwrites the input and output counts as DWORD values and stores the topology name in the
  /// same Topology ProgID value that InitAppConfigRegistry seeds.
  /// </summary>
  internal static void SaveRemuxPlayerConfig(int iNumTsIn, int iNumTsFileIn, int iNumTsOut, string gTopologyName)
  {
    // The key is opened for write first and created only when null. Either way the existing values
    // under it are kept.
    RegistryKey playerConfigKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\RemuxPlayerConfig", true);
    if (playerConfigKey == null)
      playerConfigKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\RemuxPlayerConfig");
    playerConfigKey.SetValue("NumTsIn", iNumTsIn);
    playerConfigKey.SetValue("NumTsFileIn", iNumTsFileIn);
    playerConfigKey.SetValue("NumTsOut", iNumTsOut);
    playerConfigKey.Close();
    RegistryKey topologyKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\Topology", true);
    if (topologyKey == null)
      topologyKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\Topology");
    topologyKey.SetValue("ProgID", gTopologyName);
    topologyKey.Close();
  }

  internal static void GetConfigFileName(ref string configFileName) => Module1.ReadAppConfigValue("ConfigFileName", ref configFileName);

  internal static void SetConfigFileName(string configFileName) => Module1.WriteAppConfigValue("ConfigFileName", configFileName);

  /// <summary>
  /// TryParse writes 0 into port when it fails, so the explicit -1 is what callers see for a
  /// missing, empty or non-numeric value. For example, a stored "abc" gives -1.
  /// </summary>
  internal static void GetRemuxApiPort(ref int port)
  {
    string s = (string) null;
    Module1.ReadAppConfigValue("RemuxApiPort", ref s);
    if (int.TryParse(s, out port))
      return;
    port = -1;
  }

  internal static void SetRemuxApiPort(int port)
  {
    string str = port.ToString();
    Module1.WriteAppConfigValue("RemuxApiPort", str);
  }

  /// <summary>
  /// Uses the same parsing rule as GetRemuxApiPort: anything that is not an integer becomes -1.
  /// </summary>
  internal static void GetRmcIpPort(ref int port)
  {
    string s = (string) null;
    Module1.ReadAppConfigValue("RmcIpPort", ref s);
    if (int.TryParse(s, out port))
      return;
    port = -1;
  }

  internal static void SetRmcIpPort(int port)
  {
    string str = port.ToString();
    Module1.WriteAppConfigValue("RmcIpPort", str);
  }

  internal static void GetShowMessages(ref bool showMessages)
  {
    string s = (string) null;
    Module1.ReadAppConfigValue("ShowMessages", ref s);
    // bool.TryParse accepts True or False in any case, which matches what SetShowMessages writes
    // through bool.ToString. Anything else gives false.
    if (bool.TryParse(s, out showMessages))
      return;
    showMessages = false;
  }

  internal static void SetShowMessages([MarshalAs(UnmanagedType.U1)] bool showMessages)
  {
    string str = showMessages.ToString();
    Module1.WriteAppConfigValue("ShowMessages", str);
  }

  internal static void GetCharCodeTable(ref string charCodeTable) => Module1.ReadAppConfigValue("CharCodeTable", ref charCodeTable);

  internal static void SetCharCodeTable(string charCodeTable) => Module1.WriteAppConfigValue("CharCodeTable", charCodeTable);

  /// <summary>
  /// A missing subkey leaves value as "". A subkey without this value makes GetValue return null. A
  /// value stored as a non-string registry type makes the cast throw InvalidCastException.
  /// </summary>
  internal static void ReadAppConfigValue(string name, ref string value)
  {
    value = "";
    // The subkey name is the executing assembly's simple name, so each executable built from this
    // code keeps its own settings under AppConfig.
    string name1 = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
    RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\" + name1, false);
    if (registryKey == null)
      return;
    value = (string) registryKey.GetValue(name);
    registryKey.Close();
  }

  internal static void WriteAppConfigValue(string name, string value)
  {
    string name1 = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
    // Values are always written as REG_SZ strings, which is why the numeric and boolean setters
    // convert with ToString first.
    RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\" + name1, true);
    if (registryKey == null)
      registryKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\" + name1);
    registryKey.SetValue(name, value);
    registryKey.Close();
  }

  internal static void ClearIoLocations()
  {
    // DeleteSubKeyTree throws ArgumentException when IoLocations is absent, so
    // InitAppConfigRegistry has to run first. The key is then recreated empty so that later
    // SetIoLocation calls find it.
    Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\IoLocations");
    Registry.CurrentUser.CreateSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\IoLocations").Close();
  }

  internal static void SetTsInLocation(
    int iTsOutIdx,
    System.Type portType,
    int iDvcType,
    int iRelDvcNr,
    IpAddressType ipAddress,
    int iPortNr)
  {
    int num = iTsOutIdx;
    // The index is zero-padded to at least three digits: 7 gives TSIN_007 and 1234 gives
    // TSIN_1234.
    string gPortName = "TSIN_" + num.ToString("000");
    Module1.SetIoLocation(gPortName, portType, iDvcType, iRelDvcNr, ipAddress, iPortNr);
  }

  internal static void SetTsOutLocation(
    int iTsOutIdx,
    System.Type portType,
    int iDvcType,
    int iRelDvcNr,
    IpAddressType ipAddress,
    int iPortNr)
  {
    int num = iTsOutIdx;
    // Uses the same naming as inputs but with the TSOUT_ prefix, so an input and an output with
    // the same index get different value names.
    string gPortName = "TSOUT_" + num.ToString("000");
    Module1.SetIoLocation(gPortName, portType, iDvcType, iRelDvcNr, ipAddress, iPortNr);
  }

  internal static void SetIoLocation(
    string gPortName,
    System.Type portType,
    int iDvcType,
    int iRelDvcNr,
    IpAddressType ipAddress,
    int iPortNr)
  {
    string str = (string) null;
    if (portType == typeof (RemuxConfigDataTypes.TsHwPortType))
      str = "DTTP:" + iDvcType.ToString() + "." + iRelDvcNr.ToString() + "." + iPortNr.ToString();
    else if (portType == typeof (RemuxConfigDataTypes.TsNwPortType))
      str = "DTIP:" + ipAddress.IpAddr0.ToString() + "." + ipAddress.IpAddr1.ToString() + "." + ipAddress.IpAddr2.ToString() + "." + ipAddress.IpAddr3.ToString() + " " + iPortNr.ToString();
    else if (portType == typeof (RemuxConfigDataTypes.TsNicPortType))
      str = "DTNIC:" + ipAddress.IpAddr0.ToString() + "." + ipAddress.IpAddr1.ToString() + "." + ipAddress.IpAddr2.ToString() + "." + ipAddress.IpAddr3.ToString();
    RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\IoLocations", true);
    if (registryKey == null)
      registryKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\IoLocations");
    // Each port name is one string value under IoLocations, so writing the same name again
    // replaces its location.
    registryKey.SetValue(gPortName, str);
    registryKey.Close();
  }

  internal static void SetGraphDataMemory(int graphDataMemMB)
  {
    Registry.CurrentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\SwiGraphDataLib", true)?.Close();
    // CreateSubKey opens the key if it already exists, so MemGraphData is overwritten with the
    // decimal string, in the same form as the "180" default seeded at startup.
    RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\GarleRio\\SwMux\\SwiGraphDataLib");
    registryKey.SetValue("MemGraphData", graphDataMemMB.ToString());
    registryKey.SetValue("MemSizeNt", "1");
    registryKey.Close();
  }

  /// <summary>
  /// Each key gets its defaults only when the key itself is missing, so existing user values are
  /// never overwritten. A key that exists but lacks some value is left without it.
  /// </summary>
  internal static void InitAppConfigRegistry()
  {
    string name = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
    RegistryKey currentUser = Registry.CurrentUser;
    RegistryKey appIdInfoKey = currentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\AppIDInfo", true);
    if (appIdInfoKey != null)
      appIdInfoKey.Close();
    else {
      RegistryKey newAppIdInfoKey = currentUser.CreateSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\AppIDInfo");
      newAppIdInfoKey.SetValue("Build", 1);
      newAppIdInfoKey.SetValue("MajorVersion", 0);
      newAppIdInfoKey.SetValue("MinorVersion", 0);
      newAppIdInfoKey.SetValue("ApplicationName", "Re-Mux and Player");
      newAppIdInfoKey.SetValue("AuxInfo", "6+2+1");
      newAppIdInfoKey.SetValue("Comment", "0.0.1");
      newAppIdInfoKey.Close();
    }
    RegistryKey logSettingsKey = currentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\LogSettings", true);
    if (logSettingsKey == null)
    {
      logSettingsKey = currentUser.CreateSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\LogSettings");
      logSettingsKey.SetValue("DebugSetting", 0);
      logSettingsKey.SetValue("InfoSetting", 0);
      logSettingsKey.SetValue("PerformanceSetting", 0);
      logSettingsKey.SetValue("TraceSetting", 0);
      logSettingsKey.SetValue("LogBufferSize", 10000);
      logSettingsKey.SetValue("InternalLogSize", 10240);
    }
    logSettingsKey.Close();
    RegistryKey topologyKey = currentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\Topology", true);
    if (topologyKey == null)
    {
      topologyKey = currentUser.CreateSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\Topology");
      topologyKey.SetValue("ProgID", "ToRemuxPlayer6_2in1out00");
    }
    topologyKey.Close();
    RegistryKey watchDogKey = currentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\WatchDog", true);
    if (watchDogKey == null)
    {
      watchDogKey = currentUser.CreateSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\WatchDog");
      watchDogKey.SetValue("TimeOutValue", 10000);
    }
    watchDogKey.Close();
    RegistryKey graphDataLibKey = currentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\SwiGraphDataLib", true);
    if (graphDataLibKey == null)
    {
      graphDataLibKey = currentUser.CreateSubKey("SOFTWARE\\GarleRio\\SwMux\\SwiGraphDataLib");
      graphDataLibKey.SetValue("MemGraphData", "180");
      graphDataLibKey.SetValue("MemSizeNt", "1");
    }
    graphDataLibKey.Close();
    RegistryKey ioLocationsKey = currentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\IoLocations", true);
    if (ioLocationsKey == null)
      ioLocationsKey = currentUser.CreateSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\IoLocations");
    ioLocationsKey.Close();
    RegistryKey playerConfigKey = currentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\RemuxPlayerConfig", true);
    if (playerConfigKey == null)
    {
      playerConfigKey = currentUser.CreateSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\RemuxPlayerConfig");
      playerConfigKey.SetValue("NumTsIn", 0);
      playerConfigKey.SetValue("NumTsFileIn", 0);
      playerConfigKey.SetValue("NumTsOut", 0);
    }
    playerConfigKey.Close();
    // LogSettings is reopened here after the block above made sure it exists, so logLocationKey is
    // not null.
    RegistryKey logLocationKey = currentUser.OpenSubKey("SOFTWARE\\GarleRio\\SwMux\\AppConfig\\LogSettings", true);
    string logLocation = (string) logLocationKey.GetValue("InternalLogLocation");
    // A missing or empty InternalLogLocation is replaced with a default under the common
    // application data folder and stored back, so later starts reuse it.
    if (logLocation == null || logLocation == "")
    {
      string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
      logLocation = folderPath + "\\GarleRio\\" + name + "\\Logging\\IntLog";
      logLocationKey.SetValue("InternalLogLocation", logLocation);
    }
    // GetDirectoryName drops the last segment, so for the default path the folder created is
    // Logging and IntLog itself is not created. CreateDirectory also creates any missing parent
    // folders.
    string directoryName = Path.GetDirectoryName(logLocation);
    if (!Directory.Exists(directoryName))
      Directory.CreateDirectory(directoryName);
    logLocationKey.Close();
  }

  [STAThread]
  internal static int Main(string[] args)
  {
    // A named mutex without a prefix is shared by processes in the same session, so a second
    // instance gets ownsMutex false.
    string mutexName = "LockStreamFusion";
    bool ownsMutex = false;
    Mutex mutex = new Mutex(true, mutexName, out ownsMutex);
    try
    {
      // A second instance waits up to 20000 ms, which gives a closing instance time to release the
      // mutex before this one gives up.
      if (!ownsMutex)
        ownsMutex = mutex.WaitOne(20000, false);
    }
    catch (AbandonedMutexException)
    {
      // AbandonedMutexException means the previous owner ended without releasing the mutex. The
      // wait still grants ownership to this thread, so startup proceeds.
      ownsMutex = true;
    }
    if (!ownsMutex)
    {
      MessageBox.Show("Application failure, application will exit\n" + "Another instance of the application is running.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      return 0;
    }
    // RunAppl is skipped when argument parsing fails, but the mutex is still released below.
    if (new MuxXpert.StartUpParams().ParseStartUpParams(args))
      new ApplRunner().RunAppl();
    // ReleaseMutex must run on the thread that acquired the mutex, which holds because Main does
    // both. An exception from RunAppl skips this line, and the system then marks the mutex
    // abandoned when the process ends.
    mutex.ReleaseMutex();
    return 0;
  }
}
