/*
 * Builds the monitoring model for one device configuration. The constructor picks a template file
 * by matching the device type and version from the configuration XML. ReadTemplatesFile then loads
 * that template's resources and built-in snapshot groups into lists and containers. ReadSnapshots
 * reads or creates a user XML file next to the configuration, holding refresh settings, user
 * snapshot containers and custom id items. Methods that edit UserXml or its cached nodes
 * (PasteView, Save, SnapshotContainerDefaultValues, AddNewIdXmlItem) need ReadSnapshots to have
 * run first. Visibility conditions and alarm limits are XPath lookups into the configuration
 * document.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Data.OleDb;


namespace WelnoTro
{
    public partial class MonContainer
    {
        /// <summary>
        /// Static, so one value is shared by every MonContainer instance rather than held per
        /// configuration.
        /// </summary>
        public static SelectedNode SelectedTreeNode;

        public string UserSnapshotsFileName;
        public string MonDefinitionsFileName;

        //union//
        public XmlNode XmlSnapshotsContainerParentNode;
        /// <summary>
        /// Set by ReadSnapshots to the GENERAL element of the user document; SaveGeneralXmlNode
        /// writes the refresh fields back into it.
        /// </summary>
        public XmlNode XmlGeneralNode;
        /// <summary>
        /// Set by ReadSnapshots to the CUSTOM element, which it appends if the file lacks one;
        /// AddNewIdXmlItem adds ITEM children under it.
        /// </summary>
        public XmlNode XmlCustomDataNode;
        /// <summary>
        /// Set by ReadTemplatesFile to the template's BUILDINSNAPSHOTS element; it belongs to
        /// TemplateXml, not to the user document.
        /// </summary>
        public XmlNode XmlBuildInSnapshotsContainerParentNode;
        public XmlNode XmlFlowsNode;

        //general
        private string mtcFilename;
        private string deviceType;
        /// <summary>
        /// Chosen in the constructor by _getTemplateFilename. It stays null when the configuration
        /// file is not on disk or no template matches, and ReadTemplatesFile then returns false.
        /// </summary>
        private string templateFilename;
        /// <summary>
        /// The configuration path with its extension changed to .mtv; the user document is loaded
        /// from and saved to this path.
        /// </summary>
        private string snapshotsFilename;
        private string templateDirectory;

        //mtc configuration file
        private XmlDocument mtcFile;

        //BUILD IN SNAPSHOTS DATA COLLECTIONS
        public CSnapshotContainer BuildInSnapshots;
        /// <summary>
        /// Like the other built-in containers, filled from the matching template section by
        /// ReadTemplatesFile and emptied by ClearTemplateData.
        /// </summary>
        public CSnapshotContainer OneWireSnapshots;
        public CSnapshotContainer AnalogSnapshots;
        public CSnapshotContainer FlowSnapshots;
        public CSnapshotContainer RFIDSnapshots;


        /// <summary>
        /// Resource lists filled from the template's BINARY_INPUTS, BINARY_OUTPUTS, COUNTERS and
        /// ANALOG_INPUTS sections.
        /// </summary>
        public List<CBinaryIOItem> BinaryInputs;
        public List<CBinaryIOItem> BinaryOutputs;
        public List<CCounterItem> Counters;
        public List<CAIItem> AnalogInputs;

        //created and edited by user
        public List<CSnapshotContainer> UserSnapshots;

        //external software data
        public List<CIdXmlItem> IdXmlItems;

        //template xml file
        private XmlDocument TemplateXml;

        // xml file with user/application data - create and edit by programm
        private XmlDocument UserXml;

        //TREE VIEW NODES
        public TreeNode AnalogInputsNode;
        public TreeNode BinaryOutputsNode;
        public TreeNode BinaryInputsNode;
        public TreeNode CountersNode;
        public TreeNode SnapshotsNode;
        public TreeNode RootNode;
        public TreeNode BuildInSnapshotsNode;
        public TreeNode OneWireSnapshotsNode;
        public TreeNode FlowSnapshotsNode;
        public TreeNode AnalogSnapshotsNode;
        public TreeNode RFIDSnapshotsNode;

        public TreeNode ResourceNode;

        //global variables
        public bool AutoRefresh;
        /// <summary>
        /// Read from the user file with Convert.ToInt32 and written back as text by
        /// SaveGeneralXmlNode; a newly created user document starts at 60.
        /// </summary>
        public int RefreshInterval;
        /// <summary>
        /// Set from the template's GENERAL section; any text other than exactly Little or Mixed
        /// yields Big.
        /// </summary>
        public EndianType Endian;

        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Finds template that suits mtc file current version of firmware.
        /// </summary>
        /// <returns>Name of template file that fits device firmware version.</returns>
        private String _getTemplateFilename()
        {
            // Tries the most specific version first, then drops one dot segment at a time. With
            // type X1 and version 2.1.3, it tries X1.2.1.3.mtv, X1.2.1.mtv, X1.2.mtv and finally
            // X1.mtv, returning the first existing path or null.
            String name, path;
            XmlNode device;
            // Both lookups are dereferenced directly, so the configuration document must contain
            // MT_TYP and MT_VER elements.
            device = Mon_Utils.GetXmlNodeByName(mtcFile.DocumentElement, "MT_TYP");
            name = String.Concat(".", Mon_Utils.GetXmlNodeByName(mtcFile.DocumentElement, "MT_VER").InnerText);
                path = Path.Combine(templateDirectory, device.InnerText + name + ".mtv");
                if (!File.Exists(path))
                {
                    // When the last segment is removed, name becomes empty, the bare type file is
                    // checked, and the loop ends because no dot is left.
                    while (name.Contains("."))
                    {
                        name = name.Remove(name.LastIndexOf("."));
                        path = Path.Combine(templateDirectory, device.InnerText + name + ".mtv");
                        if (File.Exists(path)) break;
                    }
                }
            if (File.Exists(path)) return path;
            return null;

        }

        /////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Determine if resource (IO, Counter, AI) is dynamic name.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private String _getResourceName(XmlNode node)
        {
            String result;
            XmlNode namePath;
            XmlNode temp;

            // The NamePath child's value attribute is an XPath into the configuration document.
            // Its match overrides the static Name child, and without a NamePath or a match the
            // static Name is returned.
            namePath = Mon_Utils.GetXmlNodeByName(node, "NamePath");
            result = Mon_Utils.GetXmlNodeValueByName(node, "Name");
            if (namePath != null)
            {
                temp = mtcFile.SelectSingleNode(namePath.Attributes["value"].Value);
                if (temp != null)
                {
                    result = temp.InnerText;
                    // Every asterisk is replaced by the ix attribute of the matched node's parent.
                    // For example, text "Input *" under a parent with ix="3" becomes "Input 3".
                    // The parent must carry ix.
                    if (result.IndexOf("*") != -1)
                    {
                        String index = temp.ParentNode.Attributes["ix"].Value;
                        return result.Replace("*", index);
                    }
                    else
                        return result;
                }
            }
            return result;
        }

        /////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets Set Point for AI
        /// </summary>
        /// <param name="node">Xml Node</param>
        /// <param name="ai">AI / Flow</param>
        private void _fillALM(XmlNode node, CAIItem ai)
        {

            // Each of HI, HIHI, LO, LOLO and DBD holds an XPath into the configuration document,
            // not a number; _getALMValue resolves it.
            ai.Hi = _getALMValue(Mon_Utils.GetXmlNodeValueByName(node, "HI"));
            ai.HiHi = _getALMValue(Mon_Utils.GetXmlNodeValueByName(node, "HIHI"));
            ai.Lo = _getALMValue(Mon_Utils.GetXmlNodeValueByName(node, "LO"));
            ai.LoLo = _getALMValue(Mon_Utils.GetXmlNodeValueByName(node, "LOLO"));
            ai.Db = _getALMValue(Mon_Utils.GetXmlNodeValueByName(node, "DBD"));
        }

        /// <summary>
        /// Returns 0 when the path is absent, matches nothing or its text is not an integer. For
        /// example, "12" gives 12, while "12.5" or an empty text gives 0.
        /// </summary>
        private int _getALMValue(string xpath)
        {
            if (xpath == null) return 0;
            var temp = mtcFile.SelectSingleNode(xpath);
            if (temp == null) return 0;
            int result;
            return int.TryParse(temp.InnerText, out result) ? result : 0;
        }
        /// <summary>
        /// Saves XML General node
        /// </summary>
        private void SaveGeneralXmlNode()
        {
            // Writes the same Auto/Manual words that ReadGeneralXmlNode tests for. Missing
            // elements are skipped, not created.
            XmlNode node = Mon_Utils.GetXmlNodeByName(XmlGeneralNode, "Refresh");

            if (node != null)
            {
                node.InnerText = AutoRefresh?"Auto":"Manual";
            }

            node = Mon_Utils.GetXmlNodeByName(XmlGeneralNode, "RefreshInterval");
            if (node != null)
            {
                node.InnerText = RefreshInterval.ToString();
            }
        }


        /// <summary>
        /// Reads General node from template xml file, in present implementation endianness method.
        /// </summary>
        /// <param name="Node">General Node.</param>
        /// <returns></returns>
        public bool ReadTemplateGeneralXmlNode(XmlNode Node)
        {
            XmlNode node;

            // The Endian child is dereferenced without a check, and the comparison is
            // case-sensitive, so "little" selects Big.
            node = Mon_Utils.GetXmlNodeByName(Node, "Endian");
            if (node.InnerText == "Little") Endian = EndianType.Little;
            else if (node.InnerText == "Mixed") Endian = EndianType.Mixed;
            else Endian = EndianType.Big;


            // Always true, so ReadTemplatesFile never stops at the GENERAL section.
            return true;
        }


        /// <summary>
        /// Reads General node from user snapshots file. Note that in contrary to template xml, here there is info about user settings of autoRefresh and Refresh Time Interval.
        /// </summary>
        /// <param name="Node">General Node.</param>
        /// <returns></returns>
        public bool ReadGeneralXmlNode(XmlNode Node)
        {
            XmlNode node;

            node = Mon_Utils.GetXmlNodeByName(Node, "Refresh");
            if (node != null)
            {	//AutoRefresh=true means, that app periodically reads data from device
                // Only the exact text "Auto" enables refreshing; anything else, including "auto",
                // gives false.
                AutoRefresh = node.InnerText == "Auto";
            }

            node = Mon_Utils.GetXmlNodeByName(Node, "RefreshInterval");
            if (node != null)
            {
                // Convert.ToInt32 throws on non-numeric text, and ReadSnapshots does not catch it.
                RefreshInterval = Convert.ToInt32(node.InnerText);
            }
            return true;
        }

        public MonContainer(String TemplateDirectory, String MtcFilename, XmlDocument mtcfile)
        {
            BuildInSnapshots = new CSnapshotContainer();
            OneWireSnapshots = new CSnapshotContainer();
            AnalogSnapshots = new CSnapshotContainer();
            FlowSnapshots = new CSnapshotContainer();
            RFIDSnapshots = new CSnapshotContainer();
            BinaryInputs = new List<CBinaryIOItem>();
            BinaryOutputs = new List<CBinaryIOItem>();
            UserSnapshots = new List<CSnapshotContainer>();
            Counters = new List<CCounterItem>();
            AnalogInputs = new List<CAIItem>();
            IdXmlItems = new List<CIdXmlItem>();
            mtcFilename = MtcFilename;

            templateDirectory = TemplateDirectory;
            // mtcFile must be assigned before _getTemplateFilename runs, because that method reads
            // MT_TYP and MT_VER from it.
            mtcFile = mtcfile;
            // The template lookup only happens when the configuration file exists on disk.
            if (File.Exists(MtcFilename)) templateFilename = _getTemplateFilename();
            // For example, cfg/unit.mtc gives cfg/unit.mtv as the user file.
            snapshotsFilename = Path.ChangeExtension(MtcFilename, ".mtv");

            if ((mtcfile != null) && (MtcFilename != ""))
            {
                mtcFile = mtcfile;
            }
        }

        public void ReloadAll()
        {
        }

        public void ClearAll()
        {
            // Clears the template lists and user snapshot list only; IdXmlItems and the loaded XML
            // documents stay as they are.
            ClearTemplateData();
            UserSnapshots.Clear();
        }

        public void ClearTemplateData()
        {
            BinaryInputs.Clear();
            BinaryOutputs.Clear();
            Counters.Clear();
            AnalogInputs.Clear();
            BuildInSnapshots.Clear();
            OneWireSnapshots.Clear();
            AnalogSnapshots.Clear();
            FlowSnapshots.Clear();
            RFIDSnapshots.Clear();
        }

        public void ClearUserData()
        {
            UserSnapshots.Clear();
        }

        /// <summary>
        /// Reads multiple user defined snapshot containers.
        /// </summary>
        /// <param name="Node">SnapshotsStart node.</param>
        /// <returns></returns>
        public bool ReadSnapshotsXmlNode(XmlNode Node)
        {
            // Rebuilds the list from scratch, so earlier container objects are dropped; only
            // SNAPSHOTCONTAINER children become containers.
            UserSnapshots.Clear();
            for (int i = 0; i < Node.ChildNodes.Count; i++)
            {
                XmlNode node = Node.ChildNodes[i];
                if (node.Name == "SNAPSHOTCONTAINER")
                {
                    CSnapshotContainer xms = new CSnapshotContainer();
                    UserSnapshots.Add(xms);
                    // The container keeps its XML element so later edits can be written into the
                    // user document.
                    xms.MtvXmlNode = node;
                    for (int k = 0; k < node.ChildNodes.Count; k++)
                    {
                        XmlNode node2 = node.ChildNodes[k];
                        if (node2.Name == "Name")
                        {
                            xms.Name = node2.InnerText;
                        }

                        // Every child, including Name, is passed on to ReadSnapshotXmlNode, which
                        // decides what to take from it.
                        ReadSnapshotXmlNode(node2, xms);
                    }
                }
            }


            return true;
        }

        /// <summary>
        /// Add snapshot container created by user.
        /// </summary>
        /// <param name="cs">Snapshot container.</param>
        public void AddSnapshotContainer(CSnapshotContainer cs)
        {
            // Only adds to the list; no XML element is created here, unlike
            // SnapshotContainerDefaultValues.
            UserSnapshots.Add(cs);
        }

        /// <summary>
        /// Pastes snapshot container.
        /// </summary>
        /// <param name="clip">Snapshot container.</param>
        public void PasteView(CClipboardView clip)
        {
            // Assigning InnerXml reparses and replaces all children of SNAPSHOTS, which detaches
            // the elements that existing containers point to. Saving and calling ReadSnapshots
            // rebuilds UserSnapshots against the new nodes.
            XmlSnapshotsContainerParentNode.InnerXml += "<SNAPSHOTCONTAINER>" + clip.ViewBody + "</SNAPSHOTCONTAINER>";
            UserXml.Save(snapshotsFilename);
            ReadSnapshots();
        }

        /// <summary>
        /// Set Up default values of snapshot container
        /// </summary>
        /// <param name="sc">Snapshot container</param>
        public void SnapshotContainerDefaultValues(CSnapshotContainer sc, string defaultContainerName)
        {

            // The number is the current container count; for example, "View" with two existing
            // containers gives "View 2". It is not checked against existing names.
            string name = string.Format("{0} {1}", defaultContainerName, UserSnapshots.Count);
            sc.Name = name;

            // Builds a SNAPSHOTCONTAINER with a Name child under SNAPSHOTS, the same shape that
            // ReadSnapshotsXmlNode reads back.
            XmlNode node = Mon_Utils.CreateXmlChild(XmlSnapshotsContainerParentNode, "SNAPSHOTCONTAINER");
            Mon_Utils.CreateXmlChild(node, "Name").InnerText = name;

            sc.MtvXmlNode = node;

            // Writes the whole user document at once; sc itself is not added to UserSnapshots
            // here.
            this.Save();
        }


        /// <summary>
        /// Sets all Error flags to true.
        /// </summary>
        public void SetAllAsError()
        {
            // Clears NoError on every binary input, built-in container item, user container item,
            // binary output, counter and analog input; IdXmlItems are not touched.
            foreach (CBinaryIOItem item in BinaryInputs)
            {
                item.NoError = false;
            }

            for (int i = 0; i < BuildInSnapshots.Count; i++)
            {
                BuildInSnapshots.Item(i).NoError = false;
            }

            for (int i = 0; i < OneWireSnapshots.Count; i++)
            {
                OneWireSnapshots.Item(i).NoError = false;
            }
            for (int i = 0; i < AnalogSnapshots.Count; i++)
            {
                AnalogSnapshots.Item(i).NoError = false;
            }
            for (int i = 0; i < FlowSnapshots.Count; i++)
            {
                FlowSnapshots.Item(i).NoError = false;
            }
            for (int i = 0; i < RFIDSnapshots.Count; i++)
            {
                RFIDSnapshots.Item(i).NoError = false;
            }


            foreach (CSnapshotContainer item in UserSnapshots)
            {
                CSnapshotContainer container;
                container = item;
                for (int i = 0; i < container.Count; i++)
                {
                    container.Item(i).NoError = false;
                }
            }

            foreach (CBinaryIOItem item in BinaryOutputs)
            {
                item.NoError = false;
            }

            foreach (CCounterItem item in Counters)
            {
                item.NoError = false;
            }

            foreach (CAIItem item in AnalogInputs)
            {
                item.NoError = false;
            }
        }


        /// <summary>
        /// Visible when any SHOWWHEN child holds a true condition. A resource with no SHOWWHEN is
        /// hidden, and any exception also gives false.
        /// </summary>
        public bool IsResourceVisible(XmlNode resourceNode)
        {
            try
            {
                foreach (XmlNode node in resourceNode.ChildNodes)
                {
                    if (node.Name == "SHOWWHEN")
                    {
                        if (IsConditionTrue(node)) return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Acts as an OR over CON children, each of which is an AND over its PARAMETER children. A
        /// CON passes only if every PARAMETER PATH matches a node under the configuration's root; a
        /// CON with no PARAMETER passes.
        /// </summary>
        public bool IsConditionTrue(XmlNode conditionNode)
        {
            XmlElement root = mtcFile.DocumentElement;

            foreach (XmlNode node in conditionNode.ChildNodes)
            {
                if (node.Name == "CON")
                {
                    bool isConditionTrue;
                    isConditionTrue = true;
                    foreach (XmlNode node2 in node.ChildNodes)
                    {
                        if (node2.Name == "PARAMETER")
                        {
                            String path = node2.Attributes["PATH"].Value;
                            // Only existence is tested, not the matched node's value; a missing
                            // PATH attribute throws, which IsResourceVisible turns into false.
                            if (root.SelectSingleNode(path) == null)
                            {
                                isConditionTrue = false;
                                break;
                            }
                        }
                    }
                    if (isConditionTrue) return true;
                }

            }
            return false;
        }

        public void ReadSnapshots()
        {
            // A fresh document on each call, so nodes cached from an earlier load belong to the
            // old document.
            UserXml = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            UserXml.XmlResolver = null;
            UserSnapshots.Clear();
            if (!File.Exists(snapshotsFilename))
            {
                // Used when no user file exists yet; it stays in memory until Save writes it out.
                string template = @"<?xml version=""1.0"" encoding=""UTF-8""?>" +
                                  @"<mt:MON xmlns:mt=""http://www.vendor.example"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xsi:noNamespaceSchemaLocation=""a2.xsd"">" +
                                  "<GENERAL>" +
                                  "<Refresh>Manual</Refresh>" +
                                  "<RefreshInterval>60</RefreshInterval>" +
                                  "</GENERAL><SNAPSHOTS>" +
                                  "</SNAPSHOTS>" +
                                   "<CUSTOM>" +
                                   "</CUSTOM>" +
                                  "</mt:MON>";

                UserXml.InnerXml = template;
            }
            else
            {
                UserXml.Load(snapshotsFilename);
            }
            // Iterating as XmlElement means every child of the root must be an element, otherwise
            // the cast throws.
            foreach (XmlElement xn in UserXml.DocumentElement.ChildNodes)
            {
                if (xn.Name == "GENERAL")
                {
                    XmlGeneralNode = xn;
                    ReadGeneralXmlNode(xn);
                }
                else if (xn.Name == "SNAPSHOTS")
                {
                    XmlSnapshotsContainerParentNode = xn;
                    if (ReadSnapshotsXmlNode(xn))
                    {
                    }
                }
                else if (xn.Name == "CUSTOM")
                {
                    XmlCustomDataNode = xn;
                    ReadCustomXmlNode(xn);
                }
            }
            // Appends a CUSTOM element when none was found, so AddNewIdXmlItem has a parent; this
            // only changes the in-memory document.
            if (XmlCustomDataNode == null)
            {
                XmlNode node = UserXml.DocumentElement.OwnerDocument.CreateElement("CUSTOM");
                UserXml.DocumentElement.AppendChild(node);
                XmlCustomDataNode = node;
            }
        }

        public bool ReadTemplatesFile()
        {
            TemplateXml = new XmlDocument();
            TemplateXml.XmlResolver = null;
            // Lists are cleared first, so a failed or missing template leaves them empty or partly
            // filled.
            ClearTemplateData();
            if ((templateFilename != null) && (File.Exists(templateFilename)))
            {
                TemplateXml.Load(this.templateFilename);
                // Sections are dispatched by element name and unknown names are ignored. The first
                // reader that returns false aborts, leaving sections read before it loaded.
                for (int i = 0; i < TemplateXml.DocumentElement.ChildNodes.Count; i++)
                {
                    XmlNode node = TemplateXml.DocumentElement.ChildNodes[i];
                    if (node.Name == "GENERAL")
                    {
                        if (!ReadTemplateGeneralXmlNode(node))
                        {
                            return false;
                        }
                    }
                    else if (node.Name == "BINARY_INPUTS")
                    {
                        if (!ReadBinaryInputsXmlNode(node))
                        {
                            return false;
                        }
                    }
                    else if (node.Name == "BINARY_OUTPUTS")
                    {
                        if (!ReadBinaryOutputsXmlNode(node))
                        {
                            return false;
                        }
                    }
                    else if (node.Name == "COUNTERS")
                    {
                        if (!ReadCountersXmlNode(node))
                        {
                            return false;
                        }
                    }
                    else if (node.Name == "ANALOG_INPUTS")
                    {
                        if (!ReadAnalogInputsXmlNode(node))
                        {
                            return false;
                        }
                    }
                    else if (node.Name == "BUILDINSNAPSHOTS")
                    {
                        XmlBuildInSnapshotsContainerParentNode = node;
                        BuildInSnapshots.Clear();
                        if (!ReadBuildinSnapshotsXmlNode(node, BuildInSnapshots))
                        {
                            return false;
                        }
                    }
                    else if (node.Name == "FLOWSNAPSHOTS")
                    {
                        FlowSnapshots.Clear();
                        if (!ReadFlowSnapshotsXmlNode(node, FlowSnapshots))
                        {
                            return false;
                        }
                    }
                    else if (node.Name == "RFIDSNAPSHOTS")
                    {
                        RFIDSnapshots.Clear();
                        if (!ReadRFIDSnapshotsXmlNode(node, RFIDSnapshots))
                        {
                            return false;
                        }
                    }
                    else if (node.Name == "ONEWIRESNAPSHOTS")
                    {
                        OneWireSnapshots.Clear();
                        if (!ReadOneWireSnapshotsXmlNode(node, OneWireSnapshots))
                        {
                            return false;
                        }
                    }
                    else if (node.Name == "ANALOGSNAPSHOTS")
                    {
                        AnalogSnapshots.Clear();
                        if (!ReadAnalogSnapshotsXmlNode(node, AnalogSnapshots))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else return false;
        }


        public void Save()
        {
            try
            {
                // The refresh fields must be copied into the XML before writing, or the file would
                // keep the old settings.
                SaveGeneralXmlNode();
                // A save failure is shown to the user; the caller goes on.
                UserXml.Save(snapshotsFilename);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        public bool IsStringPositive(string s)
        {
            // Case-insensitive through ToLower. For example, "Yes", "TRUE" and "1" are positive,
            // while "on" and "" are not; a null string throws.
            s = s.ToLower();
            return ((s == "yes") || (s == "true") || (s == "1"));
        }

        public void SortBIList(List<CBinaryIOItem> list)
        {
            // Bubble sort in place by ascending Address, repeating passes until one makes no swap.
            // Equal addresses are never swapped, so their order is kept. For example, 5,2,9,1
            // becomes 2,5,1,9, then 2,1,5,9, then 1,2,5,9, and a fourth pass ends it.
            int n = list.Count;
            CBinaryIOItem temp;
            bool end;
            do
            {
                // Despite its name, end is set to true when a swap happened, which requests
                // another pass.
                end = false;
                for (int i = 0; i < n - 1; i++)
                {
                    if (list[i].Address > list[i + 1].Address)
                    {
                        temp = list[i];
                        list[i] = list[i + 1];
                        list[i + 1] = temp;
                        end = true;
                    }
                }
            }
            while (end);
        }


        public CIdXmlItem AddNewIdXmlItem(ValueType id)
        {
            // Appends a new ITEM under CUSTOM in the user document; it reaches disk only on Save.
            XmlNode node = XmlCustomDataNode.OwnerDocument.CreateElement("ITEM");
            XmlCustomDataNode.AppendChild(node);
            CIdXmlItem item;
            XmlAttribute attId = XmlCustomDataNode.OwnerDocument.CreateAttribute("id");
            // The doubled braces are escapes, so the id is wrapped in literal braces; for example,
            // 42 becomes "{42}".
            attId.Value = String.Format("{{{0}}}", id);
            node.Attributes.Append(attId);
            item = new CIdXmlItem(id, node);
            IdXmlItems.Add(item);
            return item;
        }

        public void SaveStatusToXml(ValueType id, String truestr, String falsestr)
        {
            XmlNode node;
            XmlNode nStatus;
            XmlNode nTrue;
            XmlNode nFalse;

            // Reuses the item for this id if there is one. Otherwise it creates one with a STATUS
            // skeleton, so the True and False lookups below find their elements.
            CIdXmlItem item = _getIdXmlItem(id);
            if (item == null)
            {
                item = AddNewIdXmlItem(id);
                item.Node.InnerXml = "<STATUS><True>True</True><False>False</False></STATUS>";
            }
            node = item.Node;
            nStatus = Mon_Utils.GetXmlNodeByName(node, "STATUS");
            nTrue = Mon_Utils.GetXmlNodeByName(nStatus, "True");
            nFalse = Mon_Utils.GetXmlNodeByName(nStatus, "False");
            // Only the in-memory document changes; Save writes it to the user file.
            nTrue.InnerText = truestr;
            nFalse.InnerText = falsestr;
        }



    }
}
