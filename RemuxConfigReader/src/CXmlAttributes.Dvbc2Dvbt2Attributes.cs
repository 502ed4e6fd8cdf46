using GarleRio.Mux.CommonTypes;
using System;
using System.Xml;

namespace RemuxConfigReader
{
    internal partial class CXmlAttributes
    {
        /// <summary>Parse and return the <i>GuardInterval</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Dvbc2GuardInterval GetDvbc2GuardInterval(XmlNode node)
        {
            String[] strValuesDvbC2GuardInterval = new string[] { "1_128", "1_64" };
            Object[] objValuesDvbC2GuardInterval = new Object[] {
                    Dvbc2GuardInterval.G_1_128,
                    Dvbc2GuardInterval.G_1_64};
            return (Dvbc2GuardInterval)GetEnumAttrValue(
                node, "GuardInterval", true,
                (Int32)Dvbc2GuardInterval.G_1_128,
                strValuesDvbC2GuardInterval, objValuesDvbC2GuardInterval);
        }

        /// <summary>Write a <i>GuardInterval</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2GuardInterval(XmlElement elem, Dvbc2GuardInterval value)
        {
            String[] strValuesDvbC2GuardInterval = new string[] { "1_128", "1_64" };
            Object[] objValuesDvbC2GuardInterval = new Object[] {
                    Dvbc2GuardInterval.G_1_128,
                    Dvbc2GuardInterval.G_1_64};
            SetEnumAttrValue(elem, "GuardInterval", value, strValuesDvbC2GuardInterval, objValuesDvbC2GuardInterval);
        }

        /// <summary>Parse and return the <i>ReservedTone</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Boolean GetDvbc2ReservedTone(XmlNode node)
        {
            return GetBooleanAttrValue(node, "ReservedTone", true, false);
        }

        /// <summary>Write a <i>ReservedTone</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2ReservedTone(XmlElement elem, Boolean value)
        {
            SetBooleanAttrValue(elem, "ReservedTone", value);
        }

        /// <summary>Parse and return the <i>L1TiMode</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Dvbc2L1TiMode GetDvbc2L1TiMode(XmlNode node)
        {
            String[] strValuesDvbC2L1TiMode = new string[] { "none", "best_fit", "4_symbols", "8_symbols" };
            Object[] objValuesDvbC2L1TiMode = new Object[] {
                    Dvbc2L1TiMode.None,
                    Dvbc2L1TiMode.Best,
                    Dvbc2L1TiMode.Sym4,
                    Dvbc2L1TiMode.Sym8 };
            return (Dvbc2L1TiMode)GetEnumAttrValue(
                node, "L1TiMode", true,
                (Int32)Dvbc2L1TiMode.None,
                strValuesDvbC2L1TiMode, objValuesDvbC2L1TiMode);
        }

        /// <summary>Write a <i>L1TiMode</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2L1TiMode(XmlElement elem, Dvbc2L1TiMode value)
        {
            String[] strValuesDvbC2L1TiMode = new string[] { "none", "best_fit", "4_symbols", "8_symbols" };
            Object[] objValuesDvbC2L1TiMode = new Object[] {
                    Dvbc2L1TiMode.None,
                    Dvbc2L1TiMode.Best,
                    Dvbc2L1TiMode.Sym4,
                    Dvbc2L1TiMode.Sym8 };
            SetEnumAttrValue(elem, "L1TiMode", value, strValuesDvbC2L1TiMode, objValuesDvbC2L1TiMode);
        }

        /// <summary>Parse and return the <i>NetworkId</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static int GetDvbc2NetworkId(XmlNode node)
        {
            return GetInt32AttrValue(node, "NetworkId", true, 0);
        }

        /// <summary>Write a <i>NetworkId</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="networkId">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2NetworkId(XmlElement elem, Int32 networkId)
        {
            SetInt32AttrValue(elem, "NetworkId", networkId);
        }

        /// <summary>Parse and return the <i>C2SystemId</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static int GetDvbc2SystemId(XmlNode node)
        {
            return GetInt32AttrValue(node, "C2SystemId", true, 0);
        }

