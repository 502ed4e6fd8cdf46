/*
 * Converts DTMB, DVB-T/DVB-H OFDM and DVB-C2 modulation settings between XML attribute text and
 * the enum or int values used by the mux common types. Each Get method takes a node, looks up one
 * fixed attribute name, compares its text case-sensitively against a short list of literals and
 * returns the matching value. Each Set method turns a value into one of those literals and writes
 * it onto an element with SetAttribute, which replaces any earlier value of that attribute. Most
 * attributes are required, and a missing or unknown one throws ConfigReaderException. The cell
 * identifier, time slicing and MPE-FEC readers instead return -1 when the attribute is absent. The
 * DVB-C2 members delegate to generic helpers of the partial class and pass them their attribute
 * names and value tables.
 */
using System;
using System.Linq;
using System.Xml;
using GarleRio.Mux.CommonTypes;

namespace RemuxConfigReader
{
    /// <summary>
    /// Class providing a number of methods to read attributes from an XML nde
    /// </summary>
    internal partial class CXmlAttributes
    {
        #region DVB-T/DVB-H specific

        // DTMB-specific
        // =============

        public static DtmbModPars GetDtmbConstellation(XmlNode gNode)
        {
            // Reads DtmbConstellation and returns the single DtmbModPars flag it names. The null
            // check comes first because both the attribute lookup and the error messages below
            // dereference gNode.
            if (gNode == null)
                throw new ConfigReaderException("GetDtmbConstellation() Null Node");

            // Indexing Attributes by name yields null rather than throwing when the attribute is
            // absent. Only element nodes have a non-null Attributes collection, so gNode is
            // expected to be an element.
            XmlAttribute attrib = gNode.Attributes["DtmbConstellation"];
            // A missing constellation is an error, not a default. The message includes the node's
            // OuterXml so the offending configuration entry can be found.
            if (attrib == null)
                throw new ConfigReaderException("GetDtmbConstellation() Attribute is missing"
                    + " XML: " + gNode.OuterXml);

            // Test on the five different values
            if (attrib.Value.Equals("qam4-nr"))
                return DtmbModPars.QAM4NR;
            // string.Equals compares ordinally and case-sensitively, so "QAM4" or " qam4" with a
            // space falls through to the exception. Because matching is exact, "qam4-nr" and
            // "qam4" cannot be confused whatever order they are tested in.
            if (attrib.Value.Equals("qam4"))
                return DtmbModPars.QAM4;
            if (attrib.Value.Equals("qam16"))
                return DtmbModPars.QAM16;
            if (attrib.Value.Equals("qam32"))
                return DtmbModPars.QAM32;
            if (attrib.Value.Equals("qam64"))
                return DtmbModPars.QAM64;

            // Otherwise, invalid
            throw new ConfigReaderException("GetDtmbConstellation() Invalid DtmbConstellation"
                + " XML: " + gNode.OuterXml);

        }

        /// <summary>
        /// Writes DtmbConstellation from a DtmbModPars value. The value is masked first, because
        /// one DtmbModPars value can also carry flags from the other parameter groups read by this
        /// file.
        /// </summary>
        public static void SetDtmbConstellation(XmlElement elem, DtmbModPars constel)
        {
            // Checked before any work, so a null element fails with ConfigReaderException instead
            // of a NullReferenceException at SetAttribute.
            if (elem == null)
                throw new ConfigReaderException("SetDtmbConstellation() Null element");

            // Convert the enumerated type into XML string
            DtmbModPars constelBits = constel & (DtmbModPars.QAM4NR
                | DtmbModPars.QAM4 | DtmbModPars.QAM32);
            // The masked value must equal one of the five flags exactly. If it equals none of
            // them, the method throws before the element is touched, so any DtmbConstellation
            // value already on the element is left in place.
            string strConstel;
            if (constelBits == DtmbModPars.QAM4NR)
                strConstel = "qam4-nr";
            else if (constelBits == DtmbModPars.QAM4)
                strConstel = "qam4";
            else if (constelBits == DtmbModPars.QAM16)
                strConstel = "qam16";
            else if (constelBits == DtmbModPars.QAM32)
                strConstel = "qam32";
            else if (constelBits == DtmbModPars.QAM64)
                strConstel = "qam64";
            else
                throw new ConfigReaderException("SetDtmbConstellation() Invalid DtmbConstellation");

            // Set value in element
            elem.SetAttribute("DtmbConstellation", strConstel);

        }

