/*
 * Converts modulation settings between the CommonTypes enums and XML attribute strings for ATSC,
 * QAM, OFDM, DVB-S and DVB-S2/S2X. Each Get method reads one named attribute from a node, matches
 * its text exactly against a fixed set of spellings and returns the matching enum value, or throws
 * ConfigReaderException with the node's OuterXml. Each Set method does the reverse on an
 * XmlElement, writing the spelling for the given enum value with SetAttribute or throwing for a
 * value it has no spelling for. The QAM type and FEC frame size conversions pass parallel string
 * and enum arrays to GetEnumAttrValue and SetEnumAttrValue, defined in another part of
 * CXmlAttributes. For DVB-S2, the IsDvbS2X flag picks between two attribute names, such as
 * DvbS2CodeRate and DvbS2XCodeRate, so both can sit on one element.
 */
using System.Xml;
using GarleRio.Mux.CommonTypes;

namespace RemuxConfigReader
{
    // Helper class for retrieving attributes from an xml node
    internal partial class CXmlAttributes
    {
        #region ATSC
        /// <summary>Get the ATSC constellation from the given XML node.</summary>
        public static GarleRio.Mux.CommonTypes.AtscModPar GetAtscConstellation(XmlNode gNode)
        {
            // The null check comes before gNode.Attributes is touched, so a null node gives a
            // ConfigReaderException with the method name instead of a NullReferenceException.
            if (gNode == null)
                throw new ConfigReaderException("GetAtscConstellation() Null Node");

            // The XmlAttributeCollection indexer matches the name case-sensitively and returns
            // null when the attribute is absent. There is no default constellation, so absence is
            // an error.
            XmlAttribute attrib = gNode.Attributes["AtscConstellation"];
            if (attrib == null)
                throw new ConfigReaderException("GetAtscConstellation() Attribute is missing" + " XML: " + gNode.OuterXml);

            // String.Equals is an ordinal, case-sensitive, whole-string comparison. "8-VSB" or
            // "8-vsb " with a trailing space matches neither branch and ends at the throw below.
            if (attrib.Value.Equals("8-vsb"))
                return GarleRio.Mux.CommonTypes.AtscModPar.VSB8;
            if (attrib.Value.Equals("16-vsb"))
                return GarleRio.Mux.CommonTypes.AtscModPar.VSB16;

            // Every value other than the two spellings arrives here. Appending OuterXml puts the
            // whole offending element, with its attributes, into the exception message.
            throw new ConfigReaderException("GetAtscConstellation() Invalid Constellation" + " XML: " + gNode.OuterXml);
        }

        /// <summary>Set the given element's AtscConstellation to the given value.</summary>
        public static void SetAtscConstellation(XmlElement elem, GarleRio.Mux.CommonTypes.AtscModPar atcPar)
        {
            // The element is checked before any write, so a null element fails with a
            // config-specific message.
            if (elem == null)
                throw new ConfigReaderException("SetAtscConstellation() Null element");

            // Only VSB8 and VSB16 have spellings. SetAttribute adds the attribute or replaces its
            // old value, and any other enum value throws before anything is written, so the
            // element stays as it was.
            if (atcPar == GarleRio.Mux.CommonTypes.AtscModPar.VSB8)
                elem.SetAttribute("AtscConstellation", "8-vsb");
            else if (atcPar == GarleRio.Mux.CommonTypes.AtscModPar.VSB16)
                elem.SetAttribute("AtscConstellation", "16-vsb");
            else
                throw new ConfigReaderException("SetAtscConstellation() Invalid AtscConstellation");
        }
        #endregion

        #region Qam
        /// <summary>Get the QAM ModulationType from the given XML node.</summary>
        /// <param name="node">Node containing a the QAM MoluationType</param>
        /// <returns>The enum ModType containing the QAM Modulation Type</returns>
        public static GarleRio.Mux.CommonTypes.ModType GetQamModulationType(XmlNode node)
        {
            // The two arrays are parallel: the string at index i maps to the enum at index i, e.g.
            // "qam128" at index 2 maps to QAM128. The call passes required true and 0 where the
            // other calls pass a default, and the returned object is cast back to ModType. Both
            // arrays must keep the same length and order, and must match the tables in
            // SetQamModulationType, or reading and writing would map different strings to the same
            // value.
            return (GarleRio.Mux.CommonTypes.ModType)GetEnumAttrValue(node,
                "QamModulationType",
                true, // Required
                0, // No default
                new string[] { "qam16", "qam64", "qam128", "qam256", "auto" },
                new object[] { GarleRio.Mux.CommonTypes.ModType.QAM16, 
                    GarleRio.Mux.CommonTypes.ModType.QAM64, 
                    GarleRio.Mux.CommonTypes.ModType.QAM128,
                    GarleRio.Mux.CommonTypes.ModType.QAM256,
                    GarleRio.Mux.CommonTypes.ModType.QAM_AUTO });
        }