        /// <summary>Write a <i>C2SystemId</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="systemId">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2SystemId(XmlElement elem, Int32 systemId)
        {
            SetInt32AttrValue(elem, "C2SystemId", systemId);
        }

        /// <summary>Parse and return the <i>Type</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Dvbc2DSliceType GetDvbc2DSliceType(XmlNode node)
        {
            String[] strValuesDvbC2DSliceType = new string[] { "type1", "type2" };
            Object[] objValuesDvbC2DSliceType = new Object[] {
                Dvbc2DSliceType.Type1, Dvbc2DSliceType.Type2 };
            return (Dvbc2DSliceType)GetEnumAttrValue(
                node, "Type", true, (Int32)Dvbc2DSliceType.Type1,
                strValuesDvbC2DSliceType, objValuesDvbC2DSliceType);
        }

        /// <summary>Write a <i>Type</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2DSliceType(XmlElement elem, Dvbc2DSliceType value)
        {
            String[] strValuesDvbC2DSliceType = new string[] { "type1", "type2" };
            Object[] objValuesDvbC2DSliceType = new Object[] {
                Dvbc2DSliceType.Type1, Dvbc2DSliceType.Type2 };
           SetEnumAttrValue(elem, "Type", value, strValuesDvbC2DSliceType, objValuesDvbC2DSliceType);
        }

        /// <summary>Parse and return the <i>TunePosition</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static int GetDvbc2DSliceTunePosition(XmlNode node)
        {
            return GetInt32AttrValue(node, "TunePosition", true, 0);
        }

        /// <summary>Write a <i>TunePosition</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2DSliceTunePosition(XmlElement elem, Int32 value)
        {
            SetInt32AttrValue(elem, "TunePosition", value);
        }

        /// <summary>Parse and return the <i>OffsetLeft</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static int GetDvbc2DSliceOffsetLeft(XmlNode node)
        {
            return GetInt32AttrValue(node, "OffsetLeft", true, 0);
        }

        /// <summary>Write a <i>OffsetLeft</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2DSliceOffsetLeft(XmlElement elem, Int32 value)
        {
            SetInt32AttrValue(elem, "OffsetLeft", value);
        }

        /// <summary>Parse and return the <i>OffsetRight</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static int GetDvbc2DSliceOffsetRight(XmlNode node)
        {
            return GetInt32AttrValue(node, "OffsetRight", true, 0);
        }

        /// <summary>Write a <i>OffsetRight</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2DSliceOffsetRight(XmlElement elem, Int32 value)
        {
            SetInt32AttrValue(elem, "OffsetRight", value);
        }

        /// <summary>Parse and return the <i>FecHdr</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Dvbc2DSliceFecHdr GetDvbc2DSliceFecHdr(XmlNode node)
        {
            String[] strValuesDvbC2DSliceFecHdr = new string[] { "robust", "hem" };
            Object[] objValuesDvbC2DSliceFecHdr = new Object[] {
                Dvbc2DSliceFecHdr.Robust, Dvbc2DSliceFecHdr.Hem };
            return (Dvbc2DSliceFecHdr)GetEnumAttrValue(
                node, "FecHdr", true, (Int32)Dvbc2DSliceFecHdr.Robust,
                strValuesDvbC2DSliceFecHdr, objValuesDvbC2DSliceFecHdr);
        }

        /// <summary>Write a <i>FecHdr</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2DSliceFecHdr(XmlElement elem, Dvbc2DSliceFecHdr value)
        {
            String[] strValuesDvbC2DSliceFecHdr = new string[] { "robust", "hem" };
            Object[] objValuesDvbC2DSliceFecHdr = new Object[] {
                Dvbc2DSliceFecHdr.Robust, Dvbc2DSliceFecHdr.Hem };
            SetEnumAttrValue(elem, "FecHdr", value, strValuesDvbC2DSliceFecHdr, objValuesDvbC2DSliceFecHdr);
        }

