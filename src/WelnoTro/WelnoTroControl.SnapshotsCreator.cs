/*
 * Parses the parameter address typed in the editor and provides a dialog that adds a run of new
 * parameters to one user view. The dialog finds the WelnoTroControl owning the view among the open
 * forms, borrows that control's texts and its type combo to offer types for the chosen space, and
 * on OK creates each parameter with a fresh id and its own SNAPSHOT element. Addresses step by the
 * type's length, and no more parameters are created than the view's limit allows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MT_um;
using MT_vc;

namespace WelnoTro
{
    public partial class WelnoTroControl : RightControl
    {
        /// <summary>
        /// Sprawdza adres parametru wpisany w edytorze: "123#D" lub "123" dziesietnie, "7B#H"
        /// szesnastkowo. Wynik: adres (int) i znacznik hex (bool); false dla innego tekstu.
        /// </summary>
        private Boolean ValidSnapshotAddress(String text, ref ValueType address, ref ValueType hex)
        {
            // Trimming and lower-casing means "7B#H" and " 7b#h " both end in "#h". A "#d" suffix
            // is stripped, and text with no suffix is taken as decimal.
            string s = text.Trim().ToLower();
            bool isHex = s.EndsWith("#h");
            if (isHex || s.EndsWith("#d"))
                s = s.Substring(0, s.Length - 2);
            int value;
            // AllowHexSpecifier takes bare hex digits and None takes only decimal digits. For
            // example, "7B#H" leaves "7b", parsed as 123 with hex true, while "#h" alone leaves
            // empty text and gives false.
            if (s.Length == 0 || !(isHex ? ContainsHexValues(s) : ContainsDecValues(s)) ||
                !Int32.TryParse(s, isHex ? System.Globalization.NumberStyles.AllowHexSpecifier : System.Globalization.NumberStyles.None, null, out value))
                return false;
            address = value;
            hex = isHex;
            return true;
        }

        /// <summary>
        /// Okno "dodaj kolekcje": dodaje do widoku ciag nowych parametrow od podanego adresu,
        /// najwyzej do podanej liczby parametrow w widoku.
        /// </summary>
        private class SnapshotsCreatorWnd : Form
        {
            private readonly CSnapshotContainer container;
            private readonly int limit;
            private readonly WelnoTroControl owner;
            private readonly NumericUpDown firstAddress = new NumericUpDown();
            private readonly NumericUpDown count = new NumericUpDown();
            private readonly ComboBox space = new ComboBox();
            private readonly ComboBox type = new ComboBox();

            public SnapshotsCreatorWnd(CSnapshotContainer cs, int maxParams)
            {
                container = cs;
                limit = maxParams;
                // The constructor uses owner right away for texts and types, so the container must
                // belong to a WelnoTroControl inside an open form.
                owner = FindOwner(Application.OpenForms, cs);

                Text = owner.AppTxt("cm_add_collection.Text");
                FormBorderStyle = FormBorderStyle.FixedDialog;
                StartPosition = FormStartPosition.CenterParent;
                MinimizeBox = MaximizeBox = ShowInTaskbar = false;
                ClientSize = new Size(260, 150);

                firstAddress.Maximum = 0xFFFF;
                count.Minimum = 1;
                // The upper bound is the number of free slots, but never below Minimum. With a
                // limit of 50 and 48 parameters it is 2; with 50 parameters it is 1, though
                // AddParameters then adds nothing.
                count.Maximum = Math.Max(1, limit - cs.Count);
                space.DropDownStyle = type.DropDownStyle = ComboBoxStyle.DropDownList;
                space.Items.AddRange(new object[] { "Bi In", "Bi Out", "Inp. Reg.", "Hold Reg." });
                // The handler is subscribed before SelectedIndex is set, so selecting "Hold Reg."
                // already fills the type list; the reverse order would leave it empty.
                space.SelectedIndexChanged += delegate { FillTypes(); };
                space.SelectedIndex = 3;

                AddRow(0, owner.AppTxt("txtMon.Adres"), firstAddress);
                AddRow(1, owner.AppTxt("txtMon.Liczba"), count);
                AddRow(2, owner.AppTxt("txtMon.Space"), space);
                AddRow(3, owner.AppTxt("txtMon.Typ"), type);

                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(90, 118) };
                Button cancel = new Button { Text = owner.AppTxt("txtMon.Anuluj"), DialogResult = DialogResult.Cancel, Location = new Point(175, 118) };
                // The handler runs before the modal dialog closes with OK, and Enter triggers it
                // through AcceptButton. Escape or Cancel adds nothing.
                ok.Click += delegate { AddParameters(); };
                Controls.Add(ok);
                Controls.Add(cancel);
                AcceptButton = ok;
                CancelButton = cancel;
            }

            private static WelnoTroControl FindOwner(System.Collections.IEnumerable controls, CSnapshotContainer cs)
            {
                // Searches depth-first over forms and their child controls, returning the first
                // control whose UserSnapshots holds this very container, or null.
                foreach (Control control in controls)
                {
                    WelnoTroControl mon = control as WelnoTroControl;
                    if (mon != null && mon.monDataContainer.UserSnapshots.Contains(cs))
                        return mon;
                    mon = FindOwner(control.Controls, cs);
                    if (mon != null)
                        return mon;
                }
                return null;
            }

            private void AddRow(int row, string label, Control field)
            {
                Controls.Add(new Label { Text = label, Location = new Point(10, 13 + row * 26), AutoSize = true });
                field.Location = new Point(110, 10 + row * 26);
                field.Width = 140;
                Controls.Add(field);
            }

            /// <summary>The types that the type editor offers for the chosen space.</summary>
            private void FillTypes()
            {
                CSnapshotItem probe = new CSnapshotItem();
                probe.Space = owner.SpaceComboIndexToSpace(space.SelectedIndex);
                // The owner's own type combo is refilled for a probe item of the chosen space and
                // then copied, so the dialog offers the editor's types and preselects the first.
                owner.FillSnapshotsTypeCombo(probe);
                type.Items.Clear();
                foreach (object item in owner.comboBoxSnapshotType.Items)
                    type.Items.Add(item);
                type.SelectedIndex = 0;
            }

            /// <summary>
            /// Each new parameter as AddNewBlankSnapshot makes one, at the next address after the
            /// one before it (a register type takes as many registers as its width).
            /// </summary>
            private void AddParameters()
            {
                int itemSpace = owner.SpaceComboIndexToSpace(space.SelectedIndex);
                Snapshot_type itemType = Mon_Utils.StringToSnapshotType(type.SelectedItem.ToString());
                uint address = (uint)firstAddress.Value;
                // Stops after count items or as soon as the view holds limit parameters, whichever
                // comes first.
                for (int n = 0; n < count.Value && container.Count < limit; n++)
                {
                    CSnapshotItem item = new CSnapshotItem();
                    container.Add(item);
                    item.Name = owner.GenerateUniqueSnapParamName(container);
                    item.StatusName_true = "True";
                    item.StatusName_false = "False";
                    item.Space = itemSpace;
                    item.Type = itemType;
                    // Assigning the mask again after Type runs its setter for the new type, the
                    // same Type-before-mask order that ReadSnapshotXmlNode keeps.
                    item.MaskString = item.MaskString;
                    item.Address = address;
                    // If GetTypeByteLen returns 2, a first address of 100 gives 100, 102, 104.
                    address += (uint)CSnapshotItem.GetTypeByteLen(itemType);
                    // SaveToXml writes the item into this new element in the form that
                    // ReadSnapshotXmlNode reads back.
                    item.Node = Mon_Utils.CreateXmlChild(container.MtvXmlNode, "SNAPSHOT");
                    item.Id = Guid.NewGuid();
                    item.SaveToXml(null);
                    item.NoError = false;
                }
            }
        }
    }
}
