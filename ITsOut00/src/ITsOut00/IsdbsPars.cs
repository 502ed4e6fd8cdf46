/*
 * Holds settings in a class with public fields: two flags and three arrays, which the constructor
 * creates with lengths 8, 48 and 4, with int entries starting at zero.
 */
namespace ITsOut00
{
	/// <summary>
	///  IsdbsPars
	/// </summary>

	public class IsdbsPars
	{
		//-------------------------------------------
		// constructors - destructors
		//-------------------------------------------
		public IsdbsPars()
		{
			m_RelTs2TsId = new int[8];
			m_Slot2RelTs = new int[48];
			m_LayerPars = new IsdbsLayerPars[4];
		}

		//-------------------------------------------
		// data
		//-------------------------------------------

		public bool m_DoMux;
		public bool m_Emergency;

		public int[]
			m_RelTs2TsId,
			m_Slot2RelTs;
		public IsdbsLayerPars[]
			m_LayerPars;

	} // class IsdbsPars

} // namespace ITsOut00
