/*
 * Parses the program's command-line options into static properties that the rest of the program
 * reads after startup. ParseStartUpParams walks the arguments in order, sets a flag for each
 * switch, and consumes the following argument for the port and filename options. Any problem
 * throws an ApplicationException inside the loop. The catch turns that exception into an error
 * dialog through ShowUsage and returns false. Help switches show the same usage text as
 * information and also return false, so callers should start up only on a true result.
 */
namespace MuxXpert{
using System;
using System.Windows.Forms;

//------------------------------------------------------------------
//=============================================================================
public class StartUpParams
{
   public static bool      StoreConfig { get; set; } = false;
   public static bool      NoGui       { get; set; } = false;
   public static bool      Gui10       { get; set; } = false;

   public static bool      RmxApiEnable { get; set; } = false;
   /// <summary>
   /// Stays 0 until a valid -ap value is parsed, and the constructor does not reset it, so a value
   /// from an earlier parse is kept.
   /// </summary>
   public static int       RmxApiTcpPortNr { get; set; }
   public static bool      RmcEnable { get; set; } = false;
   /// <summary>
   /// Same rules as RmxApiTcpPortNr, set only by -rmc.
   /// </summary>
   public static int       RmcIpPortNr { get; set; }

   public static string    ConfigFilename { get; set; } = null;

   //---------------------------------------------------------------------------
   public StartUpParams()
   {
      // Writes shared static state, so creating any instance clears switches already parsed by
      // another instance.
      StoreConfig = false;
      NoGui       = false;
      Gui10       = false;
      RmxApiEnable = false;
      RmcEnable   = false;
      ConfigFilename = null;
   }

   //---------------------------------------------------------------------------
   public bool ParseStartUpParams(string[] args)
   {
      // A null array means no options: every default stays and startup continues, as it does for
      // an empty array.
      if (args == null)
         return(true);

      try
      {
         // Index is advanced inside the loop by options that take a value, so a value is never
         // examined as a switch in its own right.
         for (int Index=0; Index < args.Length; Index++)
         {
            // Matching is exact and case-sensitive, so "-H" or "-SC" falls through to the
            // unsupported-argument branch.
            if (   (args[Index] == "h")
                || (args[Index] == "-h")
                || (args[Index] == "?")
                || (args[Index] == "-?"))
            {
               ShowUsage(false, "");
               return(false);
            }
            else if (args[Index] == "-sc")
            {
               StoreConfig = true;
            }
            else if (args[Index] == "-am")
            {
               NoGui = true;
            }
            else if (args[Index] == "-g10")
            {
               Gui10 = true;
            }
            else if (args[Index] == "-ap")
            {
               // The enable flag is set before the port is validated, so after a failed parse only
               // the false return value is reliable.
               RmxApiEnable = true;
               Index ++;
               if (Index >= args.Length)
                  throw new ApplicationException("IP port is missing.");

               int  portNr;
               bool b = int.TryParse(args[Index], out portNr);
               // Accepts only 1..65535: for example, "-ap 0", "-ap 70000" or "-ap abc" all end in
               // "Invalid IP port."
               if (b && 1 <= portNr && portNr <= 65535)
                  b = true;
               else
                  b = false;

               if (b)
               {
                  RmxApiTcpPortNr = portNr;
               }
               else
               {
                  throw new ApplicationException("Invalid IP port.");
               }
            }
            else if (args[Index] == "-rmc")
            {
               RmcEnable = true;
               Index ++;
               if (Index >= args.Length)
                  throw new ApplicationException("IP port is missing.");

               int  portNr;
               bool b = int.TryParse(args[Index], out portNr);
               if (b && 1 <= portNr && portNr <= 65535)
                  b = true;
               else
                  b = false;

               if (b)
               {
                  RmcIpPortNr = portNr;
               }
               else
               {
                  throw new ApplicationException("Invalid IP port.");
               }
            }
            else if (args[Index] == "-cf")
            {
               // The next argument is taken as the filename unchecked, even if it starts with a
               // dash.
               Index ++;
               if (Index >= args.Length)
                  throw new ApplicationException("Configuration filename is missing.");

               ConfigFilename = args[Index];
            }
            else
            {
               throw new ApplicationException("Unsupported commandline argument. ");
            }
         }
      }
      catch (Exception ex)
      {
         // Switches handled before the failing argument keep their values. For example, "-sc -x"
         // leaves StoreConfig true and still returns false.
         ShowUsage(true, ex.Message);
         return(false);
      }
         
      return (true);
   }

   //---------------------------------------------------------------------------
   void ShowUsage(bool error, string message)
   {
      string txt = message 
                 + "\nUsage:\n"
                 + "  MuxXpert [-sc] [-am] [-g10] [-ap tcp_port_nr][-rmc tcp_port_nr]\n"
                 + "           [-cf <filename>]"
                 + "\n\nOptions:"
                 + "\n  -sc Store the loaded configuration to file."
                 + "\n  -am Run the MuxXpert-MX in API mode (no GUI)"
                 + "\n  -ap MuxXpert-API IP port"
                 + "\n  -rmc MuxXpert remote control IP port"
                 + "\n  -g10 Run the MuxXpert-MR for 10 minutes in GUI mode"
                 + "\n  -cf Configuration filename"
                 ;

      // The error flag picks only the caption and icon. The text is always the message followed by
      // the usage summary.
      if (error)
      {
         MessageBox.Show(txt, "Error", 
                        MessageBoxButtons.OK, MessageBoxIcon.Error);}
      else
      {
         MessageBox.Show(txt, "Usage", 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
   }
}
} // namespace
