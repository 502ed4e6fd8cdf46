/*
 * Keeps a single, process-wide remux configuration as an XML document and provides static get and
 * set calls that read or edit it for each logical transport stream id. Init parses a document from
 * a stream, New builds an empty one under a RemuxConfig root, and Save writes the current document
 * to a file; until Init or New sets the root, lookups find nothing. The document accessors all
 * take m_Lock. Each one finds or creates the TsIn or TsOut element for the id through the private
 * helpers at the bottom, then hands that element, or one of its children, to a CXml* section type
 * that does the parsing or writing. Reads search TsIns before TsOuts and return null or a default
 * when nothing matches. Writes create the TsIns or TsOuts section and the entry on demand. The
 * loading, saving and per-id accessors rethrow any exception as ConfigReaderException.
 */
using GarleRio.Mux.CommonTypes;
using System;
using System.IO;
using System.Xml;

namespace RemuxConfigReader
{
    using System.Runtime.InteropServices;
    /// <summary>
    /// Singleton holder whose one instance exists mainly to run a constructor once. All
    /// configuration state lives in static fields, so every static method works on the same shared
    /// document whichever instance, if any, the caller holds.
    /// </summary>
    public class CRemuxConfigReader
    {
        /// <summary>
        /// Static flag that callers set and read to signal a composition change. Within this class
        /// only this setter and the two constructors write it, and the constructors reset it to
        /// false.
        /// </summary>
        public static bool CompositionChanged
        {
            // U1 marshalling makes the flag cross to native callers as a one-byte boolean, in both
            // the getter and the setter.
            [return: MarshalAs(UnmanagedType.U1)]
            get{ return m_gCompositionChanged;}
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_gCompositionChanged = value;}
        }