        /// <summary>
        /// Reads DtmbCodeRate and maps the texts "0.4", "0.6" and "0.8" to CR_0_4, CR_0_6 and
        /// CR_0_8. The text is compared, not parsed as a number, so "0.40" or ".4" is rejected.
        /// </summary>
        public static DtmbModPars GetDtmbCodeRate(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetDtmbCodeRate() Null Node");

            // Attribute lookup by name is case-sensitive, so "dtmbCodeRate" would count as
            // missing.
            XmlAttribute attrib = gNode.Attributes["DtmbCodeRate"];
            // Like the other DTMB settings, the code rate is mandatory. Only the cell identifier,
            // time slicing and MPE-FEC readers treat absence as a normal case.
            if (attrib == null)
                throw new ConfigReaderException("GetDtmbCodeRate() Attribute is missing"
                    + " XML: " + gNode.OuterXml);

            // Test on the three different values
            if (attrib.Value.Equals("0.4"))
                return DtmbModPars.CR_0_4;
            if (attrib.Value.Equals("0.6"))
                return DtmbModPars.CR_0_6;
            if (attrib.Value.Equals("0.8"))
                return DtmbModPars.CR_0_8;

            // Otherwise, invalid
            throw new ConfigReaderException("GetDtmbCodeRate() Invalid DtmbCodeRate"
                + " XML: " + gNode.OuterXml);

        }

        /// <summary>
        /// Writes DtmbCodeRate. The input is masked before comparison, and the result must equal
        /// one of the three rate flags, otherwise the method throws without writing.
        /// </summary>
        public static void SetDtmbCodeRate(XmlElement elem, DtmbModPars codeRate)
        {
            if (elem == null)
                throw new ConfigReaderException("SetDtmbCodeRate() Null element");

            // Convert the enumerated type into XML string
            DtmbModPars codeRateBits = codeRate & (DtmbModPars.CR_0_4 | DtmbModPars.CR_0_6);
            // The strings written here are the same decimal-point texts that GetDtmbCodeRate
            // accepts.
            string strCodeRate;
            if (codeRateBits == DtmbModPars.CR_0_4)
                strCodeRate = "0.4";
            else if (codeRateBits == DtmbModPars.CR_0_6)
                strCodeRate = "0.6";
            else if (codeRateBits == DtmbModPars.CR_0_8)
                strCodeRate = "0.8";
            else
                throw new ConfigReaderException("SetDtmbCodeRate() Invalid DtmbCodeRate");

            // Set value in element
            elem.SetAttribute("DtmbCodeRate", strCodeRate);

        }

        /// <summary>
        /// Reads DtmbBandwidth. The unit must be spelled "MHz" with exactly that capitalisation, so
        /// "8mhz" or "8 MHz" throws. The OFDM reader below accepts the same four texts under its
        /// own attribute name.
        /// </summary>
        public static DtmbModPars GetDtmbBandwidth(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetDtmbBandwidth() Null Node");

            XmlAttribute attrib = gNode.Attributes["DtmbBandwidth"];
            if (attrib == null)
                throw new ConfigReaderException("GetDtmbBandwidth() Attribute is missing"
                    + " XML: " + gNode.OuterXml);

            // Test on the four different values
            if (attrib.Value.Equals("5MHz"))
                return DtmbModPars.BW_5MHZ;
            if (attrib.Value.Equals("6MHz"))
                return DtmbModPars.BW_6MHZ;
            if (attrib.Value.Equals("7MHz"))
                return DtmbModPars.BW_7MHZ;
            if (attrib.Value.Equals("8MHz"))
                return DtmbModPars.BW_8MHZ;

            // Otherwise, invalid
            throw new ConfigReaderException("GetDtmbBandwidth() Invalid DtmbBandwidth"
                + " XML: " + gNode.OuterXml);

        }

        /// <summary>
        /// Writes DtmbBandwidth using the masked value. Only an exact match with one of the four
        /// bandwidth flags is written, and anything else throws without changing the element.
        /// </summary>
        public static void SetDtmbBandwidth(XmlElement elem, DtmbModPars bandwidth)
        {
            if (elem == null)
                throw new ConfigReaderException("SetDtmbBandwidth() Null element");

            // Convert the enumerated type into XML string
            DtmbModPars bwBits = bandwidth & (DtmbModPars.BW_5MHZ
                | DtmbModPars.BW_6MHZ | DtmbModPars.BW_8MHZ);
            string strBw;
            if (bwBits == DtmbModPars.BW_5MHZ)
                strBw = "5MHz";
            else if (bwBits == DtmbModPars.BW_6MHZ)
                strBw = "6MHz";
            else if (bwBits == DtmbModPars.BW_7MHZ)
                strBw = "7MHz";
            else if (bwBits == DtmbModPars.BW_8MHZ)
                strBw = "8MHz";
            else
                throw new ConfigReaderException("SetDtmbBandwidth() Invalid DtmbBandwidth");

            // Set value in element
            elem.SetAttribute("DtmbBandwidth", strBw);

        }