        /// <summary>Parse and return the <i>TiDepth</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Dvbc2DSliceTiDepth GetDvbc2DSliceTiDepth(XmlNode node)
        {
            String[] strValuesDvbC2DSliceTiDepth = new string[] { "none", "4_symbols", "8_symbols", "16_symbols" };
            Object[] objValuesDvbC2DSliceTiDepth = new Object[] {
                    Dvbc2DSliceTiDepth.None,
                    Dvbc2DSliceTiDepth.Sym4,
                    Dvbc2DSliceTiDepth.Sym8,
                    Dvbc2DSliceTiDepth.Sym16 };
            return (Dvbc2DSliceTiDepth)GetEnumAttrValue(
                node, "TiDepth", true,
                (Int32)Dvbc2DSliceTiDepth.None,
                strValuesDvbC2DSliceTiDepth, objValuesDvbC2DSliceTiDepth);
        }

        /// <summary>Write a <i>TiDepth</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2DSliceTiDepth(XmlElement elem, Dvbc2DSliceTiDepth value)
        {
            String[] strValuesDvbC2DSliceTiDepth = new string[] { "none", "4_symbols", "8_symbols", "16_symbols" };
            Object[] objValuesDvbC2DSliceTiDepth = new Object[] {
                    Dvbc2DSliceTiDepth.None,
                    Dvbc2DSliceTiDepth.Sym4,
                    Dvbc2DSliceTiDepth.Sym8,
                    Dvbc2DSliceTiDepth.Sym16 };
            SetEnumAttrValue(elem, "TiDepth", value, strValuesDvbC2DSliceTiDepth, objValuesDvbC2DSliceTiDepth);
        }

        /// <summary>Parse and return the <i>Modulation</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Dvbc2PlpModulation GetDvbc2PlpModulation(XmlNode node)
        {
            String[] strValuesDvbC2PlpModulation = new string[] { "qam16", "qam64", "qam256", "qam1024", "qam4096" };
            Object[] objValuesDvbC2PlpModulation = new Object[] {
                    Dvbc2PlpModulation.QAM16,
                    Dvbc2PlpModulation.QAM64,
                    Dvbc2PlpModulation.QAM256,
                    Dvbc2PlpModulation.QAM1024,
                    Dvbc2PlpModulation.QAM4096 };
            return (Dvbc2PlpModulation)GetEnumAttrValue(
                node, "Modulation", true, 0,
                strValuesDvbC2PlpModulation, objValuesDvbC2PlpModulation);
        }

        /// <summary>Write a <i>Modulation</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2PlpModulation(XmlElement elem, Dvbc2PlpModulation value)
        {
            String[] strValuesDvbC2PlpModulation = new string[] { "qam16", "qam64", "qam256", "qam1024", "qam4096" };
            Object[] objValuesDvbC2PlpModulation = new Object[] {
                    Dvbc2PlpModulation.QAM16,
                    Dvbc2PlpModulation.QAM64,
                    Dvbc2PlpModulation.QAM256,
                    Dvbc2PlpModulation.QAM1024,
                    Dvbc2PlpModulation.QAM4096 };
            SetEnumAttrValue(elem, "Modulation", value, strValuesDvbC2PlpModulation, objValuesDvbC2PlpModulation);
        }

        /// <summary>Parse and return the <i>CodeRate</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Dvbc2PlpCodeRate GetDvbc2PlpCodeRate(XmlNode node)
        {
            String[] strValuesDvbC2PlpCodeRate = new string[] { "2_3", "3_4", "4_5", "5_6", "8_9", "9_10" };
            Object[] objValuesDvbC2PlpCodeRate = new Object[] {
                    Dvbc2PlpCodeRate.CR_2_3,
                    Dvbc2PlpCodeRate.CR_3_4,
                    Dvbc2PlpCodeRate.CR_4_5,
                    Dvbc2PlpCodeRate.CR_5_6,
                    Dvbc2PlpCodeRate.CR_8_9_OR_9_10,
                    Dvbc2PlpCodeRate.CR_8_9_OR_9_10 };
            return (Dvbc2PlpCodeRate)GetEnumAttrValue(
                node, "CodeRate", true, 0,
                strValuesDvbC2PlpCodeRate, objValuesDvbC2PlpCodeRate);
        }

