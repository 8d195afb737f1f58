/*
 * Builds the container's resource and parameter lists from template and user-file XML. Each reader
 * walks a node's children, skips any that _isResourceShown rejects, and fills one item per child
 * from named child values, using defaults where a value is missing. Binary inputs and outputs
 * share one loop and are sorted once filled. The five parameter groups share _readSnapshotGroup,
 * which passes each child to ReadSnapshotXmlNode. ReadCustomXmlNode must run after the user's
 * parameters are read: it rebuilds the id index that _readStatus consults, then re-reads the
 * status names of every user parameter so that names kept in CUSTOM take precedence.
 */
using System;
using System.Globalization;
using System.Xml;
using MT_um;

namespace WelnoTro
{
    /// <summary>
    ///     Odczyt szablonu urzadzenia (.mtv w katalogu szablonow) i pliku uzytkownika (.mtv obok .mtc).
    /// </summary>
    public partial class MonContainer
    {
        /// <summary>
        /// A resource is read unless a SHOWWHEN block of its own hides it.
        /// </summary>
        private bool _isResourceShown(XmlNode node)
        {
            // Non-element children such as XML comments or whitespace are never read. Because of
            // the short-circuit ||, IsResourceVisible is only evaluated when the node has its own
            // SHOWWHEN child.
            return node.NodeType == XmlNodeType.Element &&
                   (Mon_Utils.GetXmlNodeByName(node, "SHOWWHEN") == null || IsResourceVisible(node));
        }

        /// <summary>
        /// Id of a resource or parameter: the "id" attribute, "{guid}"; null without a valid one.
        /// </summary>
        private static ValueType _readId(XmlNode node)
        {
            Guid id;
            XmlAttribute attribute = node.Attributes == null ? null : node.Attributes["id"];
            // Guid.TryParse accepts the braced form and the other standard layouts. The Guid is
            // returned boxed so that null can stand for a missing or unparsable id, which
            // _readStatus and _getIdXmlItem test for.
            if (attribute != null && Guid.TryParse(attribute.Value, out id))
                return id;
            return null;
        }

        private static uint _readAddress(XmlNode node)
        {
            // A missing Address yields null, which Convert.ToUInt32 turns into 0. Text that is not
            // a decimal number throws FormatException and ends the caller's whole reading loop.
            return Convert.ToUInt32(Mon_Utils.GetXmlNodeValueByName(node, "Address"));
        }

        /// <summary>
        /// Status names of a node's STATUS child; names kept by id in the user's CUSTOM section win.
        /// </summary>
        private void _readStatus(XmlNode node, ValueType id, ref string trueName, ref string falseName)
        {
            // With a null id, or an id not listed in CUSTOM, the resource's own STATUS is used.
            // When a CUSTOM item matches, only its STATUS is consulted, and if it has none the
            // names stay unchanged.
            CIdXmlItem custom = id == null ? null : _getIdXmlItem(id);
            XmlNode status = Mon_Utils.GetXmlNodeByName(custom != null ? custom.Node : node, "STATUS");
            if (status == null)
                return;
            // Each name is replaced only when present, so a STATUS with just True keeps the
            // incoming False name.
            trueName = Mon_Utils.GetXmlNodeValueByName(status, "True") ?? trueName;
            falseName = Mon_Utils.GetXmlNodeValueByName(status, "False") ?? falseName;
        }

        private bool _readBinaryIOList(XmlNode Node, System.Collections.Generic.List<CBinaryIOItem> list)
        {
            foreach (XmlNode node in Node.ChildNodes)
            {
                if (!_isResourceShown(node))
                    continue;
                CBinaryIOItem item = new CBinaryIOItem();
                item.Node = node;
                item.Id = _readId(node);
                item.Name = _getResourceName(node);
                item.FriendlyName = Mon_Utils.GetXmlNodeValueByName(node, "FriendlyName") ?? "";
                item.Address = _readAddress(node);
                // Properties cannot be passed by ref, so the names go through locals and are
                // written back. The item's default names remain when no STATUS supplies one.
                string t = item.StatusName_true, f = item.StatusName_false;
                _readStatus(node, item.Id, ref t, ref f);
                item.StatusName_true = t;
                item.StatusName_false = f;
                list.Add(item);
            }
            // Sorting runs once after the loop, over the whole list, including any items already
            // in it from an earlier call.
            SortBIList(list);
            return true;
        }