        /// <summary>
        /// Reads DtmbInterleaverMode as the literal text "1" or "2", returning IL_1 or IL_2.
        /// Because the text is compared rather than parsed, "01" or "2 " is rejected.
        /// </summary>
        public static DtmbModPars GetDtmbInterleaverMode(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetDtmbInterleaverMode() Null Node");

            XmlAttribute attrib = gNode.Attributes["DtmbInterleaverMode"];
            if (attrib == null)
                throw new ConfigReaderException("GetDtmbInterleaverMode() Attribute is missing"
                    + " XML: " + gNode.OuterXml);

            // Test on the two different values
            if (attrib.Value.Equals("1"))
                return DtmbModPars.IL_1;
            if (attrib.Value.Equals("2"))
                return DtmbModPars.IL_2;

            // Otherwise, invalid
            throw new ConfigReaderException("GetDtmbInterleaverMode() Invalid DtmbInterleaverMode"
                + " XML: " + gNode.OuterXml);

        }

        /// <summary>
        /// Writes DtmbInterleaverMode.
        /// </summary>
        public static void SetDtmbInterleaverMode(XmlElement elem, DtmbModPars interleaverMode)
        {
            if (elem == null)
                throw new ConfigReaderException("SetDtmbInterleaverMode() Null element");

            // Convert the enumerated type into XML string
            string strInterMode;
            // Unlike the constellation, rate and bandwidth setters, this one tests bits instead of
            // masking and comparing. Any IL_1 bit wins, so a value carrying both IL_1 and IL_2
            // writes "1". "2" is written only when all IL_2 bits are present and no IL_1 bit is.
            // Any other value throws.
            if ((interleaverMode & DtmbModPars.IL_1) != 0)
                strInterMode = "1";
            else if ((interleaverMode & DtmbModPars.IL_2) == DtmbModPars.IL_2)
                strInterMode = "2";
            else
                throw new ConfigReaderException("SetDtmbInterleaverMode() Invalid DtmbInterleaverMode");

            // Set value in element
            elem.SetAttribute("DtmbInterleaverMode", strInterMode);

        }

        /// <summary>
        /// Reads DtmbFrameNumbering as "on" or "off". The two states are separate flags, FrameNoOn
        /// and FrameNoOff, rather than a bool, and an absent attribute is an error instead of
        /// meaning off.
        /// </summary>
        public static DtmbModPars GetDtmbFrameNumbering(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetDtmbFrameNumbering() Null Node");

            XmlAttribute attrib = gNode.Attributes["DtmbFrameNumbering"];
            if (attrib == null)
                throw new ConfigReaderException("GetDtmbFrameNumbering() Attribute is missing"
                    + " XML: " + gNode.OuterXml);

            // Test on the two different values
            if (attrib.Value.Equals("on"))
                return DtmbModPars.FrameNoOn;
            if (attrib.Value.Equals("off"))
                return DtmbModPars.FrameNoOff;

            // Otherwise, invalid
            throw new ConfigReaderException("GetDtmbFrameNumbering() Invalid DtmbFrameNumbering"
                + " XML: " + gNode.OuterXml);

        }

        /// <summary>
        /// Writes DtmbFrameNumbering.
        /// </summary>
        public static void SetDtmbFrameNumbering(XmlElement elem, DtmbModPars frameNumbering)
        {
            if (elem == null)
                throw new ConfigReaderException("SetDtmbFrameNumbering() Null element");

            // Convert the enumerated type into XML string
            string strFrameNbr;
            // The same bit-test priority applies as in SetDtmbInterleaverMode. Any FrameNoOn bit
            // produces "on" even if FrameNoOff is also set, and a value with neither flag throws.
            if ((frameNumbering & DtmbModPars.FrameNoOn) != 0)
                strFrameNbr = "on";
            else if ((frameNumbering & DtmbModPars.FrameNoOff) == 
                         DtmbModPars.FrameNoOff)
                strFrameNbr = "off";
            else
                throw new ConfigReaderException("SetDtmbFrameNumbering() Invalid DtmbFrameNumbering");

            // Set value in element
            elem.SetAttribute("DtmbFrameNumbering", strFrameNbr);

        }

        /// <summary>
        /// Reads DtmbPilots as "on" or "off", returning PilotsOn or PilotsOff. Like frame
        /// numbering, the attribute is required and its values are case-sensitive.
        /// </summary>
        public static DtmbModPars GetDtmbPilots(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetDtmbPilots() Null Node");

            XmlAttribute attrib = gNode.Attributes["DtmbPilots"];
            if (attrib == null)
                throw new ConfigReaderException("GetDtmbPilots() Attribute is missing"
                    + " XML: " + gNode.OuterXml);

            // Test on the two different values
            if (attrib.Value.Equals("on"))
                return DtmbModPars.PilotsOn;
            if (attrib.Value.Equals("off"))
                return DtmbModPars.PilotsOff;

            // Otherwise, invalid
            throw new ConfigReaderException("GetDtmbPilots() Invalid DtmbPilots"
                + " XML: " + gNode.OuterXml);

        }