        /// <summary>Write a <i>CodeRate</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <param name="fec">Fec.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2PlpCodeRate(XmlElement elem, Dvbc2PlpCodeRate value, Dvbc2PlpFec fec)
        {
            if (fec == Dvbc2PlpFec.LDPC_16K)
            {
                String[] strValuesDvbC2PlpCodeRate = new string[] { "2_3", "3_4", "4_5", "5_6", "8_9" };
                Object[] objValuesDvbC2PlpCodeRate = new Object[] {
                        Dvbc2PlpCodeRate.CR_2_3,
                        Dvbc2PlpCodeRate.CR_3_4,
                        Dvbc2PlpCodeRate.CR_4_5,
                        Dvbc2PlpCodeRate.CR_5_6,
                        Dvbc2PlpCodeRate.CR_8_9_OR_9_10 };
                SetEnumAttrValue(elem, "CodeRate", value, strValuesDvbC2PlpCodeRate, objValuesDvbC2PlpCodeRate);
            }
            else
            {
                String[] strValuesDvbC2PlpCodeRate = new string[] { "2_3", "3_4", "4_5", "5_6", "9_10" };
                Object[] objValuesDvbC2PlpCodeRate = new Object[] {
                        Dvbc2PlpCodeRate.CR_2_3,
                        Dvbc2PlpCodeRate.CR_3_4,
                        Dvbc2PlpCodeRate.CR_4_5,
                        Dvbc2PlpCodeRate.CR_5_6,
                        Dvbc2PlpCodeRate.CR_8_9_OR_9_10 };
                SetEnumAttrValue(elem, "CodeRate", value, strValuesDvbC2PlpCodeRate, objValuesDvbC2PlpCodeRate);
            }
        }

        /// <summary>Parse and return the <i>Fec</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Dvbc2PlpFec GetDvbc2PlpFec(XmlNode node)
        {
            String[] strValuesDvbC2PlpFec = new string[] { "16k", "64k" };
            Object[] objValuesDvbC2PlpFec = new Object[] {
                    Dvbc2PlpFec.LDPC_16K,
                    Dvbc2PlpFec.LDPC_64K };
            return (Dvbc2PlpFec)GetEnumAttrValue(
                node, "Fec", true,
                (Int32)Dvbc2PlpFec.LDPC_16K,
                strValuesDvbC2PlpFec, objValuesDvbC2PlpFec);
        }

        /// <summary>Write a <i>Fec</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2PlpFec(XmlElement elem, Dvbc2PlpFec value)
        {
            String[] strValuesDvbC2PlpFec = new string[] { "16k", "64k" };
            Object[] objValuesDvbC2PlpFec = new Object[] {
                    Dvbc2PlpFec.LDPC_16K,
                    Dvbc2PlpFec.LDPC_64K };
            SetEnumAttrValue(elem, "Fec", value, strValuesDvbC2PlpFec, objValuesDvbC2PlpFec);
        }

        /// <summary>Parse and return the <i>Issy</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Boolean GetDvbc2PlpIssy(XmlNode node)
        {
            return GetBooleanAttrValue(node, "Issy", true, false);
        }

        /// <summary>Write a <i>Issy</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2PlpIssy(XmlElement elem, Boolean value)
        {
            SetBooleanAttrValue(elem, "Issy", value);
        }

        /// <summary>Parse and return the <i>IssyBufs</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static int GetDvbc2PlpIssyBufs(XmlNode node)
        {
            return GetInt32AttrValue(node, "IssyBufs", true, 0);
        }

        /// <summary>Write a <i>IssyBufs</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2PlpIssyBufs(XmlElement elem, Int32 value)
        {
            SetInt32AttrValue(elem, "IssyBufs", value);
        }

        /// <summary>Parse and return the <i>Hem</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Boolean GetDvbc2PlpHem(XmlNode node)
        {
            return GetBooleanAttrValue(node, "Hem", true, false);
        }

        /// <summary>Write a <i>Hem</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2PlpHem(XmlElement elem, Boolean value)
        {
            SetBooleanAttrValue(elem, "Hem", value);
        }

        /// <summary>Parse and return the <i>Npd</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Boolean GetDvbc2PlpNpd(XmlNode node)
        {
            return GetBooleanAttrValue(node, "Npd", true, false);
        }

        /// <summary>Write a <i>Npd</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2PlpNpd(XmlElement elem, Boolean value)
        {
            SetBooleanAttrValue(elem, "Npd", value);
        }

