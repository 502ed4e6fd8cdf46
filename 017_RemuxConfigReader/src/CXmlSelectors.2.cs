using System;
using System.Xml;

using GarleRio.Mux.CommonTypes;


namespace RemuxConfigReader
{
    internal partial class CXmlSelectors
    {
        /// <summary>
        /// ! brief Get a transport stream selector: by logical TS-Id or by original network and TS id
        /// </summary>
        public static TsSelType GetTsSelector(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetTsSelector() Null Node");

            if (gNode.Attributes["LogTsId"] != null)
                return new LogTsSelType(CXmlAttributes.GetLogTsIdAttr(gNode));
            return new DvbTsSelType(CXmlAttributes.GetOnwIdAttr(gNode), CXmlAttributes.GetTsIdAttr(gNode));
        }

        public static void SetTsSelector(XmlDocument xmlDoc, XmlNode parentNode, TsSelType tsSel, string nodeName)
        {
            if (parentNode == null || tsSel == null)
                return;

            XmlElement elem = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, nodeName, "");
            if (tsSel is LogSelType)
                CXmlAttributes.SetLogTsIdAttr(elem, ((LogSelType)tsSel).LogTsId);
            if (tsSel is DvbSelType)
            {
                CXmlAttributes.SetOnwIdAttr(elem, ((DvbSelType)tsSel).OnwId);
                CXmlAttributes.SetTsIdAttr(elem, ((DvbSelType)tsSel).TsId);
            }
        }

        /// <summary>
        /// ! brief Get a service selector: logical, DVB, full (both) or new (service id only)
        /// </summary>
        public static SvcSelType GetSvcSelector(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetSvcSelector() Null Node");

            SvcIdType svcId = CXmlAttributes.GetSvcIdAttr(gNode);
            bool log = gNode.Attributes["LogTsId"] != null;
            bool dvb = gNode.Attributes["OnwId"] != null;
            if (log && dvb)
                return new FullSvcSelType(CXmlAttributes.GetOnwIdAttr(gNode), CXmlAttributes.GetTsIdAttr(gNode),
                                          CXmlAttributes.GetLogTsIdAttr(gNode), svcId);
            if (log)
                return new LogSvcSelType(CXmlAttributes.GetLogTsIdAttr(gNode), svcId);
            if (dvb)
                return new DvbSvcSelType(CXmlAttributes.GetOnwIdAttr(gNode), CXmlAttributes.GetTsIdAttr(gNode), svcId);
            return new NewSvcSelType(svcId);
        }

