using System;
using System.Xml;



using GarleRio.Mux.CommonTypes;

using TsAdapter;
using Logger;


namespace RemuxConfigReader
{
    internal partial class CXmlAdaptations
    {
        static private CLogging m_gLogging;

        const string elTsAdaptation = "TsAdaptation";
        const string elTsWideComponentAdaptations = "TsWideComponentAdaptations";
        const string elSvcWideComponentAdaptations = "SvcWideComponentAdaptations";

        const string elSvcAdaptations = "SvcAdaptations";
        const string elSvcAdaptation = "SvcAdaptation";
        const string elPcrAdaptations = "PcrAdaptations";
        const string elPcrAdaptation = "PcrAdaptation";

        const string elTsWideEsAdaptations = "TsWideEsAdaptations";
        const string elTsWideEmmAdaptations = "TsWideEmmAdaptations";
        const string elSvcWideEcmAdaptations = "SvcWideEcmAdaptations";

        const string elSvcComponentAdaptation = "SvcComponentAdaptation";
        const string elComponentAdaptation = "ComponentAdaptation";
        const string elEcmAdaptation = "EcmAdaptation";
        const string elCaCompAdaptation = "CaCompAdaptation";

        const string elEsAdaptation = "EsAdaptation";


        public CXmlAdaptations(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        public CXmlAdaptations()
        {
            m_gLogging = new CLogging();
        }

        public static void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
        }

        public static bool GetKeepOrigPid(XmlNode node)
        {
            if (node == null)
                return false;

            return CXmlAttributes.GetKeepOrigPidAttr(node);
        }

        public static void SetKeepOrigPid(XmlDocument xmlDoc, XmlNode parentNode, bool keepOrigPid)
        {
            if (parentNode != null)
            {
                string comment = " ************************************************************************************ \n" +
                                 " =*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*= TS Adaptation *=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*=*= \n" +
                                 " ************************************************************************************ ";
                CXmlAttributes.SetKeepOrigPidAttr(ConfigUtils.GetOrCreateXmlElem(xmlDoc, parentNode,
                                                                          elTsAdaptation, comment), keepOrigPid);
            }
        }

        public static SvcAdaptationType[] GetSvcAdaptations(XmlNode gNode)
        {
            if(gNode == null)
                return null;

            XmlNodeList gNodes = gNode.SelectNodes(elSvcAdaptation);
            SvcAdaptationType[][] svcAdaptationss = new SvcAdaptationType[gNodes.Count][];
            for (int iNode = 0; iNode < gNodes.Count; iNode++)
                svcAdaptationss[iNode] = GetSvcAdaptation(gNodes[iNode]);
            int nCount = 0;
            for (int iNode = 0; iNode < svcAdaptationss.Length; iNode++)
                nCount += svcAdaptationss[iNode].Length;
            int iIndex = 0;
            SvcAdaptationType[] svcAdaptations = new SvcAdaptationType[nCount];
            for (int iNode = 0; iNode < svcAdaptationss.Length; iNode++)
            {
                for (int j = 0; j < svcAdaptationss[iNode].Length; j++)
                {
                    svcAdaptations[iIndex] = svcAdaptationss[iNode][j];
                    iIndex++;
                }
            }
            return svcAdaptations;
        }
        
