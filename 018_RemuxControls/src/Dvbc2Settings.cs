namespace RemuxControls
{
	public class Dvbc2Settings : System.Windows.Forms.Form
	{
		public struct Dvbc2ParsType { }
	}
}