        /// <summary>Set the given element's QamModulationType to the given value.</summary>
        /// <param name="elem">Element to store the QAM Modulation type</param>
        /// <param name="value">Value to be stored in the element</param>
        public static void SetQamModulationType(XmlElement elem, GarleRio.Mux.CommonTypes.ModType value)
        {
            // Uses the same parallel tables as GetQamModulationType, e.g. QAM_AUTO at index 4
            // pairs with "auto". Any change to the accepted values has to be made in both methods
            // together.
            SetEnumAttrValue(elem,
                "QamModulationType",
                value,
                new string[] { "qam16", "qam64", "qam128", "qam256",  "auto" },
                new object[] { GarleRio.Mux.CommonTypes.ModType.QAM16,
                    GarleRio.Mux.CommonTypes.ModType.QAM64, 
                    GarleRio.Mux.CommonTypes.ModType.QAM128,
                    GarleRio.Mux.CommonTypes.ModType.QAM256,
                    GarleRio.Mux.CommonTypes.ModType.QAM_AUTO });
        }

        /// <summary>Get the interleaving mode from the given XML node.</summary>
        public static GarleRio.Mux.CommonTypes.QambInterleaving GetQambInterleaving(XmlNode gNode)
        {
            // The node must be non-null before its Attributes collection is read.
            if (gNode == null)
                throw new ConfigReaderException("GetQambInterleaving() Null Node");

            // A missing QambInterleaving attribute is an error; no default interleaving mode is
            // supplied.
            XmlAttribute attrib = gNode.Attributes["QambInterleaving"];
            if (attrib == null)
                throw new ConfigReaderException("GetQambInterleaving() Attribute is missing" + " XML: " + gNode.OuterXml);

            // Thirteen spellings are accepted, each an exact, case-sensitive match. Because Equals
            // compares whole strings, "i128_j1d" does not match the "i128_j1" test and falls
            // through to its own branch. The order of the tests therefore does not change the
            // result.
            if (attrib.Value.Equals("i128_j1"))
                return GarleRio.Mux.CommonTypes.QambInterleaving.I128_J1;
            if (attrib.Value.Equals("i128_j1d"))
                return GarleRio.Mux.CommonTypes.QambInterleaving.I128_J1D;
            if (attrib.Value.Equals("i128_j2"))
                return GarleRio.Mux.CommonTypes.QambInterleaving.I128_J2;
            if (attrib.Value.Equals("i128_j3"))
                return GarleRio.Mux.CommonTypes.QambInterleaving.I128_J3;
            if (attrib.Value.Equals("i128_j4"))
                return GarleRio.Mux.CommonTypes.QambInterleaving.I128_J4;
            if (attrib.Value.Equals("i128_j5"))
                return GarleRio.Mux.CommonTypes.QambInterleaving.I128_J5;
            if (attrib.Value.Equals("i128_j6"))
                return GarleRio.Mux.CommonTypes.QambInterleaving.I128_J6;
            if (attrib.Value.Equals("i128_j7"))
                return GarleRio.Mux.CommonTypes.QambInterleaving.I128_J7;
            if (attrib.Value.Equals("i128_j8"))
                return GarleRio.Mux.CommonTypes.QambInterleaving.I128_J8;
            if (attrib.Value.Equals("i16_j8"))
                return GarleRio.Mux.CommonTypes.QambInterleaving.I16_J8;
            if (attrib.Value.Equals("i32_j4"))
                return GarleRio.Mux.CommonTypes.QambInterleaving.I32_J4;
            if (attrib.Value.Equals("i64_j2"))
                return GarleRio.Mux.CommonTypes.QambInterleaving.I64_J2;
            if (attrib.Value.Equals("i8_j16"))
                return GarleRio.Mux.CommonTypes.QambInterleaving.I8_J16;

            // Any spelling outside the thirteen, including an empty attribute value, ends here
            // with the element's XML in the message.
            throw new ConfigReaderException("GetQambInterleaving() Invalid InterleavingMode" + " XML: " + gNode.OuterXml);
        }

        /// <summary>Set the given element's QambInterleaving to the given value.</summary>
        public static void SetQambInterleaving(XmlElement elem, GarleRio.Mux.CommonTypes.QambInterleaving ilMode)
        {
            // Null element check before the enum is translated.
            if (elem == null)
                throw new ConfigReaderException("SetQambInterleaving() Null element");

            // This chain is the inverse of the one in GetQambInterleaving and uses the same
            // thirteen strings, e.g. I32_J4 is written as "i32_j4". Any enum value not listed
            // throws, and the element is left unmodified.
            if (ilMode == GarleRio.Mux.CommonTypes.QambInterleaving.I128_J1)
                elem.SetAttribute("QambInterleaving", "i128_j1");
            else if (ilMode == GarleRio.Mux.CommonTypes.QambInterleaving.I128_J1D)
                elem.SetAttribute("QambInterleaving", "i128_j1d");
            else if (ilMode == GarleRio.Mux.CommonTypes.QambInterleaving.I128_J2)
                elem.SetAttribute("QambInterleaving", "i128_j2");
            else if (ilMode == GarleRio.Mux.CommonTypes.QambInterleaving.I128_J3)
                elem.SetAttribute("QambInterleaving", "i128_j3");
            else if (ilMode == GarleRio.Mux.CommonTypes.QambInterleaving.I128_J4)
                elem.SetAttribute("QambInterleaving", "i128_j4");
            else if (ilMode == GarleRio.Mux.CommonTypes.QambInterleaving.I128_J5)
                elem.SetAttribute("QambInterleaving", "i128_j5");
            else if (ilMode == GarleRio.Mux.CommonTypes.QambInterleaving.I128_J6)
                elem.SetAttribute("QambInterleaving", "i128_j6");
            else if (ilMode == GarleRio.Mux.CommonTypes.QambInterleaving.I128_J7)
                elem.SetAttribute("QambInterleaving", "i128_j7");
            else if (ilMode == GarleRio.Mux.CommonTypes.QambInterleaving.I128_J8)
                elem.SetAttribute("QambInterleaving", "i128_j8");
            else if (ilMode == GarleRio.Mux.CommonTypes.QambInterleaving.I16_J8)
                elem.SetAttribute("QambInterleaving", "i16_j8");
            else if (ilMode == GarleRio.Mux.CommonTypes.QambInterleaving.I32_J4)
                elem.SetAttribute("QambInterleaving", "i32_j4");
            else if (ilMode == GarleRio.Mux.CommonTypes.QambInterleaving.I64_J2)
                elem.SetAttribute("QambInterleaving", "i64_j2");
            else if (ilMode == GarleRio.Mux.CommonTypes.QambInterleaving.I8_J16)
                elem.SetAttribute("QambInterleaving", "i8_j16");
            else
                throw new ConfigReaderException("SetQambInterleaving() Invalid QambInterleaving");
        }

