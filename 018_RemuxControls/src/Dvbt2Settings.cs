namespace RemuxControls
{
	public class Dvbt2Settings : System.Windows.Forms.Form
	{
		public struct Dvbt2ParsType { }
	}
}
