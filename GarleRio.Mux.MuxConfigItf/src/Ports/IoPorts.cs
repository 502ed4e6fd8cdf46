using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Ports {
    /// <summary>TSNIC port type</summary>
    [Serializable]
    public struct TsNicPortType : IoPortType {
        private LogTsIdType m_LogTsId;
        /// <summary>Interface logical TS id</summary>
        public LogTsIdType LogTsId { get { return m_LogTsId; } private set { m_LogTsId = value; } }

        private string m_DescrName;
        /// <summary>User-friendly name to help identifying the TSNIC interface</summary>
        public string DescrName { get { return m_DescrName; } private set { m_DescrName = value; } }

        private IoItfType m_IoItf;
        /// <summary>Direction of the interface, input, output or bidirectional</summary>
        public IoItfType IoItf { get { return m_IoItf; } private set { m_IoItf = value; } }

        /// <summary>True iff the TSTX/TSRX interface is an input.</summary>
        public bool IsInput {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return ((m_IoItf & IoItfType.In) != 0); }
        }

        /// <summary>True iff the TSTX/TSRX interface is an output.</summary>
        public bool IsOutput {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return ((m_IoItf & IoItfType.Out) != 0); }
        }

        private IpAddressType m_IpAddress;
        /// <summary>TSNIC IP-address</summary>
        public IpAddressType IpAddress { get { return m_IpAddress; } private set { m_IpAddress = value; } }

        /// <summary>Constructor</summary>
        public TsNicPortType(LogTsIdType logTsId, string descrName, IoItfType ioItf, IpAddressType ip)
        {
            m_LogTsId = logTsId;
            m_DescrName = descrName;
            m_IoItf = ioItf;
            m_IpAddress = ip;
        }

        /// <summary>True iff item is this port's logical TS id, or a port with the same logical TS id</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AreEqual(object item)
        {
            if (item is LogTsIdType)
                return (m_LogTsId == (LogTsIdType)item);
            if (item is IoPortType)
                return (m_LogTsId == ((IoPortType)item).LogTsId);
            return false;
        }
    }

    /// <summary>Collection class of IIoPorts</summary>
    public class IoPortCollection : System.MarshalByRefObject
    {
        private ItemCollection m_IoPorts;

        /// <summary>Constructor</summary>
        public IoPortCollection()
        {
            m_IoPorts = new ItemCollection();
        }

        /// <summary>Get the number of ports in the collection</summary>
        public int Count
        {
            get { int tmp = m_IoPorts.NumItems; GC.KeepAlive(this); return tmp; }
        }

        /// <summary>Indexer</summary>
        public IoPortType this[int idx]
        {
            get { var tmp = (IoPortType)m_IoPorts.GetItemAt(idx); GC.KeepAlive(this); return tmp; }
        }

        /// <summary>Remove all items from the collection</summary>
        public void Clear()
        {
            m_IoPorts.ClearItems(); GC.KeepAlive(this);
        }

        /// <summary>Add a port to the collection</summary>
        /// <param name="ioPort">Port item to add to the collection</param>
        /// <returns>True iff successful otherwise false (e.g. a port with the same logical ID already exists)</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Add(IoPortType ioPort)
        {
            var tmp = m_IoPorts.AddItem(ioPort, false); GC.KeepAlive(this); return tmp;
        }

        /// <summary>Add or overwrite a port in the collection</summary>
        /// <param name="ioPort">Input port to add to the collection</param>
        /// <returns>True iff successful otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Set(IoPortType ioPort)
        {
            var tmp = m_IoPorts.AddItem(ioPort, true); GC.KeepAlive(this); return tmp;
        }

        /// <summary>Remove the port with the given logical ID from the collection</summary>
        /// <param name="logTsId">Logical TS ID of the port to remove</param>
        /// <returns>True iff successful otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(LogTsIdType logTsId)
        {
            var tmp = m_IoPorts.RemoveItem(logTsId); GC.KeepAlive(this); return tmp;
        }

        /// <summary>Remove the item at the given index from the collection</summary>
        /// <param name="idx">Zero-based index of item to remove</param>
        public void RemoveAt(int idx)
        {
            m_IoPorts.RemoveItemAt(idx);
        }

        /// <summary>Get the port with the given logical ID from the collection</summary>
        /// <param name="logTsId">Logical TS ID of the port to retrieve from the collection</param>
        /// <remarks>Returns IoPortType.Undefined if no port with the given logical ID can be found</remarks>
        public IoPortType Get(LogTsIdType logTsId)
        {
            var tmp = (IoPortType)m_IoPorts.GetItem(logTsId); GC.KeepAlive(this); return tmp;
        }
    }
}