        #endregion

        #region COFDM
        /// <summary>Get the ModType from the given XML node.</summary>
        public static GarleRio.Mux.CommonTypes.ModType GetOfdmModulationType(XmlNode gNode)
        {
            // Null node check before the attribute lookup.
            if (gNode == null)
                throw new ConfigReaderException("GetOfdmModulationType() Null Node");

            // A missing OfdmModulationType attribute is treated as an error rather than given a
            // default.
            XmlAttribute attrib = gNode.Attributes["OfdmModulationType"];
            if (attrib == null)
                throw new ConfigReaderException("GetOfdmModulationType() Attribute is missing" + " XML: " + gNode.OuterXml);

            // "ofdm" is the only accepted spelling, and it maps to ModType.Dvbt. Any other text,
            // e.g. "dvbt", throws below.
            if (attrib.Value.Equals("ofdm"))
                return GarleRio.Mux.CommonTypes.ModType.Dvbt;

            // Reached for every value other than "ofdm".
            throw new ConfigReaderException("GetOfdmModulationType() Invalid ModulationType" + " XML: " + gNode.OuterXml);
        }

        /// <summary>Set the given element's OfdmModulationType to the given value.</summary>
        public static void SetOfdmModulationType(XmlElement elem, GarleRio.Mux.CommonTypes.ModType modType)
        {
            // Null element check before writing.
            if (elem == null)
                throw new ConfigReaderException("SetOfdmModulationType() Null element");

            // Only ModType.Dvbt can be written. Passing any other ModType, such as a QAM value,
            // throws, so this setter cannot store QAM types under the OFDM attribute name.
            if (modType == GarleRio.Mux.CommonTypes.ModType.Dvbt)
                elem.SetAttribute("OfdmModulationType", "ofdm");
            else
                throw new ConfigReaderException("SetOfdmModulationType() Invalid OfdmModulationType");
        }
        #endregion


        #region DVB-S

        /// <summary>Get the DVB-S code rate from the the given XML node.</summary>
        /// <param name="gNode">Node containing an element that specifies a DVB-S code rate.</param>
        public static GarleRio.Mux.CommonTypes.ModCodeRate GetDvbsCodeRate(XmlNode gNode)
        {
            // Null node check before either attribute name is looked up.
            if (gNode == null)
                throw new ConfigReaderException("GetDvbsCodeRate() Null Node");

            // DvbsCodeRate is tried first, and QpskCodeRate is read only when DvbsCodeRate is
            // absent, so DvbsCodeRate wins when both are present. SetDvbsCodeRate writes only
            // DvbsCodeRate, so after a write to an element that holds only QpskCodeRate, later
            // reads take the new value.
            XmlAttribute attrib = gNode.Attributes["DvbsCodeRate"]; if (attrib == null) attrib = gNode.Attributes["QpskCodeRate"];   // Old naming was QpskCodeRate; keep support for backward compatibility
            // The error is raised only when neither attribute name is present.
            if (attrib == null)
                throw new ConfigReaderException("GetDvbsCodeRate() Attribute is missing" + " XML: " + gNode.OuterXml);

            // DVB-S accepts five rates written with an underscore between numerator and
            // denominator. A rate such as "4_5", which GetDvbS2CodeRate accepts, throws here.
            if (attrib.Value.Equals("1_2"))
                return GarleRio.Mux.CommonTypes.ModCodeRate.CR_1_2;
            if (attrib.Value.Equals("2_3"))
                return GarleRio.Mux.CommonTypes.ModCodeRate.CR_2_3;
            if (attrib.Value.Equals("3_4"))
                return GarleRio.Mux.CommonTypes.ModCodeRate.CR_3_4;
            if (attrib.Value.Equals("5_6"))
                return GarleRio.Mux.CommonTypes.ModCodeRate.CR_5_6;
            if (attrib.Value.Equals("7_8"))
                return GarleRio.Mux.CommonTypes.ModCodeRate.CR_7_8;

            // Any text outside the five DVB-S spellings, e.g. "3/4" with a slash, ends here.
            throw new ConfigReaderException("GetDvbsCodeRate() Invalid CodeRate" + " XML: " + gNode.OuterXml);
        }

