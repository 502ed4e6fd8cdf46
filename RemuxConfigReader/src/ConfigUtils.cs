/*
 * Writes configuration into an XML DOM, putting comment nodes in the parent just before the child
 * element they describe. AddXmlComment turns each LF-separated line of a comment into its own
 * XmlComment. CreateXmlChildElem always appends the comment and then a new element, while
 * GetOrCreateXmlElem reuses a matching child and adds the comment only when it has to create one.
 */
using System;
using System.Xml;

namespace RemuxConfigReader
{
    /// <summary>Provides XML helper functions when writing the configuration to XML DOM
    /// document.</summary>
    public class ConfigUtils
    {
        /// <summary>Create XML comment node containing the comment string.</summary>
        public static void AddXmlComment(XmlDocument xmlDoc, XmlNode node, string comment)
        {
            // A null node, or a null or empty comment, appends nothing.
            if ((node != null) && (comment != null) && (comment != ""))
            {
                // Iterate over lines
                int iLfPos = 0;
                do
                {
                    // Find position of next LF
                    int iPrevPos = iLfPos;
                    // For "a\nb" the first pass takes "a" and the second takes "b"; a trailing LF
                    // adds a final empty comment, and any CR before an LF stays in the text.
                    iLfPos = comment.IndexOf('\n', iPrevPos);
                    string text;
                    if (iLfPos == -1)
                        text = comment.Substring(iPrevPos);
                    else
                    {
                        text = comment.Substring(iPrevPos, iLfPos - iPrevPos);
                        // Moves past the LF so the next search starts on the following line.
                        iLfPos++;
                    }

                    // Create comment
                    XmlComment cmt = xmlDoc.CreateComment(text);
                    node.AppendChild(cmt);
                } while (iLfPos != -1);
            }
        }

        public static XmlElement CreateXmlChildElem(XmlDocument xmlDoc, XmlNode parentNode,
                                                    string childName, string childComment)
        {
            // Add comment
            AddXmlComment(xmlDoc, parentNode, childComment);

            // Create child element
            XmlElement childElem = xmlDoc.CreateElement(childName);
            parentNode.AppendChild(childElem);
            return childElem;
        }

        public static XmlElement GetOrCreateXmlElem(XmlDocument xmlDoc, XmlNode parentNode,
                                                    string childName, string childComment)
        {
            // Look up existing child element
            XmlElement childElem = parentNode.SelectSingleNode(childName) as XmlElement;
            // childName is evaluated as an XPath expression, so only the first match is used, and
            // a match that is not an element also leads to a new element.
            if (childElem == null)
            {
                // Create child element
                AddXmlComment(xmlDoc, parentNode, childComment);
                childElem = xmlDoc.CreateElement(childName);
                parentNode.AppendChild(childElem);
                return childElem;
            }
            return childElem;
        }
    }
}