        public bool ReadBinaryInputsXmlNode(XmlNode Node)
        {
            return _readBinaryIOList(Node, BinaryInputs);
        }

        public bool ReadBinaryOutputsXmlNode(XmlNode Node)
        {
            return _readBinaryIOList(Node, BinaryOutputs);
        }

        private static view_repr _readRepr(XmlNode node)
        {
            string repr = Mon_Utils.GetXmlNodeValueByName(node, "Representation");
            // No Representation child means decimal display.
            return repr == null ? view_repr.DEC_repr : Mon_Utils.GetReprByString(repr);
        }

        public bool ReadCountersXmlNode(XmlNode Node)
        {
            foreach (XmlNode node in Node.ChildNodes)
            {
                if (!_isResourceShown(node))
                    continue;
                CCounterItem item = new CCounterItem();
                item.Node = node;
                item.Id = _readId(node);
                item.Name = _getResourceName(node);
                item.FriendlyName = Mon_Utils.GetXmlNodeValueByName(node, "FriendlyName") ?? "";
                item.Address = _readAddress(node);
                // Width defaults to 2 when absent; non-numeric text throws FormatException.
                item.Width = Convert.ToInt32(Mon_Utils.GetXmlNodeValueByName(node, "Width") ?? "2");
                item.Repr = _readRepr(node);
                Counters.Add(item);
            }
            return true;
        }

        public bool ReadAnalogInputsXmlNode(XmlNode Node)
        {
            foreach (XmlNode node in Node.ChildNodes)
            {
                if (!_isResourceShown(node))
                    continue;
                CAIItem item = new CAIItem();
                item.Node = node;
                item.Id = _readId(node);
                item.Name = _getResourceName(node);
                item.FriendlyName = Mon_Utils.GetXmlNodeValueByName(node, "FriendlyName") ?? "";
                item.Address = _readAddress(node);
                item.Repr = _readRepr(node);
                // A missing Signed value is passed as an empty string, so IsStringPositive decides
                // what its absence means.
                item.Signed = IsStringPositive(Mon_Utils.GetXmlNodeValueByName(node, "Signed") ?? "");
                _fillALM(node, item);
                AnalogInputs.Add(item);
            }
            return true;
        }

        /// <summary>
        /// Reads one parameter, the mirror of CSnapshotItem.SaveToXml, into the container. Other
        /// elements (the container's Name) are passed over.
        /// </summary>
        public bool ReadSnapshotXmlNode(XmlNode Node, CSnapshotContainer Container)
        {
            // Only SNAPSHOT elements become parameters. _readSnapshotGroup ignores this false
            // result, so other children are simply skipped.
            if (Node.Name != "SNAPSHOT")
                return false;

            CSnapshotItem item = new CSnapshotItem();
            item.Node = Node;
            item.Id = _readId(Node);
            item.Name = Mon_Utils.GetXmlNodeValueByName(Node, "Name") ?? "";
            item.Address = _readAddress(Node);
            item.Repr = _readRepr(Node);
            item.Space = Convert.ToInt32(Mon_Utils.GetXmlNodeValueByName(Node, "Space") ?? "2");
            // Type before the mask: the mask is clipped to the type's width.
            item.Type = Mon_Utils.StringToSnapshotType(Mon_Utils.GetXmlNodeValueByName(Node, "Type"));
            item.HexAddress = IsStringPositive(Mon_Utils.GetXmlNodeValueByName(Node, "ShowAddAsHex") ?? "");
            string mask = Mon_Utils.GetXmlNodeValueByName(Node, "Mask");
            // MaskString is only set when a Mask is present; otherwise the item keeps its default
            // mask.
            if (mask != null)
                item.MaskString = mask;
            // Multi is parsed with the invariant culture, so a dot is the decimal separator
            // whatever the system locale, e.g. "0.1" reads as 0.1.
            string multi = Mon_Utils.GetXmlNodeValueByName(Node, "Multi");
            if (multi != null)
                item.Multi = Double.Parse(multi, CultureInfo.InvariantCulture);
            // The parameter's own names; those kept in CUSTOM are given by ReadCustomXmlNode, which follows.
            string t = item.StatusName_true, f = item.StatusName_false;
            _readStatus(Node, null, ref t, ref f);
            item.StatusName_true = t;
            item.StatusName_false = f;
            item.NoError = false;
            Container.Add(item);
            return true;
        }