        public static void SetSvcAdaptations(XmlDocument xmlDoc, XmlNode parentNode,
                                             SvcAdaptationType[] svcAdaps)
        {
            if (parentNode != null && svcAdaps != null && svcAdaps.Length != 0)
            {
                string comment = " =+=+=+=+=+=+=+=+=+=+=+=+=+= Service Adaptations +=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+= ";
                XmlNode node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode, elSvcAdaptations, comment);

                // Cluster service adaptations and pass each cluster to SetSvcAdaptation()
                // We clone svcAdaptions to safely do this
                svcAdaps = (SvcAdaptationType[])svcAdaps.Clone();
                while (true)
                {
                    // Create list of SvcAdaptationType instances containing all instances of the same service
                    SvcAdaptationType[] svcWideAdaps = new SvcAdaptationType[svcAdaps.Length];
                    // Search first non-null entry
                    int i = 0;
                    while (i < svcAdaps.Length)
                    {
                        if (svcAdaps[i] == null)
                            i++;
                        else
                            break;
                    }
                    // It could be that they are all nulled, in which case we are done
                    if (i == svcAdaps.Length)
                        break;
                    // Otherwise we found the next not nulled, this will be our first cluster entry, so
                    // move it and null it in the original array
                    svcWideAdaps[0] = svcAdaps[i];
                    svcAdaps[i] = null;
                    // Find matching ones
                    int j = 1;
                    if (i < svcAdaps.Length)
                    {
                        do
                        {                            
                            if ((svcAdaps[i] != null) && (svcAdaps[i].SvcSel.AreEqual(svcWideAdaps[0].SvcSel)) )
                            {
                                // (Ab)use j to find out index of empty entry in svcWideAdaps
                                svcWideAdaps[j] = svcAdaps[i];
                                svcAdaps[i] = null;
                                j++;
                            }
                            i++;
                        } while (i < svcAdaps.Length);
                    }
                    // Now remove any trailing nulls and pass it to SetSvcAdaptation()
                    Array.Resize(ref svcWideAdaps, j);
                    SetSvcAdaptation(xmlDoc, node, svcWideAdaps);
                }
            }
        }
        
        public static ValueType[] GetSvcComponentAdaptations(XmlNode gNode)
        {            
            if (gNode == null)
                return null;
                        
            XmlNodeList svcinfos = gNode.SelectNodes(elSvcComponentAdaptation);
            ValueType[] svcComponentAdaptations = new ValueType[svcinfos.Count];
            for (int i = 0; i < svcinfos.Count; i++)
                svcComponentAdaptations[i] = GetSvcComponentAdaptation(svcinfos[i]);
            return svcComponentAdaptations;
        }

