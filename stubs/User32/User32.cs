/*
 * Stand-in for user32.dll's GetSystemMetrics: the metrics the program asks for (frame border
 * sizes, caption height) answered from System.Windows.Forms.SystemInformation.
 */
using System.Windows.Forms;

public static class User32
{
	public static int GetSystemMetrics(int nIndex)
	{
		switch (nIndex)
		{
			case 4:		// SM_CYCAPTION
				return SystemInformation.CaptionHeight;
			case 32:	// SM_CXFRAME
				return SystemInformation.FrameBorderSize.Width;
			case 33:	// SM_CYFRAME
				return SystemInformation.FrameBorderSize.Height;
		}
		return 0;
	}
}
