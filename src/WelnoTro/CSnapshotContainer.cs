using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace WelnoTro
{
    /// <summary>
    ///     Class for collection of snapshots
    /// </summary>
    public class CSnapshotContainer : IDisposable
    {
        #region Variables

        /// <summary>
        ///     Arraylist of snapshots;
        /// </summary>
        ArrayList SnapshotsList;

        /// <summary>
        ///     Name of snapshot container
        /// </summary>
        string sName;

        /// <summary>
        ///     Snapshot XML Node (in View)
        /// </summary>
        XmlNode oXmlNode;
        #endregion

        #region Constructor

        /// <summary>
        ///     Basic contructor
        /// </summary>
        public CSnapshotContainer()
        {
            // Starts empty; Name and MtvXmlNode stay null until set, so SaveContainer needs
            // MtvXmlNode assigned first.
            SnapshotsList = new ArrayList();
        }

        #endregion

        #region Public members

        /// <summary>
        ///     Gets count of snaphots in collection
        /// </summary>
        public int Count
        {
            get
            {
                return SnapshotsList.Count;
            }
        }

        /// <summary>
        ///     Gets or saves name of snapshot collection
        /// </summary>
        public string Name
        {
            get
            {
                return sName;
            }
            set
            {
                sName = value;
            }
        }

        /// <summary>
        ///     Gets or sets XML NODE of view (if exists)
        /// </summary>
        public XmlNode MtvXmlNode
        {
            get
            {
                return oXmlNode;
            }
            set
            {
                oXmlNode = value;
            }
        }

        /// <summary>
        ///     Indexer (get)
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.IndexerName("ItemAt")]
        public CSnapshotItem this[int index]
        {
            get
            {
                // Returns null rather than throwing if the slot holds something other than a
                // CSnapshotItem; an out-of-range index throws ArgumentOutOfRangeException.
                return SnapshotsList[index] as CSnapshotItem;
            }
        }

        /// <summary>
        ///     GetItem by index (get)
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public CSnapshotItem Item(int n)
        {
            return SnapshotsList[n] as CSnapshotItem;
        }

        /// <summary>
        ///     Removes item from snapshot collection
        /// </summary>
        /// <param name="item"></param>
        public void Remove(CSnapshotItem item)
        {
            for (int i = 0; i < SnapshotsList.Count; i++)
            {
                // Matches by reference, and only the first occurrence is removed if the same item
                // was added twice.
                if ((SnapshotsList[i] as CSnapshotItem) == item)
                {
                    SnapshotsList.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        ///     Removes item from snapshot collection by index
        /// </summary>
        /// <param name="n"></param>
        public void Remove(int n)
        {
            SnapshotsList.RemoveAt(n);
        }

        /// <summary>
        ///     Removes all itens from snapshot collection
        /// </summary>
        public void Clear()
        {
            // Removes one element at a time from the front; the end state is the same as an empty
            // list.
            if (SnapshotsList.Count > 0)
            {
                do
                {
                    SnapshotsList.RemoveAt(0);
                } while (SnapshotsList.Count > 0);
            }
        }

        /// <summary>
        ///     Adds item to snapshot collection
        /// </summary>
        /// <param name="item"></param>
        /// <returns>Added object</returns>
        public CSnapshotItem Add(CSnapshotItem item)
        {
            SnapshotsList.Add(item);
            return item;
        }

        /// <summary>
        ///     Inserts snapshot object in specified place
        /// </summary>
        /// <param name="item"></param>
        /// <param name="InPlaceTo"></param>
        /// <returns>Added object, NULL otherwise</returns>
        public CSnapshotItem Insert(CSnapshotItem item, CSnapshotItem InPlaceTo)
        {
            int index = -1;

            for (int i = 0; i < SnapshotsList.Count; i++)
            {
                // No break, so when InPlaceTo appears more than once the last match wins; the new
                // item lands before it, e.g. list [A,B,C] with InPlaceTo B gives [A,X,B,C].
                index = (SnapshotsList[i] as CSnapshotItem) == InPlaceTo ? i : index;
            }

            // A null return means InPlaceTo was not found and the list is unchanged.
            if (index == -1)
                return null;

            SnapshotsList.Insert(index, item);

            return item;
        }

        /// <summary>
        ///     Check is snapshot object exists in collection
        /// </summary>
        /// <param name="item"></param>
        /// <returns>true if exists</returns>
        public bool Exists(CSnapshotItem item)
        {
            for (int i = 0; i < SnapshotsList.Count; i++)
            {
                if ((SnapshotsList[i] as CSnapshotItem) == item)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Checks if item exists in current collection
        /// </summary>
        /// <param name="CheckName">Name of checked snapshot</param>
        /// <returns></returns>
        public bool Exists(string CheckName)
        {
            // Comparison ignores case but uses the current culture's lowercasing; CheckName and
            // every item Name must be non-null or this throws.
            string test_name = CheckName.ToLower();

            for (int i = 0; i < SnapshotsList.Count; i++)
            {
                if ((SnapshotsList[i] as CSnapshotItem).Name.ToLower() == test_name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Moves snapshot to otrher place
        /// </summary>
        /// <param name="Item">Moved item</param>
        /// <param name="InplaceItem">Indicated place</param>
        /// <returns>true if operation successes</returns>
        public bool Move(CSnapshotItem Item, CSnapshotItem InplaceItem)
        {
            int Index = GetIndex(Item);
            int Index_to = GetIndex(InplaceItem);
            // Direction is taken before removal, because removing Item shifts every later index
            // down by one.
            bool MoveForward = Index_to > Index;

            // Moving an item onto itself, or involving an item that is not in the list, leaves the
            // list untouched and returns false.
            if ((Index > -1) && (Index_to > -1) && (Index != Index_to))
            {
                SnapshotsList.Remove(Item);

                // Uaktualnienie indeksu, ze wzgledu na usuniecie elementu :-)
                Index_to = GetIndex(InplaceItem);

                // Forward moves place Item after the target and backward moves place it before, so
                // Item always takes the target's old position. E.g. [A,B,C,D] moving A to C gives
                // [B,C,A,D], and moving D to B gives [A,D,B,C].
                if (MoveForward)
                {
                    int new_indexto = Index_to + 1;
                    // When the target is now last, Add is used because Insert at Count would
                    // append as well; both give the same result.
                    if (new_indexto == SnapshotsList.Count)
                    {
                        SnapshotsList.Add(Item);
                    }
                    else
                    {
                        SnapshotsList.Insert(new_indexto, Item);
                    }
                }
                else
                {
                    SnapshotsList.Insert(Index_to, Item);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        ///     Gets index of snapshot object in collection
        /// </summary>
        /// <param name="item"></param>
        /// <returns>-1 if not found, otherwise index</returns>
        public int GetIndex(CSnapshotItem item)
        {
            for (int i = 0; i < SnapshotsList.Count; i++)
                if (SnapshotsList[i] == item)
                    return i;
            return -1;
        }

        /// <summary>
        ///     Updates XML representation of snapshot container
        /// </summary>
        public void SaveContainer()
        {
            SaveContainerToXml(oXmlNode);
        }

        /// <summary>
        ///     Writes snapshot container data to indicated XML node
        /// </summary>
        /// <param name="node"></param>
        public void SaveContainerToXml(XmlNode node)
        {
            // An empty name is only traced and not rejected, so an empty Name element is still
            // written.
            if (string.IsNullOrEmpty(sName))
                System.Diagnostics.Trace.WriteLine("Pusta nazwa!");

            // Wipes all children and attributes of the node, so the container is written from
            // scratch each time. The Name child always comes first and is followed by one SNAPSHOT
            // child per item, in list order.
            node.RemoveAll();

            XmlNode snapshotNameNode = Mon_Utils.CreateXmlChild(node, "Name");
            snapshotNameNode.InnerText = sName;

            for (int i = 0; i < SnapshotsList.Count; i++)
            {
                CSnapshotItem item = SnapshotsList[i] as CSnapshotItem;

                XmlNode itemnode = Mon_Utils.CreateXmlChild(node, "SNAPSHOT");
                // A null or non-CSnapshotItem entry makes item null here and throws
                // NullReferenceException, after the node has already been partly rewritten.
                item.SaveToXml(itemnode);
            }
        }
        #endregion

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
