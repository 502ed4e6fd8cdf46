using System;
using System.Xml;
using Logger;
using GarleRio.Mux.CommonTypes;
using DescriptorUtils;
using RemuxConfigDataTypes;
using TableAssembler;

namespace RemuxConfigReader
{
    //-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.
    /// <summary>
    /// static class for reading the table assembly of an output from an XML configuration file.
    /// </summary>
    internal class CXmlTableAssembly
    {
        //==================  static gLogging  ==================

        static CLogging m_gLogging                              ; //static logging instance 

        //==================  constructors  ==================

        //XML table assembly class constructor (with logging levels)
        public CXmlTableAssembly(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, Int32 iLogLevel)
        {
            //Set the event logger and associated output stream
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        //XML table assembly class constructor (without logging levels)
        public CXmlTableAssembly()
        {
            //Set the event logger and associated output stream
            m_gLogging = new CLogging();
        }
    }

    //-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.-.
    /// <summary>
    /// static class for writing the table assembly of an output to an XML configuration file.
    /// </summary>
    internal class CXmlTableAssembly2
    {
        //==================  static gLogging  ==================

        static CLogging m_gLogging                              ; //static logging instance 

        //==================  constructors  ==================

        //XML table assembly class constructor (with logging levels)
        public CXmlTableAssembly2(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, Int32 iLogLevel)
        {
            //Set the event logger and associated output stream
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        //XML table assembly class constructor (without logging levels)
        public CXmlTableAssembly2()
        {
            //Set the event logger and associated output stream
            m_gLogging = new CLogging();
        }
    }
}