        /// <summary>
        /// Writes DtmbPilots.
        /// </summary>
        public static void SetDtmbPilots(XmlElement elem, DtmbModPars pilots)
        {
            if (elem == null)
                throw new ConfigReaderException("SetDtmbPilots() Null element");

            // Convert the enumerated type into XML string
            string strPilots;
            // PilotsOn is tested first with a bit test, so it takes priority over PilotsOff when
            // both are present in the value.
            if ((pilots & DtmbModPars.PilotsOn) != 0)
                strPilots = "on";
            else if ((pilots & DtmbModPars.PilotsOff) == DtmbModPars.PilotsOff)
                strPilots = "off";
            else
                throw new ConfigReaderException("SetDtmbPilots() Invalid DtmbPilots");

            // Set value in element
            elem.SetAttribute("DtmbPilots", strPilots);

        }

        /// <summary>
        /// Reads DtmbFrameHeader and maps "pn420", "pn595" and "pn945" to the PN420, PN595 and
        /// PN945 flags, all in lower case.
        /// </summary>
        public static DtmbModPars GetDtmbFrameHeader(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetDtmbFrameHeader() Null Node");

            XmlAttribute attrib = gNode.Attributes["DtmbFrameHeader"];
            if (attrib == null)
                throw new ConfigReaderException("GetDtmbFrameHeader() Attribute is missing"
                    + " XML: " + gNode.OuterXml);

            // Test on the three different values
            if (attrib.Value.Equals("pn420"))
                return DtmbModPars.PN420;
            if (attrib.Value.Equals("pn595"))
                return DtmbModPars.PN595;
            if (attrib.Value.Equals("pn945"))
                return DtmbModPars.PN945;

            // Otherwise, invalid
            throw new ConfigReaderException("GetDtmbFrameHeader() Invalid DtmbFrameHeader"
                + " XML: " + gNode.OuterXml);

        }

        /// <summary>
        /// Writes DtmbFrameHeader. The parameter is named guard, but it is masked and compared as
        /// frame header flags, and it must equal one of the three flags exactly or the method
        /// throws.
        /// </summary>
        public static void SetDtmbFrameHeader(XmlElement elem, DtmbModPars guard)
        {
            if (elem == null)
                throw new ConfigReaderException("SetDtmbFrameHeader() Null element");

            // Convert the enumerated type into XML string
            DtmbModPars guardBits = guard & (DtmbModPars.PN420 | DtmbModPars.PN595);
            string strGuard;
            if (guardBits == DtmbModPars.PN420)
                strGuard = "pn420";
            else if (guardBits == DtmbModPars.PN595)
                strGuard = "pn595";
            else if (guardBits == DtmbModPars.PN945)
                strGuard = "pn945";
            else
                throw new ConfigReaderException("SetDtmbFrameHeader() Invalid DtmbFrameHeader");

            // Set value in element
            elem.SetAttribute("DtmbFrameHeader", strGuard);

        }

        // OFDM-specific
        // =============

        public static ModCodeRate GetOfdmCodeRate(XmlNode gNode)
        {
            // Reads OfdmCodeRate into ModCodeRate, a separate enum from DtmbModPars. Rates are
            // written with an underscore: "2_3" gives CR_2_3, while "2/3" or "0.66" is rejected.
            // There are five accepted values.
            if (gNode == null)
                throw new ConfigReaderException("GetOfdmCodeRate() Null Node");

            // OFDM attribute names carry the "Ofdm" prefix, so a node can hold both DTMB and OFDM
            // settings side by side without their names clashing.
            XmlAttribute attrib = gNode.Attributes["OfdmCodeRate"];
            if (attrib == null)
                throw new ConfigReaderException("GetOfdmCodeRate() Attribute is missing"
                    + " XML: " + gNode.OuterXml);

            // Test on the five different values
            if (attrib.Value.Equals("1_2"))
                return ModCodeRate.CR_1_2;
            if (attrib.Value.Equals("2_3"))
                return ModCodeRate.CR_2_3;
            if (attrib.Value.Equals("3_4"))
                return ModCodeRate.CR_3_4;
            if (attrib.Value.Equals("5_6"))
                return ModCodeRate.CR_5_6;
            if (attrib.Value.Equals("7_8"))
                return ModCodeRate.CR_7_8;

            // Otherwise, invalid
            throw new ConfigReaderException("GetOfdmCodeRate() Invalid CodeRate"
                + " XML: " + gNode.OuterXml);

        }

