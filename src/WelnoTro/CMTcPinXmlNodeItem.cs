/*
 * Wraps the XML node that describes one pin, and keeps the pin's name, its "ix" index and a mode
 * read from the node's children. The node-taking constructor hands the node to Add. Add reads all
 * three values, and the mode is worked out last because GetType reads the node Add has just
 * stored. The default constructor leaves an empty item with no node, and a later call to Add fills
 * it.
 */
using System;
using System.Linq;
using System.Xml;

namespace WelnoTro
{
    /// <summary>
    ///     Obiekt reprezentujacy wezel XML z widoku Slave'a (z tabliy PIN DESCRIPTION),reprezentujacy
    ///     jeden pin
    /// </summary>
    public class CMTcPinXmlNodeItem : IDisposable
    {
        /// <summary>
        /// Filled by Add from the text of the first child whose local name starts with PIN_NAME.
        /// </summary>
        string sName;
        XmlNode oNode;
        PINNODETYPE eType;
        /// <summary>
        /// Parsed from the node's "ix" attribute in Add, and can later be overwritten through the
        /// Index setter.
        /// </summary>
        int index;

        /// <summary>
        ///     Basic constructor
        /// </summary>
        /// <param name="Node">XmlNode cointaining port information (from Slave.SaveToXML)</param>
        public CMTcPinXmlNodeItem(XmlNode Node)
        {
            // These defaults are overwritten by Add straight away, so they only matter for the
            // parameterless constructor.
            sName = "";
            oNode = null;
            eType = PINNODETYPE.UNKNOWN;

            Add(Node);
        }

        /// <summary>
        ///     Reads type of PIN type
        /// </summary>
        /// <returns>PINNODETYPE, UNKNOWN otherwise</returns>
        PINNODETYPE GetType()
        {
            // Only the first child whose name starts with PIN_MODE_ is used, and the loop breaks
            // after it whether or not its value matched.
            for (int n = 0; n < oNode.ChildNodes.Count; n++)
            {
                string name = oNode.ChildNodes.Item(n).Name;

                if (name.StartsWith("PIN_MODE_"))
                {
                    string value = oNode.ChildNodes.Item(n).InnerText;

                    // Index 9 is the character right after the nine-letter prefix PIN_MODE_, and
                    // it picks which value table applies. For example, PIN_MODE_1 with text "4"
                    // gives TMS_MODE, while PIN_MODE_2 with text "1" falls through to UNKNOWN.
                    switch (name[9])
                    {
                        case '0':
                            if (value == "1")
                                return PINNODETYPE.INPUT;
                            if (value == "2")
                                return PINNODETYPE.OUTPUT;
                            if (value == "3")
                                return PINNODETYPE.MIX;
                            break;

                        case '1':

                            if (value == "1")
                                return PINNODETYPE.INPUT;
                            if (value == "2")
                                return PINNODETYPE.OUTPUT;
                            if (value == "3")
                                return PINNODETYPE.MIX;
                            if (value == "4")
                                return PINNODETYPE.TMS_MODE;
                            break;

                        case '2':
                            if (value == "2")
                                return PINNODETYPE.OUTPUT;
                            break;

                        case 'Q':
                            if (value == "1")
                                return PINNODETYPE.INPUT;
                            if (value == "2")
                                return PINNODETYPE.OUTPUT;
                            if (value == "3")
                                return PINNODETYPE.MIX;
                            if (value == "4")
                                return PINNODETYPE.TMS_MODE;
                            break;

                        default: break;
                    }
                    break;
                }
            }

            // Reached when no child has the PIN_MODE_ prefix, or when the first such child holds a
            // value its table does not list.
            return PINNODETYPE.UNKNOWN;
        }

        /// <summary>
        ///     Default constructor
        /// </summary>
        public CMTcPinXmlNodeItem()
        {
            sName = "";
            oNode = null;
            eType = PINNODETYPE.UNKNOWN;
        }

        /// <summary>
        ///     Name of pin
        /// </summary>
        public string Name
        {
            get
            {
                return sName;
            }
        }

        /// <summary>
        ///     XmlNode for pin
        /// </summary>
        public XmlNode Node
        {
            get
            {
                return oNode;
            }
        }

        /// <summary>
        ///     Mode of pin
        /// </summary>
        public PINNODETYPE Type
        {
            get
            {
                return eType;
            }
        }

        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        /// <summary>
        ///     Adds current node to default node
        /// </summary>
        /// <param name="Node">Node</param>
        public void Add(XmlNode Node)
        {
            // Stored before the name search, so if the search throws, the item still refers to the
            // new node but keeps its old name, index and mode.
            oNode = Node;

            int nCnt = Node.ChildNodes.Count;
            bool bFound = false;

            for (int n = 0; n < nCnt; n++)
            {
                XmlNode child_node = Node.ChildNodes[n];

                // Matches on LocalName, so a namespace prefix is ignored here. GetType matches on
                // Name, which includes any prefix.
                if (child_node.LocalName.StartsWith("PIN_NAME"))
                {
                    sName = child_node.InnerText;
                    bFound = true;
                    break;
                }
            }

            // A node with no PIN_NAME child is rejected with a plain Exception.
            if (!bFound)
                throw new Exception("XmlNode name not found...");

            // If the "ix" attribute is missing, the indexer returns null and this line throws;
            // text that is not an integer makes int.Parse throw FormatException.
            index=int.Parse(Node.Attributes["ix"].InnerText.ToString());
            eType = GetType();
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
