using System;
using System.Xml;
using System.Collections.Generic;
using Logger;
using GarleRio.Mux.CommonTypes;
using System.IO;
using RemuxConfigDataTypes;

namespace RemuxConfigReader
{
    //-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.
    /// <summary>
    /// static class for reading outputs and getting attributes from an XML configuration file.
    /// </summary>
    internal partial class CXmlTsOutPars
    {
        //==================  static gLogging  ==================

        static CLogging m_gLogging                              ; //static logging instance 
       
        //==================  constructors  ==================

        //XML output pars class constructor (with logging levels)
        public CXmlTsOutPars(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, Int32 iLogLevel)
        {
            //Set the event logger and associated output stream
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }
            
        //XML output pars class constructor (without logging levels)
        public CXmlTsOutPars()
        {
            //Set the event logger and associated output stream
            m_gLogging = new CLogging();
        }

        //==================  public methods  ==================
        
        //Set SetLogLevel method
        public static void SetLogLevel(Int32 iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
        }

        //Get output parameters
        //=====================
        public static TsOutParsType GetTsOutPars(XmlNode outNode)
        {
            //The outNode should be valid but check just in case
            if(outNode == null)
                return null;

            XmlNode TsOutParsNode = outNode.SelectSingleNode("TsOutPars");
            if (TsOutParsNode == null)
                return null;

            XmlNode Node;
            TsOutParsType TsOutPars;
           
            //Check if all nodes are valid ------------------------
            Node = TsOutParsNode.SelectSingleNode("ADTBT");
            if (Node != null)
            {
                //Found ADTBT node
                TsOutPars = CXmlTsOutPars.GetAdtbtOutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("ASI")) != null)
            {
                //Found ASI node
                TsOutPars = CXmlTsOutPars.GetAsiOutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("ATSC")) != null)
            {
                //Found ATSC node
                TsOutPars = CXmlTsOutPars.GetAtscOutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("SPI")) != null)
            {
                //Found SPI node
                TsOutPars = CXmlTsOutPars.GetSpiOutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("DVBC")) != null)
            {
                //Found DVBC node
                TsOutPars = CXmlTsOutPars.GetDvbcOutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("DVBC2")) != null)
            {
                //Found DVBC2 node
                TsOutPars = CXmlTsOutPars.GetDvbc2OutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("QAMB")) != null)
            {
                //Found QAMB node
                TsOutPars = CXmlTsOutPars.GetQambOutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("QAMC")) != null)
            {
                //Found QAMC node
                TsOutPars = CXmlTsOutPars.GetQamcOutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("DVBH")) != null)
            {
                //Found DVBH node
                TsOutPars = CXmlTsOutPars.GetDvbhOutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("DVBS")) != null)
            {
                //Found DVBS node
                TsOutPars = CXmlTsOutPars.GetDvbsOutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("DVBS2")) != null)
            {
                //Found DVBS2 node
                TsOutPars = CXmlTsOutPars.GetDvbs2OutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("DVBS2X")) != null)
            {
                //Found DVBS2X node
                TsOutPars = CXmlTsOutPars.GetDvbs2XOutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("DMBTH")) != null)
            {
                //Found DMBTH node
                TsOutPars = CXmlTsOutPars.GetDmbthOutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("DVBT")) != null)
            {
                //Found DVBT node
                TsOutPars = CXmlTsOutPars.GetDvbtOutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("DVBT2")) != null)
            {
                //Found DVBT2 node
                TsOutPars = CXmlTsOutPars.GetDvbt2OutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("IP")) != null)
            {
                //Found IP node
                TsOutPars = CXmlTsOutPars.GetIpOutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("ISDBS")) != null)
            {
                //Found ISDBS node
                TsOutPars = CXmlTsOutPars.GetIsdbsOutPars(Node);
            }
            //---------
            else if ((Node = TsOutParsNode.SelectSingleNode("ISDBT")) != null)
            {
                //Found ISDBT node
                TsOutPars = CXmlTsOutPars.GetIsdbtOutPars(Node);
            }
            //Invalid type
            else
            {
                throw new ConfigReaderException(string.Format("GetTsOutPars() Invalid type XML: {0}", TsOutParsNode.OuterXml));
            }

            //Check if valid
            if(TsOutPars != null && TsOutPars.IsValid)
                return TsOutPars;
            
            //Not valid
            throw new ConfigReaderException(string.Format("Invalid " + Node.Name + " settings"));
        }
        
        //Get EMM streams
        //================
        internal static TsEmmSubsetType[] GetEmmStreams(XmlNode gNode)
        {
            //The inNode should be valid but check just in case
            if ( gNode == null)
                return null;

            //Get the emms subsets

            //Select on name returns list of nodes in order, selecting on XPath also returns them
            //in order of occurence, but not matched by any sorting algorithm used on XmlNodeList
            XmlNodeList emmSubsetNodes = gNode.SelectNodes("EmmsSubset");
            TsEmmSubsetType[] emms = new TsEmmSubsetType[emmSubsetNodes.Count];
            for(Int32 i=0; i<emmSubsetNodes.Count; i++)
            {
                //Get the EMM subset
                CaCompSubsetSelType emmSubset = CXmlSelectors.GetCaCompSubsetSelector(emmSubsetNodes[i].SelectSingleNode("CaCompSubsetSelector"));
            
                //Get the TS selector
                TsSelType tsSel = CXmlSelectors.GetTsSelector(emmSubsetNodes[i].SelectSingleNode("TsSelector"));

                //Save a new TsEmmSubsetType
                emms[i] = new TsEmmSubsetType(tsSel, emmSubset);
            }

            return emms;
        }

        //Set the Emm subsets
        internal static void SetEmmStreams(XmlDocument xmlDoc, XmlNode parentNode, TsEmmSubsetType[] emms)
        {
            if (parentNode == null)
                return;

            if (emms == null || emms.Length == 0)
                return;


            XmlNode emmStreamsNode = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode,
                                    "EmmStreams", "EMM stream selection" );

            for(Int32 i=0; i< emms.Length; i++)
            {
                //Create an element for a EMM subset
                XmlElement emmSubset = ConfigUtils.CreateXmlChildElem(xmlDoc, emmStreamsNode,
                                                         "EmmsSubset", "");
                //Set the TS Selector
                CXmlSelectors.SetTsSelector(xmlDoc, emmSubset, emms[i].TsSel);

                //Get the CA, Prov, Mask
                CaCompSubsetSelType emmSubsetSel = emms[i].EmmSubset;
                
                //Set the CA, Prov, Mask
                CXmlSelectors.SetCaCompSubsetSelector(xmlDoc, emmSubset, emmSubsetSel);
            }
        }

        //Get elementary streams
        //======================
        internal static PidSelType[] GetElemStreams(XmlNode gNode)
        {
            //The inNode should be valid but check just in case
            if (gNode == null)
                return null;

            
            //Get the selector attributes
            
            XmlNodeList pidSelectorNodes = gNode.SelectNodes("PidSelector");
            PidSelType[] pidSels = new PidSelType[pidSelectorNodes.Count];
            for (Int32 i=0; i<pidSelectorNodes.Count; i++)
            {
                //Get the PID selector and save it
                pidSels[i] = CXmlSelectors.GetPidSelector(pidSelectorNodes[i]);
            }

            return pidSels;
        }

        //Set the elementary stream selectors
        internal static void SetElemStreams(XmlDocument xmlDoc, XmlNode parentNode, PidSelType[] pidSels)
        {
            if (parentNode == null)
                return;

            if(pidSels == null || pidSels.Length == 0)
                return;

            XmlNode esStreamsNode = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode,
                                "ElemStreams", "Elementary stream selection");


            for (Int32 i=0; i< pidSels.Length; i++)
            {
                //Set the PID selectors
                CXmlSelectors.SetPidSelector(xmlDoc, esStreamsNode, pidSels[i]);
            }
        }

        //Get table PIDs
        //==============
        private static PidType[] GetTables(XmlNode gNode)
        {
            //The inNode should be valid but check just in case
            if(gNode == null)
                return null;

            //Get the selector attributes
            XmlNodeList tableNodes = gNode.SelectNodes("TablePid");
            PidType[] tablePids = new PidType[tableNodes.Count];

            for(Int32 i=0; i < tableNodes.Count; ++ i)
            {
                //Get the PID and save it
                tablePids[i] = CXmlAttributes.GetPidAttr(tableNodes[i]);
            }

            return tablePids;
        }

        //Set the table streams
        private static void SetTables(XmlDocument xmlDoc, XmlNode parentNode, PidType[] tablePids)
        {
            if(parentNode == null)
                return;

            if(tablePids == null || tablePids.Length == 0)
                return;

            XmlNode tablesNode = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode,
                                    "Tables", "Table PID selection");

            for(Int32 i=0; i<tablePids.Length; i++)
            {
                //Create a node for the table Pid
                XmlElement pidNode = ConfigUtils.CreateXmlChildElem(xmlDoc, tablesNode,
                                    "TablePid", "");

                //Set the PID
                CXmlAttributes.SetPidAttr(pidNode, tablePids[i]);
            }
        }
    }
    
    //-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.
    /// <summary>
    /// static class for reading inputs and getting attributes from an XML configuration file.
    /// </summary>
    internal partial class CXmlTsInPars
    {
        //==================  static gLogging  ==================

        static CLogging m_gLogging                              ; //static logging instance 

        //==================  constructors  ==================

        //XML input pars class constructor (with logging levels)
        public CXmlTsInPars(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, Int32 iLogLevel)
        {
            //Set the event logger and associated output stream
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }
            
        //XML input pars class constructor (without logging levels)
        public CXmlTsInPars()
        {
            //Set the event logger and associated output stream
            m_gLogging = new CLogging();
        }

        //---------------------------------------------------------
        //SetLogLevel method
        public static void SetLogLevel(Int32 iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
        }

        //---------------------------------------------------------
        //Get input parameters
        //====================
        public static TsInParsType GetTsInPars(XmlNode parentNode)
        {
            //The parentNode should be valid but check just in case
            if(parentNode == null)
                return null;


            XmlNode Node;

            XmlNode TsInParsNode =  parentNode.SelectSingleNode("TsInPars");
            if(TsInParsNode == null)
                return null;
			            
            //Specific TS input parameter sets ------------------------

            Node = TsInParsNode.SelectSingleNode("File");
            if(Node != null)
            {
                //Found File node
                return CXmlTsInPars.GetFileInPars(Node);
            }
            //---------
            
            Node = TsInParsNode.SelectSingleNode("IP");
            if(Node != null)
            {
                //Found IP node
                return CXmlTsInPars.GetIpInPars(Node);
            }

            //---------

            Node = TsInParsNode.SelectSingleNode("ATSC");
            if(Node != null)
            {
                //Found ATSC node
                return CXmlTsInPars.GetAtscInPars(Node);
            }

            //---------

            Node = TsInParsNode.SelectSingleNode("DVBC");
            if(Node != null)
            {
                //Found DVBC node
                return CXmlTsInPars.GetDvbcInPars(Node);
            }
            //---------

            Node = TsInParsNode.SelectSingleNode("DVBC2");
            if(Node != null)
            {
                //Found DVBC2 node
                return CXmlTsInPars.GetDvbc2InPars(Node);
            }
            //---------

            Node = TsInParsNode.SelectSingleNode("DVBS");
            if(Node != null)
            {
                //Found DVBS node
                return CXmlTsInPars.GetDvbsInPars(Node);
            }
            //---------

            Node = TsInParsNode.SelectSingleNode("DVBS2");
            if(Node != null)
            {
                //Found DVBS2 node
                return CXmlTsInPars.GetDvbs2InPars(Node);
            }

            //---------

            Node = TsInParsNode.SelectSingleNode("DVBT");
            if(Node != null)
            {
                //Found DVBT node
                return CXmlTsInPars.GetDvbtInPars(Node);
            }

            //---------

            Node = TsInParsNode.SelectSingleNode("DVBT2");
            if(Node != null)
            {
                //Found DVBT2 node
                return CXmlTsInPars.GetDvbt2InPars(Node);
            }

            //---------

            Node = TsInParsNode.SelectSingleNode("QAMB");
            if(Node != null)
            {
                //Found QAMB node
                return CXmlTsInPars.GetQambInPars(Node);
            }

            //---------

            Node = TsInParsNode.SelectSingleNode("QAMC");
            if(Node != null)
            {
                //Found QAMC node
                return CXmlTsInPars.GetQamcInPars(Node);
            }

            //Invalid type
            throw new ConfigReaderException(string.Format("GetTsInPars() Invalid type XML: {0}", TsInParsNode.OuterXml));
        }

        //Get the play list
        //=================
        private static ValueType GetPlayList(XmlNode node)
        {
            //The node should be valid but check just in case
            if (node == null)
                return null;

            XmlNode plNode;

            XmlNodeList plItems = node.SelectNodes("PlayListItem");
            XmlNode pSettings = node.SelectSingleNode("PlaySettings");

            //Must have a play list or player settings
            if (plItems == null && pSettings == null)
                return null;

            PlayListItemType[] plList = new PlayListItemType[0];
            //Check if a play list was specified
            if(plItems != null)
            {
                plList = new PlayListItemType[plItems.Count];
                int k = 0;
                foreach (XmlNode pl in plItems)
                {
                    plNode = pl;
                    BitrateType bitrate = CXmlAttributes.GetBitrate(plNode);
                    plList[k] = new PlayListItemType(
                        CXmlAttributes.GetFilenameAttr(plNode),    //FileName
                        CXmlAttributes.GetFileIidAttr(plNode, k),  //FileInstanceId
                        bitrate,                                     //Bitrate
                        CXmlAttributes.GetVarTsRateAttr(plNode),   //VariableTsRate
                        CXmlAttributes.GetStartPositionAttr(plNode),//StartPosition
                        CXmlAttributes.GetEndPositionAttr(plNode), //EndPosition
                        CXmlAttributes.GetNrLoopsAttr(plNode),     //NrLoops
                        CXmlAttributes.GetLocalStartTimeAttr(plNode) ); //LocalStartTime
                    k++;
                }
            }

            //Create play play settings
            PlayListType playlist = new PlayListType(
                        CXmlAttributes.GetPlayAttr(pSettings),    //Play
                        CXmlAttributes.GetLoopAttr(pSettings),    //Loop
                        CXmlAttributes.GetLoopListAttr(pSettings),//LoopList
                        plList);                                  //Play List
            return playlist;
        }
        
        //Set the J83B input parameters
        private static void SetJ83InPars(XmlDocument xmlDoc, XmlNode InParsNode, J83InParsType tsInPars, string modType)
        {
            //The inNode should be valid but check just in case
            if (InParsNode == null)
                throw new ConfigReaderException(string.Format("SetJ83InPars() invalid InPars"));

            //Set the parameters if the provided ones are valid
            if (tsInPars != null)
            {
                //Add the modulation parameters
                XmlElement qamModParsNode = ConfigUtils.CreateXmlChildElem(xmlDoc, InParsNode,
                    modType, modType + " Settings");
                                                   
                CXmlAttributes.SetQamModulationType(qamModParsNode, tsInPars.ModulationType);
                RfFrequencyType rfFreq = tsInPars.RfFrequency;
                CXmlAttributes.SetRfFrequency(qamModParsNode, rfFreq);
            }
        }
    }

    //-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.
    /// <summary>
    /// static class for reading and writing the TS time offset in an XML configuration file.
    /// </summary>
    internal partial class CXmlTsTimeOffset
    {
        //==================  static gLogging  ==================

        static CLogging m_gLogging                              ; //static logging instance 

        //==================  constructors  ==================

        //XML time offset class constructor (with logging levels)
        public CXmlTsTimeOffset(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, Int32 iLogLevel)
        {
            //Set the event logger and associated output stream
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }
            
        //XML time offset class constructor (without logging levels)
        public CXmlTsTimeOffset()
        {
            //Set the event logger and associated output stream
            m_gLogging = new CLogging();
        }

        //---------------------------------------------------------
        //SetLogLevel method
        public static void SetLogLevel(Int32 iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
        }
        //---------------------------------------------------------
        //Get the TS time offset
        public static TimeSpan GetTsTimeOffset(XmlNode inOutNode)
        {
            XmlNode Node;

            //The node should be valid 
            if (inOutNode == null)
                return new TimeSpan(0);
			            
            //Get the node
            Node = inOutNode.SelectSingleNode( "TsTimeOffset");
            if (Node == null)
                return new TimeSpan(0);

            //Read the time
            return CXmlAttributes.GetTimeOffsetAttr(Node);
        }

        //Set the TS time offset
        public static void SetTsTimeOffset(XmlDocument xmlDoc, XmlNode parentNode, TimeSpan timeOffset)
        {
            //The node should be valid 
            if (parentNode == null)
                return;

            //If zero than just return
            if (timeOffset == new TimeSpan(0))
                return;

            //Create a new element with what is needed
            string comment = " -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.- TS time offset -.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.- ";
            CXmlAttributes.SetTimeOffsetAttr(
                ConfigUtils.GetOrCreateXmlElem(xmlDoc, parentNode, "TsTimeOffset", comment),
                    timeOffset);
        }
    }
}
