/*
 * Converts configuration objects between two parallel families of types: those in the namespace of
 * the unqualified TsInParsType, and those under RemuxConfigDataTypes. Types and properties are
 * matched by name through reflection. ConvertPars does the general work and calls itself for
 * nested parameter objects; the two ConvertTsInPars overloads are typed wrappers around it. Time
 * corrections and table properties are converted by hand: only the fixed-TS-time correction is
 * carried across, and table properties move between a collection and an array indexed by table id.
 */
using System;
using System.Reflection;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.In;

namespace RmxRemotingMuxConfig
{
	// Helper functions to convert input configuration objects
	public class TsInUtils
	{
		public static RemuxConfigDataTypes.TsInParsType ConvertTsInPars(TsInParsType inPars)
		{
			return (RemuxConfigDataTypes.TsInParsType)ConvertPars(inPars, typeof(RemuxConfigDataTypes.TsInParsType));
		}

		public static TsInParsType ConvertTsInPars(RemuxConfigDataTypes.TsInParsType inPars)
		{
			return (TsInParsType)ConvertPars(inPars, typeof(TsInParsType));
		}

		// Convert parameters (input or output, API or storage type) to the type of the
		// same name beside itf, property by property; parameter types within them likewise
		public static object ConvertPars(object pars, Type itf)
		{
			if (pars == null)
				return null;
			// The target type is looked up by the source's simple class name under itf's namespace
			// in itf's assembly, so both families must use identical class names; a name with no
			// counterpart throws MuxGeneralException.
			Type type = itf.Assembly.GetType(itf.Namespace + "." + pars.GetType().Name);
			if (type == null)
				throw new MuxGeneralException("Invalid parameter type " + pars.GetType().Name);
			// Enums are converted by underlying numeric value, not by member name.
			if (type.IsEnum)
				return Enum.ToObject(type, pars);
			// Activator.CreateInstance(Type) needs a public parameterless constructor on the
			// target type.
			object newPars = Activator.CreateInstance(type);
			foreach (PropertyInfo prop in pars.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				PropertyInfo newProp = type.GetProperty(prop.Name, BindingFlags.Public | BindingFlags.Instance);
				// Source properties with no public counterpart on the target are skipped, leaving
				// the target's default.
				if (newProp == null)
					continue;
				object value = prop.GetValue(pars, null);
				// Only arrays whose element type is in the source's own namespace are rebuilt
				// element by element, each recursing with the target type as itf; other arrays are
				// assigned unchanged.
				if (value is Array && value.GetType().GetElementType().Namespace == pars.GetType().Namespace)
				{
					Array items = (Array)value;
					Array newItems = Array.CreateInstance(newProp.PropertyType.GetElementType(), items.Length);
					for (int i = 0; i < items.Length; i++)
						newItems.SetValue(ConvertPars(items.GetValue(i), type), i);
					value = newItems;
				}
				else if (value != null && value.GetType().Namespace == pars.GetType().Namespace)
					value = ConvertPars(value, type);
				// Passing true makes GetSetMethod also return a non-public setter.
				MethodInfo setter = newProp.GetSetMethod(true);
				if (setter != null)
					setter.Invoke(newPars, new object[] { value });
				else
				{
					// For a read-only property, falls back to a non-public field named "m_" plus
					// the property name, matched case-insensitively; if there is none, the value
					// is dropped.
					FieldInfo field = type.GetField("m_" + prop.Name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase);
					if (field != null)
						field.SetValue(newPars, value);
				}
			}
			return newPars;
		}

		public static RemuxConfigDataTypes.TsTimeCorrectionType ConvertTsTimeCorrection(TsTimeCorrectionType timeCorrection)
		{
			if (timeCorrection is TsTimeCorrectionByFixedTsTime)
				return new RemuxConfigDataTypes.TsTimeCorrectionByFixedTsTime(((TsTimeCorrectionByFixedTsTime)timeCorrection).TsTime);
			// Any other correction subtype, or null, gives null.
			return null;
		}

		public static void ConvertTsTimeCorrection(RemuxConfigDataTypes.TsTimeCorrectionType inTimeCorrection, TsTimeCorrection timeCorrection)
		{
			// For any other subtype, timeCorrection is left as it was.
			if (inTimeCorrection is RemuxConfigDataTypes.TsTimeCorrectionByFixedTsTime)
				timeCorrection.TimeCorrection = new TsTimeCorrectionByFixedTsTime(((RemuxConfigDataTypes.TsTimeCorrectionByFixedTsTime)inTimeCorrection).TsTime);
		}

		// Table properties by table id
		public static ValueType[] ConvertTableProperties(TablePropertiesCollection tableProps)
		{
			// The array index is the table id; ids without properties stay null. If two entries
			// share an id, the later one overwrites the earlier.
			ValueType[] props = new ValueType[256];
			for (int i = 0; i < tableProps.Count; i++)
				props[tableProps[i].TableId.m_TableId] = new RemuxConfigDataTypes.TablePropertiesType(tableProps[i].SkipExtraction);
			return props;
		}

		public static void ConvertTableProperties(ValueType[] inTableProps, TablePropertiesCollection tableProps)
		{
			if (inTableProps == null)
				return;
			// Each non-null slot becomes one added entry whose table id is the slot index; for
			// example, slot 66 adds an entry with TableIdType(66).
			for (int i = 0; i < inTableProps.Length; i++)
				if (inTableProps[i] != null)
					tableProps.Add(new TableIdType(i)).SkipExtraction = ((RemuxConfigDataTypes.TablePropertiesType)inTableProps[i]).SkipExtraction;
		}
	}
}