        private bool _readSnapshotGroup(XmlNode Node, CSnapshotContainer Container)
        {
            foreach (XmlNode node in Node.ChildNodes)
            {
                if (_isResourceShown(node))
                    ReadSnapshotXmlNode(node, Container);
            }
            // The result is true whether or not any child was a SNAPSHOT. The five public group
            // readers differ only in the container they pass.
            return true;
        }

        public bool ReadBuildinSnapshotsXmlNode(XmlNode Node, CSnapshotContainer Container)
        {
            return _readSnapshotGroup(Node, Container);
        }

        public bool ReadFlowSnapshotsXmlNode(XmlNode Node, CSnapshotContainer Container)
        {
            return _readSnapshotGroup(Node, Container);
        }

        public bool ReadRFIDSnapshotsXmlNode(XmlNode Node, CSnapshotContainer Container)
        {
            return _readSnapshotGroup(Node, Container);
        }

        public bool ReadOneWireSnapshotsXmlNode(XmlNode Node, CSnapshotContainer Container)
        {
            return _readSnapshotGroup(Node, Container);
        }

        public bool ReadAnalogSnapshotsXmlNode(XmlNode Node, CSnapshotContainer Container)
        {
            return _readSnapshotGroup(Node, Container);
        }

        /// <summary>
        /// Reads the ITEMs that the user file's CUSTOM section keeps by id, and gives their status
        /// names to the user's parameters read before it.
        /// </summary>
        public bool ReadCustomXmlNode(XmlNode Node)
        {
            // The index is rebuilt on each call, so a second CUSTOM section replaces the first
            // rather than adding to it.
            IdXmlItems.Clear();
            foreach (XmlNode node in Node.ChildNodes)
            {
                // Only ITEM children with a valid id are indexed. Duplicate ids are all added, but
                // _getIdXmlItem returns the first.
                ValueType id = node.Name == "ITEM" ? _readId(node) : null;
                if (id != null)
                    IdXmlItems.Add(new CIdXmlItem(id, node));
            }
            // ReadSnapshotXmlNode passed a null id and so saw no CUSTOM entries; each user
            // parameter is re-read here with its id.
            foreach (CSnapshotContainer container in UserSnapshots)
            {
                for (int i = 0; i < container.Count; i++)
                {
                    CSnapshotItem item = container.Item(i);
                    string t = item.StatusName_true, f = item.StatusName_false;
                    _readStatus(item.Node, item.Id, ref t, ref f);
                    item.StatusName_true = t;
                    item.StatusName_false = f;
                }
            }
            return true;
        }

        private CIdXmlItem _getIdXmlItem(ValueType id)
        {
            foreach (CIdXmlItem item in IdXmlItems)
            {
                // object.Equals compares the boxed Guids by value; the search is linear and the
                // first match wins.
                if (Equals(id, item.Id))
                    return item;
            }
            return null;
        }
    }
}