        /// <summary>
        /// Companion flag for adaptation changes, with the same storage, marshalling and reset
        /// rules as CompositionChanged.
        /// </summary>
        public static bool AdaptationChanged
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_gAdaptationChanged; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_gAdaptationChanged = value; }
        }

        /// <summary>
        /// Guards m_gXmlDoc and m_gConfigRoot. Init, New, Save and the per-id accessors hold it for
        /// their whole body. The private lookup and create helpers take no lock and rely on their
        /// callers already holding it.
        /// </summary>
        private static readonly object m_Lock = new object();
        /// <summary>
        /// Assigned only by a constructor, so SetLogLevel needs GetRemuxConfigReader to have been
        /// called first.
        /// </summary>
        private static Logger.CLogging m_gLogging;
        /// <summary>
        /// Root element of m_gXmlDoc, set by Init or New. Every per-id lookup starts here, and
        /// while it is null the getters return null or a default value.
        /// </summary>
        private static XmlNode m_gConfigRoot;
        /// <summary>
        /// Whole configuration document. Each Init or New call replaces it entirely rather than
        /// merging into it.
        /// </summary>
        private static XmlDocument m_gXmlDoc;

        /// <summary>
        /// Section helper instances, created once by whichever constructor runs. The accessors
        /// below call static members of these types rather than going through these fields.
        /// </summary>
        private static CXmlTsComposition m_gXmlComposition;
        private static CXmlAdaptations  m_gXmlAdaptations;
        private static CXmlAttributes m_gXmlAttributes;
        private static CXmlDescriptors m_gXmlDescriptors;
        private static CXmlSelectors m_gXmlSelectors;
        private static CXmlTableAssembly m_gXmlTableAssembly;
        private static CXmlTableAssembly2 m_gXmlTableAssembly2;
        /// <summary>
        /// Lazily created instance returned by both GetRemuxConfigReader overloads.
        /// </summary>
        private static CRemuxConfigReader m_gConfigReader;
        private static CXmlTsOutPars m_gXmlTsOutPars;
        private static CXmlTsInPars m_gXmlTsInPars;
        private static CXmlLogTsIds m_gXmlLogTsIds;
        private static CXmlReservedPids m_gXmlReservedPids;
        private static CXmlTsTimeOffset m_gXmlTsTimeOffset;

        /// <summary>
        /// Backing stores for the two change-flag properties above.
        /// </summary>
        private static bool m_gCompositionChanged;
        private static bool m_gAdaptationChanged;
        
        #region Public members

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gEventLogHandle">Logger for handling all event messages.</param>
        /// <param name="gDebugLogHandle">Logger for handling all debug messages.</param>
        private CRemuxConfigReader(Logger.LogHandlerType gEventLogHandler,
                                  Logger.LogHandlerType gDebugLogHandler,
                                  int iLogLevel)
        {
            // Runs at most once, from GetRemuxConfigReader under m_Lock, so the static fields are
            // filled a single time even though an instance constructor assigns them. The logger
            // and every section helper receive the same two handlers and the same log level.
            m_gLogging = new Logger.CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);

            m_gXmlComposition = new CXmlTsComposition(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gXmlAdaptations = new CXmlAdaptations(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gXmlAttributes = new CXmlAttributes(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gXmlDescriptors = new CXmlDescriptors(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gXmlSelectors = new CXmlSelectors(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gXmlTableAssembly = new CXmlTableAssembly(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gXmlTableAssembly2 = new CXmlTableAssembly2(gEventLogHandler, gDebugLogHandler, iLogLevel);
            
            m_gXmlTsOutPars= new CXmlTsOutPars(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gXmlTsInPars = new CXmlTsInPars(gEventLogHandler, gDebugLogHandler, iLogLevel);

            m_gXmlLogTsIds = new CXmlLogTsIds(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gXmlReservedPids = new CXmlReservedPids(gEventLogHandler, gDebugLogHandler, iLogLevel);

            m_gXmlTsTimeOffset = new CXmlTsTimeOffset(gEventLogHandler, gDebugLogHandler, iLogLevel);

            // Both change flags start cleared. Because the constructor never runs again, nothing
            // here clears them later.
            m_gCompositionChanged = false;
            m_gAdaptationChanged = false;
        }

        /// <summary>
        /// Same setup as the handler-taking constructor, except that the logger and every helper
        /// are built with their parameterless constructors. Whichever GetRemuxConfigReader overload
        /// runs first decides which of the two constructors is used.
        /// </summary>
        private CRemuxConfigReader()
        {
            m_gLogging = new Logger.CLogging();
            m_gXmlComposition = new CXmlTsComposition();
            m_gXmlAdaptations = new CXmlAdaptations();
            m_gXmlAttributes = new CXmlAttributes();
            m_gXmlDescriptors = new CXmlDescriptors();
            m_gXmlSelectors = new CXmlSelectors();
            m_gXmlTableAssembly = new CXmlTableAssembly();
            m_gXmlTableAssembly2 = new CXmlTableAssembly2();
            m_gXmlTsOutPars = new CXmlTsOutPars();
            m_gXmlTsInPars = new CXmlTsInPars();
            m_gXmlLogTsIds = new CXmlLogTsIds();
            m_gXmlReservedPids = new CXmlReservedPids();
            m_gXmlTsTimeOffset = new CXmlTsTimeOffset();

            m_gCompositionChanged = false;
            m_gAdaptationChanged = false;
        }

        /// <summary>
        /// Construct a new config reader but only if does not already exist.
        /// </summary>
        /// <param name="gEventLogHandle">Logger for handling all event messages.</param>
        /// <param name="gDebugLogHandle">Logger for handling all debug messages.</param>
        /// <param name="iLogLevel">Logging level.</param>
        static public CRemuxConfigReader GetRemuxConfigReader(Logger.LogHandlerType gEventLogHandler,
                                                              Logger.LogHandlerType gDebugLogHandler,
                                                              int iLogLevel)
        {
            // The null check and creation happen under the lock, so two threads calling at once
            // cannot both construct and overwrite the static fields.
            lock (m_Lock)
            {
                // Once the instance exists, the arguments of later calls are ignored. The first
                // caller's handlers and log level stay in force.
                if (m_gConfigReader == null)
                {
                    m_gConfigReader = new CRemuxConfigReader(gEventLogHandler,
                                                             gDebugLogHandler,
                                                             iLogLevel);
                }
                return m_gConfigReader;
            }
        }

        /// <summary>
        /// Parameterless variant that shares the same instance. If the handler overload created the
        /// instance earlier, this returns that instance with its handlers, and the reverse also
        /// holds.
        /// </summary>
        static public CRemuxConfigReader GetRemuxConfigReader()
        {
            lock (m_Lock)
            {
                if (m_gConfigReader == null)
                {
                    m_gConfigReader = new CRemuxConfigReader();
                }
                return m_gConfigReader;
            }
        }

        /// <summary>
        /// Set log level. Events logged with a higher log-level will be
        /// filtered from the log output.
        /// </summary>
        /// <param name="iLogLevel">New log level.
        /// Valid values are the values of "Logger::LogLevelType". </param>
        static public void SetLogLevel(int iLogLevel)
        {
            // Applies the new level to the local logger and to the static level of each section
            // type listed here; there is no bounds check on iLogLevel in this method.
            m_gLogging.SetLogLevel(iLogLevel);
            CXmlTsComposition.SetLogLevel(iLogLevel);
            CXmlAdaptations.SetLogLevel(iLogLevel);
            CXmlAttributes.SetLogLevel(iLogLevel);
            CXmlDescriptors.SetLogLevel(iLogLevel);
            CXmlSelectors.SetLogLevel(iLogLevel);
            CXmlTsOutPars.SetLogLevel(iLogLevel);
            CXmlTsInPars.SetLogLevel(iLogLevel);
            CXmlLogTsIds.SetLogLevel(iLogLevel);
            CXmlReservedPids.SetLogLevel(iLogLevel);
            CXmlTsTimeOffset.SetLogLevel(iLogLevel);
        }

        /// <summary>
        /// Replaces the current document with one parsed from configStream. After a successful
        /// load, all per-id reads reflect only the new content.
        /// </summary>
        static public void Init(Stream configStream)
        {
            lock (m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    // A fresh document each time, so after a successful load nothing from an
                    // earlier Init or New remains.
                    m_gXmlDoc = new XmlDocument();
                    // With no resolver set, XmlDocument does not fetch external resources, such as
                    // DTDs or entities, that the input refers to.
                    m_gXmlDoc.XmlResolver = null;
                    // Parsing or I/O failures from Load surface through the catch below as
                    // ConfigReaderException.
                    m_gXmlDoc.Load(configStream);
                    // The document element becomes the base for every later TsIns and TsOuts
                    // lookup; its name is not checked against RemuxConfig.
                    m_gConfigRoot = m_gXmlDoc.DocumentElement;
                }
                catch (Exception exc)
                {
                    // Only the message is carried into ConfigReaderException; the original
                    // exception type and its stack trace are not attached.
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        /// <summary>
        /// Create a new config ready to recieve tags
        /// Removes any other config that may exist
        /// Appends base header 
        /// </summary>
        static public void New()
        {
            lock (m_Lock)
            {
                // Discards any loaded document. Lookups afterwards find no TsIn or TsOut entries
                // until setters add them, so the getters return null or their defaults.
                m_gXmlDoc = new XmlDocument();
                
                // Version 1.0 with UTF-8 encoding and no standalone value; XmlDocument.Save writes
                // this declaration at the top of the file.
                XmlDeclaration xmldecl = m_gXmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                m_gXmlDoc.AppendChild(xmldecl);

                // Appends a RemuxConfig element directly under the document, with an empty string
                // where the entry helpers pass a banner comment. That element becomes the root for
                // all accessors.
                XmlElement xmlRoot = ConfigUtils.CreateXmlChildElem(m_gXmlDoc, m_gXmlDoc, "RemuxConfig", "");
                m_gConfigRoot = xmlRoot;

                // Declares only the xsi prefix. No schema location is set, so the saved file names
                // no XSD unless the attribute described in the following comment is added by hand.
                xmlRoot.SetAttribute("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
                ConfigUtils.AddXmlComment(m_gXmlDoc, xmlRoot, "To enable validation, include the following attribute setting with the right path to the \n"
                    + " XSD-file in the line above: xsi:noNamespaceSchemaLocation = \"<path>\\RmcDataTempl00.xsd\"");
            }
        }

        /// <summary>
        /// Writes the current document, whether it came from Init or New, including every change
        /// made through the setters since.
        /// </summary>
        static public void Save(string filename)
        {
            lock(m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    // A missing document or an empty filename makes Save return without writing
                    // and without raising an error.
                    if (m_gXmlDoc != null && filename != "")
                    {
                        // XmlDocument.Save creates the file or overwrites an existing one at that
                        // path.
                        m_gXmlDoc.Save(filename);
                    }
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        /// <summary>
        /// Returns the composition parsed from the entry for logTsId, or null when no entry exists.
        /// </summary>
        static public ValueType GetTsComposition(LogTsIdType logTsId)
        {
            XmlNode xmlTsInOutNode = null;
            lock (m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    // Searches TsIns first, then TsOuts, so an id that has entries in both
                    // sections resolves to its TsIn element.
                    xmlTsInOutNode = GetTsInOutNode(logTsId);
                    if(xmlTsInOutNode==null)
                    {
                        // No root, or no element with this id: the caller gets null rather than an
                        // exception.
                        return null;
                    }
                    // SelectSingleNode returns null when the entry has no TsComposition child, and
                    // that null is passed straight to the parser.
                    return CXmlTsComposition.GetTsComposition(xmlTsInOutNode.SelectSingleNode("TsComposition"));
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        /// <summary>
        /// Writes a composition for logTsId, creating the output entry if needed.
        /// </summary>
        static public void SetTsComposition(LogTsIdType logTsId, ValueType tsCompos)
        {
            XmlNode xmlTsInOutnode = null;
            lock(m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    // Writes always target a TsOut element, creating the TsOuts section and a
                    // TsOut for this id when absent. Because GetTsComposition checks TsIns first,
                    // an id that also has a TsIn entry reads back from that TsIn instead.
                    xmlTsInOutnode = GetOrCreateTsOutEntry(logTsId);

                    // The document is passed along so the helper can create new nodes owned by it
                    // under the entry.
                    CXmlTsComposition.SetTsComposition(m_gXmlDoc, 
                                                       xmlTsInOutnode, 
                                                       tsCompos);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        /// <summary>
        /// Results come back through the three ref parameters. On a normal return, their incoming
        /// values are always overwritten, either from the entry's attributes or with Undefined.
        /// </summary>
        static public void GetDvbAttrByLogTsId(GarleRio.Mux.CommonTypes.LogTsIdType  logTsId, 
                                               ref NwIdType   rNwId, 
                                               ref NwIdType   rOnwId, 
                                               ref TsIdType   rTsId)
        {
            XmlNode xmlTsInOutnode = null;
            lock(m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    xmlTsInOutnode = GetTsInOutNode(logTsId);
                    if (xmlTsInOutnode == null)
                    {
                        // A missing entry sets all three to Undefined, so callers can test for
                        // that value instead of handling an exception.
                        rNwId = NwIdType.Undefined;
                        rOnwId = NwIdType.Undefined;
                        rTsId = TsIdType.Undefined;
                    }
                    else
                    {
                        // The three ids are attributes of the entry element itself, not of a child
                        // node.
                        rNwId = CXmlAttributes.GetNwIdAttr(xmlTsInOutnode);
                        rOnwId = CXmlAttributes.GetOnwIdAttr(xmlTsInOutnode, false);
                        rTsId = CXmlAttributes.GetTsIdAttr(xmlTsInOutnode);
                    }
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
            return;
        }

        static public void SetDvbAttrByLogTsId(GarleRio.Mux.CommonTypes.LogTsIdType logTsId, 
                                               NwIdType nwId,
                                               NwIdType onwId,
                                               TsIdType tsId)
        {
            XmlElement xmlTsInOutnode = null;
            lock(m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    // DVB attributes are written to the TsOut entry, created on demand, in the
                    // same way as the composition.
                    xmlTsInOutnode = GetOrCreateTsOutEntry(logTsId);

                    CXmlAttributes.SetNwIdAttr(xmlTsInOutnode, nwId);
                    // An undefined onwId skips the write, so any ONW id already on the element is
                    // kept; nwId and tsId are written unconditionally.
                    if (onwId.IsUndefined == false)
                        CXmlAttributes.SetOnwIdAttr(xmlTsInOutnode, onwId);
                    CXmlAttributes.SetTsIdAttr(xmlTsInOutnode, tsId);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        /// <summary>
        /// Returns the adaptation for logTsId, or null when no entry exists.
        /// </summary>
        static public ValueType GetTsAdaptation(LogTsIdType logTsId)
        {
            XmlNode xmlTsInOutNode = null;
            lock (m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    xmlTsInOutNode = GetTsInOutNode(logTsId);
                    if (xmlTsInOutNode == null)
                    {
                        return null;
                    }
                    // Same lookup as GetTsComposition but reads the TsAdaptation child, which may
                    // be null when the entry has none.
                    return CXmlAdaptations.GetTsAdaptation(xmlTsInOutNode.SelectSingleNode("TsAdaptation"));
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public void SetTsAdaptation(LogTsIdType logTsId, ValueType tsAdap)
        {
            XmlElement xmlTsInOutnode = null;
            lock(m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    // Adaptation settings are written under the TsOut entry for this id.
                    xmlTsInOutnode = GetOrCreateTsOutEntry(logTsId);

                    CXmlAdaptations.SetTsAdaptation(m_gXmlDoc, 
                                                    xmlTsInOutnode, 
                                                    tsAdap);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        /// <summary>
        /// The result crosses to native callers as a one-byte boolean.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        static public bool GetKeepOrigPid(LogTsIdType LogTsId)
        {
            XmlNode xmlTsInOutNode = null;
            lock (m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    xmlTsInOutNode = GetTsInOutNode(LogTsId);
                    if (xmlTsInOutNode == null)
                    {
                        // A missing entry reads as false, the same answer as an explicitly stored
                        // false, so this call cannot tell the two apart.
                        return false;
                    }
                    // The flag is read from the TsAdaptation child, so it lives in the same
                    // subtree as the adaptation settings.
                    return CXmlAdaptations.GetKeepOrigPid(xmlTsInOutNode.SelectSingleNode("TsAdaptation"));
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public void SetKeepOrigPid(LogTsIdType logTsId,
                                          [MarshalAs(UnmanagedType.U1)]bool keepOrigPid)
        {
            XmlElement xmlTsInOutnode = null;
            lock (m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    xmlTsInOutnode = GetOrCreateTsOutEntry(logTsId);

                    // Written through the adaptation helper against the TsOut entry, the same
                    // element SetTsAdaptation uses.
                    CXmlAdaptations.SetKeepOrigPid(m_gXmlDoc,
                                                   xmlTsInOutnode,
                                                   keepOrigPid);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        /// <summary>
        /// Returns how the given table is assembled and generated for this id, and reports through
        /// bCustomTable whether a custom table was found.
        /// </summary>
        static public TableAssembler.TableAsmAndGenType GetTsTableAsmAndGeneration(LogTsIdType LogTsId,
                                                                                        TableIdType TableId,
                                                                                        ref bool bCustomTable)
        {
            XmlNode xmlTsInOutNode = null;
            lock (m_Lock)
            {
                // Cleared before the lookup so a missing entry reports false alongside the null
                // result; otherwise the reader sets the flag.
                bCustomTable = false;
                Exception exRethrow = null;
                try
                {
                    xmlTsInOutNode = GetTsInOutNode(LogTsId);
                    if (xmlTsInOutNode == null)
                    {
                        return null;
                    }
                    // Reads go through CXmlTableAssembly on the TsTableAssembly child, while the
                    // matching setter writes through CXmlTableAssembly2.
                    return CXmlTableAssembly.GetTsTableAsmAndGeneration(xmlTsInOutNode.SelectSingleNode("TsTableAssembly"),
                                                                        TableId,
                                                                        ref bCustomTable);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public void SetTsTableAsmAndGeneration(LogTsIdType logTsId,
                                    TableIdType tableId,
                                    [MarshalAs(UnmanagedType.U1)]bool isCustomTable,
                                    TableAssembler.TableAsmAndGenType tableAsm)
        {
            XmlNode xmlTsInOutNode = null;
            lock(m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    // Table assembly settings are stored under the TsOut entry, created on demand.
                    xmlTsInOutNode = GetOrCreateTsOutEntry(logTsId);

                    CXmlTableAssembly2.SetTsTableAsmAndGeneration(m_gXmlDoc,
                                    xmlTsInOutNode,
                                    tableId,
                                    isCustomTable,
                                    tableAsm);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        /// <summary>
        /// Returns the cycle properties for one table of this id, and reports through bCustomTable
        /// whether the table was custom.
        /// </summary>
        static public ValueType GetTsTableCycleProperties(LogTsIdType LogTsId, 
                                                          TableIdType TableId,
                                                          ref bool bCustomTable)
        {
            XmlNode xmlTsInOutNode = null;
            lock (m_Lock)
            {
                // Reset first so that the null-entry path returns a defined false, as in
                // GetTsTableAsmAndGeneration.
                bCustomTable = false;
                Exception exRethrow = null;
                try
                {
                    xmlTsInOutNode = GetTsInOutNode(LogTsId);
                    if (xmlTsInOutNode == null)
                    {
                        return null;
                    }
                    // Same TsTableAssembly child as the assembly reader, selected again for this
                    // call.
                    return CXmlTableAssembly.GetTsTableCycleProperties(xmlTsInOutNode.SelectSingleNode("TsTableAssembly"),
                                                                       TableId,
                                                                       ref bCustomTable);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public void SetTsTableCycleProperties(LogTsIdType logTsId,
                                                     TableIdType tableId,
                                                     [MarshalAs(UnmanagedType.U1)] bool isCustomTable,
                                                     ValueType tableProps)
        {
            XmlNode xmlTsInOutNode = null;
            lock(m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    // Cycle properties go to the TsOut entry through CXmlTableAssembly2, along
                    // with the custom-table flag.
                    xmlTsInOutNode = GetOrCreateTsOutEntry(logTsId);

                    CXmlTableAssembly2.SetTsTableCycleProperties(m_gXmlDoc,
                                                   xmlTsInOutNode,
                                                   tableId,
                                                   isCustomTable,
                                                   tableProps);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        /// <summary>
        /// Returns the descriptor sort order for one table, or null when the id has no entry.
        /// </summary>
        static public DescriptorUtils.DescrSortOrderType[] GetTsTableDescrSorting(LogTsIdType LogTsId,
                                                                                  TableIdType TableId,
                                                                                  ref bool bCustomTable)
        {
            XmlNode xmlTsInOutNode = null;
            lock (m_Lock)
            {
                // Reset before the lookup, as in the other per-table readers.
                bCustomTable = false;
                Exception exRethrow = null;
                try
                {
                    xmlTsInOutNode = GetTsInOutNode(LogTsId);
                    if (xmlTsInOutNode == null)
                    {
                        return null;
                    }
                    return CXmlTableAssembly.GetTsTableDescrSorting(xmlTsInOutNode.SelectSingleNode("TsTableAssembly"),
                                                                    TableId,
                                                                    ref bCustomTable);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public void SetTsTableDescrSorting(LogTsIdType logTsId,
                                                  TableIdType tableId,
                                                  [MarshalAs(UnmanagedType.U1)] bool isCustomTable,
                                                  DescriptorUtils.DescrSortOrderType[] descrSorting)
        {
            XmlNode xmlTsInOutNode = null;
            lock(m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    // Descriptor sorting is written to the TsOut entry for this id.
                    xmlTsInOutNode = GetOrCreateTsOutEntry(logTsId);

                    CXmlTableAssembly2.SetTsTableDescrSorting(m_gXmlDoc,
                                                              xmlTsInOutNode,
                                                              tableId,
                                                              isCustomTable, 
                                                              descrSorting);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        /// <summary>
        /// Table-wide parameters, not tied to a table id, read from the TsTableAssembly child.
        /// </summary>
        static public ValueType GetTsTableParams(LogTsIdType LogTsId)
        {
            XmlNode xmlTsInOutNode = null;
            lock (m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    xmlTsInOutNode = GetTsInOutNode(LogTsId);
                    if (xmlTsInOutNode == null)
                    {
                        return null;
                    }
                    return CXmlTableAssembly.GetTsTableParams(xmlTsInOutNode.SelectSingleNode("TsTableAssembly"));
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public void SetTsTableParams(LogTsIdType logTsId,
                                            ValueType tableParams)
        {
            XmlNode xmlTsInOutNode = null;
            lock(m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    // Table parameters go to the TsOut entry through CXmlTableAssembly2.
                    xmlTsInOutNode = GetOrCreateTsOutEntry(logTsId);

                    CXmlTableAssembly2.SetTsTableParams(m_gXmlDoc,
                                                        xmlTsInOutNode,
                                                        tableParams);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public RemuxConfigDataTypes.TsOutParsType GetTsOutPars(LogTsIdType LogTsId)
        {
            XmlNode xmlTsInOutNode = null;
            lock (m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    xmlTsInOutNode = GetTsInOutNode(LogTsId);
                    if (xmlTsInOutNode == null)
                    {
                        return null;
                    }
                    // The whole entry element is passed, not a child. If the id matches a TsIn
                    // first, that TsIn element is what the output-parameter reader receives.
                    return CXmlTsOutPars.GetTsOutPars(xmlTsInOutNode);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        /// <summary>
        /// ioItf goes to the writer together with the parameters; the getter takes no such
        /// argument.
        /// </summary>
        static public void SetTsOutPars(LogTsIdType logTsId,
                                        IoItfType ioItf,
                                        RemuxConfigDataTypes.TsOutParsType tsOutPars)
        {
            XmlElement xmlTsInOutnode = null;
            lock(m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    xmlTsInOutnode = GetOrCreateTsOutEntry(logTsId);

                    CXmlTsOutPars.SetTsOutPars(m_gXmlDoc, 
                                               xmlTsInOutnode,
                                               ioItf,
                                               tsOutPars);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public RemuxConfigDataTypes.TsInParsType GetTsInPars(LogTsIdType LogTsId)
        {
            XmlNode xmlTsInOutNode = null;
            lock (m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    xmlTsInOutNode = GetTsInOutNode(LogTsId);
                    if (xmlTsInOutNode == null)
                    {
                        return null;
                    }
                    // Input parameters are read from whichever element the lookup finds first,
                    // normally the TsIn for this id.
                    return CXmlTsInPars.GetTsInPars(xmlTsInOutNode);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public void SetTsInPars(LogTsIdType logTsId,
                                       RemuxConfigDataTypes.TsInParsType tsInPars)
        {
            XmlElement xmlTsInOutnode = null;
            lock(m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    // Input-side settings go under TsIns, creating that section and a TsIn for
                    // this id when needed.
                    xmlTsInOutnode = GetOrCreateTsInEntry(logTsId);

                    CXmlTsInPars.SetTsInPars(m_gXmlDoc, 
                                             xmlTsInOutnode,
                                             tsInPars);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public PidType[] GetReservedPids(LogTsIdType LogTsId)
        {
            XmlNode xmlTsInOutNode = null;
            lock (m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    xmlTsInOutNode = GetTsInOutNode(LogTsId);
                    if (xmlTsInOutNode == null)
                    {
                        return null;
                    }
                    // Reserved PIDs are parsed from the entry element itself; null comes back when
                    // the id has no entry.
                    return CXmlReservedPids.GetReservedPids(xmlTsInOutNode);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public void SetReservedPids(LogTsIdType logTsId,
                                           PidType[] rsvdPids)
        {
            XmlElement xmlTsInOutnode = null;
            lock (m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    // Reserved PIDs are written to the TsOut entry for this id.
                    xmlTsInOutnode = GetOrCreateTsOutEntry(logTsId);

                    CXmlReservedPids.SetReservedPids(m_gXmlDoc,
                                                     xmlTsInOutnode,
                                                     rsvdPids);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        /// <summary>
        /// Works on the root rather than on a per-id entry, so it covers every logical id at once.
        /// </summary>
        static public RemuxConfigDataTypes.LogTsIdDescrType[] GetLogTsIdIoPortMappings()
        {
            lock(m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    if (m_gConfigRoot == null)
                    {
                        // With no document loaded or created, the result is null.
                        return null;
                    }
                    return CXmlLogTsIds.GetLogTsIdIoPortMappings(m_gConfigRoot);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public void SetLogTsIdIoPortMappings(RemuxConfigDataTypes.LogTsIdDescrType[] ioMappings)
        {
            lock(m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    if (m_gConfigRoot == null)
                    {
                        // Without a root, the mappings are dropped without an error.
                        return;
                    }
                    // The document and root are passed so the helper can add or change nodes
                    // directly under the root.
                    CXmlLogTsIds.SetLogTsIdIoPortMappings(m_gXmlDoc,
                                                          m_gConfigRoot,
                                                          ioMappings);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        /// <summary>
        /// Returns the configured time offset for this id.
        /// </summary>
        static public TimeSpan GetTsTimeOffset(LogTsIdType LogTsId)
        {
            XmlNode xmlTsInOutNode = null;
            lock (m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    xmlTsInOutNode = GetTsInOutNode(LogTsId);
                    if (xmlTsInOutNode == null)
                    {
                        // A missing entry reads as a zero offset (0 ticks), which looks the same
                        // as a stored zero.
                        return new TimeSpan(0);
                    }
                    // Reads from whichever element the lookup finds first, so for an id with both
                    // a TsIn and a TsOut the input-side offset wins.
                    return CXmlTsTimeOffset.GetTsTimeOffset(xmlTsInOutNode);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public void SetTsInputTimeOffset(LogTsIdType logTsId,
                                                TimeSpan timeOffset)
        {
            XmlElement xmlTsInOutnode = null;
            lock(m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    // Same writer as SetTsOutputTimeOffset; only the target section differs, here
                    // the TsIn entry.
                    xmlTsInOutnode = GetOrCreateTsInEntry(logTsId);

                    CXmlTsTimeOffset.SetTsTimeOffset(m_gXmlDoc,
                                                     xmlTsInOutnode,
                                                     timeOffset);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public void SetTsOutputTimeOffset(LogTsIdType logTsId,
                                                 TimeSpan timeOffset)
        {
            XmlElement xmlTsInOutnode = null;
            lock (m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    // Writes the offset on the TsOut entry. GetTsTimeOffset returns this value
                    // only when the id has no TsIn entry.
                    xmlTsInOutnode = GetOrCreateTsOutEntry(logTsId);

                    CXmlTsTimeOffset.SetTsTimeOffset(m_gXmlDoc,
                                                     xmlTsInOutnode,
                                                     timeOffset);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public RemuxConfigDataTypes.TsTimeCorrectionType GetTsTimeCorrection(LogTsIdType LogTsId)
        {
            XmlNode xmlTsInOutNode = null;
            lock (m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    xmlTsInOutNode = GetTsInOutNode(LogTsId);
                    if (xmlTsInOutNode == null)
                    {
                        return null;
                    }
                    // Time correction is parsed by the time-offset helper from the entry element.
                    return CXmlTsTimeOffset.GetTsTimeCorrection(xmlTsInOutNode);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public void SetTsTimeCorrection(LogTsIdType logTsId,
                                               RemuxConfigDataTypes.TsTimeCorrectionType timeCorr)
        {
            XmlElement xmlTsInOutnode = null;
            lock(m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    // Time correction is stored on the TsIn entry, created on demand.
                    xmlTsInOutnode = GetOrCreateTsInEntry(logTsId);

                    CXmlTsTimeOffset.SetTsTimeCorrection(m_gXmlDoc,
                                                         xmlTsInOutnode,
                                                         timeCorr);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public ValueType GetTsTableProperties(LogTsIdType logTsId,
                                                     TableIdType tableId)
        {
            XmlNode xmlTsInOutNode = null;
            lock (m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    xmlTsInOutNode = GetTsInOutNode(logTsId);
                    if (xmlTsInOutNode == null)
                    {
                        return null;
                    }
                    // Takes the whole entry and the table id. Unlike the cycle and sorting
                    // readers, it has no custom-table flag.
                    return CXmlTsTableProperties.GetTsTableProperties(xmlTsInOutNode, tableId);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }

        static public void SetTsTableProperties(LogTsIdType logTsId,
                                                TableIdType tableId,
                                                ValueType tableProps)
        {
            XmlElement xmlTsInOutnode = null;
            lock (m_Lock)
            {
                Exception exRethrow = null;
                try
                {
                    // Table properties are written to the TsIn entry, while the cycle-property and
                    // descriptor-sorting setters write to TsOut.
                    xmlTsInOutnode = GetOrCreateTsInEntry(logTsId);

                    CXmlTsTableProperties.SetTsTableProperties(m_gXmlDoc,
                                                               xmlTsInOutnode,
                                                               tableId,
                                                               tableProps);
                }
                catch (Exception exc)
                {
                    exRethrow = exc;
                    throw new ConfigReaderException(exRethrow.Message);
                }
            }
        }
        #endregion

        #region Private members

        /// <summary>
        /// Scans linearly and returns the first element, in document order, whose LogTsId attribute
        /// equals the id. TsIn children are checked before TsOut children, and a later duplicate is
        /// never reached. For example, with TsIn 3 and TsOut 3 both present, asking for 3 returns
        /// TsIn 3.
        /// </summary>
        static private XmlNode GetTsInOutNode(LogTsIdType LogTsId)
        {
            // No document yet: nothing can match.
            if(m_gConfigRoot==null)
            {
                return null;
            }

            XmlNode xmlTsInOutListRoot;
            XmlNodeList xmlTsInOutList;

            // Search TsIns
            xmlTsInOutListRoot = m_gConfigRoot.SelectSingleNode("TsIns");
            // SelectSingleNode yields only the first TsIns child of the root; entries in any
            // further TsIns section are not searched.
            if (null != xmlTsInOutListRoot)
            {
                xmlTsInOutList = xmlTsInOutListRoot.SelectNodes("TsIn");
                for (int iItem = 0; iItem < xmlTsInOutList.Count; iItem++)
                {
                    // Comparison uses the LogTsIdType equality operator on the attribute value
                    // read from each element.
                    if (CXmlAttributes.GetLogTsIdAttr(xmlTsInOutList[iItem]) == LogTsId)
                    {
                        return xmlTsInOutList[iItem];
                    }
                }
            }

            // Search TsOuts
            xmlTsInOutListRoot = m_gConfigRoot.SelectSingleNode("TsOuts");
            // Reached only when no TsIn matched; again only the first TsOuts section is searched.
            if (null != xmlTsInOutListRoot)
            {
                xmlTsInOutList = xmlTsInOutListRoot.SelectNodes("TsOut");
                for (int iItem = 0; iItem < xmlTsInOutList.Count; iItem++)
                {
                    if (CXmlAttributes.GetLogTsIdAttr(xmlTsInOutList[iItem]) == LogTsId)
                    {
                        return xmlTsInOutList[iItem];
                    }
                }
            }

            // Null for a missing section, an empty section, or no matching id.
            return null;
        }

        /// <summary>
        /// Finds or creates the TsOut element for the id. Callers hold m_Lock.
        /// </summary>
        static private XmlElement GetOrCreateTsOutEntry(LogTsIdType logTsId)
        {
            // Returns null until Init or New has set a root, and the calling setter passes that
            // null on to its section writer.
            if (m_gConfigRoot == null)
            {
                return null;
            }

            // Banner passed to GetOrCreateXmlElem along with the TsOuts element name.
            string strTsOutsComment =  " *#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*# TsOuts #*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#* \n"
                                     + "                                                                                          \n"
                                     + " Output configurations                                                                    \n"
                                     + "                                                                                          ";

            // Yields the TsOuts section that existing TsOut entries are searched in and that a new
            // entry is appended to.
            XmlNode xmlTsInOutsListRoot = ConfigUtils.GetOrCreateXmlElem(m_gXmlDoc,
                                                                             m_gConfigRoot,
                                                                             "TsOuts",
                                                                             strTsOutsComment);
            XmlNodeList xmlTsInOutList = xmlTsInOutsListRoot.SelectNodes("TsOut");
            // An existing entry wins, so repeated setters for one id keep adding to the same
            // element rather than creating a duplicate TsOut.
            for (int iItem = 0; iItem < xmlTsInOutList.Count; iItem++)
            {
                if (CXmlAttributes.GetLogTsIdAttr(xmlTsInOutList[iItem]) == logTsId)
                {
                    return xmlTsInOutList[iItem] as XmlElement;
                }
            }

            // The banner shows the id right-aligned in five characters; for example, id 12 gives
            // "TsOut    12".
            string strTsOutComment = " ************************************************************************************** \n"
                                   + " *#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*# TsOut " + Int2String(logTsId.m_LogTsId, 5) + " #*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*# \n"
                                   + " ************************************************************************************** ";
            XmlElement xmlTsOut = ConfigUtils.CreateXmlChildElem(m_gXmlDoc,
                                                                 xmlTsInOutsListRoot,
                                                                 "TsOut",
                                                                 strTsOutComment);

            // Both lookup helpers compare the LogTsId attribute, so setting it is what makes the
            // new element findable by later calls.
            CXmlAttributes.SetLogTsIdAttr(xmlTsOut, logTsId);

            return xmlTsOut;
        }

        /// <summary>
        /// Mirrors GetOrCreateTsOutEntry for the TsIns section and TsIn elements. Input-side
        /// setters call it under m_Lock, and it also returns null while no root exists.
        /// </summary>
        static private XmlElement GetOrCreateTsInEntry(LogTsIdType logTsId)
        {
            if (m_gConfigRoot == null)
            {
                return null;
            }

            string strTsOutsComment = " *#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*# TsIns #*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*# \n"
                                     + "                                                                                          \n"
                                     + " Input configurations                                                                     \n"
                                     + "                                                                                          ";

            XmlNode xmlTsInOutsListRoot = ConfigUtils.GetOrCreateXmlElem(m_gXmlDoc,
                                                                             m_gConfigRoot,
                                                                             "TsIns",
                                                                             strTsOutsComment);
            XmlNodeList xmlTsInOutList = xmlTsInOutsListRoot.SelectNodes("TsIn");
            for (int iItem = 0; iItem < xmlTsInOutList.Count; iItem++)
            {
                // Matching is limited to TsIn children of the section just obtained; a TsOut with
                // the same id does not count.
                if (CXmlAttributes.GetLogTsIdAttr(xmlTsInOutList[iItem]) == logTsId)
                {
                    return xmlTsInOutList[iItem] as XmlElement;
                }
            }

            // One-line banner with the id padded to five characters; for example, id 7 gives "TsIn
            // 7".
            string strTsOutComment = " *#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*# TsIn " + Int2String(logTsId.m_LogTsId, 5) + " *#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*#*# ";
            XmlElement xmlTsOut = ConfigUtils.CreateXmlChildElem(m_gXmlDoc,
                                                                 xmlTsInOutsListRoot,
                                                                 "TsIn",
                                                                 strTsOutComment);

            // Tags the new TsIn so that GetTsInOutNode finds it ahead of any TsOut with the same
            // id.
            CXmlAttributes.SetLogTsIdAttr(xmlTsOut, logTsId);

            return xmlTsOut;
        }
        
        /// <summary>
        /// Left-pads with spaces to at least minSize characters and never truncates. For value 42
        /// and minSize 5, "42" has length 2, so three spaces are prepended, giving "   42". The
        /// value 123456 stays "123456". The minus sign counts toward the width, so -7 becomes "
        /// -7".
        /// </summary>
        static private String Int2String(int value, int minSize)
        {
            string strPrefix = "";
            string strValueStr = value.ToString();
            if(strValueStr.Length < minSize)
            {
                strPrefix = new string(' ', minSize - strValueStr.Length);
            }
            return strPrefix + strValueStr;
        }
        
        #endregion
    }
}