        /// <summary>Parse and return the <i>HeaderCounter</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static int GetDvbc2PlpHeaderCounter(XmlNode node)
        {
            return GetInt32AttrValue(node, "HeaderCounter", true, 0);
        }

        /// <summary>Write a <i>HeaderCounter</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2PlpHeaderCounter(XmlElement elem, Int32 value)
        {
            SetInt32AttrValue(elem, "HeaderCounter", value);
        }

        /// <summary>Parse and return the <i>TsRate</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static BitrateType GetDvbc2PlpTsRate(XmlNode node)
        {
            return new BitrateType(GetInt32AttrValue(node, "TsRate", true, 0));
        }

        /// <summary>Write a <i>TsRate</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbc2PlpTsRate(XmlElement elem, BitrateType value)
        {
            SetInt32AttrValue(elem, "TsRate", value.m_Bitrate);
        }

        /// <summary>Parse and return the <i>Bandwidth</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Dvbt2Bandwidth GetDvbt2Bandwidth(XmlNode node)
        {
            String[] strDvbT2Bandwidth = new string[] { "1_7MHz", "5MHz", "6MHz", "7MHz", "8MHz", "10MHz" };
            Object[] objDvbT2Bandwidth = new Object[] {
                    Dvbt2Bandwidth.BW_1_7MHZ,
                    Dvbt2Bandwidth.BW_5MHZ,
                    Dvbt2Bandwidth.BW_6MHZ,
                    Dvbt2Bandwidth.BW_7MHZ,
                    Dvbt2Bandwidth.BW_8MHZ,
                    Dvbt2Bandwidth.BW_10MHZ };
            return (Dvbt2Bandwidth)GetEnumAttrValue(node, "Bandwidth", true,
                    0, strDvbT2Bandwidth, objDvbT2Bandwidth);
        }

        /// <summary>Write a <i>Bandwidth</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbt2Bandwidth(XmlElement elem, Dvbt2Bandwidth value)
        {
            String[] strDvbT2Bandwidth = new string[] { "1_7MHz", "5MHz", "6MHz", "7MHz", "8MHz", "10MHz" };
            Object[] objDvbT2Bandwidth = new Object[] {
                    Dvbt2Bandwidth.BW_1_7MHZ,
                    Dvbt2Bandwidth.BW_5MHZ,
                    Dvbt2Bandwidth.BW_6MHZ,
                    Dvbt2Bandwidth.BW_7MHZ,
                    Dvbt2Bandwidth.BW_8MHZ,
                    Dvbt2Bandwidth.BW_10MHZ };
            SetEnumAttrValue(elem, "Bandwidth", value, strDvbT2Bandwidth, objDvbT2Bandwidth);
        }

        /// <summary>Parse and return the <i>ExtBandwidth</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Boolean GetDvbt2ExtBandwidth(XmlNode node)
        {
            return GetBooleanAttrValue(node, "ExtBandwidth", true, false);
        }

        /// <summary>Write a <i>ExtBandwidth</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbt2ExtBandwidth(XmlElement elem, Boolean value)
        {
            SetBooleanAttrValue(elem, "ExtBandwidth", value);
        }

        /// <summary>Parse and return the <i>FftMode</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Dvbt2FftMode GetDvbt2FftMode(XmlNode node)
        {
            String[] strDvbT2FftMode = new string[] { "1k", "2k", "4k", "8k", "16k", "32k" };
            Object[] objDvbT2FftMode = new Object[] {
                Dvbt2FftMode.FFT_1K,
                Dvbt2FftMode.FFT_2K,
                Dvbt2FftMode.FFT_4K,
                Dvbt2FftMode.FFT_8K,
                Dvbt2FftMode.FFT_16K,
                Dvbt2FftMode.FFT_32K };
            return (Dvbt2FftMode)GetEnumAttrValue(node, "FftMode", true, 0,
                strDvbT2FftMode, objDvbT2FftMode);
        }