        /// <summary>
        /// Writes OfdmCodeRate.
        /// </summary>
        public static void SetOfdmCodeRate(XmlElement elem, ModCodeRate codeRate)
        {
            if (elem == null)
                throw new ConfigReaderException("SetOfdmCodeRate() Null element");

            // Convert the enumerated type into XML string
            string strCodeRate;
            // The OFDM setters compare the whole enum value with == and do no masking. Only the
            // five listed members are accepted, and any other ModCodeRate value, including one
            // cast from an arbitrary integer, throws.
            if (codeRate == ModCodeRate.CR_1_2)
                strCodeRate = "1_2";
            else if (codeRate == ModCodeRate.CR_2_3)
                strCodeRate = "2_3";
            else if (codeRate == ModCodeRate.CR_3_4)
                strCodeRate = "3_4";
            else if (codeRate == ModCodeRate.CR_5_6)
                strCodeRate = "5_6";
            else if (codeRate == ModCodeRate.CR_7_8)
                strCodeRate = "7_8";
            else
                throw new ConfigReaderException("SetOfdmCodeRate() Invalid OfdmCodeRate");

            // Set value in element
            elem.SetAttribute("OfdmCodeRate", strCodeRate);

        }

        /// <summary>
        /// Reads OfdmBandwidth using the same "5MHz" to "8MHz" texts as the DTMB reader, but
        /// returns the OfdmBandwidth enum.
        /// </summary>
        public static OfdmBandwidth GetOfdmBandwidth(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetOfdmBandwidth() Null Node");

            XmlAttribute attrib = gNode.Attributes["OfdmBandwidth"];
            if (attrib == null)
                throw new ConfigReaderException("GetOfdmBandwidth() Attribute is missing"
                    + " XML: " + gNode.OuterXml);

            // Test on the four different values
            if (attrib.Value.Equals("5MHz"))
                return OfdmBandwidth.BW_5MHZ;
            if (attrib.Value.Equals("6MHz"))
                return OfdmBandwidth.BW_6MHZ;
            if (attrib.Value.Equals("7MHz"))
                return OfdmBandwidth.BW_7MHZ;
            if (attrib.Value.Equals("8MHz"))
                return OfdmBandwidth.BW_8MHZ;

            // Otherwise, invalid
            throw new ConfigReaderException("GetOfdmBandwidth() Invalid OfdmBandwidth"
                + " XML: " + gNode.OuterXml);

        }

        /// <summary>
        /// Writes OfdmBandwidth. The value must be exactly one of the four listed members.
        /// </summary>
        public static void SetOfdmBandwidth(XmlElement elem, OfdmBandwidth bandwidth)
        {
            if (elem == null)
                throw new ConfigReaderException("SetOfdmBandwidth() Null element");

            // Convert the enumerated type into XML string
            string strBw;
            if (bandwidth == OfdmBandwidth.BW_5MHZ)
                strBw = "5MHz";
            else if (bandwidth == OfdmBandwidth.BW_6MHZ)
                strBw = "6MHz";
            else if (bandwidth == OfdmBandwidth.BW_7MHZ)
                strBw = "7MHz";
            else if (bandwidth == OfdmBandwidth.BW_8MHZ)
                strBw = "8MHz";
            else
                throw new ConfigReaderException("SetOfdmBandwidth() Invalid OfdmBandwidth");

            // Set value in element
            elem.SetAttribute("OfdmBandwidth", strBw);

        }

        /// <summary>
        /// Reads OfdmConstellation as "qpsk", "qam16" or "qam64". The DTMB-only texts "qam4",
        /// "qam4-nr" and "qam32" are rejected here.
        /// </summary>
        public static OfdmConstellation GetOfdmConstellation(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetOfdmConstellation() Null Node");

            XmlAttribute attrib = gNode.Attributes["OfdmConstellation"];
            if (attrib == null)
                throw new ConfigReaderException("GetOfdmConstellation() Attribute is missing"
                    + " XML: " + gNode.OuterXml);

            // Test on the three different values
            if (attrib.Value.Equals("qpsk"))
                return OfdmConstellation.QPSK;
            if (attrib.Value.Equals("qam16"))
                return OfdmConstellation.QAM16;
            if (attrib.Value.Equals("qam64"))
                return OfdmConstellation.QAM64;

            // Otherwise, invalid
            throw new ConfigReaderException("GetOfdmConstellation() Invalid OfdmConstellation"
                + " XML: " + gNode.OuterXml);

        }

