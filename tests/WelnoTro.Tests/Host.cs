using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using WelnoTroHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelnoTro.Tests
{
    /// <summary>The stand-in host's window on a fresh copy of the sample project, as the start program opens it.</summary>
    public sealed class Host : IDisposable
    {
        public static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;
        public readonly HostWindow Window;
        public readonly string MtcFile;

        public Host(string mtcFile = null)
        {
            Registry.CurrentUser.CreateSubKey(Program.SettingsKey).Close();
            // As in a new run of the program: no group was picked before.
            MonContainer.SelectedTreeNode = default(SelectedNode);
            MtcFile = mtcFile ?? Program.CopySample(Path.Combine(BaseDir, "Sample"));
            Window = new HostWindow(MtcFile, Path.Combine(BaseDir, "Templates"));
            // Every column of a view in sight on the screen, as a user scrolls to it.
            Window.StartPosition = FormStartPosition.Manual;
            Window.Location = new Point(0, 0);
            Window.Width = 1270;
            Window.Show();
            Pump(300);
        }

        public WelnoTroControl Monitor { get { return Window.Monitor; } }
        public TreeView Tree { get { return Field<TreeView>(Monitor, "MonTreeView"); } }
        public ListView List { get { return Field<ListView>(Monitor, "RightListView"); } }
        public MonContainer Data { get { return Field<MonContainer>(Monitor, "monDataContainer"); } }
        public string UserFile { get { return Path.ChangeExtension(MtcFile, ".mtv"); } }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }

        /// <summary>Runs the window's messages for a while.</summary>
        public static void Pump(int ms)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Runs the window's messages until the condition holds (false after the time-out).</summary>
        public static bool PumpUntil(Func<bool> condition, int ms = 8000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > ms)
                    return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>Selects a node of the plug-in's tree by its path of texts.</summary>
        public TreeNode Select(params string[] path)
        {
            TreeNode node = null;
            TreeNodeCollection nodes = Tree.Nodes;
            foreach (string text in path)
            {
                node = null;
                foreach (TreeNode n in nodes)
                    if (n.Text == text)
                        node = n;
                Assert.True(node != null, "no node " + text);
                nodes = node.Nodes;
            }
            Tree.SelectedNode = node;
            Pump(50);
            return node;
        }

        /// <summary>Clicks a button of the host's top bar: its ItemClicked, as a click of the mouse raises it.</summary>
        public void ClickTopBar(ToolStripItem button)
        {
            Assert.Same(Window.TopBar, button.Owner);
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Window.TopBar, new object[] { new ToolStripItemClickedEventArgs(button) });
            button.PerformClick();
        }

        /// <summary>Ends an edit as the user does, back in the list (the editors' Return key does the same).</summary>
        public void Commit()
        {
            List.Focus();
            Pump(50);
        }

        /// <summary>Double-clicks a cell of the list as the user does: the pointer on it, then the event.</summary>
        public void DoubleClick(int row, int column)
        {
            Rectangle cell = List.Items[row].SubItems[column].Bounds;
            Point pointer = List.PointToScreen(new Point(cell.Left + 3, cell.Top + cell.Height / 2));
            Cursor.Position = pointer;
            Assert.True(PumpUntil(() => Control.MousePosition == pointer, 2000));
            Call(Monitor, "RightListView_DoubleClick", List, EventArgs.Empty);
        }

        /// <summary>Lets the next dialog that opens (a message box, the collection window) be answered.</summary>
        public static void Answer(Action<Form> answer)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                    if (form.Modal)
                    {
                        StopAnswering();
                        answer(form);
                        return;
                    }
            };
            StopAnswering();
            answering = timer;
            timer.Start();
        }

        private static System.Windows.Forms.Timer answering;

        /// <summary>No answer waits for a later test's dialog.</summary>
        private static void StopAnswering()
        {
            if (answering != null)
                answering.Dispose();
            answering = null;
        }

        /// <summary>Clicks the dialog's button with that text.</summary>
        public static void Press(Form dialog, string text)
        {
            foreach (Control control in dialog.Controls)
                if (control is Button && control.Text == text)
                {
                    ((Button)control).PerformClick();
                    return;
                }
            Assert.Fail("no button " + text);
        }

        /// <summary>The list's rows, each its cells joined by '|'.</summary>
        public string[] Rows()
        {
            string[] rows = new string[List.Items.Count];
            for (int i = 0; i < rows.Length; i++)
            {
                ListViewItem item = List.Items[i];
                string[] cells = new string[item.SubItems.Count];
                for (int j = 0; j < cells.Length; j++)
                    cells[j] = item.SubItems[j].Text;
                rows[i] = string.Join("|", cells);
            }
            return rows;
        }

        public void Dispose()
        {
            StopAnswering();
            Window.Close();
            Window.Dispose();
            Pump(50);
        }
    }
}