        /// <summary>Set the given DvbsCodeRate to the given value.</summary>
        public static void SetDvbsCodeRate(XmlElement elem, GarleRio.Mux.CommonTypes.ModCodeRate codeRate)
        {
            // Null element check before writing.
            if (elem == null)
                throw new ConfigReaderException("SetDvbsCodeRate() Null element");

            // Writes only the DvbsCodeRate name, never QpskCodeRate. Enum values outside the five
            // DVB-S rates, e.g. CR_9_10, throw and leave the element unchanged.
            if (codeRate == GarleRio.Mux.CommonTypes.ModCodeRate.CR_1_2)
                elem.SetAttribute("DvbsCodeRate", "1_2");
            else if (codeRate == GarleRio.Mux.CommonTypes.ModCodeRate.CR_2_3)
                elem.SetAttribute("DvbsCodeRate", "2_3");
            else if (codeRate == GarleRio.Mux.CommonTypes.ModCodeRate.CR_3_4)
                elem.SetAttribute("DvbsCodeRate", "3_4");
            else if (codeRate == GarleRio.Mux.CommonTypes.ModCodeRate.CR_5_6)
                elem.SetAttribute("DvbsCodeRate", "5_6");
            else if (codeRate == GarleRio.Mux.CommonTypes.ModCodeRate.CR_7_8)
                elem.SetAttribute("DvbsCodeRate", "7_8");
            else
                throw new ConfigReaderException("SetDvbsCodeRate() Invalid DvbsCodeRate");
        }

        /// <summary>Get the DVB-S rolloff from the the given XML node.</summary>
        public static GarleRio.Mux.CommonTypes.DvbsRolloff GetDvbsRolloff(XmlNode gNode)
        {
            // Null node check; unlike the missing attribute below, a null node is still an error.
            if (gNode == null)
                throw new ConfigReaderException("GetDvbsRolloff() Null Node");

            // DvbsRolloff is optional.
            XmlAttribute attrib = gNode.Attributes["DvbsRolloff"];
            // An absent attribute returns Rolloff_Auto, the same result as an explicit "auto". An
            // attribute that is present but empty matches no branch and throws.
            if (attrib == null)
                return GarleRio.Mux.CommonTypes.DvbsRolloff.Rolloff_Auto;

            // Exact, case-sensitive matches for four spellings; "20PCT" would throw.
            if (attrib.Value.Equals("auto"))
                return GarleRio.Mux.CommonTypes.DvbsRolloff.Rolloff_Auto;
            if (attrib.Value.Equals("20pct"))
                return GarleRio.Mux.CommonTypes.DvbsRolloff.Rolloff_20pct;
            if (attrib.Value.Equals("25pct"))
                return GarleRio.Mux.CommonTypes.DvbsRolloff.Rolloff_25pct;
            if (attrib.Value.Equals("35pct"))
                return GarleRio.Mux.CommonTypes.DvbsRolloff.Rolloff_35pct;

            // Only a present attribute with an unknown spelling reaches this throw.
            throw new ConfigReaderException("GetDvbsRolloff() Invalid DvbsRolloff" + " XML: " + gNode.OuterXml);
        }
        /// <summary>
        /// Inverse of GetDvbsRolloff. Rolloff_Auto is written as an explicit "auto" rather than by
        /// removing the attribute; both forms read back as Rolloff_Auto.
        /// </summary>
        public static void SetDvbsRolloff(XmlElement elem, GarleRio.Mux.CommonTypes.DvbsRolloff par)
        {
            // Null element check before writing.
            if (elem == null)
                throw new ConfigReaderException("SetDvbsRolloff() Null element");

            // The four DVB-S rolloffs map to the same strings the getter accepts. Any other
            // DvbsRolloff value throws without touching the element.
            if (par == GarleRio.Mux.CommonTypes.DvbsRolloff.Rolloff_Auto)
                elem.SetAttribute("DvbsRolloff", "auto");
            else if (par == GarleRio.Mux.CommonTypes.DvbsRolloff.Rolloff_20pct)
                elem.SetAttribute("DvbsRolloff", "20pct");
            else if (par == GarleRio.Mux.CommonTypes.DvbsRolloff.Rolloff_25pct)
                elem.SetAttribute("DvbsRolloff", "25pct");
            else if (par == GarleRio.Mux.CommonTypes.DvbsRolloff.Rolloff_35pct)
                elem.SetAttribute("DvbsRolloff", "35pct");
            else
                throw new ConfigReaderException("SetDvbsRolloff() Invalid DvbsRolloff");
        }
        #endregion


