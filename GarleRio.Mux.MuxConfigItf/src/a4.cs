using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.In;
using GarleRio.Mux.MuxConfigItf.Out;
using GarleRio.Mux.MuxConfigItf.Ports;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf
{
    public delegate void MuxConfigChangedHandler(object sender, MuxConfigChangedEventArgs e);
    public delegate void MuxConfigErrorHandler(object sender, MuxConfigErrorEventArgs e);

    // An interface to a collection of mux configuration plug-ins.
    public interface IMuxConfigs
    {
        // Raised when Current = SetCurrent succeeded.
        event MuxConfigChangedHandler CurrentConfigChanged;
        // Raised when Current = SetCurrent failed.
        event MuxConfigErrorHandler CurrentConfigError;

        /* Check if the plugin is alive.
         * After a config change, In- and Outputs are restarted

         * between restarts isAlive can return False
         * but a few seconds later it should come up again (True).   
         * After e.g. a DTAPI call to DtaCheckConnection goes wrong,
         * the input or output is not accessible any more.
         * After such an abnormal exit, and ideally periodically,
         * the MuxController periodically (every ~3 sec) called IsAlive.
         * During these periodic checks GetCurrentConfigErrors is not being called
         * as the error messages in the Controller UI are confusing and
         * get in the way. */
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsAlive();

        // Gives the current config errors and whether the config is in error
        void GetCurrentConfigErrors(ref string[] configErrors, ref bool error);

        #region Configuration plugins collection block
        /* This region contains a collection of mux configurations as 
       * a COM collection with the following items:
       * - Count
       * - Item

       * And the standard COM collection methods:
       * - Clear
       * - Add
       * - Set
       * - Remove
       * - Removeat
       * - Get */

        // Return number of items in the collection
        int Count { get; }

        // Get the name of the config at the given idx.
        MuxConfig this[int idx]
        {
            get;
        }

        // Remove all the items from the collection.
        void Clear();

        // Add new configuration to the collection of configs.
        MuxConfig Add(string name);

        // Add a new configuration to the collection of configs or
        // retrieve an existing configuration from the collection.
        MuxConfig Set(string name);

        // Remove the config with the given name from the collection.
        // If a config by that name was not found,
        // it returns False.
        [return: MarshalAs(UnmanagedType.U1)]
        bool Remove(string name);

        // Remove the config with the given index from the collection.
        void RemoveAt(int idx);

        // Get a config from a Config "collection" based on the name.
        // If nothing found a null object is returned.
        MuxConfig Get(string name);
        #endregion
    }
}
