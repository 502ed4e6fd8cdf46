/*
 * Reads and writes the list of reserved PIDs held under a ReservedPids element. GetReservedPids
 * turns each ReservedPid child into a PidType through CXmlAttributes, and SetReservedPids builds
 * the container and one ReservedPid child per PID. Logging goes through one static field that the
 * constructors set.
 */
using System.Xml;



using GarleRio.Mux.CommonTypes;

using Logger;


namespace RemuxConfigReader
{
    internal class CXmlReservedPids
    {
        /// <summary>
        /// Shared by every instance and by the static methods; each constructor replaces it, so the
        /// most recently built instance decides the logging for all callers.
        /// </summary>
        static private CLogging m_gLogging;

        public CXmlReservedPids(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        public CXmlReservedPids()
        {
            m_gLogging = new CLogging();
        }

        /// <summary>
        /// An instance must have been constructed first, or m_gLogging is still null here.
        /// </summary>
        public static void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
        }

        /// <summary>
        /// Gives null when parentNode or its ReservedPids child is missing, but an empty array when
        /// the container exists with no ReservedPid children.
        /// </summary>
        public static PidType[] GetReservedPids(XmlNode parentNode)
        {
            if (parentNode == null)
                return null;

            XmlNode node = parentNode.SelectSingleNode("ReservedPids");
            if (node == null)
                return null;

            XmlNodeList nodes = node.SelectNodes("ReservedPid");
            PidType[] pids = new PidType[nodes.Count];
            for (int i = 0; i < nodes.Count; i++)
                pids[i] = CXmlAttributes.GetPidAttr(nodes[i]);

            return pids;
        }

        public static void SetReservedPids(XmlDocument xmlDoc, XmlNode parentNode, PidType[] pids)
        {
            // For null or empty input nothing is written, not even the container, so writing an
            // empty array and reading it back gives null.
            if (parentNode != null && pids != null && pids.Length != 0)
            {
                string comment = " ************************************************************************************ \n" +
                                 " =*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*= ReservedPids =*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*= \n" +
                                 " ************************************************************************************ ";
                XmlNode node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, "ReservedPids", comment);

                for (int i = 0; i < pids.Length; i++)
                {
                    XmlElement rpidNode = ConfigUtils.CreateXmlChildElem(xmlDoc, node, "ReservedPid", "");
                    CXmlAttributes.SetPidAttr(rpidNode, pids[i]);
                }
            }
        }
    }
}
