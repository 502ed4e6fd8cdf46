using System.Linq;
using vc.cppcli.attributes.c;
using vc.cppcli.attributes.g;
using System.Runtime.InteropServices;
using GarleRio.Mux.MuxConfigItf.Ports;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Out;
using GarleRio.Mux.MuxConfigItf.In;
using vc.cppcli.attributes.d;

namespace GarleRio.Mux.MuxConfigItf
{
    /* The MuxConfigType defines the configuration of a complete mux.
   * It defines all the mux configuration settings
   * which get loaded by the Controller.
   * It is part of a configuration shared between GUI and Controller.
   * The original representation is in managed language, i.e. c#,
   * and in c-sharp object format.
   * This file defines an externally visible version of this object.
   * To expose data to c# as well as c++ and possibly others,
   * the object is exposed as a COM like object
   * or at least with COM data types.
   * To reach this goal we use a combination of c# and IDL COM definition files:
   * IMuxConfig.cs (this file), MuxConfigType.cs, ITsInTypeDef.cs.
   * The "Ext" variants are in IDL and the "normal" variants in c#. */
    public interface MuxConfig : CollectionItemType
    {
        // The name of the configuration
        string ConfigName { get; }

        // A list of I/O Ports
        IoPortCollection IoPorts { get; }

        // A list of outputs
        TsOutCollection TsOuts { get; }

        // A list of inputs
        TsInCollection TsIns { get; }

        /************** The following methods are exposed to (C++ and) C#, not to GUI *******/
        /***** The methods are defined in IMuxConfig.cs in c#, C++ and in IDL.
        * Keep the three defintions in sync.
        *****/
        #region COM methods available to both GUI and Controller.
        int GetCurrent();

        int SetCurrent([MarshalAs(UnmanagedType.U1)] bool restartAllowed, ref bool restartRequired);

        // Same as the other SetCurrent however this variant doesn't allow a
        // restart but raises an error when it encounters a configuration
        // that needs one.
        int SetCurrent();

        /* Load a new mux configuartion from a specified filename.
       * If no device was opened previously, the default Quattro device is opened. */
        void LoadFromFile(string filename);

        /* Save the mux configuration to the specified file */
        void SaveToFile(string filename);


        /* @brief Validate the currently loaded mux configuration.

       * If the validation fails, the optional info parameter can provide error information.
       * If the function succeeds, and the info parameter is not empty, the info parameter can provide user information.

       * @param[out] info Optional information string about a validation error or about validation.

       * @return
       * - true: validation succeeded.
       * - false: an error has occurred. Check the info parameter for more details. */
        [return: MarshalAs(UnmanagedType.U1)]
        bool Validate(ref string info);
        #endregion
        /******** End of (C++ and) C# use *********/
    }
}
