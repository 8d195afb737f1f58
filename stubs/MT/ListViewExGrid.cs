// Stand-in for the host program's grid list view (MT_cs.ListViewExGrid): the host program can't be
// had (see README.md). The plug-in only declares a field of this type.
using System.Windows.Forms;

namespace MT_cs
{
    public class ListViewExGrid : ListView
    {
    }
}
