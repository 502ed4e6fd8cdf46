/*
 * Maps a TableAssembler TDT instruction onto the interface-side TDT collection, and runs delegates
 * on thread-pool threads without waiting for them. FireAndForget packs the delegate and its
 * arguments into a TargetInfo and queues it with the shared static WaitCallback; DynamicInvokeShim
 * later unpacks and invokes it.
 */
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
				// A null instruction leaves tdtAsm untouched. Otherwise the exact runtime type
				// must be TdtFromScratchType, so a subclass also throws.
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

	// Class to fire and forget async
	public class AsyncHelper
	{
		public static void FireAndForget(Delegate d, params object[] args)
		{
			ThreadPool.QueueUserWorkItem(dynamicInvokeShim, new TargetInfo(d
				, args));
		}

		private class TargetInfo
		{
			private Delegate _target;

			private object[] _args;

			internal TargetInfo(Delegate d, object[] args)
			{
				_target = d;
				_args = args;
			}

			internal Delegate Target
			{
				get
				{
					return _target;
				}

				set
				{
					_target = value;
				}
			}

			internal object[] Args
			{
				get
				{
					return _args;
				}

				set
				{
					_args = value;
				}
			}

		}

		/// <summary>
		/// Created once and reused for every queued item, so FireAndForget does not build a new
		/// callback per call.
		/// </summary>
		private static WaitCallback dynamicInvokeShim = new WaitCallback(DynamicInvokeShim);

		private static void DynamicInvokeShim(object o)
		{
			TargetInfo ti = (TargetInfo)o;
			try
			{
				ti.Target.DynamicInvoke(ti.Args);
			}
			catch (Exception)
			{
				// Fire and forget: exceptions from the target are not propagated.
			}
		}
	}
}
