/*
 * Shows a set of mutually exclusive choices as MwRadioButton children laid out in a grid inside a
 * bevelled panel. Any change to Items throws away every child and builds one button per item,
 * tagging each with its item index. OnResize later moves and resizes the same buttons with the
 * same grid arithmetic. Checking a button records its index, unchecks the rest and raises
 * SelectedIndexChanged. Painting goes through a PaintBuffer whose bitmap is dropped on each resize
 * and rebuilt on the next paint, and arrow keys move focus between buttons by their tag index.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Dratalin.HMI {
    public class MwRadioGroup : Panel {

        /// <summary>
        /// Raised from radio_CheckedChanged each time a button becomes checked, with null as the
        /// event arguments.
        /// </summary>
        public event EventHandler SelectedIndexChanged;
        protected bool m_focused = false;
        protected Color m_BorderColor = Color.Black;
        protected Color m_BorderShadowColor = Color.LightGray;
        protected short m_BorderSize = 2;
        /// <summary>
        /// The constructor hooks this collection's CollectionChanged to m_Items_CollectionChanged,
        /// so any change to it rebuilds all buttons.
        /// </summary>
        protected MwListItemCollection m_Items = new MwListItemCollection();
        /// <summary>
        /// Column count for the grid; the layout code divides by it, so it has to stay above zero.
        /// </summary>
        protected int m_NumberOfColumns = 1;
        /// <summary>
        /// -1 means no selection. Otherwise it holds the Tag of the last button that became
        /// checked, or the last value assigned through SelectedIndex.
        /// </summary>
        protected int m_SelectedIndex = -1;
        /// <summary>
        /// Handed to every button created in m_Items_CollectionChanged; the Font property below
        /// reads and writes this field, not the panel's inherited font.
        /// </summary>
        protected Font m_Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        /// <summary>
        /// Kept so that buttons created by a later rebuild get the same images as the existing
        /// ones.
        /// </summary>
        protected Image m_CheckedImage;
        protected Image m_UncheckedImage;
        /// <summary>
        /// Area inside the border where buttons are placed; it is recomputed before each layout
        /// pass, not on paint.
        /// </summary>
        protected Rectangle m_DrawingRectangle;
        /// <summary>
        /// Set once the 130x50 default has been applied on first paint, or once the control has
        /// been sized to anything but 200x200, so the default never overrides a size chosen
        /// earlier.
        /// </summary>
        protected bool m_sizeInit;
        /// <summary>
        /// Off-screen buffer created on the first paint and reused after that; m_bitmap is its
        /// current backing bitmap.
        /// </summary>
        internal PaintBuffer m_paintBuffer;
        protected Bitmap m_bitmap;
        protected IntPtr m_hPen = IntPtr.Zero;
        protected IntPtr m_hOldPen = IntPtr.Zero;

        protected IntPtr m_hDC = IntPtr.Zero;
        protected IntPtr m_hWnd = IntPtr.Zero;

        public MwRadioGroup()
        {
            m_Items.CollectionChanged += m_Items_CollectionChanged;
        }

        /// <summary>
        /// Only the buffer bitmap is released here before handing on to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_bitmap != null)
            {
                m_bitmap.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Left empty so that nothing is painted straight to the screen; Draw fills the background
        /// into the buffer instead.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Setting Size here raises OnResize, which discards m_bitmap, so the buffer below is
            // prepared at the new 130x50 size.
            if (!m_sizeInit)
            {
                Size = new Size(130, 50);
                m_sizeInit = true;
            }

            if (m_paintBuffer == null)
            {
                m_paintBuffer = new PaintBuffer(e, ClientRectangle);
                m_bitmap = m_paintBuffer.Bitmap;
            }

            // A null m_bitmap means OnResize discarded it, so the buffer is re-initialised from
            // the Graphics to get a bitmap of the current client size; otherwise the existing
            // bitmap is reused.
            if (m_bitmap == null)
            {
                m_paintBuffer.Init(e.Graphics, ClientRectangle);
                m_bitmap = m_paintBuffer.Bitmap;
            }
            else
            {
                m_paintBuffer.Init(e, ClientRectangle, m_bitmap);
            }

            Graphics g = m_paintBuffer.Graphics;
            // Any exception from Draw is swallowed so that the buffer is still flushed.
            try
            {
                this.Draw(g, ClientRectangle);
            }
            catch
            {
            }

            m_paintBuffer.Flush(false);

            base.OnPaint(e);
        }

        /// <summary>
        /// Clears the whole ClientRectangle, whatever rc is, then draws a bevel with the shadow
        /// colour on the top and left and the border colour on the bottom and right. With rc at
        /// 130x50 and m_BorderSize 2 the strips are (0,0,130,2), (0,0,2,50), (0,48,130,2) and
        /// (128,2,2,48); the right strip starts below the top one, so the top-right corner keeps
        /// the shadow colour.
        /// </summary>
        protected void Draw(Graphics g, Rectangle rc)
        {
            SolidBrush bkbrush = null;
            try
            {
                bkbrush = new SolidBrush(BackColor);
                g.FillRectangle(bkbrush, ClientRectangle);

                bkbrush.Color = m_BorderShadowColor;
                g.FillRectangle(bkbrush, rc.Left, rc.Top, rc.Width, m_BorderSize);
                g.FillRectangle(bkbrush, rc.Left, rc.Top, m_BorderSize, rc.Height);
                bkbrush.Color = m_BorderColor;
                g.FillRectangle(bkbrush, rc.Left, rc.Bottom - m_BorderSize, rc.Width, m_BorderSize);
                g.FillRectangle(bkbrush, rc.Right - m_BorderSize, rc.Top + m_BorderSize, m_BorderSize, rc.Height - m_BorderSize);

                // Every child button is asked to repaint whenever the panel itself repaints.
                foreach (Control c in Controls)
                {
                    c.Invalidate();
                }
            }
            catch
            {
            }
            finally
            {

                if (bkbrush != null)
                    bkbrush.Dispose();
            }
        }

        /// <summary>
        /// Rebuilds the buttons from scratch. The drawing area is the client area moved in by the
        /// border at the top left and shrunk by twice the border plus 2 pixels, so a 130x50 panel
        /// with border 2 gives 124x44 at (2,2).
        /// </summary>
        private void m_Items_CollectionChanged(object sender, EventArgs e)
        {
            m_DrawingRectangle = new Rectangle(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width, ClientRectangle.Height);
            m_DrawingRectangle.Offset(m_BorderSize, m_BorderSize);
            m_DrawingRectangle.Height -= (2 * m_BorderSize) + 2;
            m_DrawingRectangle.Width -= (2 * m_BorderSize) + 2;
            // All existing buttons are discarded and disposed. Their checked state is not carried
            // over, and m_SelectedIndex is left as it was.
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                Controls[i].Dispose();
            }
            Controls.Clear();
            // With no items the panel is left empty; otherwise the loop fills the grid row by row,
            // left to right.
            int cnt = Items.Count;
            if (cnt > 0)
            {
                // For example, 5 items in 2 columns give ceil(5/2) = 3 rows, so a 124x44 area gives
                // colWidth 62 and rowHeight 14.
                int colWidth = m_DrawingRectangle.Width / m_NumberOfColumns;
                int rowCount = (int)Math.Ceiling(cnt / (double)m_NumberOfColumns);
                int rowHeight = m_DrawingRectangle.Height / rowCount;
                int col = 0;
                int row = 0;

                for (int i = 0; i < Items.Count; i++)
                {
                    MwRadioButton item = new MwRadioButton();
                    item.BackColor = BackColor;
                    item.ForeColor = ForeColor;
                    item.Font = m_Font;
                    item.CheckedImage = m_CheckedImage;
                    item.UncheckedImage = m_UncheckedImage;
                    item.Text = Items[i].ToString();
                    // Each button is 2 pixels narrower and 4 pixels shorter than its cell and sits
                    // 2 pixels in from the cell's top-left corner. With 62x14 cells, the item at
                    // index 3 (column 1, row 1) lands at (66,18) with size 60x10.
                    item.Size = new Size(colWidth - 2, rowHeight - 4);
                    item.Location = new Point(m_DrawingRectangle.X + col * colWidth + 2, m_DrawingRectangle.Y + row * rowHeight + 2);
                    // The selection and keyboard handlers read this index back. It also matches
                    // the button's position in Controls, because Controls is cleared and the
                    // buttons are then added in index order.
                    item.Tag = i;
                    item.CheckedChanged += radio_CheckedChanged;
                    item.KeyPress += radio_KeyPress;
                    item.KeyDown += radio_KeyDown;
                    Controls.Add(item);
                    col += 1;
                    if (col >= m_NumberOfColumns)
                    {
                        col = 0;
                        row = row + 1;
                    }
                }


            }
        }

        /// <summary>
        /// Only a button turning checked is handled. Calls for a button turning unchecked,
        /// including any caused by the loop below, fall through the Checked test.
        /// </summary>
        private void radio_CheckedChanged(object sender, EventArgs e)
        {
            MwRadioButton item = (MwRadioButton)sender;
            if (item.Checked)
            {
                m_SelectedIndex = (int)item.Tag;
                // Keeps a single selection by clearing every button whose Tag differs from the new
                // index.
                for (int i = 0; i < Controls.Count; i++)
                {
                    if (Controls[i] is MwRadioButton)
                    {
                        MwRadioButton rb = (MwRadioButton)Controls[i];
                        if (((int)(rb.Tag)) != m_SelectedIndex)
                        {
                            rb.Checked = false;
                        }
                    }
                }

                if (SelectedIndexChanged != null)
                {
                    SelectedIndexChanged(this, null);
                }
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Receiving focus passes it on to the first button through the hiding Focus method below.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.Focus();
        }

        /// <summary>
        /// Discards the buffer bitmap so the next paint allocates one of the new size. It then
        /// moves and resizes the existing buttons with the same grid arithmetic as
        /// m_Items_CollectionChanged; no buttons are created or removed here.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // Any size other than 200x200 counts as a chosen size and stops OnPaint from applying
            // its 130x50 default.
            if (Height != 200 || Width != 200)
            {
                m_sizeInit = true;
            }

            if (m_bitmap != null)
            {
                m_bitmap.Dispose();
            }

            m_bitmap = null;

            base.OnResize(e);
            m_DrawingRectangle = new Rectangle(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width, ClientRectangle.Height);
            m_DrawingRectangle.Offset(m_BorderSize, m_BorderSize);
            m_DrawingRectangle.Height -= (2 * m_BorderSize) + 2;
            m_DrawingRectangle.Width -= (2 * m_BorderSize) + 2;
            int cnt = Items.Count;
            if (cnt > 0)
            {
                int colWidth = m_DrawingRectangle.Width / m_NumberOfColumns;
                int rowCount = (int)Math.Ceiling(cnt / (double)m_NumberOfColumns);
                int rowHeight = m_DrawingRectangle.Height / rowCount;
                int col = 0;
                int row = 0;

                // Only MwRadioButton children take grid cells, in Controls order, which is the
                // item order set by the rebuild.
                for (int i = 0; i < Controls.Count; i++)
                {
                    if (Controls[i] is MwRadioButton)
                    {
                        MwRadioButton item = (MwRadioButton)Controls[i];
                        item.Size = new Size(colWidth - 2, rowHeight - 4);
                        item.Location = new Point(m_DrawingRectangle.X + col * colWidth + 2, m_DrawingRectangle.Y + row * rowHeight + 2);
                        col += 1;
                        if (col >= m_NumberOfColumns)
                        {
                            col = 0;
                            row = row + 1;
                        }
                    }
                }


            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }

        /// <summary>
        /// Space and Enter on a button are reported through the panel's own KeyPress event as a Tab
        /// character; the button's original event is not marked handled.
        /// </summary>
        private void radio_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == ' ' || e.KeyChar == '\r')
            {
                KeyPressEventArgs kp = new KeyPressEventArgs('\t');
                OnKeyPress(kp);
            }
        }

        /// <summary>
        /// The new colour is pushed to every child and is also read again for buttons made by later
        /// rebuilds.
        /// </summary>
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                foreach (Control c in Controls)
                {
                    c.BackColor = value;
                }
            }
        }
        /// <summary>
        /// Same propagation as BackColor, for the text colour.
        /// </summary>
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                base.ForeColor = value;
                foreach (Control c in Controls)
                {
                    c.ForeColor = value;
                }
            }
        }

        public MwListItemCollection Items
        {
            get { return m_Items; }
        }

        /// <summary>
        /// Only repaints. Existing buttons keep their cells until the next Items change or resize
        /// runs the layout again with the new count.
        /// </summary>
        public int NumberOfColumns
        {
            get { return m_NumberOfColumns; }
            set
            {
                m_NumberOfColumns = value;
                Refresh();
            }
        }

        /// <summary>
        /// The value is stored before the matching button is checked. An index that no button
        /// carries, such as -1, is kept without changing which button is checked.
        /// </summary>
        public int SelectedIndex
        {
            get { return m_SelectedIndex; }
            set
            {
                m_SelectedIndex = value;
                this.SelectButton(m_SelectedIndex);
            }
        }

        /// <summary>
        /// Updates the existing buttons and is stored for buttons created later; UncheckedImage
        /// below works the same way.
        /// </summary>
        public Image CheckedImage
        {
            get { return m_CheckedImage; }
            set
            {
                m_CheckedImage = value;
                foreach (Control c in Controls)
                {
                    if (c is MwRadioButton)
                    {
                        ((MwRadioButton)c).CheckedImage = value;
                    }
                }
            }
        }

        public Image UncheckedImage
        {
            get { return m_UncheckedImage; }
            set
            {
                m_UncheckedImage = value;
                foreach (Control c in Controls)
                {
                    if (c is MwRadioButton)
                    {
                        ((MwRadioButton)c).UncheckedImage = value;
                    }
                }
            }
        }

        public Color BorderColor
        {
            get { return m_BorderColor; }
            set
            {
                m_BorderColor = value;
                Refresh();
            }
        }

        public Color BorderShadowColor
        {
            get { return m_BorderShadowColor; }
            set
            {
                m_BorderShadowColor = value;
                Refresh();
            }
        }

        /// <summary>
        /// The drawn border changes at once, but the layout area for the buttons is only recomputed
        /// on the next Items change or resize.
        /// </summary>
        public short BorderSize
        {
            get { return m_BorderSize; }
            set
            {
                m_BorderSize = value;
                Refresh();
            }
        }

        /// <summary>
        /// Hides the inherited Font. It sets m_Font and the fonts of the existing buttons and
        /// leaves base.Font untouched.
        /// </summary>
        public Font Font
        {
            get { return m_Font; }
            set
            {
                m_Font = value;
                foreach (Control c in Controls)
                {
                    if (c is MwRadioButton)
                    {
                        ((MwRadioButton)c).Font = value;
                    }
                }
                Refresh();
            }
        }

        /// <summary>
        /// Hides the inherited Focused and reports true when any child has focus; focus on the
        /// panel itself is not counted.
        /// </summary>
        public bool Focused
        {
            get
            {
                foreach (Control c in Controls)
                {
                    if (c.Focused)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Hides the inherited Focus. A disabled panel ignores the call; otherwise focus goes to
        /// the first child, and with no children nothing happens.
        /// </summary>
        public new void Focus()
        {
            if (Enabled == false)
                return;

            if (Controls.Count > 0)
            {
                Controls[0].Focus();
            }
        }
        /// <summary>
        /// Checks the button whose Tag equals index and leaves clearing the others to
        /// radio_CheckedChanged; an index that no button carries changes nothing.
        /// </summary>
        protected void SelectButton(int index)
        {
            for (int i = 0; i < Controls.Count; i++)
            {
                if (Controls[i] is MwRadioButton)
                {
                    MwRadioButton rb = (MwRadioButton)Controls[i];
                    if (((int)(rb.Tag)) == index)
                    {
                        rb.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Down or Right moves focus to the next button and Up or Left to the previous one, using
        /// the Tag as a position in Controls. Focus stops at the first and last button instead of
        /// wrapping, and the checked button stays the same.
        /// </summary>
        private void radio_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Right)
            {
                if (sender is MwRadioButton)
                {
                    int idx = (int)((MwRadioButton)sender).Tag;
                    if (idx < Controls.Count - 1)
                    {
                        Controls[idx + 1].Focus();
                    }
                }
            }

            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Left)
            {
                if (sender is MwRadioButton)
                {
                    int idx = (int)((MwRadioButton)sender).Tag;
                    if (idx > 0)
                    {
                        Controls[idx - 1].Focus();
                    }
                }
            }
        }



    }

}
