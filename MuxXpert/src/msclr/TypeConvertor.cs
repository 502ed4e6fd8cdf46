/*
 * Converts arrays from the table-extraction and input interfaces into the types the rest of the
 * program uses. TblExSections2Sections copies each section's data into a new array of the same
 * length. Each Convert2PidBitrates overload builds a fresh lookup table indexed by PID from a list
 * of PID and bitrate pairs. All overloads share the same loop.
 */
using RmxRemotingMuxConfig;
using ITblIns00;
using IMux00;
using ITblEx00;
using ITsFileIn00;
using ITsIn00;
using RemuxConfigDataTypes;

public class CTypeConvertor
{
   
   /// <summary>
   /// A null input yields an empty array rather than null.
   /// </summary>
   internal static TableDefinitions.SectionHolderType[] TblExSections2Sections(ITblEx00.SectionHolderType[] gTblExSections)
   {
      int    gi;
      int    iDimSections;
      TableDefinitions.SectionHolderType[] sections;

      iDimSections = 0;
      if(gTblExSections != null)
         iDimSections = gTblExSections.Length;
      sections = new TableDefinitions.SectionHolderType[iDimSections];

      for(gi=0; gi<iDimSections; gi++)
      {
         // Only the section data field is carried over. Other fields of each result element keep
         // their defaults.
         sections[gi].m_gSectionData = gTblExSections[gi].gSectionData;
      }   
      return sections;
   }

   //===================================================
   internal static void Convert2PidBitrates(ITsFileIn00.BitrateInfoType[] gAllBitrateInfo, 
                                   ref int[] rgPidBitrates)
   {
      int   gi;

      // 8192 covers the full 13-bit transport stream PID range, 0..8191. The caller's array is
      // replaced rather than filled, and PIDs not listed stay 0. gAllBitrateInfo must be non-null.
      rgPidBitrates = new int[8192];
      for(gi=0; gi<gAllBitrateInfo.Length; gi++)
      {
         // Each iPid must lie in 0..8191. If a PID appears twice, the later entry wins: for
         // example, PID 100 at 500 and then at 800 leaves 800.
         rgPidBitrates[gAllBitrateInfo[gi].iPid] = gAllBitrateInfo[gi].iBitrate;
      }
   }

   //======================================================
   // used by DVB-SPI input only, we have only PID bitrates
   internal static void Convert2PidBitrates(ITsIn00.BitrateInfoType[] gAllBitrateInfo, 
                                   ref int[] rgPidBitrates)
   {
      int   gi;

      rgPidBitrates = new int[8192];
      for(gi=0; gi<gAllBitrateInfo.Length; gi++)
      {
         rgPidBitrates[gAllBitrateInfo[gi].iPid] = gAllBitrateInfo[gi].iBitrate;
      }
   }

   //===================================================
   // used by RA input only, we have Table and Pid bitrates
   internal static void Convert2PidBitrates(IMux00.BitrateInfoType[] gAllBitrateInfo, 
                                   ref int[] rgPidBitrates)
   {
      int   gi;

      rgPidBitrates = new int[8192];
      for(gi=0; gi<gAllBitrateInfo.Length; gi++)
      {
         rgPidBitrates[gAllBitrateInfo[gi].iPid] = gAllBitrateInfo[gi].iBitrate;
      }
   }

   //===================================================
   // used by the table inserter: a subtable key as the inserter takes it
   internal static ITblIns00.SubTableKeyType Convert2TblInsKey(TableDefinitions.SubTableKeyType gSubTableKey)
   {
      ITblIns00.SubTableKeyType tblInsKey;

      tblInsKey.iTableId              = gSubTableKey.m_TableId;
      tblInsKey.iTableIdExtension     = gSubTableKey.m_TableIdExtension;
      tblInsKey.iSubTableId1          = gSubTableKey.m_SubTableId1;
      tblInsKey.iSubTableId2          = gSubTableKey.m_SubTableId2;
      tblInsKey.iCurrentNextIndicator = gSubTableKey.m_CurrentNextIndicator;
      tblInsKey.iPid                  = gSubTableKey.m_Pid;
      return tblInsKey;
   }
}

//_____________________________________________________________________________
//=============================================================================
namespace msclr
{
   internal struct _detail_class
   {
      public static string _safe_true = _detail_class.dummy_struct.dummy_string;
      public static string _safe_false = null;

      public struct dummy_struct
      {
         public static readonly string dummy_string = "";
      }
   }
}
