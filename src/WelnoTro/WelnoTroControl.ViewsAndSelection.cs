/*
 * Builds and refreshes the right-hand list view of a monitoring control from monDataContainer,
 * with columns and rows that depend on the node selected in MonTreeView. A tree selection runs
 * MonTreeView_AfterSelect, which records the selected category in MonContainer.SelectedTreeNode,
 * asks BuildListViewView for a full build and then sets ReadDataRequest. BuildListViewView routes
 * each node to a Fill method that takes RefreshOnly: false clears and recreates columns and rows,
 * and true rewrites the cells of the rows already there, matched to items by index. Rows carry
 * their source item in Tag, and input rows whose PIN_MODE text differs from its v0 attribute are
 * painted yellow. GetAnalogValue turns raw values into hex, binary or decimal text.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using MT_vc;
using WelnoTro;
using System.Drawing;
using MT_um;
using System.ComponentModel;

namespace WelnoTro
{
    /// <summary>
    /// Klasa definiuje okno prawe dla monitorowania
    /// </summary>
    public partial class WelnoTroControl : RightControl
    {    
        /// <summary>
        /// Lists monDataContainer.RFIDSnapshots as Nazwa, Value and, when needed, Stan columns. A
        /// full build clears everything and adds one row per snapshot. A refresh expects the rows
        /// from an earlier full build, one per snapshot in the same order, and overwrites their
        /// cells in place. If there are fewer rows than snapshots, the Items indexer throws and the
        /// catch below shows the message. Row text is the AppTxt string for "txtMon." plus the
        /// snapshot name.
        /// </summary>
        private void FillRFIDSnapshotsView(Boolean RefreshOnly)
        {
            // Suspends redrawing while columns and rows change. The matching EndUpdate sits after
            // the catch block, so it also runs when an exception was caught.
            RightListView.BeginUpdate();
            try
            {
                CSnapshotItem ss;
                ListViewItem lv1;
                ListViewItem lv;
                // Decided again on every call from the current items, so any build or refresh can
                // add or drop the status column.
                bool StatusVisible = false;
                int k;
                bool WierszeZmienione = false;
                
                // The "Stan" column is needed only when at least one snapshot has type
                // BOOL. One such item is enough to show the column for every row.
                for (int loop2 = 0; loop2 < monDataContainer.RFIDSnapshots.Count; loop2++)
                    if (monDataContainer.RFIDSnapshots[loop2].Type == Snapshot_type.SNTYPE_BOOL)
                    {
                        StatusVisible = true;
                        break;
                    }
		
                // A full build throws away all columns and rows, and every later refresh relies on
                // the layout made here.
                if (RefreshOnly == false)
                {
                    RightListView.Columns.Clear();
                    // GetColWidth gets a key and a width number for each column. All three
                    // snapshot lists use the same keys MonSnp8, MonSnp6 and MonSnp7, so they share
                    // whatever widths those keys give.
                    RightListView.Columns.Add(AppTxt("txtMon.Nazwa"), GetColWidth("MonSnp8", 400));    //nazwa
                    RightListView.Columns.Add(AppTxt("txtMon.Value"), GetColWidth("MonSnp6", 100));  //status
                    if (StatusVisible)
                    {
                        RightListView.Columns.Add(AppTxt("txtMon.Stan"), GetColWidth("MonSnp7", 100));
                        WierszeZmienione = true;
                    }
                    // Rows are removed only on a full build, because the refresh path depends on
                    // them staying in place.
                    RightListView.Items.Clear();
                }
                else  //refresh
                {
                    // A refresh can find that a BOOL snapshot has appeared since the last full
                    // build. In that case the column is added here, with the default width because
                    // GetColWidth is not consulted.
                    if (RightListView.Columns.Count==2)
                        if(StatusVisible)
                        {
                            RightListView.Columns.Add(AppTxt("txtMon.Stan"));
                            WierszeZmienione = true;
                        }
                }
                // This applies to both full builds and refreshes. If no BOOL snapshot is left, a
                // third column from an earlier build is removed so the header matches the rows.
                if(!StatusVisible)
                    if(RightListView.Columns.Count==3) 
                    {
                        RightListView.Columns.RemoveAt(2);
                        WierszeZmienione = true;
                    }

                if (monDataContainer.RFIDSnapshots != null)
                {
                    for (int loop = 0; loop < monDataContainer.RFIDSnapshots.Count; loop++)
                    {
                        ss=monDataContainer.RFIDSnapshots[loop];
                        if (RefreshOnly == false)
                        {
                            //wiersz
                            lv = RightListView.Items.Add(AppTxt("txtMon." + ss.Name));
                            
                            lv.Tag = ss; //ustawienie elementu do menu podreczniego

                            // NoError decides between real text and "??" placeholders for the
                            // row's cells.
                            if (ss.NoError)
                            {
                                string stn;
                                string value;

                                value = ss.GetValue();
                                // While a write is pending, the cell shows the current and the
                                // requested value joined by "->". For example, GetValue "5" and
                                // GetNewValue "7" give "5->7".
                                if (ss.RequestToWriteValue)
                                    value = ss.GetValue()+"->"+ss.GetNewValue();

                                // The sub-item carries the same snapshot in Tag as the row, so a
                                // hit on this cell resolves to the same object as a hit on the
                                // name.
                                lv.SubItems.Add(value).Tag = ss;
                                
                                if (StatusVisible)
                                {
                                    // Only snapshots with Space 1 or 2 get a state text. Other
                                    // rows get an empty third cell, so every row keeps three cells
                                    // while the column is shown.
                                    if (ss.Space == 1 || ss.Space == 2)
                                    {
                                        // IsZero selects StatusName_false, and any non-zero state
                                        // shows StatusName_true.
                                        if (ss.IsZero)
                                            stn = ss.StatusName_false;
                                        else
                                            stn = ss.StatusName_true;
                                        lv.SubItems.Add(stn).Tag = ss;
                                    }
                                    else
                                        lv.SubItems.Add("");
                                }
                            }
                            else
                            {
                                // When NoError is false, the Value cell gets "??". The third cell
                                // is then chosen by Space alone: "??" for Space 1 or 2 and an
                                // empty cell otherwise.
                                lv.SubItems.Add("??").Tag = ss; //status
                                if (ss.Space == 1 || ss.Space == 2)
                                {
                                    lv.SubItems.Add("??").Tag = ss;
                                }
                                else
                                    lv.SubItems.Add("");
                            }
                        }
                        else//refresh
                        { 
                            k=0;
                            // Rows are matched to snapshots purely by position. The row's Tag is
                            // neither checked nor updated, so a reordered list would receive
                            // another item's text.
                            lv1 = RightListView.Items[loop]; 
                            // The name is rewritten too, so a changed name or translation shows up
                            // without a full build.
                            lv1.Text = AppTxt("txtMon." + ss.Name);
                            // A row built before the status column was added has no cell for it.
                            if (StatusVisible && lv1.SubItems.Count < 3)
                                lv1.SubItems.Add("").Tag = ss;

                            if (ss.NoError)
                            {
                                string stn;
                                string value;

                                value = ss.GetValue();
                                if (ss.RequestToWriteValue)
                                    value = ss.GetValue()+"->"+ss.GetNewValue();

                                k = 1;
                                // Index 1 is the Value cell, which every row has from the full
                                // build.
                                lv1.SubItems[k].Text = value;

                                if (StatusVisible)
                                {
                                    if (ss.Space == 1 || ss.Space == 2)
                                    {
                                        if (ss.IsZero)
                                            stn = ss.StatusName_false;
                                        else
                                            stn = ss.StatusName_true;
                                        k = 2;
                                        // Index 2 exists here because the check above adds a third
                                        // cell to short rows whenever the column is shown.
                                        lv1.SubItems[k].Text = stn;
                                    }
                                    else
                                    {
                                        k = 2;
                                        lv1.SubItems[k].Text = "";
                                    }
                                }
                            }
                            else
                            {
                                k = 1;
                                // On the error path of a refresh, the third cell is touched only
                                // when the status column is shown.
                                lv1.SubItems[k].Text = "??"; //status
                                if (StatusVisible)
                                {
                                    if (ss.Space == 1 || ss.Space == 2)
                                    {

                                        k = 2;
                                        lv1.SubItems[k].Text = "??";
                                    }
                                    else
                                    {
                                        k = 2;
                                        lv1.SubItems[k].Text = "";
                                    }
                                }
                            }
                        }
                    }
                }

                
            }
            catch (Exception ex)
            {
                // Any exception raised while building, such as a row index beyond the existing
                // rows, is shown in a message box and does not propagate.
                MessageBox.Show(ex.Message);
            }
            RightListView.EndUpdate();
        }

        /// <summary>
        /// Same layout and rules as the RFID view, applied to the analog snapshot list. The status
        /// column appears only if some item is BOOL, and refresh rewrites rows by index.
        /// </summary>
        private void FillAnalogSnapshotsView(Boolean RefreshOnly)
        {
            RightListView.BeginUpdate();
            try
            {
                CSnapshotItem ss;
                ListViewItem lv1;
                ListViewItem lv;
                bool StatusVisible = false;
                int k;
                bool WierszeZmienione = false;
                for (int loop2 = 0; loop2 < monDataContainer.AnalogSnapshots.Count; loop2++)
                    if (monDataContainer.AnalogSnapshots[loop2].Type == Snapshot_type.SNTYPE_BOOL)
                    {
                        StatusVisible = true;
                        break;
                    }
		
                if (RefreshOnly == false)
                {
                    RightListView.Columns.Clear();
                    RightListView.Columns.Add(AppTxt("txtMon.Nazwa"), GetColWidth("MonSnp8", 400));    //nazwa
                    RightListView.Columns.Add(AppTxt("txtMon.Value"), GetColWidth("MonSnp6", 100));  //status
                    if (StatusVisible)
                    {
                        RightListView.Columns.Add(AppTxt("txtMon.Stan"), GetColWidth("MonSnp7", 100));
                        WierszeZmienione = true;
                    }
                    RightListView.Items.Clear();
                }
                else  //refresh
                {
                    if (RightListView.Columns.Count==2)
                        if(StatusVisible)
                        {
                            RightListView.Columns.Add(AppTxt("txtMon.Stan"));
                            WierszeZmienione = true;
                        }
                }
                if(!StatusVisible)
                    if(RightListView.Columns.Count==3) 
                    {
                        RightListView.Columns.RemoveAt(2);
                        WierszeZmienione = true;
                    }

                if (monDataContainer.AnalogSnapshots != null)
                {
                    for (int loop = 0; loop < monDataContainer.AnalogSnapshots.Count; loop++)
                    {
                        // Each pass reads the snapshot at the same index as the row it fills
                        // during a refresh.
                        ss=monDataContainer.AnalogSnapshots[loop];
                        if (RefreshOnly == false)
                        {
                            //wiersz
                            lv = RightListView.Items.Add(AppTxt("txtMon." + ss.Name));
                            
                            lv.Tag = ss; //ustawienie elementu do menu podreczniego

                            // A snapshot with NoError false gets "??" in place of its value.
                            if (ss.NoError)
                            {
                                string stn;
                                string value;

                                value = ss.GetValue();
                                // A pending write is shown after the current value with "->"
                                // between them, as in the other snapshot lists.
                                if (ss.RequestToWriteValue)
                                    value = ss.GetValue()+"->"+ss.GetNewValue();

                                // The value cell is tagged with the snapshot just like the row.
                                lv.SubItems.Add(value).Tag = ss;
                                
                                if (StatusVisible)
                                {
                                    if (ss.Space == 1 || ss.Space == 2)
                                    {
                                        if (ss.IsZero)
                                            stn = ss.StatusName_false;
                                        else
                                            stn = ss.StatusName_true;
                                        lv.SubItems.Add(stn).Tag = ss;
                                    }
                                    else
                                        lv.SubItems.Add("");
                                }
                            }
                            else
                            {
                                lv.SubItems.Add("??").Tag = ss; //status
                                // In a full build, the error row's third cell depends on Space
                                // only: "??" for 1 or 2, empty otherwise.
                                if (ss.Space == 1 || ss.Space == 2)
                                {
                                    lv.SubItems.Add("??").Tag = ss;
                                }
                                else
                                    lv.SubItems.Add("");
                            }
                        }
                        else//refresh
                        { 
                            k=0;
                            // Throws ArgumentOutOfRangeException when the list holds fewer rows
                            // than AnalogSnapshots has items, and the catch below reports it.
                            lv1 = RightListView.Items[loop]; 
                            lv1.Text = AppTxt("txtMon." + ss.Name);
                            // A row built before the status column was added has no cell for it.
                            if (StatusVisible && lv1.SubItems.Count < 3)
                                lv1.SubItems.Add("").Tag = ss;

                            if (ss.NoError)
                            {
                                string stn;
                                string value;

                                value = ss.GetValue();
                                if (ss.RequestToWriteValue)
                                    value = ss.GetValue()+"->"+ss.GetNewValue();

                                k = 1;
                                lv1.SubItems[k].Text = value;

                                if (StatusVisible)
                                {
                                    if (ss.Space == 1 || ss.Space == 2)
                                    {
                                        if (ss.IsZero)
                                            stn = ss.StatusName_false;
                                        else
                                            stn = ss.StatusName_true;
                                        // Index 2 is present because a third cell was appended
                                        // above when StatusVisible is true and the row had only
                                        // two.
                                        k = 2;
                                        lv1.SubItems[k].Text = stn;
                                    }
                                    else
                                    {
                                        k = 2;
                                        lv1.SubItems[k].Text = "";
                                    }
                                }
                            }
                            else
                            {
                                k = 1;
                                lv1.SubItems[k].Text = "??"; //status
                                if (StatusVisible)
                                {
                                    if (ss.Space == 1 || ss.Space == 2)
                                    {

                                        k = 2;
                                        lv1.SubItems[k].Text = "??";
                                    }
                                    else
                                    {
                                        k = 2;
                                        lv1.SubItems[k].Text = "";
                                    }
                                }
                            }
                        }
                    }
                }

                
            }
            catch (Exception ex)
            {
                // Errors are reported in a message box, and EndUpdate below still runs.
                MessageBox.Show(ex.Message);
            }
            RightListView.EndUpdate();
        }

        /// <summary>
        /// Fills the list from monDataContainer.OneWireSnapshots with the same columns, cell rules
        /// and refresh-by-position as FillRFIDSnapshotsView. Only the source collection differs.
        /// </summary>
        private void FillOneWireSnapshotsView(Boolean RefreshOnly)
        {
            RightListView.BeginUpdate();
            try
            {
                CSnapshotItem ss;
                ListViewItem lv1;
                ListViewItem lv;
                bool StatusVisible = false;
                int k;
                bool WierszeZmienione = false;
                // Any single BOOL item makes the status column visible for the whole list.
                for (int loop2 = 0; loop2 < monDataContainer.OneWireSnapshots.Count; loop2++)
                    if (monDataContainer.OneWireSnapshots[loop2].Type == Snapshot_type.SNTYPE_BOOL)
                    {
                        StatusVisible = true;
                        break;
                    }
		
                // A full build clears the previous node's columns and rows before creating this
                // list's layout.
                if (RefreshOnly == false)
                {
                    RightListView.Columns.Clear();
                    RightListView.Columns.Add(AppTxt("txtMon.Nazwa"), GetColWidth("MonSnp8", 400));    //nazwa
                    RightListView.Columns.Add(AppTxt("txtMon.Value"), GetColWidth("MonSnp6", 100));  //status
                    if (StatusVisible)
                    {
                        RightListView.Columns.Add(AppTxt("txtMon.Stan"), GetColWidth("MonSnp7", 100));
                        WierszeZmienione = true;
                    }
                    RightListView.Items.Clear();
                }
                else  //refresh
                {
                    // A refresh that finds a BOOL item while only two columns exist appends the
                    // Stan column without a stored width.
                    if (RightListView.Columns.Count==2)
                        if(StatusVisible)
                        {
                            RightListView.Columns.Add(AppTxt("txtMon.Stan"));
                            WierszeZmienione = true;
                        }
                }
                if(!StatusVisible)
                    if(RightListView.Columns.Count==3) 
                    {
                        RightListView.Columns.RemoveAt(2);
                        WierszeZmienione = true;
                    }

                if (monDataContainer.OneWireSnapshots != null)
                {
                    for (int loop = 0; loop < monDataContainer.OneWireSnapshots.Count; loop++)
                    {
                        ss=monDataContainer.OneWireSnapshots[loop];
                        if (RefreshOnly == false)
                        {
                            //wiersz
                            lv = RightListView.Items.Add(AppTxt("txtMon." + ss.Name));
                            
                            lv.Tag = ss; //ustawienie elementu do menu podreczniego

                            if (ss.NoError)
                            {
                                string stn;
                                string value;

                                value = ss.GetValue();
                                if (ss.RequestToWriteValue)
                                    value = ss.GetValue()+"->"+ss.GetNewValue();

                                // The value text, with any pending "->" new value, goes into the
                                // second cell.
                                lv.SubItems.Add(value).Tag = ss;
                                
                                if (StatusVisible)
                                {
                                    // The state name is chosen only for Space 1 or 2, and IsZero
                                    // picks StatusName_false.
                                    if (ss.Space == 1 || ss.Space == 2)
                                    {
                                        if (ss.IsZero)
                                            stn = ss.StatusName_false;
                                        else
                                            stn = ss.StatusName_true;
                                        lv.SubItems.Add(stn).Tag = ss;
                                    }
                                    else
                                        lv.SubItems.Add("");
                                }
                            }
                            else
                            {
                                // Unreadable items show "??" instead of a value.
                                lv.SubItems.Add("??").Tag = ss; //status
                                if (ss.Space == 1 || ss.Space == 2)
                                {
                                    lv.SubItems.Add("??").Tag = ss;
                                }
                                else
                                    lv.SubItems.Add("");
                            }
                        }
                        else//refresh
                        { 
                            k=0;
                            // The row at the same index is reused, so the snapshot count and order
                            // must match the last full build.
                            lv1 = RightListView.Items[loop]; 
                            lv1.Text = AppTxt("txtMon." + ss.Name);
                            // A row built before the status column was added has no cell for it.
                            if (StatusVisible && lv1.SubItems.Count < 3)
                                lv1.SubItems.Add("").Tag = ss;

                            if (ss.NoError)
                            {
                                string stn;
                                string value;

                                // The value is read again on every refresh, so the cell follows
                                // the item's current state.
                                value = ss.GetValue();
                                if (ss.RequestToWriteValue)
                                    value = ss.GetValue()+"->"+ss.GetNewValue();

                                k = 1;
                                lv1.SubItems[k].Text = value;

                                if (StatusVisible)
                                {
                                    if (ss.Space == 1 || ss.Space == 2)
                                    {
                                        if (ss.IsZero)
                                            stn = ss.StatusName_false;
                                        else
                                            stn = ss.StatusName_true;
                                        k = 2;
                                        lv1.SubItems[k].Text = stn;
                                    }
                                    else
                                    {
                                        k = 2;
                                        lv1.SubItems[k].Text = "";
                                    }
                                }
                            }
                            else
                            {
                                // For an item in error, the Value cell becomes "??", and the Stan
                                // cell is updated only when that column exists.
                                k = 1;
                                lv1.SubItems[k].Text = "??"; //status
                                if (StatusVisible)
                                {
                                    if (ss.Space == 1 || ss.Space == 2)
                                    {

                                        k = 2;
                                        lv1.SubItems[k].Text = "??";
                                    }
                                    else
                                    {
                                        k = 2;
                                        lv1.SubItems[k].Text = "";
                                    }
                                }
                            }
                        }
                    }
                }

                
            }
            catch (Exception ex)
            {
                // Exceptions end the build early and are shown in a message box. Rows not yet
                // reached keep their old text.
                MessageBox.Show(ex.Message);
            }
            RightListView.EndUpdate();
        }



        /// <summary>
        /// Wypelnia wiersze widoku dla obiektu wejsc binarnych
        /// </summary>
        /// <param name="RefreshOnly">Okresla czy odświeżane są tylko wiersze</param>
        private void FillBinaryInputsView(Boolean RefreshOnly)
        {
            RightListView.BeginUpdate();
            // All three columns are always created, unlike in the snapshot lists. A refresh
            // assumes they exist and writes SubItems[1] and [2] directly.
            if (RefreshOnly == false)
            {
                RightListView.Columns.Clear();
                RightListView.Columns.Add(AppTxt("txtMon.Nazwa"), GetColWidth("MonBI0", 100));    //nazwa
                RightListView.Columns.Add(AppTxt("txtMon.Value"), GetColWidth("MonBI1", 100));  //status
                RightListView.Columns.Add(AppTxt("txtMon.Stan"), GetColWidth("MonBI2", 100));
                RightListView.Items.Clear();
            }
		
            CBinaryIOItem BIItem;
            ListViewItem BIItemView;
            XmlNode nn;
            int loop2;
            // Rows follow BinaryInputs order, so during a refresh each input's index is also its
            // row index.
            for (int loop = 0; loop < monDataContainer.BinaryInputs.Count; loop++)
            {
                BIItem = monDataContainer.BinaryInputs[loop];
                string fName;
                // A non-empty FriendlyName is appended in parentheses. For example, Name "I1" and
                // FriendlyName "Pump" give "I1 (Pump)".
                if (BIItem.FriendlyName != "")
                    fName = BIItem.Name + " (" + BIItem.FriendlyName + ")";
                else
                    fName = BIItem.Name;

                if (RefreshOnly == false)
                {
                    BIItemView = RightListView.Items.Add(fName);
                    BIItemView.Tag = BIItem;
                    if (BIItem.NoError)
                    {
                        // Value is a bool: true shows "1" with StatusName_true, and false shows
                        // "0" with StatusName_false.
                        BIItemView.SubItems.Add((BIItem.Value ? "1" : "0")).Tag = BIItem;
                        BIItemView.SubItems.Add((BIItem.Value ? BIItem.StatusName_true : BIItem.StatusName_false)).Tag = BIItem;
                    }
                    else
                    {
                        BIItemView.SubItems.Add("??").Tag = BIItem;
                        BIItemView.SubItems.Add("??").Tag = BIItem;
                    }
                }
                else
                {
                    // A refresh uses the row at the same index. Fewer rows than inputs makes the
                    // indexer throw, and no catch in this method handles it.
                    BIItemView = RightListView.Items[loop];
                    BIItemView.Text = fName;
                    if (BIItem.NoError)
                    {
                        BIItemView.SubItems[1].Text = (BIItem.Value ? "1" : "0");
                        BIItemView.SubItems[2].Text = (BIItem.Value ? BIItem.StatusName_true : BIItem.StatusName_false);
                    }
                    else
                    {
                        BIItemView.SubItems[1].Text = "??";
                        BIItemView.SubItems[2].Text = "??";

                    }
                }

                // The input's Name is used to look up its pin node. Without a match, the row keeps
                // its current color.
                CMTcPinXmlNodeItem pin = SearchForPinXmlNodeItem(BIItem.Name);
                if (pin != null)
                {
                    // Gets the PIN_MODE node of the pin through Mon_Utils. A null result skips the
                    // check.
                    nn = Mon_Utils.GetXmlNodeByNameStart(pin.Node, "PIN_MODE");
                    if (nn != null)
                        for (loop2 = 0; loop2 < nn.Attributes.Count; loop2++)   //check modyfity 
                            if (nn.Attributes[loop2].LocalName == "v0" && nn.InnerText != nn.Attributes[loop2].InnerText)
                            {
                                BIItemView.BackColor = System.Drawing.Color.Yellow;
                            }
                }
            }
            RightListView.EndUpdate();
        }

        /// <summary>
        /// Wypelnia wiersze widoku dla obiektu wejsc analogowych
        /// </summary>
        /// <param name="RefreshOnly">Okresla czy odświeżane są tylko wiersze</param>
        private void FillAnalogInputsView(Boolean RefreshOnly)
        {
            // Redrawing is suspended around the whole build.
            RightListView.BeginUpdate();

            // Eight columns are created: name, representation, value, and five settings shown as
            // LoLo, Lo, Hi, HiHi and Db.
            if (RefreshOnly == false)   //resetuje wszystko
            {
                RightListView.Columns.Clear();
                RightListView.Columns.Add(AppTxt("txtMon.Nazwa"), GetColWidth("MonAI0", 100));
                RightListView.Columns.Add(AppTxt("txtMon.Reprezentacja"), GetColWidth("MonAI1", 100));
                RightListView.Columns.Add(AppTxt("txtMon.Value"), GetColWidth("MonAI2", 100));
                RightListView.Columns.Add(AppTxt("txtMon.LoLo"), GetColWidth("MonAI3", 100));
                RightListView.Columns.Add(AppTxt("txtMon.Lo"), GetColWidth("MonAI4", 100));
                RightListView.Columns.Add(AppTxt("txtMon.Hi"), GetColWidth("MonAI5", 100));
                RightListView.Columns.Add(AppTxt("txtMon.HiHi"), GetColWidth("MonAI6", 100));
                RightListView.Columns.Add(AppTxt("txtMon.Db"), GetColWidth("MonAI7", 100));
                RightListView.Items.Clear();
            }

            CAIItem AIItem;
            ListViewItem AIItemView;
            XmlNode nn;
            int loop2;
            for (int loop = 0; loop < monDataContainer.AnalogInputs.Count; loop++)
            {
                AIItem = monDataContainer.AnalogInputs[loop];

                string formatedValue;
                string preparedTitle;
                // Uses the same title rule as binary inputs, but tests Length, so FriendlyName is
                // read as a non-null string here.
                if (AIItem.FriendlyName.Length == 0)
                    preparedTitle = AIItem.Name;
                else
                    preparedTitle = AIItem.Name + " (" + AIItem.FriendlyName + ")";

                if (RefreshOnly == false)
                {
                    AIItemView = RightListView.Items.Add(preparedTitle);
                    AIItemView.Tag = AIItem;
                    // The representation is shown as text, and any value other than HEX, BIN or
                    // DEC shows "#unknown".
                    switch (AIItem.Repr)
                    {
                        case view_repr.HEX_repr: formatedValue = "Hex"; break;
                        case view_repr.BIN_repr: formatedValue = "Bin"; break;
                        case view_repr.DEC_repr: formatedValue = "Dec"; break;
                        default: formatedValue = "#unknown"; break;
                    }
                    // The representation cell is filled even when NoError is false, so only the
                    // six cells after it turn to "??".
                    AIItemView.SubItems.Add(formatedValue).Tag = AIItem;

                    if (AIItem.NoError)
                    {
                        // The value is formatted by GetAnalogValue with UINT16, so decimal
                        // mode always prints the integer and never the float reinterpretation.
                        AIItemView.SubItems.Add(GetAnalogValue(AIItem.Value, AIItem.Repr, Snapshot_type.SNTYPE_UINT16)).Tag = AIItem;
                        AIItemView.SubItems.Add(Convert.ToString(AIItem.LoLo)).Tag = AIItem;
                        AIItemView.SubItems.Add(Convert.ToString(AIItem.Lo)).Tag = AIItem;
                        AIItemView.SubItems.Add(Convert.ToString(AIItem.Hi)).Tag = AIItem;
                        AIItemView.SubItems.Add(Convert.ToString(AIItem.HiHi)).Tag = AIItem;
                        AIItemView.SubItems.Add(Convert.ToString(AIItem.Db)).Tag = AIItem;
                    }
                    else
                    {
                        AIItemView.SubItems.Add("??").Tag = AIItem;
                        AIItemView.SubItems.Add("??").Tag = AIItem;
                        AIItemView.SubItems.Add("??").Tag = AIItem;
                        AIItemView.SubItems.Add("??").Tag = AIItem;
                        AIItemView.SubItems.Add("??").Tag = AIItem;
                        AIItemView.SubItems.Add("??").Tag = AIItem;
                    }
                }
                else
                {
                    // A refresh writes indexes 1 to 7, which match the eight columns a full build
                    // creates.
                    AIItemView = RightListView.Items[loop];
                    AIItemView.Text = preparedTitle;
                    switch (AIItem.Repr)
                    {
                        case view_repr.HEX_repr: formatedValue = "Hex"; break;
                        case view_repr.BIN_repr: formatedValue = "Bin"; break;
                        case view_repr.DEC_repr: formatedValue = "Dec"; break;
                        default: formatedValue = "#unknown"; break;
                    }
                    // The representation text is refreshed regardless of NoError.
                    AIItemView.SubItems[1].Text = formatedValue;
                    if (AIItem.NoError)
                    {
                        // Uses the same UINT16 formatting as the full build, so the displayed
                        // value looks alike in both modes.
                        AIItemView.SubItems[2].Text = GetAnalogValue(AIItem.Value, AIItem.Repr, Snapshot_type.SNTYPE_UINT16);
                        AIItemView.SubItems[3].Text = AIItem.LoLo.ToString();
                        AIItemView.SubItems[4].Text = AIItem.Lo.ToString();
                        AIItemView.SubItems[5].Text = AIItem.Hi.ToString();
                        AIItemView.SubItems[6].Text = AIItem.HiHi.ToString();
                        AIItemView.SubItems[7].Text = AIItem.Db.ToString();
                    }
                    else
                    {
                        AIItemView.SubItems[2].Text = "??";
                        AIItemView.SubItems[3].Text = "??";
                        AIItemView.SubItems[4].Text = "??";
                        AIItemView.SubItems[5].Text = "??";
                        AIItemView.SubItems[6].Text = "??";
                        AIItemView.SubItems[7].Text = "??";
                    }
                }

                // Highlighting follows the same PIN_MODE and v0 rule as binary inputs.
                CMTcPinXmlNodeItem pin = SearchForPinXmlNodeItem(AIItem.Name);
                if (pin != null)
                {
                    nn = Mon_Utils.GetXmlNodeByNameStart(pin.Node, "PIN_MODE");
                    
                    if (nn != null)
                        for (loop2 = 0; loop2 < nn.Attributes.Count; loop2++)   //check modyfity 
                            if (nn.Attributes[loop2].LocalName == "v0" && nn.InnerText != nn.Attributes[loop2].InnerText)
                            {
                                AIItemView.BackColor = System.Drawing.Color.Yellow;
                            }

                }

            }
            RightListView.EndUpdate();
        }

        /// <summary>
        /// Formats a raw analog value for display. HEX gives uppercase digits with a "#H" suffix,
        /// so 255 becomes "FF#H"; a negative long prints as its full 16-digit two's-complement
        /// form. BIN is delegated to GetBinaryString with the snapshot type. DEC prints the integer
        /// unless the type is FLOAT. Any other representation leaves the result null.
        /// </summary>
        private string GetAnalogValue(long value, view_repr r, Snapshot_type  type)
        {
            string ss = null;
            switch (r)
            {
                case view_repr.HEX_repr:
                    ss = string.Format("{0:X}#H", value).ToUpper();
                    break;
                case view_repr.BIN_repr:
                    // The snapshot type is passed through unchanged, and analog inputs always pass
                    // UINT16.
                    ss = GetBinaryString(value, type);
                    break;
                case view_repr.DEC_repr:
                    if (type == Snapshot_type.SNTYPE_FLOAT)
                    {
                        // For FLOAT the value carries a float bit pattern rather than an
                        // integer. The first four bytes produced by BitConverter, which are the
                        // low 32 bits on a little-endian machine, are reinterpreted as a
                        // single-precision float. For example, 0x3F800000 shows as 1 instead of
                        // 1065353216.
                        byte[] valueArray = BitConverter.GetBytes(value);
                        float FloatValue = BitConverter.ToSingle(valueArray, 0);

                        // G19 asks for up to 19 significant digits. Whole values such as 1 print
                        // without a decimal point.
                        ss = FloatValue.ToString("G19");
                        break;
                    }
                    else
                        ss = string.Format("{0:D}", value);
                    break;
            }
            return ss;
        }

        /// <summary>
        /// Handles a new tree selection. It updates the context menu and toolbar, records which
        /// category is selected in MonContainer.SelectedTreeNode, then rebuilds the list in full
        /// and sets ReadDataRequest.
        /// </summary>
        private void MonTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The opening handler is called directly with a new CancelEventArgs, so whatever it
            // sets up is redone for the new selection.
            ContextMenu_Opening(ContextMenu,new CancelEventArgs());
            SetToolbarButtonsState();
	
            // Each branch compares the selected TreeNode by reference with a node held by
            // monDataContainer. The root, the Snapshots children and any other node leave
            // SelectedTreeNode unchanged.
            if (MonTreeView.SelectedNode != null && MonTreeView.SelectedNode == monDataContainer.BinaryInputsNode)
                MonContainer.SelectedTreeNode = SelectedNode.BinaryInputsNode;
            else if (MonTreeView.SelectedNode != null && MonTreeView.SelectedNode == monDataContainer.BinaryOutputsNode)
                MonContainer.SelectedTreeNode = SelectedNode.BinaryOutputsNode;
            else if (MonTreeView.SelectedNode != null && MonTreeView.SelectedNode == monDataContainer.AnalogInputsNode)
                MonContainer.SelectedTreeNode = SelectedNode.AnalogInputsNode;
            else if (MonTreeView.SelectedNode != null && MonTreeView.SelectedNode == monDataContainer.CountersNode)
                MonContainer.SelectedTreeNode = SelectedNode.CountersNode;
            else if (MonTreeView.SelectedNode != null && MonTreeView.SelectedNode == monDataContainer.BuildInSnapshotsNode)
                MonContainer.SelectedTreeNode = SelectedNode.BuildInSnapshotsNode;
            else if (MonTreeView.SelectedNode != null && MonTreeView.SelectedNode == monDataContainer.FlowSnapshotsNode)
                MonContainer.SelectedTreeNode = SelectedNode.FlowSnapshotsNode;
            else if (MonTreeView.SelectedNode != null && MonTreeView.SelectedNode == monDataContainer.OneWireSnapshotsNode)
                MonContainer.SelectedTreeNode = SelectedNode.OneWireSnapshotsNode;
            else if (MonTreeView.SelectedNode != null && MonTreeView.SelectedNode == monDataContainer.RFIDSnapshotsNode)
                MonContainer.SelectedTreeNode = SelectedNode.RFIDSnapshotsNode;
            else if (MonTreeView.SelectedNode != null && MonTreeView.SelectedNode == monDataContainer.AnalogSnapshotsNode)
                MonContainer.SelectedTreeNode = SelectedNode.AnalogSnapshotsNode;

            // A full build runs only when the container exists and the tree has nodes. Otherwise
            // the list is emptied of columns and rows.
            if (monDataContainer != null && MonTreeView.Nodes.Count > 0)
            {
                // e.Node is the node just selected, and false asks for a full rebuild because the
                // previous node's columns need not fit.
                BuildListViewView(e.Node, false);
                // ReadDataRequest is raised only on this path, after the new rows exist.
                ReadDataRequest = true;
            }
            else
            {
                RightListView.Columns.Clear();
                RightListView.Items.Clear();
            }
        }

        /// <summary>
        /// Chooses the Fill method for a tree node by reference comparison with nodes in
        /// monDataContainer and passes RefreshOnly through unchanged.
        /// </summary>
        private void BuildListViewView(TreeNode SelectedNode, Boolean RefreshOnly)
        {
            // The root is tested first. The tests after it are exact node matches, except the
            // parent test for SnapshotsNode.
            if (SelectedNode == monDataContainer.RootNode)
                FillRootNodeView(RefreshOnly);
            else if (SelectedNode == monDataContainer.BinaryInputsNode)
                FillBinaryInputsView(RefreshOnly);
            else if (SelectedNode == monDataContainer.BinaryOutputsNode)
                FillBinaryOutputsView(RefreshOnly);
            else if (SelectedNode == monDataContainer.CountersNode)
                FillCountersView(RefreshOnly);
            else if (SelectedNode == monDataContainer.AnalogInputsNode)
                FillAnalogInputsView(RefreshOnly);
            else if (SelectedNode.Parent == monDataContainer.SnapshotsNode)
                FillSnapshotsView(RefreshOnly);
            else if (SelectedNode == monDataContainer.BuildInSnapshotsNode)
                FillBuildinSnapshotsView(RefreshOnly);
            else if (SelectedNode == monDataContainer.FlowSnapshotsNode)
                FillFlowSnapshotsView(RefreshOnly);
            else if (SelectedNode == monDataContainer.OneWireSnapshotsNode)
                FillOneWireSnapshotsView(RefreshOnly);
            else if (SelectedNode == monDataContainer.RFIDSnapshotsNode)
                FillRFIDSnapshotsView(RefreshOnly);
            else if (SelectedNode == monDataContainer.AnalogSnapshotsNode)
                FillAnalogSnapshotsView(RefreshOnly);
            else
            {
                // A node that matches none of the tests leaves the list with no rows and no
                // columns.
                RightListView.Items.Clear();
                RightListView.Columns.Clear();
            }
            // Toolbar state is updated after every build or refresh, so it follows the view just
            // shown.
            SetToolbarButtonsState();
        }

        private void RightListView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
        }

    }
}
