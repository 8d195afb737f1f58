/*
 * Runs a background polling loop that reads live values from a connected device for whichever
 * monitor tree node is selected, and writes back values the user has changed. It also holds the UI
 * handlers that edit and persist user-defined snapshot views. Mon_thread sleeps 100 ms between
 * passes, fetches the selected node through Invoke, and dispatches to the Read* and Write*
 * methods, which send requests through the transfer object and set per-item NoError flags. The
 * loop and the UI share flags: RefreshButtonClicked sets ReadDataRequest, and the loop sets
 * RefreshViewRequest after changes. Many failed exchanges clear InitRsStringSent, so the next read
 * request resends the init command first. Most snapshot edits update the XML behind each container
 * and then call monDataContainer.Save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Text;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using MT_um;
using MT_vc;

namespace WelnoTro
{
  public partial class WelnoTroControl : RightControl
  {
    /// <summary>
    /// Worker loop started by StartThread; it runs until AbortingThread is set. Each pass may do
    /// UDP address setup, then at most one read for the selected node, then pending writes for that
    /// node, then a 100 ms sleep. Exceptions are logged and the loop carries on after the same
    /// pause. Several paths use continue, which skips the end-of-pass sleep and starts the next
    /// pass at once.
    /// </summary>
    private void Mon_thread()
    {
      // Tree view and control access go through Invoke so they run on the UI thread. GetMonControl
      // returns this control, so monControl and this are the same object below.
      WelnoTroControl._delTreeNode getSelectedNode = new WelnoTroControl._delTreeNode(this.GetSelectedNode);
      WelnoTroControl._delMon getMonControl = new WelnoTroControl._delMon(this.GetMonControl);
      WelnoTroControl monControl = (WelnoTroControl) this.Invoke(getMonControl);
      while (!this.AbortingThread)
      {
        try
        {
          TreeNode treeNode = (TreeNode) this.Invoke(getSelectedNode);
          // CurrentNode is read directly here, not through Invoke.
          MtcTag tag = this.CurrentNode == null ? null : this.CurrentNode.Tag as MtcTag;
          // UDP address setup runs only for an MTE device tag and only while UdpTransferIp is
          // unset; whenever this condition fails, the flag is cleared.
          if (this.ConnMode == ConnState.STATE_UDP && !this.UdpTransferIp && tag != null && tag.type == MtcType.MTE)
          {
            MtcUDP udp = this.Udp;
            if (udp != null)
            {
              udp.GetIPList(false);
              XmlNode element = tag.DocTag.DocumentElement;
              if (this.transfer != null)
              {
                try
                {
                  // The local address is derived from the target address held in the device's XML,
                  // and then the transfer computes its own addresses from the same element. Only
                  // when both succeed is the setup marked done.
                  this.transfer.LocalIP = this.Udp.ComputeIP(MtcTransfer.GetTargetIP(element));
                  this.transfer.ComputeIP(element);
                  this.UdpTransferIp = true;
                }
                catch (Exception ex)
                {
                  Log.Error("WelnoTroControl::Mon_thread()\r\n" + ex.Message);
                  // Leaves UdpTransferIp unset, so the setup is retried on the next pass.
                  continue;
                }
              }
              // A closed UDP port drops the connection state and skips reading and writing for
              // this pass.
              if (!this.Udp.IsOpen)
              {
                this.Connected = false;
                this.Disconnect();
                continue;
              }
            }
          }
          else
            this.UdpTransferIp = false;

          // Reads happen only on request, with a selected node and an active UDP, TCP or COM
          // connection.
          if (this.ReadDataRequest && treeNode != null && (this.ConnMode == ConnState.STATE_UDP || this.ConnMode == ConnState.STATE_TCP || this.ConnMode == ConnState.STATE_COM))
          {
            // Until the init command has been answered, a request only marks every value as error,
            // sends the init command and, if it was answered, calls GetRegDataSizes. The request
            // flag is then cleared, so the user must request again to get actual values.
            if (!this.InitRsStringSent)
            {
              this.monDataContainer.SetAllAsError();
              this.RefreshViewRequest = true;
              this.SendRSInitCommand();
              if (this.InitRsStringSent)
                this.GetRegDataSizes(monControl);
              this.ReadDataRequest = false;
              continue;
            }
            MonContainer dataContainer = this.monDataContainer;
            // The selected node picks which group is read. The fixed nodes map to the built-in
            // groups; any other node is read only if it is a user view directly under
            // SnapshotsNode.
            if (treeNode == dataContainer.BinaryInputsNode)
              this.ReadBinaryInputs(monControl);
            else if (treeNode == dataContainer.BinaryOutputsNode)
              this.ReadBinaryOutputs(monControl);
            else if (treeNode == dataContainer.CountersNode)
              this.ReadCounters(monControl);
            else if (treeNode == dataContainer.AnalogInputsNode)
              this.ReadAnalogInputs(monControl);
            else if (treeNode == dataContainer.BuildInSnapshotsNode)
              this.ReadSnapshotsEx(monControl, dataContainer.BuildInSnapshots);
            else if (treeNode == dataContainer.FlowSnapshotsNode)
              this.ReadSnapshotsEx(monControl, dataContainer.FlowSnapshots);
            else if (treeNode == dataContainer.OneWireSnapshotsNode)
              this.ReadSnapshotsEx(monControl, dataContainer.OneWireSnapshots);
            else if (treeNode == dataContainer.RFIDSnapshotsNode)
              this.ReadSnapshotsEx(monControl, dataContainer.RFIDSnapshots);
            else if (treeNode == dataContainer.AnalogSnapshotsNode)
              this.ReadSnapshotsEx(monControl, dataContainer.AnalogSnapshots);
            else
            {
              // A node outside all groups leaves ReadDataRequest set and skips the write step for
              // this pass.
              if (treeNode.Parent != dataContainer.SnapshotsNode)
                continue;
              CSnapshotContainer snapshotContainer = treeNode.Tag as CSnapshotContainer;
              this.ReadSnapshotsEx(monControl, snapshotContainer);
            }
            this.ReadDataRequest = false;
            this.RefreshViewRequest = true;
          }
          else if (this.ConnMode != ConnState.STATE_UDP && this.ConnMode != ConnState.STATE_TCP && this.ConnMode != ConnState.STATE_COM)
          {
            this.monDataContainer.SetAllAsError();
            this.RefreshViewRequest = true;
          }
          // On each pass that reaches here, writes are checked while the node is selected, not
          // only after a read request, so edits go out within about one polling interval.
          if (treeNode != null)
          {
            if (this.ConnMode == ConnState.STATE_UDP || this.ConnMode == ConnState.STATE_TCP || this.ConnMode == ConnState.STATE_COM)
            {
              if (treeNode == this.monDataContainer.BinaryOutputsNode)
                this.WriteBinaryOutputs(monControl);
              if (treeNode.Parent != null && treeNode.Parent == this.monDataContainer.SnapshotsNode)
              {
                CSnapshotContainer snapshotContainer = treeNode.Tag as CSnapshotContainer;
                this.WriteSnapshots(monControl, snapshotContainer);
              }
            }
          }
          Thread.Sleep(100);
        }
        catch (Exception ex)
        {
          Log.Error("WelnoTroControl::Mon_thread()\r\n" + ex.Message);
          Thread.Sleep(100);
        }
      }
    }

    /// <summary>
    /// Reads all binary inputs with one request covering the whole address range from the first to
    /// the last sorted item. On success each item gets its bit and NoError true. On failure every
    /// item is marked as error and InitRsStringSent is cleared.
    /// </summary>
    private void ReadBinaryInputs(WelnoTroControl mon)
    {
      int count = this.monDataContainer.BinaryInputs.Count;
      if (count == 0)
        return;
      RtuData data = new RtuData();
      List<CBinaryIOItem> list = new List<CBinaryIOItem>();
      for (int index = 0; index < count; ++index)
        list.Add(this.monDataContainer.BinaryInputs[index]);
      this.SortBIList(list);
      // The range uses list[0] as start and the last item as end, so it relies on SortBIList
      // leaving the lowest address first and the highest last. For addresses 3, 5 and 10 the
      // request starts at 3 with Num 8.
      data.Addr = (ushort) list[0].Address;
      data.Num = (ushort) (1U + (list[list.Count - 1].Address - list[0].Address));
      data.Space = (byte) CSnapshotItem.SnapshotItemSpaces.BinaryInput;
      if (this.ConnMode == ConnState.STATE_UDP || this.ConnMode == ConnState.STATE_TCP || this.ConnMode == ConnState.STATE_COM)
      {
        MtcTransfer mtcTransfer = mon.transfer;
        if (mtcTransfer != null && mtcTransfer.ReadRtu(data) && data.Data != null)
        {
          for (int index = 0; index < count; ++index)
          {
            CBinaryIOItem binaryIoItem = list[index];
            // The bit position is the item's offset from the first address; with start 3, the item
            // at address 5 reads bit 2.
            binaryIoItem.Value = this.GetBitStateByNo(data.Data, list[index].Address - list[0].Address);
            binaryIoItem.NoError = true;
          }
          return;
        }
      }
      // Reached on a failed read, a null payload or no active connection.
      for (int index = 0; index < count; ++index)
        list[index].NoError = false;
      this.InitRsStringSent = false;
    }

    /// <summary>
    /// Same single-range read as ReadBinaryInputs, for the binary output space; the same sort-order
    /// precondition and failure handling apply.
    /// </summary>
    private void ReadBinaryOutputs(WelnoTroControl mon)
    {
      int count = this.monDataContainer.BinaryOutputs.Count;
      if (count == 0)
        return;
      RtuData data = new RtuData();
      List<CBinaryIOItem> list = new List<CBinaryIOItem>();
      for (int index = 0; index < count; ++index)
        list.Add(this.monDataContainer.BinaryOutputs[index]);
      this.SortBIList(list);
      data.Addr = (ushort) list[0].Address;
      data.Num = (ushort) (1U + (list[list.Count - 1].Address - list[0].Address));
      data.Space = (byte) CSnapshotItem.SnapshotItemSpaces.BinaryOutput;
      if (this.ConnMode == ConnState.STATE_UDP || this.ConnMode == ConnState.STATE_TCP || this.ConnMode == ConnState.STATE_COM)
      {
        MtcTransfer mtcTransfer = mon.transfer;
        if (mtcTransfer != null && mtcTransfer.ReadRtu(data) && data.Data != null)
        {
          for (int index = 0; index < count; ++index)
          {
            CBinaryIOItem binaryIoItem = list[index];
            binaryIoItem.Value = this.GetBitStateByNo(data.Data, list[index].Address - list[0].Address);
            binaryIoItem.NoError = true;
          }
          return;
        }
      }
      for (int index = 0; index < count; ++index)
        list[index].NoError = false;
      this.InitRsStringSent = false;
    }

    /// <summary>
    /// Reads counters in one batched call, with one request per counter covering that counter's
    /// Width. A missing payload fails only its own counter and clears InitRsStringSent. A failed
    /// batch marks every counter as error but leaves InitRsStringSent as it is.
    /// </summary>
    private void ReadCounters(WelnoTroControl mon)
    {
      int count = this.monDataContainer.Counters.Count;
      if (count == 0)
        return;
      RtuData[] dataArray = new RtuData[count];
      for (int index = 0; index < count; ++index)
      {
        if (dataArray[index] == null)
          dataArray[index] = new RtuData();
        dataArray[index].Addr = (ushort) this.monDataContainer.Counters[index].Address;
        dataArray[index].Num = (ushort) this.monDataContainer.Counters[index].Width;
        dataArray[index].Space = (byte) CSnapshotItem.SnapshotItemSpaces.Counter;
      }
      if (this.ConnMode == ConnState.STATE_UDP || this.ConnMode == ConnState.STATE_TCP || this.ConnMode == ConnState.STATE_COM)
      {
        MtcTransfer mtcTransfer = mon.transfer;
        if (mtcTransfer != null && mtcTransfer.ReadRtu(dataArray))
        {
          for (int index = 0; index < count; ++index)
          {
            CCounterItem counter = this.monDataContainer.Counters[index];
            RtuData rtuData = dataArray[index];
            if (rtuData.Data != null)
            {
              // The payload is decoded with the container's byte order and taken as an unsigned
              // 32-bit value.
              counter.Value = new CMonitorValue(rtuData.Data, this.monDataContainer.Endian).asUInt32;
              counter.NoError = true;
            }
            else
            {
              counter.NoError = false;
              this.InitRsStringSent = false;
            }
          }
          return;
        }
      }
      for (int index = 0; index < count; ++index)
        this.monDataContainer.Counters[index].NoError = false;
    }

    /// <summary>
    /// Like ReadCounters, but each analog input requests Num 1 and the value is decoded as 16 bits,
    /// signed or unsigned per item.
    /// </summary>
    private void ReadAnalogInputs(WelnoTroControl mon)
    {
      int count = this.monDataContainer.AnalogInputs.Count;
      if (count == 0)
        return;
      RtuData[] dataArray = new RtuData[count];
      for (int index = 0; index < count; ++index)
      {
        if (dataArray[index] == null)
          dataArray[index] = new RtuData();
        dataArray[index].Addr = (ushort) this.monDataContainer.AnalogInputs[index].Address;
        dataArray[index].Num = 1;
        dataArray[index].Space = (byte) CSnapshotItem.SnapshotItemSpaces.AnalogInput;
      }
      if (this.ConnMode == ConnState.STATE_UDP || this.ConnMode == ConnState.STATE_TCP || this.ConnMode == ConnState.STATE_COM)
      {
        MtcTransfer mtcTransfer = mon.transfer;
        if (mtcTransfer != null && mtcTransfer.ReadRtu(dataArray))
        {
          for (int index = 0; index < count; ++index)
          {
            CAIItem analogInput = this.monDataContainer.AnalogInputs[index];
            RtuData rtuData = dataArray[index];
            if (rtuData.Data != null)
            {
              CMonitorValue cmonitorValue = new CMonitorValue(rtuData.Data, this.monDataContainer.Endian);
              // A signed value is sign-extended into the long field. For example, a raw register
              // of 0xFFFF becomes -1.
              if (analogInput.Signed)
                analogInput.Value = cmonitorValue.asInt16;
              else
                analogInput.Value = cmonitorValue.asUInt16;
              analogInput.NoError = true;
            }
            else
            {
              analogInput.NoError = false;
              this.InitRsStringSent = false;
            }
          }
          return;
        }
      }
      for (int index = 0; index < count; ++index)
        this.monDataContainer.AnalogInputs[index].NoError = false;
    }

    /// <summary>
    /// Reads a snapshot container in one batch, each request using the item's own address, its
    /// space and the length from EstimResultLen. Unlike the counter read, a failed batch also
    /// clears InitRsStringSent.
    /// </summary>
    private void ReadSnapshots(WelnoTroControl mon, CSnapshotContainer cs)
    {
      int count = cs.Count;
      if (count == 0)
        return;
      RtuData[] dataArray = new RtuData[count];
      for (int index = 0; index < count; ++index)
      {
        if (dataArray[index] == null)
          dataArray[index] = new RtuData();
        dataArray[index].Addr = (ushort) cs.Item(index).Address;
        dataArray[index].Num = (ushort) this.EstimResultLen(cs.Item(index));
        dataArray[index].Space = (byte) cs.Item(index).Space;
      }
      if (this.ConnMode == ConnState.STATE_UDP || this.ConnMode == ConnState.STATE_TCP || this.ConnMode == ConnState.STATE_COM)
      {
        MtcTransfer mtcTransfer = mon.transfer;
        if (mtcTransfer != null && mtcTransfer.ReadRtu(dataArray))
        {
          for (int index = 0; index < count; ++index)
          {
            CSnapshotItem csnapshotItem = cs.Item(index);
            RtuData rtuData = dataArray[index];
            if (rtuData.Data != null)
            {
              // Decoding by type is left to SetValue, using the monitor container's byte order.
              csnapshotItem.SetValue(rtuData.Data, mon.monDataContainer.Endian);
              csnapshotItem.NoError = true;
            }
            else
            {
              csnapshotItem.NoError = false;
              this.InitRsStringSent = false;
            }
          }
          return;
        }
      }
      for (int index = 0; index < count; ++index)
      {
        cs.Item(index).NoError = false;
        this.InitRsStringSent = false;
      }
    }

    /// <summary>
    /// Splits the container into per-space arrays through the Get*ParameterArray helpers and reads
    /// each group in turn: binary inputs, binary outputs, analog inputs, then counters. Each array
    /// passes by ref from its getter to the matching reader. An empty container sends nothing.
    /// </summary>
    private void ReadSnapshotsEx(WelnoTroControl mon, CSnapshotContainer cs)
    {
      CSnapshotItem[] countersArray = null;
      CSnapshotItem[] binaryOutputsArray = null;
      CSnapshotItem[] analogInputsArray = null;
      CSnapshotItem[] binaryInputsArray = null;
      if (cs.Count == 0)
        return;
      this.GetBinaryInputParameterArray(cs, ref binaryInputsArray);
      this.ReadSnpParamBinaryInput(mon, ref binaryInputsArray);
      this.GetBinaryOutputParameterArray(cs, ref binaryOutputsArray);
      this.ReadSnpParamBinaryOutput(mon, ref binaryOutputsArray);
      this.GetAnalogInputParameterArray(cs, ref analogInputsArray);
      this.ReadSnpParamAnalogInput(mon, ref analogInputsArray);
      this.GetCountersParameterArray(cs, ref countersArray);
      this.ReadSnpParamCounter(mon, ref countersArray);
    }

    /// <summary>
    /// Sends every item flagged RequestToWriteValue. Counter-space items go out as a sequence of
    /// 16-bit words through WriteHreg; items in any other space go out as a single on/off request.
    /// RefreshViewRequest is set after each attempt, whether it worked or not.
    /// </summary>
    private void WriteSnapshots(WelnoTroControl mon, CSnapshotContainer cs)
    {
      for (int index = 0; index < cs.Count; ++index)
      {
        if (cs.Item(index).RequestToWriteValue)
        {
          if (cs.Item(index).Space == (int) CSnapshotItem.SnapshotItemSpaces.Counter)
          {
            List<ushort> data = new List<ushort>();
            // NewValue is split into 16-bit words. Only as many words as the type needs are taken:
            // 1 for BOOL, UINT16 and INT16, 2 for INT32, FLOAT and UINT32, and 4 for
            // UINT64, DOUBLE and INT64.
            byte[] bytes = BitConverter.GetBytes(cs.Item(index).NewValue);
            // Little: the value's own bytes in reverse, so that its words are taken as for big.
            if (this.monDataContainer.Endian == EndianType.Little)
              Array.Reverse(bytes, 0, 2 * CSnapshotItem.GetTypeByteLen(cs.Item(index).Type));
            if (cs.Item(index).Type == Snapshot_type.SNTYPE_BOOL)
              data.Add(BitConverter.ToUInt16(bytes, 0));
            else if (cs.Item(index).Type == Snapshot_type.SNTYPE_UINT16 || cs.Item(index).Type == Snapshot_type.SNTYPE_INT16)
            {
              data.Add(BitConverter.ToUInt16(bytes, 0));
            }
            else
            {
              // For 32-bit types, Big and Little send the high word first and Mixed sends the low
              // word first. On a little-endian host, 0x00012345 gives bytes 45 23 01 00, so Big
              // sends 0x0001 then 0x2345, and Mixed sends 0x2345 then 0x0001.
              if (cs.Item(index).Type == Snapshot_type.SNTYPE_INT32 || cs[index].Type == Snapshot_type.SNTYPE_FLOAT || cs[index].Type == Snapshot_type.SNTYPE_UINT32)
              {
                if (this.monDataContainer.Endian == EndianType.Mixed)
                {
                  data.Add(BitConverter.ToUInt16(bytes, 0));
                  data.Add(BitConverter.ToUInt16(bytes, 2));
                }
                else
                {
                  data.Add(BitConverter.ToUInt16(bytes, 2));
                  data.Add(BitConverter.ToUInt16(bytes, 0));
                }
              }
              else if (cs[index].Type == Snapshot_type.SNTYPE_UINT64 || cs[index].Type == Snapshot_type.SNTYPE_DOUBLE || cs[index].Type == Snapshot_type.SNTYPE_INT64)
              {
                // 64-bit types follow the same rule over four words: Mixed takes them from offset
                // 0 upward, the others from offset 6 downward.
                if (this.monDataContainer.Endian == EndianType.Mixed)
                {
                  data.Add(BitConverter.ToUInt16(bytes, 0));
                  data.Add(BitConverter.ToUInt16(bytes, 2));
                  data.Add(BitConverter.ToUInt16(bytes, 4));
                  data.Add(BitConverter.ToUInt16(bytes, 6));
                }
                else
                {
                  data.Add(BitConverter.ToUInt16(bytes, 6));
                  data.Add(BitConverter.ToUInt16(bytes, 4));
                  data.Add(BitConverter.ToUInt16(bytes, 2));
                  data.Add(BitConverter.ToUInt16(bytes, 0));
                }
              }
            }
            // A failed word write leaves the request pending and does not change NoError for this
            // item.
            if (this.WriteHreg(mon, data, cs.Item(index).Address))
              cs.Item(index).ConfirmNewValueWrite();
          }
          else
          {
            RtuData data = new RtuData();
            data.Addr = (ushort) cs.Item(index).Address;
            // The value to write travels in Num: zero is sent as 0 and any nonzero value as 65280.
            data.Num = (ushort) (cs.Item(index).NewValue == 0UL ? 0 : 65280);
            data.Space = 5;
            bool written = false;
            if (this.ConnMode == ConnState.STATE_UDP || this.ConnMode == ConnState.STATE_TCP || this.ConnMode == ConnState.STATE_COM)
            {
              MtcTransfer mtcTransfer = mon.transfer;
              // The write goes through ReadRtu like the reads. Success confirms the new value;
              // failure marks the item as error and clears InitRsStringSent so the init command is
              // sent again.
              if (mtcTransfer != null && mtcTransfer.ReadRtu(data))
              {
                cs.Item(index).NoError = true;
                cs.Item(index).ConfirmNewValueWrite();
                written = true;
              }
            }
            if (!written)
            {
              cs.Item(index).NoError = false;
              this.InitRsStringSent = false;
            }
          }
          this.RefreshViewRequest = true;
        }
      }
    }

    /// <summary>
    /// Writes the words one request at a time to consecutive addresses, each with its word in Num;
    /// start 100 with two words sends to 100 and then 101. It returns false at the first failure or
    /// lost connection, leaving words already sent in place. An empty list returns true without
    /// sending anything.
    /// </summary>
    private bool WriteHreg(WelnoTroControl mon, List<ushort> data, uint start_address)
    {
      RtuData data1 = new RtuData();
      for (int index = 0; index < data.Count; ++index)
      {
        data1.Addr = (ushort) ((uint) index + start_address);
        data1.Num = data[index];
        data1.Space = 6;
        if (this.ConnMode != ConnState.STATE_UDP && this.ConnMode != ConnState.STATE_TCP && this.ConnMode != ConnState.STATE_COM)
          return false;
        MtcTransfer mtcTransfer = mon.transfer;
        if (mtcTransfer == null || !mtcTransfer.ReadRtu(data1))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Sends each binary output whose ValueChanged is set as one on/off request: 65280 for true and
    /// 0 for false. On success the shown Value takes the new value. On failure the item is marked
    /// as error and InitRsStringSent is cleared.
    /// </summary>
    private void WriteBinaryOutputs(WelnoTroControl mon)
    {
      int count = this.monDataContainer.BinaryOutputs.Count;
      if (count == 0)
        return;
      List<CBinaryIOItem> list = new List<CBinaryIOItem>();
      for (int index = 0; index < count; ++index)
      {
        // The list is filled in container order, so list[index] is the output being checked.
        list.Add(this.monDataContainer.BinaryOutputs[index]);
        if (list[index].ValueChanged)
        {
          RtuData data = new RtuData();
          data.Addr = (ushort) list[index].Address;
          data.Num = (ushort) (!list[index].NewValue ? 0 : 65280);
          data.Space = 5;
          bool written = false;
          if (this.ConnMode == ConnState.STATE_UDP || this.ConnMode == ConnState.STATE_TCP || this.ConnMode == ConnState.STATE_COM)
          {
            MtcTransfer mtcTransfer = mon.transfer;
            if (mtcTransfer != null && mtcTransfer.ReadRtu(data))
            {
              list[index].NoError = true;
              list[index].Value = list[index].NewValue;
              written = true;
            }
          }
          if (!written)
          {
            list[index].NoError = false;
            this.InitRsStringSent = false;
          }
          // Runs whether or not the write succeeded.
          list[index].ConfirmNewValueWrite();
          this.RefreshViewRequest = true;
        }
      }
    }

    /// <summary>
    /// Starts Mon_thread as a background thread at below-normal priority, so it does not keep the
    /// process alive on exit. The returned value is false in every case.
    /// </summary>
    private bool StartThread()
    {
      this.MonThread = new Thread(new ThreadStart(this.Mon_thread));
      this.MonThread.IsBackground = true;
      this.MonThread.Priority = ThreadPriority.BelowNormal;
      this.MonThread.Start();
      return false;
    }

    /// <summary>
    /// Called through Invoke from the monitor thread, so the tree view is read on the UI thread.
    /// </summary>
    private TreeNode GetSelectedNode()
    {
      return this.MonTreeView.SelectedNode;
    }

    private WelnoTroControl GetMonControl()
    {
      return this;
    }

    /// <summary>
    /// Acts only when the selected node is a user view directly under SnapshotsNode. It appends a
    /// blank item at the end because no insert position is given.
    /// </summary>
    private void AddButtonClicked()
    {
      if (this.MonTreeView.SelectedNode.Parent != this.monDataContainer.SnapshotsNode)
        return;
      this.AddNewBlankSnapshot(this.MonTreeView.SelectedNode.Tag as CSnapshotContainer, null);
    }

    private void RefreshButtonClicked()
    {
      // The monitor thread picks this up on its next pass; if the init command has not been
      // answered yet, that pass only sends it.
      this.ReadDataRequest = true;
    }

    private void SaveFriendlyNameToXml(XmlNode Node, string FriendlyName)
    {
      // A missing FriendlyName element is skipped, but the container is saved in either case.
      XmlNode xmlNodeByName = Mon_Utils.GetXmlNodeByName(Node, "FriendlyName");
      if (xmlNodeByName != null)
        xmlNodeByName.InnerText = FriendlyName;
      this.monDataContainer.Save();
    }

    private string ConvertURLToPath(string URLString)
    {
      // Returns the local path form of an absolute URI; a relative string makes the Uri
      // constructor throw.
      return new Uri(URLString).LocalPath;
    }

    /// <summary>
    /// Writes the representation name into the Representation element; unlike
    /// SaveFriendlyNameToXml, it does not call Save.
    /// </summary>
    private void SaveReprToXml(XmlNode Node, view_repr Repr)
    {
      XmlNode xmlNodeByName = Mon_Utils.GetXmlNodeByName(Node, "Representation");
      if (xmlNodeByName == null)
        return;
      string str;
      switch (Repr)
      {
        case view_repr.HEX_repr:
          str = "Hex";
          break;
        case view_repr.BIN_repr:
          str = "Bin";
          break;
        case view_repr.DEC_repr:
          str = "Dec";
          break;
        default:
          str = "#unknown";
          break;
      }
      xmlNodeByName.InnerText = str;
    }

    /// <summary>
    /// Adds a blank item to a view unless the view already holds MaxSnapshotParams items. The item
    /// is placed at InsertTo when that item is in the container, and at the end otherwise.
    /// </summary>
    private void AddNewBlankSnapshot(CSnapshotContainer sc, CSnapshotItem InsertTo)
    {
      if (sc.Count == this.MaxSnapshotParams)
        return;
      CSnapshotItem csnapshotItem = new CSnapshotItem();
      if (sc != null && sc.Exists(InsertTo))
        sc.Insert(csnapshotItem, InsertTo);
      else
        sc.Add(csnapshotItem);
      // The name is generated after the item joins the container, so the generator sees it among
      // the existing items.
      csnapshotItem.Name = this.GenerateUniqueSnapParamName(sc);
      csnapshotItem.StatusName_true = "True";
      csnapshotItem.StatusName_false = "False";
      // Each item gets its own SNAPSHOT element under the container's XML node and a fresh Guid
      // before it writes itself there. NoError starts false until a read succeeds.
      csnapshotItem.Node = Mon_Utils.CreateXmlChild(sc.MtvXmlNode, "SNAPSHOT");
      csnapshotItem.Id = Guid.NewGuid();
      csnapshotItem.SaveToXml(null);
      csnapshotItem.NoError = false;
      this.monDataContainer.Save();
      this.BuildListViewView(this.MonTreeView.SelectedNode, false);
    }

    /// <summary>
    /// Acts only when the tree view has focus and a user view is selected. The view's XML and list
    /// entry are removed and the tree is rebuilt. The list view is refreshed only if a node is
    /// still selected after the rebuild clears the view nodes.
    /// </summary>
    private void DeleteSnapshotButtonClicked()
    {
      if (this.MonTreeView.SelectedNode.Parent != this.monDataContainer.SnapshotsNode || !this.MonTreeView.Focused)
        return;
      this.DeleteSnapshotContainer(this.MonTreeView.SelectedNode.Tag as CSnapshotContainer);
      this.BuildTreeViewSnapshotsStruct();
      if (this.MonTreeView.SelectedNode == null)
        return;
      this.BuildListViewView(this.MonTreeView.SelectedNode, false);
    }

    /// <summary>
    /// Delete-view needs a selected user view and a focused tree; delete-item needs a selected user
    /// view and at least one selected list row. Each context menu entry mirrors its button.
    /// </summary>
    private void SetDeleteButtonStatus()
    {
      if (this.DeleteSnapshotButton != null)
        this.DeleteSnapshotButton.Enabled = this.MonTreeView.SelectedNode != null && this.MonTreeView.SelectedNode.Parent == this.monDataContainer.SnapshotsNode && this.MonTreeView.Focused;
      this.cm_del_snapshot.Enabled = this.DeleteSnapshotButton.Enabled;
      if (this.DeleteParamButton != null)
        this.DeleteParamButton.Enabled = this.MonTreeView.SelectedNode != null && this.MonTreeView.SelectedNode.Parent == this.monDataContainer.SnapshotsNode && this.RightListView.SelectedItems.Count > 0;
      this.cm_del_param.Enabled = this.DeleteParamButton.Enabled;
    }

    private void DeleteParamButtonClicked()
    {
      // Because of short-circuit evaluation, the confirmation box is shown only when every other
      // condition holds.
      if (this.MonTreeView.SelectedNode == null || this.MonTreeView.SelectedNode.Parent != this.monDataContainer.SnapshotsNode || (this.RightListView.SelectedItems.Count <= 0 || MessageBox.Show(this.AppTxt("txtMon.DELETEPARAMCONFIRM"), "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes))
        return;
      // The selected items are copied first, and then each is removed from the container by
      // reference; only its first match is removed.
      CSnapshotItem[] csnapshotItemArray = new CSnapshotItem[this.RightListView.SelectedItems.Count];
      for (int index = 0; index < this.RightListView.SelectedItems.Count; ++index)
        csnapshotItemArray[index] = this.RightListView.SelectedItems[index].Tag as CSnapshotItem;
      CSnapshotContainer container = this.MonTreeView.SelectedNode.Tag as CSnapshotContainer;
      for (int index1 = 0; index1 < csnapshotItemArray.Length; ++index1)
      {
        for (int index2 = 0; index2 < container.Count; ++index2)
        {
          if (container.Item(index2) == csnapshotItemArray[index1])
          {
            container.Remove(index2);
            break;
          }
        }
      }
      // The container's XML is rewritten from the remaining items before the document is saved.
      container.SaveContainerToXml(container.MtvXmlNode);
      this.monDataContainer.Save();
      this.BuildListViewView(this.MonTreeView.SelectedNode, false);
    }

    /// <summary>
    /// Register spaces (3 and 4) offer the numeric types. Every other space offers only BOOL.
    /// </summary>
    private void FillSnapshotsTypeCombo(CSnapshotItem s)
    {
      // Items are added as display strings in this order, which fixes each type's index in the
      // combo.
      this.comboBoxSnapshotType.Items.Clear();
      if (s.Space == (int) CSnapshotItem.SnapshotItemSpaces.AnalogInput || s.Space == (int) CSnapshotItem.SnapshotItemSpaces.Counter)
      {
        this.comboBoxSnapshotType.Items.Add(Mon_Utils.SnapshotTypeToString(Snapshot_type.SNTYPE_UINT16));
        this.comboBoxSnapshotType.Items.Add(Mon_Utils.SnapshotTypeToString(Snapshot_type.SNTYPE_INT16));
        this.comboBoxSnapshotType.Items.Add(Mon_Utils.SnapshotTypeToString(Snapshot_type.SNTYPE_FLOAT));
        this.comboBoxSnapshotType.Items.Add(Mon_Utils.SnapshotTypeToString(Snapshot_type.SNTYPE_UINT32));
        this.comboBoxSnapshotType.Items.Add(Mon_Utils.SnapshotTypeToString(Snapshot_type.SNTYPE_UINT64));
        this.comboBoxSnapshotType.Items.Add(Mon_Utils.SnapshotTypeToString(Snapshot_type.SNTYPE_DOUBLE));
        this.comboBoxSnapshotType.Items.Add(Mon_Utils.SnapshotTypeToString(Snapshot_type.SNTYPE_INT32));
      }
      else
        this.comboBoxSnapshotType.Items.Add(Mon_Utils.SnapshotTypeToString(Snapshot_type.SNTYPE_BOOL));
    }

    /// <summary>
    /// In COM or TCP mode the link first runs TestBaudRate with the init frames and clears its
    /// input buffer, so stale bytes are not taken as the reply. InitRsStringSent then records
    /// whether the init request got a non-null answer.
    /// </summary>
    private void SendRSInitCommand()
    {
      if (this.ConnMode == ConnState.STATE_COM || this.ConnMode == ConnState.STATE_TCP)
      {
        if (this.transfer.comm != null)
        {
          this.transfer.comm.TestBaudRate(RsFrame.ActRequest, RsFrame.ActResponse);
          this.transfer.comm.ClearInputBuffer();
        }
      }
      if (this.transfer.SendData(RsFrame.ActRequest, true) != null)
        this.InitRsStringSent = true;
      else
        this.InitRsStringSent = false;
    }

    /// <summary>
    /// Builds an integer from up to eight bytes in the container's byte order. Longer tables and an
    /// unhandled byte order give 0, and valueSigned does not change the result.
    /// </summary>
    private long GetDataFromByteTable(byte[] tab, bool valueSigned)
    {
      long num = 0L;
      int length = tab.Length;
      if (length > 8)
        return 0L;
      switch (this.monDataContainer.Endian)
      {
        // The first byte is least significant: [0x34, 0x12] gives 0x1234.
        case EndianType.Little:
          int shift = 0;
          for (int index = 0; index < length; ++index)
          {
            num |= (long) tab[index] << shift;
            shift += 8;
          }
          break;
        // The first byte is most significant: [0x12, 0x34] gives 0x1234.
        case EndianType.Big:
          for (int index = 0; index < length; ++index)
            num = (long) tab[index] | num << 8;
          break;
        // Pairs are taken from the end of the table, each pair high byte first, and each new pair
        // shifts the earlier result up 16 bits, so the last pair ends up most significant. For
        // example, [0x56, 0x78, 0x12, 0x34] gives 0x12345678. The table needs an even length,
        // since an odd one makes the last pass read index -1 and throw.
        case EndianType.Mixed:
          for (int index = length - 1; index > -1; index += -2)
            num = (long) tab[index - 1] << 8 | (long) tab[index] | num << 16;
          break;
      }
      return num;
    }

    /// <summary>
    /// Adds a new user view unless MaxSnapshots views already exist, and fills its defaults with a
    /// localized name. It then rebuilds the tree and selects the last node, which is the new view
    /// because it was appended.
    /// </summary>
    private void AddNewSnapshotContainer()
    {
      if (this.monDataContainer.UserSnapshots.Count == this.MaxSnapshots)
        return;
      CSnapshotContainer sc = new CSnapshotContainer();
      this.monDataContainer.UserSnapshots.Add(sc);
      this.monDataContainer.SnapshotContainerDefaultValues(sc, this.AppTxt("txtMon.Widok"));
      this.MonTreeView.SelectedNode = this.BuildTreeViewSnapshotsStruct();
      this.monDataContainer.Save();
    }

    /// <summary>
    /// Rebuilds the child nodes of SnapshotsNode from UserSnapshots, one per view, each tagged with
    /// its container, but only when the current device node is an MTE. It returns the last node
    /// created, or null when nothing was built.
    /// </summary>
    private TreeNode BuildTreeViewSnapshotsStruct()
    {
      TreeNode lastNode = null;
      if (this.CurrentNode != null && this.CurrentNode.Tag is MtcTag && (this.CurrentNode.Tag as MtcTag).type == MtcType.MTE)
      {
        if (this.monDataContainer != null && this.monDataContainer.SnapshotsNode != null)
        {
          // BeginUpdate and EndUpdate hold back repainting while the nodes are cleared and
          // re-added.
          this.monDataContainer.SnapshotsNode.TreeView.BeginUpdate();
          this.monDataContainer.SnapshotsNode.Nodes.Clear();
          for (int index = 0; index < this.monDataContainer.UserSnapshots.Count; ++index)
          {
            CSnapshotContainer userSnapshot = this.monDataContainer.UserSnapshots[index];
            TreeNode viewNode = this.monDataContainer.SnapshotsNode.Nodes.Add(userSnapshot.Name);
            viewNode.Tag = this.monDataContainer.UserSnapshots[index];
            lastNode = viewNode;
          }
          this.monDataContainer.SnapshotsNode.ExpandAll();
          this.monDataContainer.SnapshotsNode.TreeView.EndUpdate();
        }
      }
      return lastNode;
    }

    /// <summary>
    /// Removes the item's XML element from its parent before dropping the item from the container,
    /// then saves.
    /// </summary>
    private void DeleteSnapshot(CSnapshotContainer Container, CSnapshotItem Snapshot)
    {
      XmlNode node = Snapshot.Node;
      node.ParentNode.RemoveChild(node);
      Container.Remove(Snapshot);
      this.monDataContainer.Save();
    }

    /// <summary>
    /// Same order for a whole view: the XML element first, then the list entry, then save.
    /// </summary>
    private void DeleteSnapshotContainer(CSnapshotContainer Container)
    {
      XmlNode mtvXmlNode = Container.MtvXmlNode;
      mtvXmlNode.ParentNode.RemoveChild(mtvXmlNode);
      this.monDataContainer.UserSnapshots.Remove(Container);
      this.monDataContainer.Save();
    }

    /// <summary>
    /// The combo order is space 2, 1, 4, 3; any index outside 0 to 3 falls back to space 2.
    /// </summary>
    private int SpaceComboIndexToSpace(int index)
    {
      switch (index)
      {
        case 0:
          return 2;
        case 1:
          return 1;
        case 2:
          return 4;
        default:
          return index == 3 ? 3 : 2;
      }
    }

    /// <summary>
    /// Inverse of SpaceComboIndexToSpace, so each space from 1 to 4 round-trips. Unknown spaces map
    /// to index 0, which is space 2.
    /// </summary>
    private int SpaceToSpaceComboIndex(int space)
    {
      switch (space)
      {
        case 1:
          return 1;
        case 2:
          return 0;
        case 3:
          return 3;
        default:
          return space == 4 ? 2 : 0;
      }
    }
  }
}