        /// <summary>
        /// Writes OfdmConstellation. Any value other than the three listed members throws.
        /// </summary>
        public static void SetOfdmConstellation(XmlElement elem, OfdmConstellation constel)
        {
            if (elem == null)
                throw new ConfigReaderException("SetOfdmConstellation() Null element");

            // Convert the enumerated type into XML string
            string strConstel;
            if (constel == OfdmConstellation.QPSK)
                strConstel = "qpsk";
            else if (constel == OfdmConstellation.QAM16)
                strConstel = "qam16";
            else if (constel == OfdmConstellation.QAM64)
                strConstel = "qam64";
            else
                throw new ConfigReaderException("SetOfdmConstellation() Invalid OfdmConstellation");

            // Set value in element
            elem.SetAttribute("OfdmConstellation", strConstel);

        }

        /// <summary>
        /// Reads OfdmGuardInterval as a fraction written with an underscore, from "1_32" through
        /// "1_4". For example, "1_8" returns G_1_8.
        /// </summary>
        public static OfdmGuardInterval GetOfdmGuardInterval(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetOfdmGuardInterval() Null Node");

            XmlAttribute attrib = gNode.Attributes["OfdmGuardInterval"];
            if (attrib == null)
                throw new ConfigReaderException("GetOfdmGuardInterval() Attribute is missing"
                    + " XML: " + gNode.OuterXml);

            // Test on the four different values
            if (attrib.Value.Equals("1_32"))
                return OfdmGuardInterval.G_1_32;
            if (attrib.Value.Equals("1_16"))
                return OfdmGuardInterval.G_1_16;
            if (attrib.Value.Equals("1_8"))
                return OfdmGuardInterval.G_1_8;
            if (attrib.Value.Equals("1_4"))
                return OfdmGuardInterval.G_1_4;

            // Otherwise, invalid
            throw new ConfigReaderException("GetOfdmGuardInterval() Invalid OfdmGuardInterval"
                + " XML: " + gNode.OuterXml);

        }

        /// <summary>
        /// Writes OfdmGuardInterval using the same underscore texts that the reader accepts.
        /// </summary>
        public static void SetOfdmGuardInterval(XmlElement elem, OfdmGuardInterval guard)
        {
            if (elem == null)
                throw new ConfigReaderException("SetOfdmGuardInterval() Null element");

            // Convert the enumerated type into XML string
            string strGuard;
            if (guard == OfdmGuardInterval.G_1_32)
                strGuard = "1_32";
            else if (guard == OfdmGuardInterval.G_1_16)
                strGuard = "1_16";
            else if (guard == OfdmGuardInterval.G_1_8)
                strGuard = "1_8";
            else if (guard == OfdmGuardInterval.G_1_4)
                strGuard = "1_4";
            else
                throw new ConfigReaderException("SetOfdmGuardInterval() Invalid OfdmGuardInterval");

            // Set value in element
            elem.SetAttribute("OfdmGuardInterval", strGuard);

        }

        /// <summary>
        /// Reads OfdmInterleaving as lower-case "indepth" or "native". "InDepth" is rejected.
        /// </summary>
        public static OfdmInterleaving GetOfdmInterleaving(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetOfdmInterleaving() Null Node");

            XmlAttribute attrib = gNode.Attributes["OfdmInterleaving"];
            if (attrib == null)
                throw new ConfigReaderException("GetOfdmInterleaving() Attribute is missing"
                    + " XML: " + gNode.OuterXml);

            // Test on the two different values
            if (attrib.Value.Equals("indepth"))
                return OfdmInterleaving.Indepth;
            if (attrib.Value.Equals("native"))
                return OfdmInterleaving.Native;

            // Otherwise, invalid
            throw new ConfigReaderException("GetOfdmInterleaving() Invalid OfdmInterleaving"
                + " XML: " + gNode.OuterXml);

        }

        /// <summary>
        /// Writes OfdmInterleaving. Only Indepth and Native are accepted.
        /// </summary>
        public static void SetOfdmInterleaving(XmlElement elem, OfdmInterleaving il)
        {
            if (elem == null)
                throw new ConfigReaderException("SetOfdmInterleaving() Null element");

            // Convert the enumerated type into XML string
            string strInterleaving;
            if (il == OfdmInterleaving.Indepth)
                strInterleaving = "indepth";
            else if (il == OfdmInterleaving.Native)
                strInterleaving = "native";
            else
                throw new ConfigReaderException("SetOfdmInterleaving() Invalid OfdmInterleaving");

            // Set value in element
            elem.SetAttribute("OfdmInterleaving", strInterleaving);

        }

        /// <summary>
        /// Reads OfdmTransmissionMode as "2k", "4k" or "8k", with a lower-case k. "8K" throws.
        /// </summary>
        public static OfdmTransmissionMode GetOfdmTransmissionMode(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetOfdmTransmissionMode() Null Node");

            XmlAttribute attrib = gNode.Attributes["OfdmTransmissionMode"];
            if (attrib == null)
                throw new ConfigReaderException("GetOfdmTransmissionMode() Attribute is missing"
                    + " XML: " + gNode.OuterXml);

            // Test on the three different values
            if (attrib.Value.Equals("2k"))
                return OfdmTransmissionMode.TM_2K;
            if (attrib.Value.Equals("4k"))
                return OfdmTransmissionMode.TM_4K;
            if (attrib.Value.Equals("8k"))
                return OfdmTransmissionMode.TM_8K;

            // Otherwise, invalid
            throw new ConfigReaderException("GetOfdmTransmissionMode() Invalid OfdmTransmissionMode"
                + " XML: " + gNode.OuterXml);

        }

