using System;
using System.Xml;

using DescriptorUtils;

using GarleRio.Mux.CommonTypes;
using RemuxConfigDataTypes;


namespace RemuxConfigReader
{
    public partial class CXmlDescriptors
    {
        // Logger for debug and event messages
        private static Logger.CLogging m_gLogging;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gEventLogHandler">
        /// Callback function for event message logging
        /// </param>
        /// <param name="gDebugLogHandler">
        /// Callback function for debug message logging
        /// </param>
        /// <param name="iLogLevel">
        /// Indicates which type of logging needs to occur.  A logging type can be
        /// set with a combination of the flags defined in Debugging.cs
        /// </param>
        public CXmlDescriptors(
            Logger.LogHandlerType gEventLogHandler,
            Logger.LogHandlerType gDebugLogHandler,
            int iLogLevel)
        {
            m_gLogging = new Logger.CLogging(
                gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        public CXmlDescriptors()
        {
            m_gLogging = new Logger.CLogging();
        }

        /// <summary>
        /// Sets the debugging level
        /// </summary>
        /// <param name="iLogLevel">
        /// Indicates which type of logging needs to occur.  A logging type can be
        /// set with a combination of the flags defined in GarleRio.CommonTypes.Debugging.cs
        /// </param>
        public static void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
        }

        /// <summary>
        /// ! \brief Gets the Descriptor sorting information
        /// </summary>
        /// <param name="parentNode">
        /// Node to read the the descriptor sorting info from
        /// </param>
        public static DescrSortOrderType[] GetTableDescriptorSorting(XmlNode parentNode)
        {
            if (parentNode == null)
                return null;
            XmlNode sortingNode = parentNode.SelectSingleNode("TableDescriptorSorting");
            if (sortingNode == null)
                return null;
            DescrSortOrderType[] gDescrSortings=null;
            XmlNodeList descrSortings = sortingNode.SelectNodes("ScopeDescrSorting");
            if (descrSortings != null)
            {
                gDescrSortings = new DescrSortOrderType[descrSortings.Count];
                for (int i = 0; i < descrSortings.Count; i++)
                {
                    // get the descriptor tags
                    XmlNodeList tags = descrSortings[i].SelectNodes("Tag");
                    DescrTagType[] gTags = null;
                    if (tags != null)
                    {
                        gTags = new DescrTagType[tags.Count];
                        for (int t = 0; t < tags.Count; t++)
                        {
                            DescrTagType tag = CXmlAttributes.GetDescrTagAttr(tags[t]);
                            gTags[t] = tag;
                        }
                    }
                    // get the prive data specifier
                    PrivDataSpecifierType gPdSpec = CXmlAttributes.GetPrivDataSpecifierAttr(descrSortings[i], false);
                    // get the descriptor scope
                    DescrTagScope tagScope = CXmlAttributes.GetDescrTagScopeAttr(descrSortings[i]);

                    // create the DescrSortOrderType object
                    gDescrSortings[i] = new DescrSortOrderType(tagScope, gPdSpec, gTags);
                }
            }
            // return the DescrSortOrderType
            return gDescrSortings;
        }

        /// <summary>
        /// ! \brief Set the Descriptor sorting information
        /// </summary>
        /// <param name="parentNode">
        /// Node to create a new child node for the descriptor sorting info
        /// </param>
        /// <param name="descrSortings">
        /// Description of the descriptors to be sorted
        /// </param>
        public static void SetTableDescriptorSorting(
            XmlDocument xmlDoc, 
            XmlNode parentNode, 
            DescrSortOrderType[] descrSortings)
        {
            if (parentNode == null)
                return;
            if (descrSortings == null)
                return;

            string comments = " -.-.-.-.-.-.-.-.-.-.-.-.-.- TableDescriptorSorting "
                + ".-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-. ";
            XmlNode sortingNode = ConfigUtils.CreateXmlChildElem(
                xmlDoc, 
                parentNode, 
                "TableDescriptorSorting", 
                comments);

            for (int iDescrSorting = 0; iDescrSorting < descrSortings.Length; iDescrSorting++)
            {
                comments = " -.-.-.-.-.-.-.-.-.-.-.-.-.- ScopeDescrSorting "
                    + ".-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-. ";
                XmlElement descrSortingElem = ConfigUtils.CreateXmlChildElem(
                    xmlDoc,
                    sortingNode,
                    "ScopeDescrSorting",
                    comments);
                // set the descriptor scope attribute
                CXmlAttributes.SetDescrTagScopeAttr(descrSortingElem, descrSortings[iDescrSorting].m_DescrTagScope);
                // set the prive data specifier attribute
                CXmlAttributes.SetPrivDataSpecifierAttr(descrSortingElem, descrSortings[iDescrSorting].m_PrivDataSpecifier);
                // add the descriptor tags
                DescrTagType[] tags = descrSortings[iDescrSorting].m_gTags;
                if (tags != null)
                {
                    for (int iTag = 0; iTag < tags.Length; iTag++)
                    {
                        XmlElement tagElem = ConfigUtils.CreateXmlChildElem(
                            xmlDoc,
                            descrSortingElem,
                            "Tag",
                            "");
                        CXmlAttributes.SetDescrTagAttr(tagElem, descrSortings[iDescrSorting].m_gTags[iTag]);
                    }
                }
            }
        }

        /// <summary>
        /// ! \brief Gets the Node's new descriptor settings
        /// </summary>
        /// <param name="node">
        /// Node to read the the new descriptor settings from
        /// </param>
        public static ValueType[] GetNewDescriptors(XmlNode node)
        {
            // Check if Node is assigned
            if (node == null)
                throw new ConfigReaderException("GetNewDescriptors() Null Node");

            // Get the descriptors.  
            ValueType[] descrs = null;
            XmlNodeList descriptors = node.SelectNodes("Descriptor");
            if (descriptors != null)
            {
                descrs = new ValueType[descriptors.Count];
                for (int i = 0; i < descriptors.Count; i++)
                    descrs[i] = GetNewDescriptor(descriptors[i]);
            }
            return descrs;
        }

        /// <summary>
        /// ! \brief Set the Node's new descriptor settings
        /// </summary>
        /// <param name="parentNode">
        /// Node to create a new child node for the new descriptors settings
        /// </param>
        /// <param name="newDescrs">
        /// The new descriptor settings
        /// </param>
        public static void SetNewDescriptors(
            XmlDocument xmlDoc,
            XmlNode parentNode, 
            ValueType[] newDescrs)
        {
            SetNewDescriptors(xmlDoc, parentNode, newDescrs, "NewDescriptors");
        }
    }
}
