using System;
using System.Threading;
using GarleRio.Mux.MuxConfigItf;
using GarleRio.Mux.CommonTypes;
using TsComposer;
using TableAssembler;

namespace RmxRemotingMuxConfig
{
	// Helper functions to convert configuration objects
	public class TableUtils2
	{
		public static void ConvertTdtAsmInstrs(TableAssembler.TableAsmAndGenType inTdtAsm, GarleRio.Mux.MuxConfigItf.Tables.TdtAsmCollection tdtAsm, GarleRio.Mux.CommonTypes.TableIdType tableId)
		{
			if (!(inTdtAsm == null))
			{
				if (inTdtAsm.GetType() == typeof(TableAssembler.TdtFromScratchType))
				{
					GarleRio.Mux.MuxConfigItf.Tables.TdtFromScratchType value = default(GarleRio.Mux.MuxConfigItf.Tables.TdtFromScratchType);
					tdtAsm.Set(value);
				}
				else
				{
					throw new GarleRio.Mux.CommonTypes.MuxGeneralException("Invalid TDT subtable assembly instruction type");
				}
			}
		}
	}

	public class IsdbtUtils
	{
	}
}