        public static void SetSvcSelector(XmlDocument xmlDoc, XmlNode parentNode, SvcSelType svcSel, string nodeName)
        {
            if (parentNode == null || svcSel == null)
                return;

            XmlElement elem = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, nodeName, "");
            if (svcSel is LogSelType)
                CXmlAttributes.SetLogTsIdAttr(elem, ((LogSelType)svcSel).LogTsId);
            if (svcSel is DvbSelType)
            {
                CXmlAttributes.SetOnwIdAttr(elem, ((DvbSelType)svcSel).OnwId);
                CXmlAttributes.SetTsIdAttr(elem, ((DvbSelType)svcSel).TsId);
            }
            CXmlAttributes.SetSvcIdAttr(elem, svcSel.SvcId);
        }

        public static NwSelType GetNwSelector(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetNwSelector() Null Node");

            return new DvbNwSelType(CXmlAttributes.GetNwIdAttr(gNode));
        }

        public static void SetNwSelector(XmlDocument xmlDoc, XmlNode parentNode, NwSelType nwSel)
        {
            XmlElement elem = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, "NwSelector", "");
            CXmlAttributes.SetNwIdAttr(elem, ((DvbNwSelType)nwSel).NwId);
        }

        /// <summary>
        /// ! brief Get a component selector: by component tag or by PID
        /// </summary>
        public static CompSelType GetCompSelector(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetCompSelector() Null Node");

            CompSelMode singleGroup = CXmlAttributes.GetSingleGroupFlagAttr(gNode);
            if (gNode.Attributes["ComponentTag"] != null)
                return new TagCompSelType(CXmlAttributes.GetComponentTagAttr(gNode), singleGroup);
            if (gNode.Attributes["Pid"] != null)
                return new PidCompSelType(CXmlAttributes.GetPidAttr(gNode),
                                          GetTsSelector(gNode.SelectSingleNode("TsSelector")), singleGroup);
            throw new ConfigReaderException("GetCompSelector() Invalid selector XML: " + gNode.OuterXml);
        }

        public static void SetCompSelector(XmlDocument xmlDoc, XmlNode parentNode, CompSelType compSel)
        {
            XmlElement elem = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, "CompSelector", "");
            CXmlAttributes.SetSingleGroupFlagAttr(elem, compSel.SingleGroup);
            if (compSel is TagCompSelType)
                CXmlAttributes.SetComponentTagAttr(elem, ((TagCompSelType)compSel).ComponentTag);
            else if (compSel is PidCompSelType)
            {
                CXmlAttributes.SetPidAttr(elem, ((PidCompSelType)compSel).Pid);
                SetTsSelector(xmlDoc, elem, ((PidCompSelType)compSel).TsSel);
            }
            else
                throw new ConfigReaderException("SetCompSelector() Invalid selector " + compSel.GetType().Name);
        }

        public static CaCompSelType GetCaCompSelector(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetCaCompSelector() Null Node");

            return new DvbCaCompSelType(CXmlAttributes.GetCasIdAttr(gNode));
        }

        public static void SetCaCompSelector(XmlDocument xmlDoc, XmlNode parentNode, CaCompSelType caCompSel)
        {
            XmlElement elem = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, "CaCompSelector", "");
            CXmlAttributes.SetCasIdAttr(elem, ((DvbCaCompSelType)caCompSel).CasId);
        }

        public static void SetDescrSelector(XmlDocument xmlDoc, XmlNode parentNode, DescrSelType descrSel)
        {
            TagDescrSelType tagSel = (TagDescrSelType)descrSel;
            XmlElement elem = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, "DescrSelector", "");
            CXmlAttributes.SetDescrTagAttr(elem, tagSel.DescrTag);
            CXmlAttributes.SetDescrTagScopeAttr(elem, tagSel.TagScope);
            CXmlAttributes.SetPrivDataSpecifierAttr(elem, tagSel.PrivDataSpecifier);
        }

        /// <summary>
        /// ! brief Get a PID selector: one PID or a PID range, in a logical or a DVB-identified TS
        /// </summary>
        public static PidSelType GetPidSelector(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetPidSelector() Null Node");

            bool log = gNode.Attributes["LogTsId"] != null;
            if (gNode.Attributes["Pid"] != null)
            {
                if (log)
                    return new LogPidSelType(CXmlAttributes.GetLogTsIdAttr(gNode), CXmlAttributes.GetPidAttr(gNode));
                return new DvbPidSelType(CXmlAttributes.GetOnwIdAttr(gNode), CXmlAttributes.GetTsIdAttr(gNode),
                                         CXmlAttributes.GetPidAttr(gNode));
            }
            if (log)
                return new LogPidRangeSelType(CXmlAttributes.GetLogTsIdAttr(gNode), CXmlAttributes.GetMinPidAttr(gNode),
                                              CXmlAttributes.GetMaxPidAttr(gNode));
            return new DvbPidRangeSelType(CXmlAttributes.GetOnwIdAttr(gNode), CXmlAttributes.GetTsIdAttr(gNode),
                                          CXmlAttributes.GetMinPidAttr(gNode), CXmlAttributes.GetMaxPidAttr(gNode));
        }

        public static void SetPidSelector(XmlDocument xmlDoc, XmlNode parentNode, PidSelType pidSel)
        {
            XmlElement elem = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, "PidSelector", "");
            if (pidSel is LogSelType)
                CXmlAttributes.SetLogTsIdAttr(elem, ((LogSelType)pidSel).LogTsId);
            if (pidSel is DvbSelType)
            {
                CXmlAttributes.SetOnwIdAttr(elem, ((DvbSelType)pidSel).OnwId);
                CXmlAttributes.SetTsIdAttr(elem, ((DvbSelType)pidSel).TsId);
            }
            if (pidSel is LogPidSelType || pidSel is DvbPidSelType)
                CXmlAttributes.SetPidAttr(elem, pidSel.MinPid);
            else
            {
                CXmlAttributes.SetMinPidAttr(elem, pidSel.MinPid);
                CXmlAttributes.SetMaxPidAttr(elem, pidSel.MaxPid);
            }
        }
    }
}