        public static void SetSvcComponentAdaptations(XmlDocument xmlDoc, XmlNode parentNode,
                                           ValueType[] svcCompAdaps)
        {
            if (parentNode != null && svcCompAdaps != null && svcCompAdaps.Length != 0)
            {
                string comment = " =+=+=+=+=+=+=+=+=+=+= Service Wide Component Adaptations =+=+=+=+=+=+=+=+=+=+=+=+= ";
                XmlNode node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode,
                                                              elSvcWideComponentAdaptations, comment);

                for (int i = 0; i < svcCompAdaps.Length; i++)
                    SetSvcComponentAdaptation(xmlDoc, node, svcCompAdaps[i]);
            }
        }


        public static ComponentAdaptationType[] GetTsWideComponentAdaptations(XmlNode gNode)
        {
            if (gNode == null)
                return null;

            XmlNodeList gNodes = gNode.SelectNodes(elComponentAdaptation);
            ComponentAdaptationType[][] compAdaptationss = new ComponentAdaptationType[gNodes.Count][];
            for (int iNode = 0; iNode < gNodes.Count; iNode++)
                compAdaptationss[iNode] = GetComponentAdaptation(gNodes[iNode]);
            int nCount = 0;
            for (int iNode = 0; iNode < compAdaptationss.Length; iNode++)
                nCount += compAdaptationss[iNode].Length;
            int iIndex = 0;
            ComponentAdaptationType[] compAdaptations = new ComponentAdaptationType[nCount];
            for (int iNode = 0; iNode < compAdaptationss.Length; iNode++)
            {
                for (int j = 0; j < compAdaptationss[iNode].Length; j++)
                {
                    compAdaptations[iIndex] = compAdaptationss[iNode][j];
                    iIndex++;
                }
            }
            return compAdaptations;
        }

        public static void SetTsWideComponentAdaptations(XmlDocument xmlDoc, XmlNode parentNode,
                                                         ComponentAdaptationType[] compAdaps)
        {
            if (parentNode != null && compAdaps != null && compAdaps.Length != 0)
            {
                string comment = " =+=+=+=+=+=+=+=+=+=+=+=+ TS Wide Component Adaptations =+=+=+=+=+=+=+=+=+=+=+=+=+= ";
                XmlNode node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode,
                                                              elTsWideComponentAdaptations, comment);

                // Cluster component adaptations and pass each cluster to SetComponentAdaptation()
                // We clone compAdaps to safely do this
                compAdaps = (ComponentAdaptationType[])compAdaps.Clone();
                while (true)
                {
                    // Create list of ComponentAdaptationType instances containing all instances of the same component
                    ComponentAdaptationType[] extraCompAdaps = new ComponentAdaptationType[compAdaps.Length];
                    // Search first non-null entry
                    int i = 0;
                    while (i < compAdaps.Length)
                    {
                        if (compAdaps[i] == null)
                            i++;
                        else
                            break;
                    }
                    // It could be that they are all nulled, in which case we are done
                    if (i == compAdaps.Length)
                        break;
                    // Otherwise we found the next not nulled, this will be our first cluster entry, so
                    // move it and null it in the original array
                    extraCompAdaps[0] = compAdaps[i];
                    compAdaps[i] = null;
                    // Find matching ones
                    int j = 1;
                    if (i < compAdaps.Length)
                    {
                        do
                        {
                            if ((compAdaps[i] != null) && (compAdaps[i].m_gCompSel.AreEqual(extraCompAdaps[0].m_gCompSel)))
                            {
                                // (Ab)use j to find out index of empty entry in extraCompAdaps
                                extraCompAdaps[j] = compAdaps[i];
                                compAdaps[i] = null;
                                j++;
                            }
                            i++;
                        } while (i < compAdaps.Length);
                    }
                    // Now remove any trailing nulls and pass it to SetComponentAdaptation()
                    Array.Resize(ref extraCompAdaps, j);
                    SetComponentAdaptation(xmlDoc, node, extraCompAdaps);
                }
            }
        }

        public static ValueType[] GetSvcWideEcmAdaptations(XmlNode gNode)
        {
            if (gNode == null)
                return null;

            XmlNodeList gNodes = gNode.SelectNodes(elEcmAdaptation);
            ValueType[] svcWideEcmAdaptations = new ValueType[gNodes.Count];
            for (int i = 0; i < gNodes.Count; i++)
                svcWideEcmAdaptations[i] = GetEcmAdaptation(gNodes[i]);
            return svcWideEcmAdaptations;
        }

        public static CaCompAdaptationType[] GetTsWideEmmAdaptations(XmlNode gNode)
        {
            if (gNode == null)
                return null;

            XmlNodeList gNodes = gNode.SelectNodes(elCaCompAdaptation);
            CaCompAdaptationType[][] emmAdaptationss = new CaCompAdaptationType[gNodes.Count][];
            for (int iNode = 0; iNode < gNodes.Count; iNode++)
                emmAdaptationss[iNode] = GetCaCompAdaptation(gNodes[iNode]);
            int nCount = 0;
            for (int iNode = 0; iNode < emmAdaptationss.Length; iNode++)
                nCount += emmAdaptationss[iNode].Length;
            int iIndex = 0;
            CaCompAdaptationType[] emmAdaptations = new CaCompAdaptationType[nCount];
            for (int iNode = 0; iNode < emmAdaptationss.Length; iNode++)
            {
                for (int j = 0; j < emmAdaptationss[iNode].Length; j++)
                {
                    emmAdaptations[iIndex] = emmAdaptationss[iNode][j];
                    iIndex++;
                }
            }
            return emmAdaptations;
        }

        public static void SetTsWideEmmAdaptations(XmlDocument xmlDoc, XmlNode parentNode,
                                                   CaCompAdaptationType[] emmAdaps)
        {
            if (parentNode != null && emmAdaps != null && emmAdaps.Length != 0)
            {
                string comment = " =+=+=+=+=+=+=+=+=+=+=+=+=+=+= EMM Adaptations +=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+= ";
                XmlNode node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode,
                                                              elTsWideEmmAdaptations, comment);

                // Cluster emm adaptations and pass each cluster to SetCaCompAdaptation()
                // We clone emmAdaps to safely do this
                emmAdaps = (CaCompAdaptationType[])emmAdaps.Clone();
                while (true)
                {
                    // Create list of CaCompAdaptationType instances containing all instances of the same emmStream
                    CaCompAdaptationType[] emmStreamAdaptations = new CaCompAdaptationType[emmAdaps.Length];
                    // Search first non-null entry
                    int i = 0;
                    while (i < emmAdaps.Length)
                    {
                        if (emmAdaps[i] == null)
                            i++;
                        else
                            break;
                    }
                    // It could be that they are all nulled, in which case we are done
                    if (i == emmAdaps.Length)
                        break;
                    // Otherwise we found the next not nulled, this will be our first cluster entry, so
                    // move it and null it in the original array
                    emmStreamAdaptations[0] = emmAdaps[i];
                    emmAdaps[i] = null;
                    // Find matching ones
                    int j = 1;
                    if (i < emmAdaps.Length)
                    {
                        do
                        {
                            if ((emmAdaps[i] != null) && (emmAdaps[i].m_gCaCompSel.AreEqual(emmStreamAdaptations[0].m_gCaCompSel)))
                            {
                                // (Ab)use j to find out index of empty entry in emmStreamAdaptations
                                emmStreamAdaptations[j] = emmAdaps[i];
                                emmAdaps[i] = null;
                                j++;
                            }
                            i++;
                        } while (i < emmAdaps.Length);
                    }
                    // Now remove any trailing nulls and pass it to SetCaCompAdaptation()
                    Array.Resize(ref emmStreamAdaptations, j);
                    SetCaCompAdaptation(xmlDoc, node, emmStreamAdaptations);
                }
            }
        }

        public static ElemAdaptationType[] GetEsAdaptations(XmlNode gNode)
        {
            if (gNode == null)
                return null;

            XmlNodeList gNodes = gNode.SelectNodes(elEsAdaptation);
            ElemAdaptationType[][] esAdaptationss = new ElemAdaptationType[gNodes.Count][];
            for (int iNode = 0; iNode < gNodes.Count; iNode++)
                esAdaptationss[iNode] = GetEsAdaptation(gNodes[iNode]);
            int nCount = 0;
            for (int iNode = 0; iNode < esAdaptationss.Length; iNode++)
                nCount += esAdaptationss[iNode].Length;
            int iIndex = 0;
            ElemAdaptationType[] esAdaptations = new ElemAdaptationType[nCount];
            for (int iNode = 0; iNode < esAdaptationss.Length; iNode++)
            {
                for (int j = 0; j < esAdaptationss[iNode].Length; j++)
                {
                    esAdaptations[iIndex] = esAdaptationss[iNode][j];
                    iIndex++;
                }
            }
            return esAdaptations;
        }

        public static void SetEsAdaptations(XmlDocument xmlDoc, XmlNode parentNode,
                                            ElemAdaptationType[] elemAdaps)
        {
            if (parentNode != null && elemAdaps != null && elemAdaps.Length != 0)
            {
                string comment = " =+=+=+=+=+=+=+=+=+=+=+= Unreferenced PIDs Adaptations +=+=+=+=+=+=+=+=+=+=+=+=+=+= ";
                XmlNode node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode,
                                                              elTsWideEsAdaptations, comment);

                // Cluster elem adaptations and pass each cluster to SetEsAdaptation()
                // We clone elemAdaps to safely do this
                elemAdaps = (ElemAdaptationType[])elemAdaps.Clone();
                while (true)
                {
                    // Create list of ElemAdaptationType instances containing all instances of the same elementary stream
                    ElemAdaptationType[] esAdaptations = new ElemAdaptationType[elemAdaps.Length];
                    // Search first non-null entry
                    int i = 0;
                    while (i < elemAdaps.Length)
                    {
                        if (elemAdaps[i] == null)
                            i++;
                        else
                            break;
                    }
                    // It could be that they are all nulled, in which case we are done
                    if (i == elemAdaps.Length)
                        break;
                    // Otherwise we found the next not nulled, this will be our first cluster entry, so
                    // move it and null it in the original array
                    esAdaptations[0] = elemAdaps[i];
                    elemAdaps[i] = null;
                    // Find matching ones
                    int j = 1;
                    if (i < elemAdaps.Length)
                    {
                        do
                        {
                            if ((elemAdaps[i] != null) && (elemAdaps[i].m_gElemSel.AreEqual(esAdaptations[0].m_gElemSel)))
                            {
                                // (Ab)use j to find out index of empty entry in esAdaptations
                                esAdaptations[j] = elemAdaps[i];
                                elemAdaps[i] = null;
                                j++;
                            }
                            i++;
                        } while (i < elemAdaps.Length);
                    }
                    // Now remove any trailing nulls and pass it to SetEsAdaptation()
                    Array.Resize(ref esAdaptations, j);
                    SetEsAdaptation(xmlDoc, node, esAdaptations);
                }
            }
        }

        public static PcrAdaptationType[] GetPcrAdaptations(XmlNode gNode)
        {
            if (gNode == null)
                return null;

            XmlNodeList gNodes = gNode.SelectNodes(elPcrAdaptation);
            PcrAdaptationType[][] pcrAdaptationss = new PcrAdaptationType[gNodes.Count][];
            for (int iNode = 0; iNode < gNodes.Count; iNode++)
                pcrAdaptationss[iNode] = GetPcrAdaptation(gNodes[iNode]);
            int nCount = 0;
            for (int iNode = 0; iNode < pcrAdaptationss.Length; iNode++)
                nCount += pcrAdaptationss[iNode].Length;
            int iIndex = 0;
            PcrAdaptationType[] pcrAdaptations = new PcrAdaptationType[nCount];
            for (int iNode = 0; iNode < pcrAdaptationss.Length; iNode++)
            {
                for (int j = 0; j < pcrAdaptationss[iNode].Length; j++)
                {
                    pcrAdaptations[iIndex] = pcrAdaptationss[iNode][j];
                    iIndex++;
                }
            }
            return pcrAdaptations;
        }

        public static void SetPcrAdaptations(XmlDocument xmlDoc, XmlNode parentNode,
                                             PcrAdaptationType[] pcrAdaps)
        {
            if (parentNode != null && pcrAdaps != null && pcrAdaps.Length != 0)
            {
                string comment = " =+=+=+=+=+=+=+=+=+=+=+=+=+=+= PCR Adaptations +=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+=+= ";
                XmlNode node = ConfigUtils.CreateXmlChildElem(xmlDoc, parentNode,
                                                              elPcrAdaptations, comment);

                // Cluster Pcr adaptations and pass each cluster to SetPcrAdaptation()
                // We clone pcrAdaps to safely do this
                pcrAdaps = (PcrAdaptationType[])pcrAdaps.Clone();
                while (true)
                {
                    // Create list of PcrAdaptationType instances containing all instances of the same service
                    PcrAdaptationType[] svcPcrAdaptations = new PcrAdaptationType[pcrAdaps.Length];
                    // Search first non-null entry
                    int i = 0;
                    while (i < pcrAdaps.Length)
                    {
                        if (pcrAdaps[i] == null)
                            i++;
                        else
                            break;
                    }
                    // It could be that they are all nulled, in which case we are done
                    if (i == pcrAdaps.Length)
                        break;
                    // Otherwise we found the next not nulled, this will be our first cluster entry, so
                    // move it and null it in the original array
                    svcPcrAdaptations[0] = pcrAdaps[i];
                    pcrAdaps[i] = null;
                    // Find matching ones
                    int j = 1;
                    if (i < pcrAdaps.Length)
                    {
                        do
                        {
                            if ((pcrAdaps[i] != null) && (pcrAdaps[i].SvcSel.AreEqual(svcPcrAdaptations[0].SvcSel)))
                            {
                                // (Ab)use j to find out index of empty entry in svcPcrAdaptations
                                svcPcrAdaptations[j] = pcrAdaps[i];
                                pcrAdaps[i] = null;
                                j++;
                            }
                            i++;
                        } while (i < pcrAdaps.Length);
                    }
                    // Now remove any trailing nulls and pass it to SetPcrAdaptation()
                    Array.Resize(ref svcPcrAdaptations, j);
                    SetPcrAdaptation(xmlDoc, node, svcPcrAdaptations);
                }
            }
        }
    }
}
