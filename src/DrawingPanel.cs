/*
 * A user control whose window asks Windows to double-buffer its own and its children's painting,
 * reducing flicker.
 */
using System.Windows.Forms;

namespace GoonCam
{
    public partial class DrawingPanel : UserControl
    {
        public DrawingPanel()
        {
            this.InitializeComponent();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                const int WS_EX_COMPOSITED = 0x02000000;
                CreateParams cp = base.CreateParams;
                // OR-ing keeps every extended style the base class set and only adds the
                // composited bit.
                cp.ExStyle |= WS_EX_COMPOSITED;
                return cp;
            }
        }
    }
}
