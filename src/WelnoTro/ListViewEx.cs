/*
 * A ListView that paints through an optimized double buffer and turns on notify-message
 * forwarding, so OnNotifyMessage can pass every message except 0x14 to the base handler.
 */
using System.Runtime.ConstrainedExecution;
using System.Windows.Forms;




namespace WelnoTro
{
class ListViewEx : System.Windows.Forms.ListView
{
    public ListViewEx()
    {
        bool flag = false;

        try
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.EnableNotifyMessage, true);

            flag = true;
        }
        finally
        {

            // If a SetStyle call throws, flag is still false, so the half-built control is
            // disposed before the exception propagates.
            if (flag == false) this.Dispose(true);
        }
    }

    protected override void OnNotifyMessage(Message m)
    {
        if (m.Msg != 0x14)
            base.OnNotifyMessage(m);
    }


    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
        base.WndProc(ref m);
    }
}
}
