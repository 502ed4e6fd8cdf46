using GarleRio.Mux.CommonTypes;
using System;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>Class that aggregates a filter/transformation for loop descriptors</summary>
    public class DescrComposition : System.MarshalByRefObject
    {
        DescrFilter m_LoopDescrFilter;
        DescrCollection m_NewDescrs;

        /// <summary>Filter for the loop-descriptors occuring in an input TS.</summary>
        public DescrFilter LoopDescrFilter { get { return m_LoopDescrFilter; } private set { m_LoopDescrFilter = value; } }
        
        /// <summary>Collection for new descriptors that need to be inserted, or transformed descriptors that need to be set to replace original descriptors.</summary>
        public DescrCollection NewDescrs { get { return m_NewDescrs; } private set { m_NewDescrs = value; } }

        /// <summary>Clear the content of both the loop-descriptor filter and new descriptors collection</summary>
        public void Clear()
        {
            LoopDescrFilter.Clear();
            LoopDescrFilter.FilterType = SelectionMethod.Positive;
            NewDescrs.Clear();
            System.GC.KeepAlive(this);
        }

        internal DescrComposition()
        {
            LoopDescrFilter = new DescrFilter();
            NewDescrs = new DescrCollection();
        }

    }
}
