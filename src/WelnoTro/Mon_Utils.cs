/*
 * Static helpers for the view XML. They find a child element by exact name or by name prefix,
 * create or update children such as Mask and STATUS/True/False, and convert display
 * representations and snapshot types to and from text. SaveCollectionsCollectionToXml rebuilds a
 * node from a list of snapshot containers, and each container writes its own content. The
 * constructor is private, so the class is only used through its static members.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using MT_um;

namespace WelnoTro
{
    /// <summary>
    ///     Some helping utils
    /// </summary>
    public class Mon_Utils:IDisposable
    {
        /// <summary>
        ///     Private constructor
        /// </summary>
        private  Mon_Utils()
        {
        }

        /// <summary>
        ///     Saves mask to XML file
        /// </summary>
        /// <param name="Node">XmlNode</param>
        /// <param name="Mask">Mask to save</param>
        public static void SaveMaskToXml(XmlNode Node, string Mask)
        {
            XmlNode MaskNode;
            XmlElement xmlElem;

            // Only the first child named Mask is updated. If there is none, a new Mask element is
            // appended, so repeated calls never add a second one.
            MaskNode = GetXmlNodeByName(Node, "Mask");
            if (MaskNode != null)
            {
                MaskNode.InnerText = Mask;
            }
            else
            {                                
                // The element has to be created by the document that owns Node before it can be
                // appended under Node.
                xmlElem = Node.OwnerDocument.CreateElement("Mask");
                Node.AppendChild(xmlElem).InnerText = Mask;
            }
        }

        /// <summary>
        ///     Saves status to XML
        /// </summary>
        /// <param name="Node"></param>
        /// <param name="TrueString"></param>
        /// <param name="FalseString"></param>
        public static void SaveStatusToXml(XmlNode Node, string TrueString, string FalseString)
        {
            XmlNode StatusNode, TrueNode, FalseNode;
            XmlElement sElem, tElem;   

            // Each of True and False is updated in place when present and created when missing, so
            // a partly filled STATUS ends up with both children.
            StatusNode = GetXmlNodeByName(Node, "STATUS");

            if (StatusNode != null)
            {
                TrueNode = GetXmlNodeByName(StatusNode, "True");
                FalseNode = GetXmlNodeByName(StatusNode, "False");
                if (TrueNode != null)
                {
                    TrueNode.InnerText = TrueString;
                }
                else
                {
                    XmlElement sTrue;

                    sTrue = StatusNode.OwnerDocument.CreateElement("True");
                    StatusNode.AppendChild(sTrue).InnerText = TrueString;
                }
                if (FalseNode != null)
                {
                    FalseNode.InnerText = FalseString;
                }
                else
                {
                    XmlElement sFalse;

                    sFalse = StatusNode.OwnerDocument.CreateElement("False");
                    StatusNode.AppendChild(sFalse).InnerText = FalseString;
                }
            }
            else
            {
                XmlElement xmlElem;

                // With no STATUS child, the whole block is built new, with True before False.
                xmlElem = Node.OwnerDocument.CreateElement("STATUS");
                StatusNode = Node.AppendChild(xmlElem);

                sElem = StatusNode.OwnerDocument.CreateElement("True");
                StatusNode.AppendChild(sElem).InnerText = TrueString;

                tElem = StatusNode.OwnerDocument.CreateElement("False");
                StatusNode.AppendChild(tElem).InnerText = FalseString;
            }
        }

        /// <summary>
        ///     Gets XmlNode specified by name
        /// </summary>
        /// <param name="n">XmlNode</param>
        /// <param name="NodeName">Node Name</param>
        /// <returns></returns>
        public static XmlNode GetXmlNodeByName(XmlNode n, string NodeName)
        {
            // Compares Name, which includes any namespace prefix, case-sensitively, and returns
            // the first match in document order or null.
            int nCnt = n.ChildNodes.Count;

            for (int i = 0; i < nCnt; i++)
            {
                if (n.ChildNodes[i].Name == NodeName)
                {
                    return n.ChildNodes[i];
                }
            }

            return null;
        }

        /// <summary>
        ///     Gets XmlNode specified by name
        /// </summary>
        /// <param name="n">XmlNode</param>
        /// <param name="NodeName">NodeName</param>
        /// <returns></returns>
        public static XmlNode GetXmlNodeByNameStart(XmlNode n, string NodeName)
        {
            int nCnt = n.ChildNodes.Count;

            for (int i = 0; i < nCnt; i++)
            {
                // Prefix match: asking for "PIN_" would return the first child named, for example,
                // PIN_NAME_3 or PIN_MODE_0, whichever comes first.
                if (n.ChildNodes[i].Name.StartsWith(NodeName))
                {
                    return n.ChildNodes[i];
                }
            }

            return null;
        }

        /// <summary>
        ///     Gets value of XmlNode specified by name
        /// </summary>
        /// <param name="n"></param>
        /// <param name="NodeName"></param>
        /// <returns></returns>
        public static string GetXmlNodeValueByName(XmlNode n, string NodeName)
        {
            // Returns null when the child is missing, and an empty string when the child exists
            // but has no text.
            return GetXmlNodeByName(n, NodeName) != null ? GetXmlNodeByName(n, NodeName).InnerText : null;
        }

        /// <summary>
        ///     Generic method for creation of new node
        /// </summary>
        /// <param name="ParentNode"></param>
        /// <param name="Name"></param>
        /// <returns></returns>
        public static XmlNode CreateXmlChild(XmlNode ParentNode, string Name)
        {
            // Always appends at the end without checking for an existing child of the same name,
            // so repeated calls create duplicates.
            XmlElement xmlElem = ParentNode.OwnerDocument.CreateElement(Name);
            return ParentNode.AppendChild(xmlElem);
        }

        /// <summary>
        ///     Gets view representation of text
        /// </summary>
        /// <param name="ReprString"></param>
        /// <returns></returns>
        public static view_repr GetReprByString(string ReprString)
        {
            // Case-insensitive, so "HEX", "Hex" and "hex" all give HEX_repr. Any other text gives
            // UNKNOWN_repr.
            string s = ReprString.ToLower();

            return (s == "hex") ? view_repr.HEX_repr
                : ((s == "bin") ? view_repr.BIN_repr
                : ((s == "dec") ? view_repr.DEC_repr : view_repr.UNKNOWN_repr));
        }

        /// <summary>
        ///     Gets string representation
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public static string GetRepString(view_repr r)
        {
            // The returned words round-trip through GetReprByString: "Bin" is lowered to "bin" and
            // maps back to BIN_repr.
            switch (r)
            {
                case view_repr.HEX_repr: return "Hex";
                case view_repr.BIN_repr: return "Bin";
                case view_repr.DEC_repr: return "Dec";
                default: break;
            }

            // Any other value gives "#unknown", which GetReprByString maps to UNKNOWN_repr.
            return @"#unknown";
        }

        /// <summary>
        ///     Snapshot type to String
        /// </summary>
        /// <param name="type">Snapshot_type</param>
        /// <returns>Type as XML string, empty string otherwise</returns>
        public static string SnapshotTypeToString(Snapshot_type type)
        {
            // These upper-case names are the same strings that StringToSnapshotType recognises, so
            // each listed type survives a write and a read.
            switch (type)
            {
                case Snapshot_type.SNTYPE_BOOL: return "BOOL";
                case Snapshot_type.SNTYPE_UINT16: return "UINT16";
                case Snapshot_type.SNTYPE_INT16: return "INT16";
                case Snapshot_type.SNTYPE_UINT32: return "UINT32";
                case Snapshot_type.SNTYPE_INT32: return "INT32";
                case Snapshot_type.SNTYPE_UINT64: return "UINT64";
                case Snapshot_type.SNTYPE_INT64: return "INT64";
                case Snapshot_type.SNTYPE_FLOAT: return "FLOAT";
                case Snapshot_type.SNTYPE_STRING: return "STRING";
                case Snapshot_type.SNTYPE_DOUBLE: return "DOUBLE";
                default: break;
            }

            // Any value not listed above is written as an empty string, which StringToSnapshotType
            // reads back as SNTYPE_UNKNOWN.
            return ""; // Nie powinno sie zdarzyc
        }

        /// <summary>
        ///     String to Snapshot_type
        /// </summary>
        /// <param name="str">String</param>
        /// <returns>Snapshot type, SNTYPE_UNKNOWN otherwise</returns>
        public static Snapshot_type StringToSnapshotType(string str)
        {
            // Null input gives SNTYPE_UNKNOWN instead of failing at ToUpper.
            if (str != null)
            {
                // Upper-casing first makes the match case-insensitive, so "int32" gives
                // SNTYPE_INT32.
                string sValue = str.ToUpper();

                return
                    (sValue == "BOOL") ? Snapshot_type.SNTYPE_BOOL :
                    ((sValue == "UINT16") ? Snapshot_type.SNTYPE_UINT16 :
                    ((sValue == "INT16") ? Snapshot_type.SNTYPE_INT16 :
                    ((sValue == "STRING") ? Snapshot_type.SNTYPE_STRING :
                    ((sValue == "INT32") ? Snapshot_type.SNTYPE_INT32 :
                    ((sValue == "UINT32") ? Snapshot_type.SNTYPE_UINT32 :
                    ((sValue == "INT64") ? Snapshot_type.SNTYPE_INT64 :
                    ((sValue == "UINT64") ? Snapshot_type.SNTYPE_UINT64 :
                    ((sValue == "FLOAT") ? Snapshot_type.SNTYPE_FLOAT :
                    ((sValue == "DOUBLE") ? Snapshot_type.SNTYPE_DOUBLE :
                    Snapshot_type.SNTYPE_UNKNOWN)))))))));
            }

            return Snapshot_type.SNTYPE_UNKNOWN;
        }

        /// <summary>
        ///     Zapis do XML listy snapshotow
        /// </summary>
        /// <param name="CollectionsCollection">CSnapshotContainer</param>
        /// <param name="CollectionsCollectionXmlNode">Xml Node</param>
        public static void SaveCollectionsCollectionToXml(List<CSnapshotContainer> CollectionsCollection, XmlNode CollectionsCollectionXmlNode)
        {
            // RemoveAll drops the target's existing children and attributes, so the output holds
            // only the given list. An empty list leaves the node empty.
            CollectionsCollectionXmlNode.RemoveAll();

            for (int i = 0; i < CollectionsCollection.Count; i++)
            {
                XmlElement xmlElem = CollectionsCollectionXmlNode.OwnerDocument.CreateElement("SNAPSHOTCONTAINER");
                XmlNode node = CollectionsCollectionXmlNode.AppendChild(xmlElem);
                CSnapshotContainer item = CollectionsCollection[i];

                // Each container is rebound to its new SNAPSHOTCONTAINER element, so a later
                // SaveContainer on it writes to this same place. SaveContainerToXml then fills the
                // element with a Name child and one SNAPSHOT child per item, in list order.
                item.MtvXmlNode = node;
                item.SaveContainerToXml(item.MtvXmlNode);
            }
        }   

        #region DISPOSE
        protected virtual void Dispose(bool disposing)
        {

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        #endregion
    }
}