        /// <summary>Write a <i>FftMode</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbt2FftMode(XmlElement elem, Dvbt2FftMode value)
        {
            String[] strDvbT2FftMode = new string[] { "1k", "2k", "4k", "8k", "16k", "32k" };
            Object[] objDvbT2FftMode = new Object[] {
                Dvbt2FftMode.FFT_1K,
                Dvbt2FftMode.FFT_2K,
                Dvbt2FftMode.FFT_4K,
                Dvbt2FftMode.FFT_8K,
                Dvbt2FftMode.FFT_16K,
                Dvbt2FftMode.FFT_32K };
            SetEnumAttrValue(elem, "FftMode", value, strDvbT2FftMode, objDvbT2FftMode);
        }

        /// <summary>Parse and return the <i>GuardInterval</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Dvbt2GuardInterval GetDvbt2GuardInterval(XmlNode node)
        {
            String[] strDvbT2GuardInterval = new string[] {
                "1_128", "1_32", "1_16", "1_8", "1_4", "19_128", "19_256" };
            Object[] objDvbT2GuardInterval = new Object[] {
                    Dvbt2GuardInterval.G_1_128,
                    Dvbt2GuardInterval.G_1_32,
                    Dvbt2GuardInterval.G_1_16,
                    Dvbt2GuardInterval.G_1_8,
                    Dvbt2GuardInterval.G_1_4,
                    Dvbt2GuardInterval.G_19_128,
                    Dvbt2GuardInterval.G_19_256,
            };
            return (Dvbt2GuardInterval)GetEnumAttrValue(
                node, "GuardInterval", true,
                (Int32)Dvbt2GuardInterval.G_1_128,
                strDvbT2GuardInterval, objDvbT2GuardInterval);
        }

        /// <summary>Write a <i>GuardInterval</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbt2GuardInterval(XmlElement elem, Dvbt2GuardInterval value)
        {
            String[] strDvbT2GuardInterval = new string[] {
                "1_128", "1_32", "1_16", "1_8", "1_4", "19_128", "19_256" };
            Object[] objDvbT2GuardInterval = new Object[] {
                    Dvbt2GuardInterval.G_1_128,
                    Dvbt2GuardInterval.G_1_32,
                    Dvbt2GuardInterval.G_1_16,
                    Dvbt2GuardInterval.G_1_8,
                    Dvbt2GuardInterval.G_1_4,
                    Dvbt2GuardInterval.G_19_128,
                    Dvbt2GuardInterval.G_19_256,
            };
            SetEnumAttrValue(elem, "GuardInterval", value, strDvbT2GuardInterval, objDvbT2GuardInterval);
        }

        /// <summary>Parse and return the <i>L1Modulation</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Dvbt2L1Modulation GetDvbt2L1Modulation(XmlNode node)
        {
            String[] strDvbT2L1Modulation = new string[] { "bpsk", "qpsk", "qam16", "qam64" };
            Object[] objDvbT2L1Modulation = new Object[] {
                Dvbt2L1Modulation.BPSK,
                Dvbt2L1Modulation.QPSK,
                Dvbt2L1Modulation.QAM16,
                Dvbt2L1Modulation.QAM64 };
            return (Dvbt2L1Modulation)GetEnumAttrValue(node, "L1Modulation", true, 0,
                strDvbT2L1Modulation, objDvbT2L1Modulation);
        }

        /// <summary>Write a <i>L1Modulation</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbt2L1Modulation(XmlElement elem, Dvbt2L1Modulation value)
        {
            String[] strDvbT2L1Modulation = new string[] { "bpsk", "qpsk", "qam16", "qam64" };
            Object[] objDvbT2L1Modulation = new Object[] {
                Dvbt2L1Modulation.BPSK,
                Dvbt2L1Modulation.QPSK,
                Dvbt2L1Modulation.QAM16,
                Dvbt2L1Modulation.QAM64 };
            SetEnumAttrValue(elem, "L1Modulation", value, strDvbT2L1Modulation, objDvbT2L1Modulation);
        }

        /// <summary>Parse and return the <i>PilotPattern</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static int GetDvbt2PilotPattern(XmlNode node)
        {
            return GetInt32AttrValue(node, "PilotPattern", true, 0);
        }

        /// <summary>Write a <i>PilotPattern</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbt2PilotPattern(XmlElement elem, Int32 value)
        {
            SetInt32AttrValue(elem, "PilotPattern", value);
        }