        #region DVB-S2
        /// <summary>Get the DVB-S2 code rate from the the given XML node.</summary>
        /// <param name="gNode">Node containing an element that specifies a DVB-S2 code rate.</param>
        /// <param name="IsDvbS2X"><c>true</c> to get the code rate for DVB-S2X, <c>false</c> otherwise.</param>
        public static GarleRio.Mux.CommonTypes.ModCodeRate GetDvbS2CodeRate(XmlNode gNode, bool IsDvbS2X)
        {
            // Null node check before the flag-dependent lookup.
            if (gNode == null)
                throw new ConfigReaderException("GetDvbS2CodeRate() Null Node");

            // IsDvbS2X chooses the attribute name only. A DVB-S2X read never falls back to
            // DvbS2CodeRate; when DvbS2XCodeRate is absent, it throws.
            XmlAttribute attrib = IsDvbS2X ? gNode.Attributes["DvbS2XCodeRate"] : gNode.Attributes["DvbS2CodeRate"];
            // The code rate is required in both modes; there is no default.
            if (attrib == null)
                throw new ConfigReaderException("GetDvbS2CodeRate() Attribute is missing" + " XML: " + gNode.OuterXml);

            // These eleven rates are accepted in both modes. With IsDvbS2X true, "3_4" still
            // returns here, before the S2X-only block is reached.
            if (attrib.Value.Equals("1_4"))
                return GarleRio.Mux.CommonTypes.ModCodeRate.CR_1_4;
            if (attrib.Value.Equals("1_3"))
                return GarleRio.Mux.CommonTypes.ModCodeRate.CR_1_3;
            if (attrib.Value.Equals("2_5"))
                return GarleRio.Mux.CommonTypes.ModCodeRate.CR_2_5;
            if (attrib.Value.Equals("1_2"))
                return GarleRio.Mux.CommonTypes.ModCodeRate.CR_1_2;
            if (attrib.Value.Equals("3_5"))
                return GarleRio.Mux.CommonTypes.ModCodeRate.CR_3_5;
            if (attrib.Value.Equals("2_3"))
                return GarleRio.Mux.CommonTypes.ModCodeRate.CR_2_3;
            if (attrib.Value.Equals("3_4"))
                return GarleRio.Mux.CommonTypes.ModCodeRate.CR_3_4;
            if (attrib.Value.Equals("4_5"))
                return GarleRio.Mux.CommonTypes.ModCodeRate.CR_4_5;
            if (attrib.Value.Equals("5_6"))
                return GarleRio.Mux.CommonTypes.ModCodeRate.CR_5_6;
            if (attrib.Value.Equals("8_9"))
                return GarleRio.Mux.CommonTypes.ModCodeRate.CR_8_9;
            if (attrib.Value.Equals("9_10"))
                return GarleRio.Mux.CommonTypes.ModCodeRate.CR_9_10;

            // DVB-S2X
            if (IsDvbS2X)
            {
                // These twenty-two rates are tested only when IsDvbS2X is true. With the flag
                // false, "1_5" skips this block and throws, even though the same string would be
                // accepted from DvbS2XCodeRate.
                if (attrib.Value.Equals("1_5"))
                    return ModCodeRate.CR_1_5;
                else if (attrib.Value.Equals("2_9"))
                    return ModCodeRate.CR_2_9;
                else if (attrib.Value.Equals("11_45"))
                    return ModCodeRate.CR_11_45;
                else if (attrib.Value.Equals("4_15"))
                    return ModCodeRate.CR_4_15;
                else if (attrib.Value.Equals("13_45"))
                    return ModCodeRate.CR_13_45;
                else if (attrib.Value.Equals("14_45"))
                    return ModCodeRate.CR_14_45;
                else if (attrib.Value.Equals("9_20"))
                    return ModCodeRate.CR_9_20;
                else if (attrib.Value.Equals("7_15"))
                    return ModCodeRate.CR_7_15;
                else if (attrib.Value.Equals("8_15"))
                    return ModCodeRate.CR_8_15;
                else if (attrib.Value.Equals("11_20"))
                    return ModCodeRate.CR_11_20;
                else if (attrib.Value.Equals("5_9"))
                    return ModCodeRate.CR_5_9;
                else if (attrib.Value.Equals("26_45"))
                    return ModCodeRate.CR_26_45;
                else if (attrib.Value.Equals("28_45"))
                    return ModCodeRate.CR_28_45;
                else if (attrib.Value.Equals("23_36"))
                    return ModCodeRate.CR_23_36;
                else if (attrib.Value.Equals("29_45"))
                    return ModCodeRate.CR_29_45;
                else if (attrib.Value.Equals("31_45"))
                    return ModCodeRate.CR_31_45;
                else if (attrib.Value.Equals("25_36"))
                    return ModCodeRate.CR_25_36;
                else if (attrib.Value.Equals("32_45"))
                    return ModCodeRate.CR_32_45;
                else if (attrib.Value.Equals("13_18"))
                    return ModCodeRate.CR_13_18;
                else if (attrib.Value.Equals("11_15"))
                    return ModCodeRate.CR_11_15;
                else if (attrib.Value.Equals("7_9"))
                    return ModCodeRate.CR_7_9;
                else if (attrib.Value.Equals("77_90"))
                    return ModCodeRate.CR_77_90;
            }
            // The message names DVB-S2X or DVB-S2 according to the flag, and so says which
            // attribute held the bad value.
            throw new ConfigReaderException("GetDvbS2CodeRate() Invalid " + (IsDvbS2X ? "DVB-S2X" : "DVB-S2") + " CodeRate" + " XML: " + gNode.OuterXml);
        }

