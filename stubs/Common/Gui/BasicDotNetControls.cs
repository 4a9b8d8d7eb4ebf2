// Stand-in for torneTec.Common.BasicDotNetControls (the maker's dialog base): a Form with a size grip in its
// lower right corner that resizes the form when dragged.
using System.Drawing;
using System.Windows.Forms;

namespace torneTec.Common.BasicDotNetControls
{
    public class DSForm : Form
    {
        private readonly SizeGripper m_gripper = new SizeGripper();

        public DSForm()
        {
            m_gripper.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_gripper.Location = new Point(ClientSize.Width - m_gripper.Width, ClientSize.Height - m_gripper.Height);
            Controls.Add(m_gripper);
        }

        public Control Gripper
        {
            get { return m_gripper; }
        }

        private sealed class SizeGripper : Control
        {
            private Point m_start;
            private Size m_startSize;

            public SizeGripper()
            {
                Size = new Size(16, 16);
                Cursor = Cursors.SizeNWSE;
                SetStyle(ControlStyles.Selectable, false);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                ControlPaint.DrawSizeGrip(e.Graphics, BackColor, ClientRectangle);
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                Form form = FindForm();
                if (e.Button == MouseButtons.Left && form != null)
                {
                    m_start = Control.MousePosition;
                    m_startSize = form.Size;
                    Capture = true;
                }
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                Form form = FindForm();
                if (Capture && form != null)
                {
                    Point now = Control.MousePosition;
                    form.Size = new Size(m_startSize.Width + now.X - m_start.X, m_startSize.Height + now.Y - m_start.Y);
                }
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                Capture = false;
            }
        }
    }
}
