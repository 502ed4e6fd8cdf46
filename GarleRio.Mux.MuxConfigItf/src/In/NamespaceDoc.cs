/*
 * Declares an empty internal class in the In namespace with no members.
 */
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.In
{
    internal class NamespaceDoc { }
}