        /// <summary>Set the given element's DvbS2(X)CodeRate to the given value.</summary>
        /// <param name="elem">Element to set the DVB-S2(X) CodeRate attribute of.</param>
        /// <param name="codeRate">Value to set the DVB-S2(X) CodeRate attribute.</param>
        /// <param name="IsDvbS2X"><c>true</c> to set the code rate for DVB-S2X, <c>false</c> otherwise.</param>
        public static void SetDvbS2CodeRate(XmlElement elem, GarleRio.Mux.CommonTypes.ModCodeRate codeRate, bool IsDvbS2X)
        {
            // Null element check before the rate is translated.
            if (elem == null)
                throw new ConfigReaderException("SetDvbS2CodeRate() Null element");

            // The empty initial value is never written: every branch of the chain below either
            // assigns a spelling or throws before SetAttribute is reached.
            string strCodeRate = "";
            // A single chain covers both the shared rates and the S2X-only rates, whatever the
            // value of IsDvbS2X. The flag affects only which attribute name receives the string,
            // e.g. CR_7_9 becomes "7_9".
            if (codeRate == GarleRio.Mux.CommonTypes.ModCodeRate.CR_1_4)
                strCodeRate = "1_4";
            else if (codeRate == GarleRio.Mux.CommonTypes.ModCodeRate.CR_1_3)
                strCodeRate = "1_3";
            else if (codeRate == GarleRio.Mux.CommonTypes.ModCodeRate.CR_2_5)
                strCodeRate = "2_5";
            else if (codeRate == GarleRio.Mux.CommonTypes.ModCodeRate.CR_1_2)
                strCodeRate = "1_2";
            else if (codeRate == GarleRio.Mux.CommonTypes.ModCodeRate.CR_3_5)
                strCodeRate = "3_5";
            else if (codeRate == GarleRio.Mux.CommonTypes.ModCodeRate.CR_2_3)
                strCodeRate = "2_3";
            else if (codeRate == GarleRio.Mux.CommonTypes.ModCodeRate.CR_3_4)
                strCodeRate = "3_4";
            else if (codeRate == GarleRio.Mux.CommonTypes.ModCodeRate.CR_4_5)
                strCodeRate = "4_5";
            else if (codeRate == GarleRio.Mux.CommonTypes.ModCodeRate.CR_5_6)
                strCodeRate = "5_6";
            else if (codeRate == GarleRio.Mux.CommonTypes.ModCodeRate.CR_8_9)
                strCodeRate = "8_9";
            else if (codeRate == GarleRio.Mux.CommonTypes.ModCodeRate.CR_9_10)
                strCodeRate = "9_10";

            // DVB-S2X
            else if (codeRate == ModCodeRate.CR_1_5)
                strCodeRate = "1_5";
            else if (codeRate == ModCodeRate.CR_2_9)
                strCodeRate = "2_9";
            else if (codeRate == ModCodeRate.CR_11_45)
                strCodeRate = "11_45";
            else if (codeRate == ModCodeRate.CR_4_15)
                strCodeRate = "4_15";
            else if (codeRate == ModCodeRate.CR_13_45)
                strCodeRate = "13_45";
            else if (codeRate == ModCodeRate.CR_14_45)
                strCodeRate = "14_45";
            else if (codeRate == ModCodeRate.CR_9_20)
                strCodeRate = "9_20";
            else if (codeRate == ModCodeRate.CR_7_15)
                strCodeRate = "7_15";
            else if (codeRate == ModCodeRate.CR_8_15)
                strCodeRate = "8_15";
            else if (codeRate == ModCodeRate.CR_11_20)
                strCodeRate = "11_20";
            else if (codeRate == ModCodeRate.CR_5_9)
                strCodeRate = "5_9";
            else if (codeRate == ModCodeRate.CR_26_45)
                strCodeRate = "26_45";
            else if (codeRate == ModCodeRate.CR_28_45)
                strCodeRate = "28_45";
            else if (codeRate == ModCodeRate.CR_23_36)
                strCodeRate = "23_36";
            else if (codeRate == ModCodeRate.CR_29_45)
                strCodeRate = "29_45";
            else if (codeRate == ModCodeRate.CR_31_45)
                strCodeRate = "31_45";
            else if (codeRate == ModCodeRate.CR_25_36)
                strCodeRate = "25_36";
            else if (codeRate == ModCodeRate.CR_32_45)
                strCodeRate = "32_45";
            else if (codeRate == ModCodeRate.CR_13_18)
                strCodeRate = "13_18";
            else if (codeRate == ModCodeRate.CR_11_15)
                strCodeRate = "11_15";
            else if (codeRate == ModCodeRate.CR_7_9)
                strCodeRate = "7_9";
            else if (codeRate == ModCodeRate.CR_77_90)
                strCodeRate = "77_90";

            else
                throw new ConfigReaderException("SetDvbS2CodeRate() Invalid DVB-S2(X) CodeRate");

            // The flag picks between the two attribute names, which stay independent: writing one
            // leaves the other as it was on the element.
            if (IsDvbS2X)
                elem.SetAttribute("DvbS2XCodeRate", strCodeRate);
            else
                elem.SetAttribute("DvbS2CodeRate", strCodeRate);
        }