        /// <summary>Parse and return the <i>Papr</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Dvbt2Papr GetDvbt2Papr(XmlNode node)
        {
            String[] strDvbT2Papr = new string[] { "none", "ace", "tr", "ace_tr" };
            Object[] objDvbT2Papr = new Object[] {
                Dvbt2Papr.None,
                Dvbt2Papr.Ace,
                Dvbt2Papr.Tr,
                Dvbt2Papr.AceTr};
            return (Dvbt2Papr)GetEnumAttrValue(node, "Papr", true, 0,
                                                        strDvbT2Papr,
                                                        objDvbT2Papr);
        }

        /// <summary>Write a <i>Papr</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbt2Papr(XmlElement elem, Dvbt2Papr value)
        {
            String[] strDvbT2Papr = new string[] { "none", "ace", "tr", "ace_tr" };
            Object[] objDvbT2Papr = new Object[] {
                Dvbt2Papr.None,
                Dvbt2Papr.Ace,
                Dvbt2Papr.Tr,
                Dvbt2Papr.AceTr};
            SetEnumAttrValue(elem, "Papr", value, strDvbT2Papr, objDvbT2Papr);
        }

        /// <summary>Parse and return the <i>Miso</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static Dvbt2Miso GetDvbt2Miso(XmlNode node)
        {
            String[] strDvbT2Miso = new string[] { "off", "tx1", "tx2", "sum" };
            Object[] objDvbT2Miso = new Object[] {
                Dvbt2Miso.Off,
                Dvbt2Miso.Tx1,
                Dvbt2Miso.Tx2,
                Dvbt2Miso.Tx1Tx2};
            return (Dvbt2Miso)GetEnumAttrValue(node, "Miso", true, 0,
                                                        strDvbT2Miso,
                                                        objDvbT2Miso);
        }

        /// <summary>Write a <i>Miso</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbt2Miso(XmlElement elem, Dvbt2Miso value)
        {
            String[] strDvbT2Miso = new string[] { "off", "tx1", "tx2", "sum" };
            Object[] objDvbT2Miso = new Object[] {
                Dvbt2Miso.Off,
                Dvbt2Miso.Tx1,
                Dvbt2Miso.Tx2,
                Dvbt2Miso.Tx1Tx2};
            SetEnumAttrValue(elem, "Miso", value, strDvbT2Miso, objDvbT2Miso);
        }

        /// <summary>Parse and return the <i>NetworkId</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static int GetDvbt2NetworkId(XmlNode node)
        {
            return GetInt32AttrValue(node, "NetworkId", true, 0);
        }

        /// <summary>Write a <i>NetworkId</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="networkId">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbt2NetworkId(XmlElement elem, Int32 networkId)
        {
            SetInt32AttrValue(elem, "NetworkId", networkId);
        }

        /// <summary>Parse and return the <i>T2SystemId</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">No such attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static int GetDvbt2SystemId(XmlNode node)
        {
            return GetInt32AttrValue(node, "T2SystemId", true, 0);
        }

        /// <summary>Write a <i>T2SystemId</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="systemId">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbt2SystemId(XmlElement elem, Int32 systemId)
        {
            SetInt32AttrValue(elem, "T2SystemId", systemId);
        }

        /// <summary>Parse and return the <i>CellId</i> attribute value of an XML element.</summary>
        /// <param name="node">XML Element.</param>
        /// <returns>Parsed value.</returns>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="node"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.ArgumentException">Argument <paramref name="node"/> does not contain the attribute.</exception>
        /// <exception cref="System.FormatException">Invalid attribute value detected.</exception>
        public static int GetDvbt2CellId(XmlNode node)
        {
            return GetInt32AttrValue(node, "CellId", true, 0);
        }

        /// <summary>Write a <i>CellId</i> attribute for an XML element.</summary>
        /// <param name="elem">XML element.</param>
        /// <param name="cellId">Value.</param>
        /// <exception cref="System.ArgumentNullException">Argument <paramref name="elem"/> is <see langword="null"/>.</exception>
        public static void SetDvbt2CellId(XmlElement elem, Int32 cellId)
        {
            SetInt32AttrValue(elem, "CellId", cellId);
        }
    }
}
