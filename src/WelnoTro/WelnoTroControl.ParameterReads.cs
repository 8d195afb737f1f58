/*
 * Reads pin entries from the current node's XML resource document, manages the snapshot toolbar
 * and parameter naming, and reads snapshot parameter values from the device over RTU requests. To
 * read, a Get…ParameterArray method collects one address space's items and sorts them by end
 * address. A ReadSnpParam… method then splits that sorted array into runs that fit one request:
 * under 2034 bits for binary spaces, under 124 registers for counters and analog inputs. Each run
 * goes to a Process…Read method, which sends one ReadRtu request and writes the values and the
 * NoError flag of every item in the run. The register byte sizes that GetRegDataSizes stores are
 * divisors in GetResultDataBlockSize, so they are needed before register runs are split or read. A
 * failed read clears InitRsStringSent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using MT_vc;
using MT_cs;
using MT_um;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;


namespace WelnoTro
{
	// --MT monitor control panel-------------------------------------
	public partial class WelnoTroControl : RightControl
	{
		/// <summary>
		/// Rebuilds MTcPinNodesList from the XML document held by the current tree node's tag. It
		/// looks first for PIN_INB under RESOURCE/PINS and falls back to PINS itself, then wraps
		/// each child whose name starts with "PIN". Exceptions are traced and swallowed, so a
		/// failure partway through the loop leaves a partly filled list.
		/// </summary>
		private void ReadMTcPinNodesList()
		{
			int i;

			try
			{
				XmlNode node;
				int Count;
				var p_MTcTag=this.CurrentNode.Tag as MtcTag;

				// The // steps search descendants at any depth, so PIN_INB is found wherever it
				// sits below a RESOURCE and a PINS element.
				node = p_MTcTag.DocTag.DocumentElement.SelectSingleNode("//RESOURCE//PINS//PIN_INB");
				if(!(node is XmlNode))
				{
					node = p_MTcTag.DocTag.DocumentElement.SelectSingleNode("//RESOURCE//PINS");
					if(!(node is XmlNode))
					{
						// Neither node exists, so the method returns before the clear and the
						// previous list stays as it was.
						return;
					}
				}

				Count = node.ChildNodes.Count;

				MTcPinNodesList.Clear();

				for(i=0; i<Count; i++)
				{
					if(node.ChildNodes[i].Name.StartsWith("PIN"))
					{
						this.MTcPinNodesList.Add(new CMTcPinXmlNodeItem(node.ChildNodes[i]));
					}
				}
			}
			catch(Exception exc)
			{
				Trace.WriteLine(exc.Message);
			}
		}

		/// <summary>
		/// Returns the list item of the given pin type whose XML node is the node named by the NAME
		/// part with an ix attribute equal to the NUMBER part. It returns null when the name has no
		/// digit or when no item matches.
		/// </summary>
		private CMTcPinXmlNodeItem SearchForPinXmlNodeItem(string name, PINNODETYPE type)
		{
			// The NAME group is greedy and \w also matches digits, so NUMBER gets only the last
			// digit: "PIN_01" gives PIN_0 and 1.
			Match RegExMatch = Regex.Match(name, @"(?<NAME>\w*)(?<NUMBER>\d+)", RegexOptions.IgnoreCase);
			if(!RegExMatch.Success)
			{
				return null;
			}
			
			String str1 = RegExMatch.Groups["NAME"].Value;
			String str2 = RegExMatch.Groups["NUMBER"].Value;
			foreach(CMTcPinXmlNodeItem node in MTcPinNodesList)
			{
				if(GetPinXmlNodeType(node.Node) == type)
				{
					// The XPath starts with //, so it searches the whole document and not just the
					// parent, for the node named NAME whose ix is NUMBER.
					XmlNode testNode = node.Node.ParentNode.SelectSingleNode(String.Format("//RESOURCE/PINS/{0}[@ix='{1}']", str1, str2));
					// SelectSingleNode returns only the first match in document order. The
					// reference comparison therefore accepts only the item holding that first
					// node, even when several nodes share the name and ix.
					if(testNode != null && testNode == node.Node)
					{
						return node;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// This is a linear, case-insensitive search by item name. It returns the first match, or
		/// null when none matches.
		/// </summary>
		private CMTcPinXmlNodeItem SearchForPinXmlNodeItem(string NodeName)
		{
			for(int i=0; i<MTcPinNodesList.Count; i++)
			{
				if(MTcPinNodesList[i].Name.ToLower() == NodeName.ToLower())
				{
					return MTcPinNodesList[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Gives the number of 16-bit words each type needs. Bool and 16-bit types need 1, 32-bit
		/// integers and float need 2, and 64-bit integers and double need 4. String and any
		/// unlisted type give 0.
		/// </summary>
		private int EstimResultLen(CSnapshotItem snapshot)
		{
			switch(snapshot.Type)
			{
				case (Snapshot_type.SNTYPE_BOOL):
					return 1;
				
				case (Snapshot_type.SNTYPE_UINT16):
					return 1;

				case (Snapshot_type.SNTYPE_INT16):
					return 1;
				
				case (Snapshot_type.SNTYPE_UINT32):
					return 2;

				case (Snapshot_type.SNTYPE_INT32):
					return 2;

				case (Snapshot_type.SNTYPE_UINT64):
					return 4;

				case (Snapshot_type.SNTYPE_INT64):
					return 4;

				case (Snapshot_type.SNTYPE_FLOAT):
					return 2;

				case (Snapshot_type.SNTYPE_STRING):
					break;

				case (Snapshot_type.SNTYPE_DOUBLE):
					return 4;
			}
			return 0;
		}

		/// <summary>
		/// Opens the creator dialog only when the selection is a child of the snapshots node, which
		/// is a snapshot container, and that container holds fewer than MaxSnapshotParams items.
		/// ShowDialog is modal, so the method returns only after the dialog closes.
		/// </summary>
		private void StartSnapshotsCreator()
		{
            if (MonTreeView.SelectedNode.Parent == this.monDataContainer.SnapshotsNode)
            {
				// Create snapshots
				CSnapshotContainer cs = (CSnapshotContainer)(MonTreeView.SelectedNode.Tag);
				if(cs.Count < MaxSnapshotParams)
				{
					SnapshotsCreatorWnd wnd = new SnapshotsCreatorWnd(cs, MaxSnapshotParams);
					wnd.ShowDialog();
				}
            }
		}

        /// <summary>
        /// The order matters: the dialog edits the container first, Save then persists those edits,
        /// and the list view is rebuilt last so that it shows the new items.
        /// </summary>
        private void AddCollectionButtonClicked()
        {
			this.StartSnapshotsCreator();
			this.monDataContainer.Save();
			BuildListViewView(MonTreeView.SelectedNode, false);
        }

        private void AddSnapshotButtonClicked()
        {
			// A new container can be added whether the snapshots root or one of its containers is
			// selected.
			if(this.MonTreeView.SelectedNode == this.monDataContainer.SnapshotsNode ||
				this.MonTreeView.SelectedNode.Parent == this.monDataContainer.SnapshotsNode)
            {
                AddNewSnapshotContainer();
            }
        }

        /// <summary>
        /// Each toolbar button and its context-menu twin share one state. Adding a parameter or a
        /// collection needs a selected snapshot container with fewer than 100 items. Adding a
        /// snapshot needs the snapshots root itself.
        /// </summary>
        private void SetToolbarButtonsState()
        {
			// The && chain short-circuits, so the cast to CSnapshotContainer runs only after the
			// selection has been found to be a child of a non-null snapshots node.
			AddButton.Enabled		= (MonTreeView.SelectedNode != null) &&
				(MonTreeView.SelectedNode.Parent == monDataContainer.SnapshotsNode) && (monDataContainer.SnapshotsNode != null) &&
				(((CSnapshotContainer)(MonTreeView.SelectedNode.Tag)).Count < 100);
            cm_add_parameter.Enabled = AddButton.Enabled;

			AddSnapshotButton.Enabled = (MonTreeView.SelectedNode != null) &&
				(MonTreeView.SelectedNode == monDataContainer.SnapshotsNode) && (monDataContainer.SnapshotsNode != null);
            cm_add_snapshot.Enabled = AddSnapshotButton.Enabled;

			AddCollectionButton.Enabled = (MonTreeView.SelectedNode != null) &&
				(MonTreeView.SelectedNode.Parent == monDataContainer.SnapshotsNode) && (monDataContainer.SnapshotsNode != null) &&
				(((CSnapshotContainer)(MonTreeView.SelectedNode.Tag)).Count < 100);
            cm_add_collection.Enabled = AddCollectionButton.Enabled;

            SetDeleteButtonStatus();
		}

		/// <summary>
		/// Despite its name, this compares the parameter items inside every user snapshot
		/// container, ignoring case. It returns true on the first match, and null entries are
		/// skipped by the type test.
		/// </summary>
		private Boolean SnapshotNameExists(String Name)
		{
			for(int crr1=0; crr1<monDataContainer.UserSnapshots.Count; crr1++)
			{
				CSnapshotContainer cs = monDataContainer.UserSnapshots[crr1];
				if(cs is CSnapshotContainer)
				{
					for(int crr2=0; crr2<cs.Count; crr2++)
					{
						if(cs.Item(crr2).Name.ToLower() == Name.ToLower())
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Accepts only '0'–'9' and lowercase 'a'–'f', so "1F" gives false. An empty string gives
		/// true because the loop never runs.
		/// </summary>
		private Boolean ContainsHexValues(String str)
		{
			for(int crr=0; crr<str.Length; crr++)
			{
				if(((str[crr] < (char)0x30) || (str[crr] > (char)0x39)) && ((str[crr] < (char)0x61) || (str[crr] > (char)0x66)))
				{
					return false;
				}

			}
			return true;
		}

		/// <summary>
		/// Only '0'–'9' pass, so a sign or a decimal point gives false. An empty string gives true.
		/// </summary>
		private Boolean ContainsDecValues(String str)
		{
			for(int crr=0; crr<str.Length; crr++)
			{
				if((str[crr] < (char)0x30) || (str[crr] > (char)0x39))
				{
					return false;
				}

			}
			return true;
		}

		private Boolean IsStringPositive(String s)
		{
			s = s.ToLower();
			// The check ignores case, so "YES" and "True" count as positive. Every other text,
			// including "on", counts as negative.
			return ((s == "yes") || (s == "true") || (s == "1"));
		}

		/// <summary>
		/// Returns true if any non-null user snapshot container reports the parameter name through
		/// its own Exists check.
		/// </summary>
		private Boolean SnapshotParameterNameExists(String ParamName)
		{
			for(int crr=0; crr<monDataContainer.UserSnapshots.Count; crr++)
			{
				CSnapshotContainer cs = monDataContainer.UserSnapshots[crr];
				if(cs is CSnapshotContainer)
				{
					if(cs.Exists(ParamName))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Numbering starts at the container's current count. With three items the first try is the
		/// label followed by " 3"; if that name is taken it tries 4, and so on. Only Count names
		/// can clash, so at most Count+1 tries are made.
		/// </summary>
		private String GenerateUniqueSnapParamName(CSnapshotContainer SnapshotContainer)
		{
			Int32 count;
			String name;
			Int32 crr;
			
			count = SnapshotContainer.Count;
			for(;;)
			{
				name = AppTxt("txtMon.Parametr") + " " + Convert.ToString(count);
				for(crr=0; crr<SnapshotContainer.Count; crr++)
				{
					if(name.ToLower() == SnapshotContainer.Item(crr).Name.ToLower())
						break;
				}
				// The inner loop breaks early on a clash. Reaching Count therefore means no item
				// already has this name.
				if(crr == SnapshotContainer.Count)
					break;
				count++;

			}
			return name;
		}


		/// <summary>
		/// This and the next three counters differ only in the space they match. The array builders
		/// below use them to size their arrays.
		/// </summary>
		private Int32 GetBinaryInputParameterCount(CSnapshotContainer cs)
		{
			Int32 count = 0;
			for(int crr=0; crr<cs.Count; crr++)
			{
				if(cs.Item(crr).Space == (int)CSnapshotItem.SnapshotItemSpaces.BinaryInput)
				{
					count++;
				}
			}
			return count;
		}

		private Int32 GetBinaryOutputParameterCount(CSnapshotContainer cs)
		{
			Int32 count = 0;
			for(int crr=0; crr<cs.Count; crr++)
			{
				if(cs.Item(crr).Space == (int)CSnapshotItem.SnapshotItemSpaces.BinaryOutput)
				{
					count++;
				}
			}
			return count;
		}

		private Int32 GetCounterParameterCount(CSnapshotContainer cs)
		{
			Int32 count = 0;
			for(int crr=0; crr<cs.Count; crr++)
			{
				if(cs.Item(crr).Space == (int)CSnapshotItem.SnapshotItemSpaces.Counter)
				{
					count++;
				}
			}
			return count;
		}

		private Int32 GetAnalogInputParameterCount(CSnapshotContainer cs)
		{
			Int32 count = 0;
			for(int crr=0; crr<cs.Count; crr++)
			{
				if(cs.Item(crr).Space == (int)CSnapshotItem.SnapshotItemSpaces.AnalogInput)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Builds the array in two passes, counting first and then filling, so its length is exact.
		/// With no matching items the list becomes null, which the sort and read methods test for.
		/// The result is sorted by end address before it is returned.
		/// </summary>
		private void GetBinaryInputParameterArray(CSnapshotContainer cs, ref CSnapshotItem[] list)
		{
			Int32 n = GetBinaryInputParameterCount(cs);
			list = (n > 0) ? new CSnapshotItem[n] : null;
			int crr2 = 0;
			for(int crr1=0; crr1<cs.Count; crr1++)
			{
				if(cs.Item(crr1).Space == (int)CSnapshotItem.SnapshotItemSpaces.BinaryInput)
				{
					CSnapshotItem item = cs.Item(crr1);
					list[crr2] = item;
					crr2++;
				}
			}
			SortParamsByAddress(ref list);
		}

		private void GetBinaryOutputParameterArray(CSnapshotContainer cs, ref CSnapshotItem[] list)
		{
			Int32 n = GetBinaryOutputParameterCount(cs);
			list = (n > 0) ? new CSnapshotItem[n] : null;
			int crr2 = 0;
			for(int crr1=0; crr1<cs.Count; crr1++)
			{
				if(cs.Item(crr1).Space == (int)CSnapshotItem.SnapshotItemSpaces.BinaryOutput)
				{
					CSnapshotItem item = cs.Item(crr1);
					list[crr2] = item;
					crr2++;
				}
			}
			SortParamsByAddress(ref list);
		}

		private void GetCountersParameterArray(CSnapshotContainer cs, ref CSnapshotItem[] list)
        {
			Int32 n = GetCounterParameterCount(cs);
			list = (n > 0) ? new CSnapshotItem[n] : null;
			int crr2 = 0;
			for (int crr1 = 0; crr1 < cs.Count; crr1 += 1)
			{
				if (cs.Item(crr1).Space == (int)CSnapshotItem.SnapshotItemSpaces.Counter)
				{
					CSnapshotItem item = cs.Item(crr1);
					list[crr2] = item;
					crr2 += 1;
				}
			}
			this.SortParamsByAddress(ref list);
		}

        private void GetAnalogInputParameterArray(CSnapshotContainer cs, ref CSnapshotItem[] list)
        {
            Int32 n = GetAnalogInputParameterCount(cs);
            list = (n > 0) ? new CSnapshotItem[n] : null;
            int crr2 = 0;
            for (int crr1 = 0; crr1 < cs.Count; crr1++)
            {
                if (cs.Item(crr1).Space == (int)CSnapshotItem.SnapshotItemSpaces.AnalogInput)
                {
                    CSnapshotItem item = cs.Item(crr1);
                    list[crr2] = item;
                    crr2++;
                }
            }
            SortParamsByAddress(ref list);
        }

		/// <summary>
		/// Splits the sorted list into runs in which every item lies less than 2034 addresses above
		/// the run's first item, and reads each run with one request. For example, addresses 0, 10
		/// and 2040 give the runs [0, 10] and [2040]. Distances are measured from the run's first
		/// item, not from its neighbour.
		/// </summary>
		private void ReadSnpParamBinaryInput(WelnoTroControl mon, ref CSnapshotItem[] list)
        {
			int j;

			if (list is CSnapshotItem[])
			{
				int start = 0;

				j = 1;
				int elementCount = list.Length;

				// The loop starts at j = 1 and reads list[j], so it expects at least one item. The
				// array builders give null rather than an empty array.
				while (!((j == elementCount) || (((list[j].Address - list[start].Address) >= 2034u))))
				{
					j += 1;
				}
				this.ProcessBinInpRead(mon, ref list, (uint)start, (uint)((int)(j - 1)));
				elementCount = list.Length;

				while (j != elementCount)
				{
					start = j;
					j += 1;
					while (!((j == elementCount) || (((list[j].Address - list[start].Address) >= 2034u))))
					{
						j += 1;
					}
					this.ProcessBinInpRead(mon, ref list, (uint)start, (uint)((int)(j - 1)));
					elementCount = list.Length;
				}
			}
        }

		/// <summary>
		/// This is the same run splitting as for binary inputs, applied to the binary output space.
		/// </summary>
		private void ReadSnpParamBinaryOutput(WelnoTroControl mon, ref CSnapshotItem[] list)
		{
			int j;

			if (list is CSnapshotItem[])
			{
				int start = 0;

				j = 1;
				int elementCount = list.Length;

				while (!((j == elementCount) || (((list[j].Address - list[start].Address) >= 2034u))))
				{
					j += 1;
				}
				this.ProcessBinOutRead(mon, ref list, (uint)start, (uint)((int)(j - 1)));
				elementCount = list.Length;

				while (j != elementCount)
				{
					start = j;
					j += 1;
					while (!((j == elementCount) || (((list[j].Address - list[start].Address) >= 2034u))))
					{
						j += 1;
					}
					this.ProcessBinOutRead(mon, ref list, (uint)start, (uint)((int)(j - 1)));
					elementCount = list.Length;
				}
			}
		}

		/// <summary>
		/// Extends the run start..i while the register block from the start item through item i
		/// stays under 124. When adding item i would reach 124, or the list ends, the method reads
		/// start..i-1 and begins a new run at i. With 2-byte registers and a start item at address
		/// 0, a 32-bit item at address 122 gives 123 + 1 = 124, so that item starts a new run.
		/// </summary>
		private void ReadSnpParamCounter(WelnoTroControl mon, ref CSnapshotItem[] list)
		{
			int i;

			if(list is CSnapshotItem[])
			{
				int start = 0;

				for(i=1; ; )
				{
					UInt32 DataSize = 0;

					if(i!=list.Length)
						DataSize = GetResultDataBlockSize(ref list, HoldRegDataSize, (UInt32)start, (UInt32)i);

					if((i==list.Length) || (DataSize >= 124u))
					{
						this.ProcessCountersRead(mon, ref list, (UInt32)start, (UInt32)(i-1));
						if(i == list.Length)
							break;
						start = i;
						i++;
					}
					else
					{
						i++;
					}
				}
			}
		}

		/// <summary>
		/// This is the same run splitting as for counters, but the block is sized with
		/// InputRegDataSize, the analog input register size.
		/// </summary>
		private void ReadSnpParamAnalogInput(WelnoTroControl mon, ref CSnapshotItem[] list)
		{
			int i;

			if(list is CSnapshotItem[])
			{
				int start = 0;

				for(i=1; ; )
				{
					UInt32 DataSize = 0;

					if(i!=list.Length)
						DataSize = this.GetResultDataBlockSize(ref list, this.InputRegDataSize, (UInt32)start, (UInt32)i);

					if((i==list.Length) || (DataSize >= 124u))
					{
						ProcessAngInpRead(mon, ref list, (UInt32)start, (UInt32)(i-1));
						if(i == list.Length)
							break;
						start = i;
						i++;
					}
					else
					{
						i++;
					}
				}
			}
		}


		/// <summary>
		/// Bubble sort in ascending order of end address (address plus byte length minus one). It
		/// repeats passes until one makes no swap. A null list or one with fewer than two items is
		/// left as it is.
		/// </summary>
		private void SortParamsByAddress(ref CSnapshotItem[] list)
		{
			CSnapshotItem item;

			if(list is CSnapshotItem[])
			{
				int count = list.Length;
				if(count >= 2)
				{
                    bool flag;
                    do
                    {
                        flag = false;
                        for (int crr = 0; crr < (count - 1); crr++)
                        {
                            if (this.GetEndAddress(list[crr]) > this.GetEndAddress(list[crr + 1]))
                            {
                                flag = true;
                                item = list[crr];
                                list[crr] = list[crr + 1];
                                list[crr + 1] = item;
                            }
                        }
                    }
                    while (flag);
				}
			}
		}

		private uint GetEndAddress(CSnapshotItem snap)
		{
			// For a type whose GetTypeByteLen is 4 at address 10, the end address is 13.
			return (uint)( CSnapshotItem.GetTypeByteLen(snap.Type) - 1)  + snap.Address;
		}


		/// <summary>
		/// Reads the bits from list[start].Address through list[end].Address in one request and
		/// stores 0 or 1 in each item. The reply is used only if the transfer is an MtcTransfer,
		/// ReadRtu succeeds, Data is a byte array, Ans1 equals the expected byte count and Ans0
		/// echoes the requested space. In any other case every item in the range is flagged with
		/// NoError false. Here only a failure on a single item clears InitRsStringSent.
		/// </summary>
		private void ProcessBinInpRead(WelnoTroControl mon, ref CSnapshotItem[] list, UInt32 start, UInt32 end)
		{
			if(list is CSnapshotItem[])
			{
				RtuData rtudata = new RtuData();
				UInt32 crr;
				UInt16 Acount;
				Int32 Tail;

				rtudata.Addr = (UInt16)list[start].Address;
				rtudata.Space = (byte)CSnapshotItem.SnapshotItemSpaces.BinaryInput;
				// The span is inclusive: a start at 5 and an end at 12 give 8 bits.
				Acount = (UInt16)(1 - list[start].Address + list[end].Address);
				rtudata.Num = Acount;
				// This rounds the byte count up. For example, 10 bits give 1 whole byte plus a
				// tail byte, which is 2.
				Tail = ((Acount % 8)!=0) ? 1 : 0;
                Int32 ByteCount = (Acount >> 3) + Tail;
				try
				{
					if((mon.transfer is MtcTransfer) && mon.transfer.ReadRtu(rtudata) && (rtudata.Data is byte[]) && (ByteCount == rtudata.Ans1) && (rtudata.Space == rtudata.Ans0))
					{
						for(crr=start; crr<end+1; crr++)
						{
							try
							{
                                CSnapshotItem item = list[crr];
                                // The bit index is the item's offset from the run's first address,
                                // so the run's first item reads bit 0 of byte 0.
                                item.SetValue(GetBitStateByNo(rtudata.Data, item.Address - list[start].Address) ? (UInt64)1 : (UInt64)0);
								list[crr].NoError = true;
							}
							catch(Exception)
							{
								list[crr].NoError = false;
								InitRsStringSent = false;
							}
						}
					} // ++ if((mon.transfer is MtcTransfer)...
					else
					{
						for(crr=start; crr<end+1; crr++)
						{
							list[crr].NoError = false;
						}
					}
				}
				catch(Exception)
				{
					for(crr=start; crr<end+1; crr++)
					{
						list[crr].NoError = false;
					}
				}

			}
		}

		/// <summary>
		/// Mirrors ProcessBinInpRead for binary outputs. Here an exception in the read itself also
		/// clears InitRsStringSent, while a rejected reply only flags the items.
		/// </summary>
		private void ProcessBinOutRead(WelnoTroControl mon, ref CSnapshotItem[] list, UInt32 start, UInt32 end)
		{
			if(list is CSnapshotItem[])
			{
				RtuData rtudata = new RtuData();
				UInt32 crr;
				UInt16 Acount;
				Int32 Tail;

				rtudata.Addr = (UInt16)list[start].Address;
				rtudata.Space = (byte)CSnapshotItem.SnapshotItemSpaces.BinaryOutput;
				Acount = (UInt16)(1 - list[start].Address + list[end].Address);
				rtudata.Num = Acount;
				Tail = ((Acount % 8)!=0) ? 1 : 0;
                Int32 ByteCount = (Acount >> 3) + Tail;

				try
				{
					if( (mon.transfer is MtcTransfer) && mon.transfer.ReadRtu(rtudata) && (rtudata.Data is byte[]) && (ByteCount == rtudata.Ans1) && (rtudata.Space == rtudata.Ans0))
					{
						for(crr=start; crr<end+1; crr++)
						{
							try
							{
                                CSnapshotItem item = list[crr];
                                item.SetValue(GetBitStateByNo(rtudata.Data, item.Address - list[start].Address) ? (UInt64)1 : (UInt64)0);
								list[crr].NoError = true;
							}
							catch(Exception)
							{
								list[crr].NoError = false;
								InitRsStringSent = false;
							}
						}
					} // ++ if((mon.transfer is MtcTransfer)...
					else
					{
						for(crr=start; crr<end+1; crr++)
						{
							list[crr].NoError = false;
						}
					}
				}
				catch(Exception)
				{
					InitRsStringSent = false;
					for(crr=start; crr<end+1; crr++)
					{
						list[crr].NoError = false;;
					}
				}
			} // ++ if(list is CSnapshotItem[])
		}

		/// <summary>
		/// Requests the register count that GetResultDataBlockSize gives for start..end. The reply
		/// is accepted when Ans1 equals twice that count and Ans0 echoes the space. Each item then
		/// decodes its slice through SetValue, using its offset, the bytes per register, twice its
		/// type's byte length and the container's endian setting. Only success returns early. Every
		/// other path falls through, clears InitRsStringSent and flags the whole range.
		/// </summary>
		private void ProcessAngInpRead(WelnoTroControl mon, ref CSnapshotItem[] list, UInt32 start, UInt32 end)
		{
			if(list is CSnapshotItem[])
			{
				RtuData rtudata = new RtuData();
				UInt32 crr;

				rtudata.Addr = (UInt16)list[start].Address;
				rtudata.Space = (byte)CSnapshotItem.SnapshotItemSpaces.AnalogInput;
				rtudata.Num = (UInt16)GetResultDataBlockSize(ref list, this.InputRegDataSize, start, end);

				if (mon.transfer is MT_vc.MtcTransfer && mon.transfer.ReadRtu(rtudata))
				{
					byte[] data = rtudata.Data;
					if (data != null)
					{
						uint count = rtudata.Num;
						if ((count * 2) == rtudata.Ans1 && rtudata.Space == rtudata.Ans0)
						{
							// The bytes per register come from the reply. For example, 10
							// registers with 20 data bytes give 2.
							uint bytesPerValue = (uint)(data.Length / count);
							for (crr = start; crr < end + 1; crr++)
							{
								try
								{
									CSnapshotItem item = list[crr];
									item.SetValue(rtudata.Data,
												  item.Address - list[start].Address,
												  bytesPerValue,
												  (uint)CSnapshotItem.GetTypeByteLen(list[crr].Type) * 2,
												  this.monDataContainer.Endian);
									list[crr].NoError = true;
								}
								catch (Exception)
								{
									list[crr].NoError = false;
									InitRsStringSent = false;
								}
							}
							return;
						}
					}
				} // ++ if(mon.transfer.ReadRtu(rtudata) ...
				InitRsStringSent = false;
				for(crr=start; crr<end+1; crr++)
				{
					list[crr].NoError = false;
				}
			} // ++ if(list is CSnapshotItem[])
		}


		/// <summary>
		/// The same request and decode as ProcessAngInpRead, but over the counter space and sized
		/// with HoldRegDataSize. A rejected reply, missing data or a failed read all fall through
		/// to flag the range and clear InitRsStringSent.
		/// </summary>
		private void ProcessCountersRead(WelnoTroControl mon, ref CSnapshotItem[] list, uint start, uint end)
		{
			if(list is CSnapshotItem[])
			{
				RtuData rtudata = new RtuData();
				uint crr;

				rtudata.Addr = (UInt16)list[start].Address;
				rtudata.Space = (byte)CSnapshotItem.SnapshotItemSpaces.Counter;
				rtudata.Num = (UInt16)GetResultDataBlockSize(ref list, this.HoldRegDataSize, start, end);

				if ((mon.transfer is MtcTransfer) && mon.transfer.ReadRtu(rtudata))
				{
					UInt16 Acount = rtudata.Num;
					if(((Acount * 2) == rtudata.Ans1) && (rtudata.Space == rtudata.Ans0))
					{
						byte[] data = rtudata.Data;
						if (data != null)
						{
							uint bytesPerValue = (UInt32)(data.Length / Acount);
							for (crr = start; crr < end + 1; crr++)
							{
								try
								{
									CSnapshotItem item = list[crr];
									item.SetValue(data, item.Address - list[start].Address, bytesPerValue,
												  (uint)CSnapshotItem.GetTypeByteLen(list[crr].Type) * 2, this.monDataContainer.Endian);
									list[crr].NoError = true;
								}
								catch (Exception)
								{
									list[crr].NoError = false;
									InitRsStringSent = false;
								}
							}
							return;
						}
					}
				}
				for(crr=start; crr<end+1; crr++)
				{
					list[crr].NoError = false;;
				}
 				InitRsStringSent = false;

			} // ++ if(list is CSnapshotItem[])
		}


        Boolean GetBitStateByNo(byte[] tab, UInt32 no)
		{
			// Bits are numbered from the least significant bit of each byte. Bit 10 is byte 1 with
			// mask 1 << 2. An index past the array throws, which the per-item catch in each caller
			// absorbs.
			return (tab[no >> 3] & (1 << (int)(no & 7))) > 0;
		}

		/// <summary>
		/// Copies vallen bytes starting at byte no * bytesperval and decodes them with
		/// GetDataFromByteTable. For example, no 3 with 2 bytes per value starts at index 6.
		/// </summary>
		Int64 GetNumericValueByNo(byte[] tab, UInt32 no, UInt32 bytesperval, UInt32 vallen, Boolean valueIsSigned)
		{
			UInt32 crr;
			byte[] s = new byte[vallen];

			for(crr=0; crr<vallen; crr++)
			{
				s[crr] = tab[(Int32)(no * bytesperval) + crr];
			}
			return GetDataFromByteTable(s, valueIsSigned);
		}

		/// <summary>
		/// Sends a one-register read at address 0 in each register space and stores the reply's
		/// data length as that space's bytes per register. If a probe fails, the stored size keeps
		/// its previous value.
		/// </summary>
		private void GetRegDataSizes(WelnoTroControl mon)
		{
			// trying to get data block size of INPUT_REGISTERS
			RtuData rtuDataInputReg = new RtuData();
            rtuDataInputReg.Addr = 0x00;
			rtuDataInputReg.Space = (byte)CSnapshotItem.SnapshotItemSpaces.AnalogInput;
			rtuDataInputReg.Num = 0x0001;

			if((mon.transfer is MtcTransfer) && mon.transfer.ReadRtu(rtuDataInputReg) && (rtuDataInputReg.Data is byte[]))
			{
				InputRegDataSize = (UInt32)rtuDataInputReg.Data.Length;
			}

			// trying to get data block size of HOLD_REGISTERS_RW
			RtuData rtuDataHoldReg = new RtuData();
            rtuDataHoldReg.Addr = 0x00;
			rtuDataHoldReg.Space = (byte)CSnapshotItem.SnapshotItemSpaces.Counter;
			rtuDataHoldReg.Num = 0x0001;

			if((mon.transfer is MtcTransfer) && mon.transfer.ReadRtu(rtuDataHoldReg) && (rtuDataHoldReg.Data is byte[]))
			{
				HoldRegDataSize = (UInt32)rtuDataHoldReg.Data.Length;
			}
		}



		/// <summary>
		/// Returns the number of registers from the start item's address through the last register
		/// of the end item: the inclusive address span plus the extra registers the end item's type
		/// needs. With 2-byte registers, a start at 100 and a 64-bit end item at 104 give 5 + 3 =
		/// 8. Bool, string and unlisted types throw. The division is by datasize * 8, so the size
		/// must be nonzero.
		/// </summary>
		private uint GetResultDataBlockSize(ref CSnapshotItem[] list, UInt32 datasize, UInt32 start, UInt32 end)
		{
			UInt32 Acount;
			CSnapshotItem item = list[end];

			Acount = 1u - list[start].Address + item.Address;
			switch(item.Type)
			{
				case (Snapshot_type.SNTYPE_UINT16):
					Acount += (16u / (datasize * 8)) - 1;
					break;

				case (Snapshot_type.SNTYPE_INT16):
					Acount += (16u / (datasize * 8)) - 1;
					break;
				
				case (Snapshot_type.SNTYPE_UINT32):
					Acount += (32u / (datasize * 8)) - 1;
					break;

				case (Snapshot_type.SNTYPE_INT32):
					Acount += (32u / (datasize * 8)) - 1;
					break;

				case (Snapshot_type.SNTYPE_UINT64):
					Acount += (64u / (datasize * 8)) - 1;
					break;

				case (Snapshot_type.SNTYPE_INT64):
					Acount += (64u / (datasize * 8)) - 1;
					break;

				case (Snapshot_type.SNTYPE_FLOAT):
					Acount += (32u / (datasize * 8)) - 1;
					break;

				case (Snapshot_type.SNTYPE_STRING):
					throw new Exception("Nieznany typ parametru widoku");

				case (Snapshot_type.SNTYPE_DOUBLE):
					Acount += (64u / (datasize * 8)) - 1;
					break;

				default:
					throw new Exception("Nieznany typ parametru widoku");
			}
			return Acount;
		}

        /// <summary>
        /// Sorts the list in place with a bubble sort in ascending order of Address, stopping after
        /// a pass with no swap. A list with fewer than two items is left unchanged.
        /// </summary>
        private void SortBIList(System.Collections.Generic.List<CBinaryIOItem> list)
        {
            bool flag;
            do
            {
                flag = false;
                for (int crr = 0; crr < (list.Count - 1); crr++)
                {
                    if (list[crr].Address > list[crr + 1].Address)
                    {
                        CBinaryIOItem item = list[crr];
                        list[crr] = list[crr + 1];
                        list[crr + 1] = item;
                        flag = true;
                    }
                }
            }
            while (flag);
        }


        protected void log(string p)
        {
            DateTime stamp;
            String msg;

            // The timestamp uses local time and is taken when the message is logged, not when it
            // is read.
            stamp = DateTime.Now;
            // HH is the 24-hour clock, so morning and evening times differ.
            msg = String.Format("{0:yyyy-MM-dd HH:mm:ss} > {1}", stamp, p);

            this._logCache.Add(msg);

            // The cache is capped at 1000 entries. Since new messages are appended, the oldest
            // ones at the front are the ones removed.
            if (this._logCache.Count>1000)
            {
                while (this._logCache.Count>1000)
                {
                    this._logCache.RemoveAt(0);
                }
            }
        }


        /// <summary>
        /// Accepts three forms, with case-insensitive suffixes. Plain or #D-suffixed decimal may be
        /// negative, "1A#H" is read as hexadecimal, and "101#B" is read as binary. Any other text
        /// throws. A negative decimal is parsed as Int64 and its two's-complement bits are returned
        /// unchanged, so "-1" gives 0xFFFFFFFFFFFFFFFF. Values beyond the UInt64 range make the
        /// parse throw.
        /// </summary>
        private ulong _parseUserValue(string value)
        {

			var preg1 = new Regex(@"^(?<value>\-*\d+)(\#D){0,1}$", RegexOptions.IgnoreCase);
			// IgnoreCase lets the class [\da-f] also match 'A'–'F', so "FF#h" is accepted.
			var preg2 = new Regex(@"^(?<value>[\da-f]+)\#H$", RegexOptions.IgnoreCase);
			var preg3 = new Regex(@"^(?<value>[01]+)\#B$", RegexOptions.IgnoreCase);

			if (preg1.IsMatch(value))
			{
                var vval = preg1.Match(value).Groups["value"].Value;

                if (vval[0]=='-')
                {
                    // GetBytes and ToUInt64 use the same byte order, so the bit pattern of the
                    // signed value carries over unchanged.
                    return BitConverter.ToUInt64(BitConverter.GetBytes(Int64.Parse(vval)),0);
                }
                else
                {
                    return UInt64.Parse(vval);
                }
            }
            else if (preg2.IsMatch(value))
            {
                var vval = preg2.Match(value).Groups["value"].Value;
                return UInt64.Parse(vval, NumberStyles.HexNumber);
            }
            else if (preg3.IsMatch(value))
            {
				string vval = preg3.Match(value).Groups["value"].Value;
				UInt64 res = 0;
				UInt64 currj = 1;

				
				// Binary digits are read from the rightmost one. Past 64 digits the weight wraps
				// to zero, so the higher digits add nothing.
				for (int currc = vval.Length - 1; currc>=0; currc--)
				{
					if (vval[currc]=='1' ) res += currj;
					currj = currj * 2;
				}
				return res;
			}
			else
			{
				throw new Exception("Invalid string");
			}
		}




        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {

        }

        /// <summary>
        /// Each context-menu handler replays the matching toolbar button through ExtBarClick with a
        /// null sender, so both routes run the same code.
        /// </summary>
        private void cm_add_snapshot_Click(object sender, EventArgs e)
        {
            this.ExtBarClick(null, new ToolStripItemClickedEventArgs(AddSnapshotButton));
        }

        private void cm_del_snapshot_Click(object sender, EventArgs e)
        {
            this.ExtBarClick(null, new ToolStripItemClickedEventArgs(DeleteSnapshotButton));
        }

        private void cm_add_parameter_Click(object sender, EventArgs e)
        {
            this.ExtBarClick(null, new ToolStripItemClickedEventArgs(AddButton));
        }

        private void cm_add_collection_Click(object sender, EventArgs e)
        {
            this.ExtBarClick(null, new ToolStripItemClickedEventArgs(AddCollectionButton));
        }

        private void cm_del_param_Click(object sender, EventArgs e)
        {
            this.ExtBarClick(null, new ToolStripItemClickedEventArgs(DeleteParamButton));
        }

        public void cm_refresh_Click(object sender, EventArgs e)
        {
            this.ExtBarClick(null, new ToolStripItemClickedEventArgs(RefreshButton));
        }

        /// <summary>
        /// Stores the column width under "Mon", a section code and the column index. For example,
        /// column 2 in analog inputs gives "MonAI2". Tree nodes outside the listed sections are not
        /// stored.
        /// </summary>
        private void RightListView_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            if (MonTreeView.SelectedNode != null && monDataContainer.SnapshotsNode != null)
            {
                string settingsKey = "Mon";

                if (MonTreeView.SelectedNode == monDataContainer.AnalogInputsNode)
                {
                    settingsKey = settingsKey + "AI";
                }
                else if (MonTreeView.SelectedNode == monDataContainer.BinaryInputsNode)
                {
                    settingsKey = settingsKey + "BI";
                }
                else if (MonTreeView.SelectedNode == monDataContainer.BinaryOutputsNode)
                {
                    settingsKey = settingsKey + "BO";
                }
                else if (MonTreeView.SelectedNode == monDataContainer.CountersNode)
                {
                    settingsKey = settingsKey + "Cs";
                }
                else if (MonTreeView.SelectedNode == monDataContainer.SnapshotsNode)
                {
                    settingsKey = settingsKey + "Snp";
                }
                else if (MonTreeView.SelectedNode.Parent == monDataContainer.SnapshotsNode)
                {
                    settingsKey = settingsKey + "Snp";
                }
                else if (MonTreeView.SelectedNode == monDataContainer.RootNode)
                {
                    settingsKey = settingsKey + "Root";
                }
                else
                {
                    return;
                }

                settingsKey = settingsKey + e.ColumnIndex.ToString();

                SetColWidth(settingsKey, RightListView.Columns[e.ColumnIndex].Width);
            }
        }

    } // -- public class WelnoTroControl : RightControl

} // -- namespace WelnoTro