        /// <summary>Get the pilots from the given XML node.</summary>
        public static GarleRio.Mux.CommonTypes.DvbS2ModPars GetDvbS2Pilots(XmlNode gNode, bool IsDvbS2X)
        {
            // Null node check before the flag-dependent lookup.
            if (gNode == null)
                throw new ConfigReaderException("GetDvbS2Pilots() Null Node");

            // The flag selects DvbS2XPilots or DvbS2Pilots, with no fallback between the two
            // names.
            XmlAttribute attrib = IsDvbS2X ? gNode.Attributes["DvbS2XPilots"] : gNode.Attributes["DvbS2Pilots"];
            if (attrib == null)
                throw new ConfigReaderException("GetDvbS2Pilots() Attribute is missing" + " XML: " + gNode.OuterXml);

            // Only lowercase "on" and "off" are accepted, and each returns a bare PilotsOn or
            // PilotsOff value.
            if (attrib.Value.Equals("on"))
                return DvbS2ModPars.PilotsOn;
            if (attrib.Value.Equals("off"))
                return DvbS2ModPars.PilotsOff;

            // Other spellings, such as "true" or "ON", end here.
            throw new ConfigReaderException("GetDvbS2Pilots() Invalid Pilots" + " XML: " + gNode.OuterXml);
        }

        /// <summary>Set the given element's Pilots attributes to the given value.</summary>
        public static void SetDvbS2Pilots(XmlElement elem, GarleRio.Mux.CommonTypes.DvbS2ModPars par, bool IsDvbS2X)
        {
            // Null element check before writing.
            if (elem == null)
                throw new ConfigReaderException("SetDvbS2Pilots() Null element");

            // "off" is the starting value, so any value without the PilotsOn bit writes "off",
            // including PilotsOff.
            string pars = "off";
            // DvbS2ModPars is tested as a bit set: only the PilotsOn bit decides the result, and
            // other bits in par are ignored. Unlike the other setters, this method never throws
            // for an unexpected enum value.
            if ((par & GarleRio.Mux.CommonTypes.DvbS2ModPars.PilotsOn) != 0)
                pars = "on";

            // The flag chooses between the two attribute names; the string written is the same
            // either way.
            if (IsDvbS2X)
                elem.SetAttribute("DvbS2XPilots", pars);
            else
                elem.SetAttribute("DvbS2Pilots", pars);
        }

        /// <summary>Get the DVB-S2(X) FEC frame size from the given XML node.</summary>
        /// <param name="node">Node containing containing an element that specifies a the DVB-S2(X) FEC frame size.</param>
        /// <param name="IsDvbS2X"><c>true</c> to get the FEC frame size for DVB-S2X, <c>false</c> otherwise.</param>
        public static GarleRio.Mux.CommonTypes.DvbS2ModPars GetDvbS2FecFrameSize(XmlNode node, bool IsDvbS2X)
        {
            // Both branches pass the same tables, with required false and LongFrame cast to int as
            // the default; only the attribute name differs. "short" at index 0 pairs with
            // ShortFrame and "long" at index 1 with LongFrame. There is no null check here.
            if (IsDvbS2X)
                return (GarleRio.Mux.CommonTypes.DvbS2ModPars)GetEnumAttrValue(node,
                "DvbS2XFecFrameSize",
                false, // Required
                (int)GarleRio.Mux.CommonTypes.DvbS2ModPars.LongFrame, // Default
                new string[] { "short", "long" },
                new object[] { GarleRio.Mux.CommonTypes.DvbS2ModPars.ShortFrame, 
                    GarleRio.Mux.CommonTypes.DvbS2ModPars.LongFrame });
            else
            return (GarleRio.Mux.CommonTypes.DvbS2ModPars)GetEnumAttrValue(node,
                "DvbS2FecFrameSize",
                false, // Required
                (int)GarleRio.Mux.CommonTypes.DvbS2ModPars.LongFrame, // Default
                new string[] { "short", "long" },
                new object[] { GarleRio.Mux.CommonTypes.DvbS2ModPars.ShortFrame, 
                    GarleRio.Mux.CommonTypes.DvbS2ModPars.LongFrame });
        }

        /// <summary>Set the given element's DvbS2FecFrameSize to the given value.</summary>
        /// <param name="elem">Element to set the FEC frame size attribute of.</param>
        /// <param name="value">Value to set the FEC frame size attribute.</param>
        /// <param name="IsDvbS2X"><c>true</c> to set the FEC frame size for DVB-S2X, <c>false</c> otherwise.</param>
        public static void SetDvbS2FecFrameSize(
            XmlElement elem, 
            GarleRio.Mux.CommonTypes.DvbS2ModPars value,
            bool IsDvbS2X)
        {
            // Mirrors GetDvbS2FecFrameSize: the same parallel tables, with the flag choosing
            // between DvbS2XFecFrameSize and DvbS2FecFrameSize. Changing a spelling means editing
            // all four array pairs across the two methods.
            if (IsDvbS2X)
            SetEnumAttrValue(elem,
                "DvbS2XFecFrameSize",
                value,
                new string[] { "short", "long" },
                new object[] { GarleRio.Mux.CommonTypes.DvbS2ModPars.ShortFrame,
                    GarleRio.Mux.CommonTypes.DvbS2ModPars.LongFrame });
            else
            SetEnumAttrValue(elem,
                "DvbS2FecFrameSize",
                value,
                new string[] { "short", "long"},
                new object[] { GarleRio.Mux.CommonTypes.DvbS2ModPars.ShortFrame,
                    GarleRio.Mux.CommonTypes.DvbS2ModPars.LongFrame });
        }

