/*
 * Stand-in for the native engine's transaction id wrapper: the last argument of the components'
 * full-argument calls, which the program passes as null.
 */
namespace TridWrapper
{
	public class CTrid
	{
	}
}
