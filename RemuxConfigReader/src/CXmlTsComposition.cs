/*
 * Reads and writes the service-wide compositions of a transport stream configuration as XML.
 * GetSvcWideCompositions collects every SvcWideComposition child of the given node into an array
 * of boxed values, and SetSvcWideCompositions writes a SvcWideCompositions container with one
 * child per entry. GetSvcWideComposition and SetSvcWideComposition convert the single entries.
 * Logging goes through one static field that the constructors set.
 */
using System;
using System.Xml;

using GarleRio.Mux.CommonTypes;

using TsAdapter;
using Logger;

namespace RemuxConfigReader
{
    internal partial class CXmlTsComposition
    {
        /// <summary>
        /// Shared by every instance and by the static methods; each constructor replaces it, so
        /// SetLogLevel needs an instance to have been built first.
        /// </summary>
        static private CLogging m_gLogging;

        const string elTsWideComposition = "TsWideComposition";
        const string elTsComposition = "TsComposition";

        const string elSvcWideCompositions = "SvcWideCompositions";
        const string elElemStreams = "ElemStreams";

        const string elTsSvcComponents = "TsSvcComponents";
        const string elTsSvcsSubset = "TsSvcsSubset";

        const string elDirectSelectedSvcs = "DirectSelectedSvcs";

        const string elEmmStreams = "EmmStreams";
        const string elEmmsSubset = "EmmsSubset";


        const string elSvcWideComposition = "SvcWideComposition";
        const string elSvcFromScratch = "SvcFromScratch";
        const string elSvcFromTsComposition = "SvcFromTsComposition";
        const string elSvcComponents = "SvcComponents";
        const string elSvcComponent = "SvcComponent";
        const string elSelectedSvc = "SelectedSvc";

        public CXmlTsComposition(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        public CXmlTsComposition()
        {
            m_gLogging = new CLogging();
        }

        public static void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
        }


        /// <summary>
        /// Gives null only for a null gNode; a node with no SvcWideComposition children gives an
        /// empty array.
        /// </summary>
        public static ValueType[] GetSvcWideCompositions(XmlNode gNode)
        {
            if (gNode == null)
                return null;

            XmlNodeList svcinfos = gNode.SelectNodes(elSvcWideComposition);
            ValueType[] compositions = new ValueType[svcinfos.Count];
            for (int i = 0; i < svcinfos.Count; i++)
                compositions[i] = GetSvcWideComposition(svcinfos[i]);
            return compositions;
        }

        public static void SetSvcWideCompositions(XmlDocument xmlDoc, XmlNode parentNode,
                                           ValueType[] svcComposs)
        {
            // The container is created whenever parentNode is non-null, even for null or empty
            // input, so the written document can hold an empty SvcWideCompositions element.
            if (parentNode != null)
            {
                string comment = " =+=+=+=+=+=+=+=+=+=+=+=+=+= Svc Wide Compositions +=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+= ";
                XmlNode node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode,
                                                              elSvcWideCompositions, comment);
                if (svcComposs != null && svcComposs.Length != 0)
                {
                    for (int i = 0; i < svcComposs.Length; i++)
                        SetSvcWideComposition(xmlDoc, node, svcComposs[i]);
                }
            }
        }
    }
}