        /// <summary>
        /// Writes OfdmTransmissionMode. Any value other than the three listed members throws.
        /// </summary>
        public static void SetOfdmTransmissionMode(XmlElement elem, OfdmTransmissionMode tm)
        {
            if (elem == null)
                throw new ConfigReaderException("SetOfdmTransmissionMode() Null element");

            // Convert the enumerated type into XML string
            string strTM;
            if (tm == OfdmTransmissionMode.TM_2K)
                strTM = "2k";
            else if (tm == OfdmTransmissionMode.TM_4K)
                strTM = "4k";
            else if (tm == OfdmTransmissionMode.TM_8K)
                strTM = "8k";
            else
                throw new ConfigReaderException("SetOfdmTransmissionMode() Invalid OfdmTransmissionMode");

            // Set value in element
            elem.SetAttribute("OfdmTransmissionMode", strTM);

        }

        /// <summary>
        /// Optional attribute: returns -1 when it is absent, otherwise its parsed int. Because -1
        /// is the "none" result, an attribute that explicitly holds "-1" cannot be told apart from
        /// a missing one.
        /// </summary>
        public static int GetOfdmCellIdentifier(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetOfdmCellIdentifier() Null Node");

            // No missing-attribute exception follows this lookup, because absence is a normal case
            // here.
            XmlAttribute attrib = gNode.Attributes["OfdmCellIdentifier"];

            // None at all
            if (attrib == null)
                return -1;

            // Try to parse the value
            int cellId;
            // NumberStyles.Number lets the text have surrounding whitespace, a leading sign and
            // group separators as defined by m_EnUsNfi, so " 12 " parses to 12. Text that does not
            // parse, or that lies outside the Int32 range, makes TryParse return false, and the
            // raw value is put into the exception.
            if ( !int.TryParse(attrib.Value, System.Globalization.NumberStyles.Number, m_EnUsNfi, out cellId))
                throw new ConfigReaderException("GetOfdmCellIdentifier() Invalid value"
                    + " Value: " + attrib.Value);

            // Now return it
            return cellId;

        }

        /// <summary>
        /// Writes cellId without any range check, so -1 is written as "-1" rather than leaving the
        /// attribute out. A caller that uses -1 for "none" has to skip this call.
        /// </summary>
        public static void SetOfdmCellIdentifier(XmlElement elem, int cellId)
        {
            if (elem == null)
                throw new ConfigReaderException("SetOfdmCellIdentifier() Null element");

            // Set value in element
            int value = cellId;
            // int.ToString() here formats with the current culture, not with m_EnUsNfi as the
            // reader does.
            elem.SetAttribute("OfdmCellIdentifier", value.ToString());

        }

        /// <summary>
        /// Reads OfdmTimeSlicing as a three-state int: "used" gives 1, "unused" gives 0 and an
        /// absent attribute gives -1. Any other text throws.
        /// </summary>
        public static int GetOfdmTimeSlicing(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetOfdmTimeSlicing() Null Node");

            // As with the cell identifier, absence is not an error and is reported through the -1
            // result.
            XmlAttribute attrib = gNode.Attributes["OfdmTimeSlicing"];

            // None at all
            if (attrib == null)
                return -1;

            // Test on the two different values
            if (attrib.Value.Equals("used"))
                return 1;
            if (attrib.Value.Equals("unused"))
                return 0;

            // Otherwise, invalid
            throw new ConfigReaderException("GetOfdmTimeSlicing() Invalid OfdmTimeSlicing"
                + " XML: " + gNode.OuterXml);

        }

        /// <summary>
        /// Writes OfdmTimeSlicing. Only 0 and 1 are accepted, so passing the -1 returned for an
        /// absent attribute throws. A caller should omit the attribute instead.
        /// </summary>
        public static void SetOfdmTimeSlicing(XmlElement elem, int used)
        {
            if (elem == null)
                throw new ConfigReaderException("SetOfdmTimeSlicing() Null element");

            // Convert the value into XML string
            string strUsed;
            if (used == 0)
                strUsed = "unused";
            else if (used == 1)
                strUsed = "used";
            else
                throw new ConfigReaderException("SetOfdmTimeSlicing() Invalid value");

            // Set value in element
            elem.SetAttribute("OfdmTimeSlicing", strUsed);

        }