        /// <summary>Get the DVB-S2 rolloff from the the given XML node.</summary>
        public static GarleRio.Mux.CommonTypes.DvbS2Rolloff GetDvbS2Rolloff(XmlNode gNode, bool IsDvbS2X)
        {
            // Null node check; a null node is an error even though the attribute itself is
            // optional.
            if (gNode == null)
                throw new ConfigReaderException("GetDvbS2Rolloff() Null Node");

            // The flag chooses DvbS2XRolloff or DvbS2Rolloff, with no fallback from one name to
            // the other.
            XmlAttribute attrib = IsDvbS2X ? gNode.Attributes["DvbS2XRolloff"] : gNode.Attributes["DvbS2Rolloff"];
            // An absent attribute returns Rolloff_Auto in both modes. A present but empty value
            // throws.
            if (attrib == null)
                return GarleRio.Mux.CommonTypes.DvbS2Rolloff.Rolloff_Auto;

            // These four spellings are accepted in both modes and are the same strings
            // GetDvbsRolloff uses.
            if (attrib.Value.Equals("auto"))
                return GarleRio.Mux.CommonTypes.DvbS2Rolloff.Rolloff_Auto;
            if (attrib.Value.Equals("20pct"))
                return GarleRio.Mux.CommonTypes.DvbS2Rolloff.Rolloff_20pct;
            if (attrib.Value.Equals("25pct"))
                return GarleRio.Mux.CommonTypes.DvbS2Rolloff.Rolloff_25pct;
            if (attrib.Value.Equals("35pct"))
                return GarleRio.Mux.CommonTypes.DvbS2Rolloff.Rolloff_35pct;
            
            // DVB-S2X
            if (IsDvbS2X)
            {
                // The 5, 10 and 15 percent rolloffs are accepted only when IsDvbS2X is true. With
                // the flag false, "5pct" falls through to the throw.
                if (attrib.Value.Equals("5pct"))
                    return DvbS2Rolloff.Rolloff_5pct;
                else if (attrib.Value.Equals("10pct"))
                    return DvbS2Rolloff.Rolloff_10pct;
                else if (attrib.Value.Equals("15pct"))
                    return DvbS2Rolloff.Rolloff_15pct;
            }

            // The message names the standard from the flag, which tells which attribute held the
            // rejected value.
            throw new ConfigReaderException("GetDvbS2Rolloff() Invalid " + (IsDvbS2X ? "DVB-S2X" : "DVB-S2") + " rolloff" + " XML: " + gNode.OuterXml);
        }

        /// <summary>Set the given element's DvbS2Rolloff to the given value.</summary>
        public static void SetDvbS2Rolloff(XmlElement elem, GarleRio.Mux.CommonTypes.DvbS2Rolloff par, bool IsDvbS2X)
        {
            // Null element check before the value is translated.
            if (elem == null)
                throw new ConfigReaderException("SetDvbS2Rolloff() Null element");

            // strRolloff has no initial value; C# definite assignment is still satisfied because
            // every branch below either assigns it or throws.
            string strRolloff;
            // All seven rolloffs, including the S2X-only 5, 10 and 15 percent, are translated
            // whatever the value of IsDvbS2X. Any other DvbS2Rolloff value throws before anything
            // is written.
            if (par == GarleRio.Mux.CommonTypes.DvbS2Rolloff.Rolloff_Auto)
                strRolloff = "auto";
            else if (par == GarleRio.Mux.CommonTypes.DvbS2Rolloff.Rolloff_5pct)
                strRolloff = "5pct";
            else if (par == GarleRio.Mux.CommonTypes.DvbS2Rolloff.Rolloff_10pct)
                strRolloff = "10pct";
            else if (par == GarleRio.Mux.CommonTypes.DvbS2Rolloff.Rolloff_15pct)
                strRolloff = "15pct";
            else if (par == GarleRio.Mux.CommonTypes.DvbS2Rolloff.Rolloff_20pct)
                strRolloff = "20pct";
            else if (par == GarleRio.Mux.CommonTypes.DvbS2Rolloff.Rolloff_25pct)
                strRolloff = "25pct";
            else if (par == GarleRio.Mux.CommonTypes.DvbS2Rolloff.Rolloff_35pct)
                strRolloff = "35pct";
            else
                throw new ConfigReaderException("SetDvbS2Rolloff() Invalid DvbS2Rolloff");

            // The flag only picks the attribute name, so a DVB-S2 and a DVB-S2X rolloff can be
            // stored side by side on one element.
            if (IsDvbS2X)
                elem.SetAttribute("DvbS2XRolloff", strRolloff);
            else
                elem.SetAttribute("DvbS2Rolloff", strRolloff);
        }
        #endregion

    }
}
