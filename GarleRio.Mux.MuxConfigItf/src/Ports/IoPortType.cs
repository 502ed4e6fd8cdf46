using GarleRio.Mux.CommonTypes;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Ports
{
    /* The IoPortType defines a collection item for use in an IoPortCollection.
   * It encapsulates data related to a port of a mux.
   * It is part of a configuration shared between GUI and Controller.
   * The original representation is in managed language, i.e. c#,
   * and in c-sharp object format.
   * This file defines an externally visible version of this object.
   * To expose data to c# as well as c++ and possibly others,
   * the object is exposed as a COM like object or at least with COM data types.
   * To reach this goal we use a combination of c# and IDL COM definition files:
   * - IMuxConfig.cs
   * - ITsInTypeDef.cs
   * - IoPortType.cs (this file)
   * The "Ext" variants of each data type are defined in the IDL files and
   * the "normal", "internal" variant in c#. */
    public interface IoPortType : CollectionItemType
    {

        LogTsIdType LogTsId { get; }

        string DescrName { get; }

        IoItfType IoItf { get; }

        bool IsInput { [return: MarshalAs(UnmanagedType.U1)] get; }

        bool IsOutput { [return: MarshalAs(UnmanagedType.U1)] get; }
    }
}