        /// <summary>
        /// Reads OfdmMpeFec with the same three-state mapping as OfdmTimeSlicing: "used" gives 1,
        /// "unused" gives 0 and a missing attribute gives -1.
        /// </summary>
        public static int GetOfdmMpeFec(XmlNode gNode)
        {
            if (gNode == null)
                throw new ConfigReaderException("GetOfdmMpeFec() Null Node");

            // A missing attribute falls through to the -1 return below instead of throwing.
            XmlAttribute attrib = gNode.Attributes["OfdmMpeFec"];

            // None at all
            if (attrib == null)
                return -1;

            // Test on the two different values
            if (attrib.Value.Equals("used"))
                return 1;
            if (attrib.Value.Equals("unused"))
                return 0;

            // Otherwise, invalid
            throw new ConfigReaderException("GetOfdmMpeFec() Invalid OfdmMpeFec"
                + " XML: " + gNode.OuterXml);

        }

        /// <summary>
        /// Writes OfdmMpeFec. Only 0, written as "unused", and 1, written as "used", are accepted,
        /// and any other int throws.
        /// </summary>
        public static void SetOfdmMpeFec(XmlElement elem, int used)
        {
            if (elem == null)
                throw new ConfigReaderException("SetOfdmMpeFec() Null element");

            // Convert the value into XML string
            string strUsed;
            if (used == 0)
                strUsed = "unused";
            else if (used == 1)
                strUsed = "used";
            else
                throw new ConfigReaderException("SetOfdmMpeFec() Invalid value");

            // Set value in element
            elem.SetAttribute("OfdmMpeFec", strUsed);

        }

        #endregion

        #region DVB-C2 specific

        /// <summary>
        /// Reads the DVB-C2 bandwidth through the generic GetEnumAttrValue helper. The result comes
        /// back as object and is unboxed to Dvbc2Bandwidth.
        /// </summary>
        public static Dvbc2Bandwidth GetDvbc2Bandwidth(XmlNode node)
        {
            // The attribute is named plain "Bandwidth", with none of the prefixes the DTMB and
            // OFDM attributes use.
            string name = "Bandwidth";
            // values and strValues are listed in matching order, BW_6MHZ with "6MHz" and BW_8MHZ
            // with "8MHz". SetDvbc2Bandwidth builds the same two tables in the same order, so a
            // new entry has to be added to both methods at the same position.
            object[] values = { Dvbc2Bandwidth.BW_6MHZ, Dvbc2Bandwidth.BW_8MHZ };
            string[] strValues = { "6MHz", "8MHz" };

            return (Dvbc2Bandwidth)GetEnumAttrValue(node, name, true, 0, strValues, values);
        }

        /// <summary>
        /// Writes the DVB-C2 bandwidth by passing the value, boxed, to SetEnumAttrValue together
        /// with the same tables the reader uses.
        /// </summary>
        public static void SetDvbc2Bandwidth(XmlElement elem, Dvbc2Bandwidth value)
        {
            string name = "Bandwidth";
            object[] values = { Dvbc2Bandwidth.BW_6MHZ, Dvbc2Bandwidth.BW_8MHZ };
            string[] strValues = { "6MHz", "8MHz"};
            SetEnumAttrValue(elem, name, (object)value, strValues, values);
        }

        /// <summary>
        /// Reads the integer C2Bandwidth attribute through GetInt32AttrValue, passing 0 as its
        /// default. The OFDM optional readers above use -1 as their "none" value instead.
        /// </summary>
        public static int GetDvbc2C2Bandwidth(XmlNode node)
        {
            string name = "C2Bandwidth";
            int defaultValue = 0;
            return GetInt32AttrValue(node, name, true, defaultValue);
        }

        /// <summary>
        /// Writes C2Bandwidth through the shared Int32 helper, so it is formatted the same way as
        /// the other int attributes that helper handles.
        /// </summary>
        public static void SetDvbc2C2Bandwidth(XmlElement elem, int value)
        {
            SetInt32AttrValue(elem, "C2Bandwidth", value);
        }

        /// <summary>
        /// Reads StartFrequency as a plain int with default 0. No unit conversion happens here: the
        /// number is returned as stored in the XML.
        /// </summary>
        public static int GetDvbc2StartFrequency(XmlNode node)
        {
            string name = "StartFrequency";
            int defaultValue = 0;
            return GetInt32AttrValue(node, name, true, defaultValue);
        }

        /// <summary>
        /// Writes StartFrequency through the same Int32 helper, so it stays readable by
        /// GetDvbc2StartFrequency.
        /// </summary>
        public static void SetDvbc2StartFrequency(XmlElement elem, int value)
        {
            SetInt32AttrValue(elem, "StartFrequency", value);
        }
        #endregion
    }
}
