/*
 * A radio button control that paints itself into an off-screen bitmap held by a PaintBuffer and
 * shows focus as a dotted rectangle drawn with native GDI calls from coredll. A click, or a space
 * or Enter key, sets Checked when AutoCheck is on. The Checked setter repaints, clears every other
 * MwRadioButton directly under the same parent unless that parent is an MwRadioGroup, and then
 * raises CheckedChanged. Draw paints the checked or unchecked image, or a drawn circle, then the
 * text, and records the label rectangle that OnPaint outlines while focused. OnResize drops the
 * cached bitmap so the next paint obtains one at the new size.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace Dratalin.HMI
{
	/// <summary>
	/// Summary description for MwRadioButton.
	/// </summary>
	public class MwRadioButton : Control
	{
        /// <summary>
        /// win32 native methods to be used for drawing on top of CF graphics.
        /// </summary>
        [DllImport("coredll.dll")]
        internal static extern IntPtr GetCapture();
        [DllImport("coredll")]
        internal static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("coredll")]
        internal static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);
        internal enum PenStyle
        {
            PS_SOLID = 0,
            PS_DASH = 1,
            PS_NULL = 5
        }
        [DllImport("coredll")]
        internal static extern IntPtr CreatePen(PenStyle fnPenStyle, int nWidth, int crColor);
        internal enum ROP
        {
            R2_BLACK		= 1,
            R2_NOTMERGEPEN	= 2,
            R2_MASKNOTPEN	= 3,
            R2_NOTCOPYPEN	= 4,
            R2_MASKPENNOT	= 5,
            R2_NOT			= 6,
            R2_XORPEN		= 7,
            R2_NOTMASKPEN	= 8,
            R2_MASKPEN		= 9,
            R2_NOTXORPEN	= 10,
            R2_NOP			= 11,
            R2_MERGENOTPEN	= 12,
            R2_COPYPEN		= 13,
            R2_MERGEPENNOT	= 14,
            R2_MERGEPEN		= 15,
            R2_WHITE		= 16,
            R2_LAST			= 16
        }
        [DllImport("coredll")]
        internal static extern IntPtr SetROP2(IntPtr hDC, ROP rop);

        [DllImport("coredll")]
        internal static extern bool Polyline(IntPtr hdc, int[] Points, int cPoints); 
        [DllImport("coredll")]
        internal static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);
        [DllImport("coredll")]
        internal static extern IntPtr DeleteObject(IntPtr hObject);

        protected bool m_Checked;
        protected Image m_CheckedImage;
        protected Image m_UncheckedImage;
        protected bool m_focused;
        /// <summary>
        /// Set by each Draw to the text area plus a small margin; DrawDottedRect outlines it while
        /// the control has focus.
        /// </summary>
        protected Rectangle m_LabelRect;
        protected object m_Tag;
        /// <summary>
        /// False until the first paint or a qualifying resize; while it is false, OnPaint forces
        /// the size to 120 by 20.
        /// </summary>
        protected bool m_sizeInit;
        internal PaintBuffer m_paintBuffer;
        /// <summary>
        /// Kept between paints; OnResize disposes and clears it so OnPaint takes a new one from the
        /// buffer.
        /// </summary>
        protected Bitmap m_bitmap;

        protected bool m_AutoCheck = true;

        /// <summary>
        /// Used only inside DrawDottedRect, which deletes the pen and releases the DC before it
        /// returns.
        /// </summary>
        protected IntPtr m_hPen = IntPtr.Zero;
        protected IntPtr m_hOldPen = IntPtr.Zero;
        protected IntPtr m_hDC = IntPtr.Zero;
        protected IntPtr m_hWnd = IntPtr.Zero;

        #region Constructor / Destructor

        public MwRadioButton()
		{
		}

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(m_bitmap != null)
                {
                    m_bitmap.Dispose();
                }
            }
            base.Dispose (disposing);
        }
        #endregion

        #region Events

        /// <summary>
        /// Left empty because Draw fills the whole client area in the buffer, so no separate
        /// background pass is needed.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
        }

        #region OnPaint
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            if(!m_sizeInit)
            {
                this.Size = new Size(120, 20);
                m_sizeInit = true;
            }

            Rectangle rc = this.ClientRectangle;

            // The buffer is created once per control. Later paints reinitialise it, with a fresh
            // bitmap when OnResize has cleared m_bitmap and with the kept one otherwise.
            if(m_paintBuffer == null)
            {
                m_paintBuffer = new PaintBuffer(e, this.ClientRectangle);
                m_bitmap = m_paintBuffer.Bitmap;
            }
            if(m_bitmap == null)
            {
                m_paintBuffer.Init(e.Graphics, this.ClientRectangle);
                m_bitmap = m_paintBuffer.Bitmap;
            }
            else
            {
                m_paintBuffer.Init(e, this.ClientRectangle, m_bitmap);
            }

            Graphics g = m_paintBuffer.Graphics;

            // Any exception from Draw is discarded, so the buffer is still flushed.
            try
            {
                Draw(g, rc);
            }
            catch
            {
            }

            m_paintBuffer.Flush(false);

            // Drawn after Flush and straight onto the window's device context, so the focus
            // outline is not part of the buffered image.
            if(m_focused)
            {
                DrawDottedRect(m_LabelRect);
            }
		}

        #endregion

        #region OnMouseDown / OnClick
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs me)
        {
            Focus();

            base.OnMouseDown (me);
        }

        /// <summary>
        /// A click can only check the button, never uncheck it, and only while AutoCheck is true.
        /// </summary>
        protected override void OnClick(System.EventArgs e)
        {
            ClickCheck();

            base.OnClick (e);
        }
        #endregion

        #region OnEnabledChanged
        protected override void OnEnabledChanged(System.EventArgs e)
        {
            Refresh();

            base.OnEnabledChanged (e);
        }
        #endregion

        #region OnResize
        protected override void OnResize(System.EventArgs e)
        {
            // just to stop the size being reset by OnPaint
            if((this.Height != 200) || (this.Width != 200))
            {
                // Any resize to a size other than exactly 200 by 200 marks the size as set, so
                // OnPaint keeps the new size instead of forcing 120 by 20.
                m_sizeInit = true;
            }
            if(m_bitmap != null)
            {
                m_bitmap.Dispose();
            }
            m_bitmap = null;
            
            base.OnResize(e);
            Refresh();
        }
        #endregion

        #region OnGotFocus / OnLostFocus 
        protected override void OnGotFocus(System.EventArgs e)
        {
            m_focused = true;
            base.OnGotFocus(e);
            Refresh();
        }
        protected override void OnLostFocus(System.EventArgs e)
        {
            m_focused = false;
            base.OnLostFocus(e);
            Refresh();
        }
        #endregion

        #region OnKeyPress
        protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            // Space and Enter act like a click; OnClick then raises Click with null event data.
            if(e.KeyChar == ' ' || e.KeyChar == '\r')
                OnClick(null);

            base.OnKeyPress(e);
        
        }
        #endregion

        #endregion

        #region Properties
        public event System.EventHandler CheckedChanged; 

		public bool Checked
		{
			get
			{
				return m_Checked;
			}
			set
			{
                // Only a real change repaints, updates the group and raises CheckedChanged, and
                // the event carries null args. Example: with A checked under a panel, setting C
                // true first clears A, which fires A's CheckedChanged, then fires C's. Siblings
                // that are already false fire nothing. The nested setter calls end because
                // SetGroupChecked does nothing on an unchecked button.
                if(value != m_Checked)
                {
                    m_Checked = value;
                    Refresh();
                    SetGroupChecked();

                    if(CheckedChanged != null)
                        CheckedChanged(this, null);
                }
			}
		}

        public Image CheckedImage
        {
            get
            {
                return m_CheckedImage;
            }
            set
            {
                m_CheckedImage = value;
                Refresh();
            }
        }
        public Image UncheckedImage
        {
            get
            {
                return m_UncheckedImage;
            }
            set
            {
                m_UncheckedImage = value;
                Refresh();
            }
        }
        public bool AutoCheck
        {
            get
            {
                return m_AutoCheck;
            }
            set
            {
                m_AutoCheck = value;
            }
        }
        public object Tag
        {
            get
            {
                return m_Tag;
            }
            set
            {
                m_Tag = value;
            }
        }

        /// <summary>
        /// Reports the flag kept by OnGotFocus and OnLostFocus.
        /// </summary>
        public bool Focused
        {
            get
            {
                return m_focused;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Check(1) or Check("True") checks the button, and Check(0) or a null argument unchecks
        /// it. A value that Convert.ToBoolean cannot convert leaves the state unchanged.
        /// </summary>
        public void Check(object e)
        {
            try
            {
                bool value = Convert.ToBoolean(e);
                Checked = value;
            }
            catch
            {
                // An exception occurs if the run-time value cannot be converted
                // to the specified value type. This is added to allow the conversion of nullable values.
            }			
        }

        protected void ClickCheck()
        {
            if(m_AutoCheck)
            {
                Checked = true;
            }
        }
        /// <summary>
        /// Scans only the parent's direct children, so buttons inside a nested container are not
        /// cleared. Nothing happens when there is no parent or the parent is an MwRadioGroup.
        /// </summary>
        protected void SetGroupChecked()
        {
            if(m_Checked)
            {
                if(this.Parent != null && ! (this.Parent is MwRadioGroup))
                {
                    for(int i=0; i<this.Parent.Controls.Count; i++)
                    {
                        if(this.Parent.Controls[i] is MwRadioButton)
                        {
                            MwRadioButton b = (MwRadioButton)this.Parent.Controls[i];
                            if(b != this)
                            {
                                b.Checked = false;
                            }
                        }
                    }
                }
            }
        }

        protected void Draw(Graphics g, Rectangle rc)
        {
            SolidBrush brush = null;
            Pen pen = null;

            try
            {
                Image image = null;

                // An empty colour is replaced by the parent's, and the assignment stays on the
                // control after this paint.
                if(this.BackColor == Color.Empty)
                {
                    this.BackColor = this.Parent.BackColor;
                }

                if(this.ForeColor == Color.Empty)
                {
                    this.ForeColor = this.Parent.ForeColor;
                }

                // One brush is reused, with its colour changed, for the background, circle, dot
                // and text; finally disposes it.
                brush = new SolidBrush(this.BackColor);
                g.FillRectangle(brush, this.ClientRectangle);

                if(m_Checked)
                    image = m_CheckedImage;
                else
                    image = m_UncheckedImage;

                int x = rc.Left;

                if(image != null)
                {
                    // The image is centred vertically but drawn at x 0: a 16 high image in a 20
                    // high control sits at y 2. The text start then moves right by the image
                    // width.
                    int y = (rc.Height - image.Height)/2;
                    g.DrawImage(image, 0, y);
                    x += image.Width ;
                }	
                else
                {
                    // Draw a circle
                    if(this.Enabled == true)
                    {
                        brush.Color = Color.White;
                    }
                    else
                    {
                        brush.Color = SystemColors.Control;
                    }
                    // Without an image, the circle's diameter is the height minus 2. At height 20
                    // that is an 18 by 18 circle at (1, 1), the checked dot is 10 by 10 at (5, 5),
                    // and the text starts at x 24.
                    Rectangle innerRC = new Rectangle(rc.X+1, rc.Y+1, rc.Height-2, rc.Height-2);
                    g.FillEllipse(brush, innerRC);
                    pen = new Pen(this.ForeColor);
                    g.DrawEllipse(pen, innerRC);

                    if(m_Checked)
                    {
                        brush.Color = this.ForeColor;
                        innerRC.Inflate(-4,-4);
                        g.FillEllipse(brush, innerRC);
                    }
                    x += rc.Height; 
                }

                if(this.Enabled == true)
                {
                    brush.Color = this.ForeColor;
                }
                else
                {
                    brush.Color = SystemColors.ControlDark;
                }

                // Resolves to this class's own GetLabelSize, so the text is measured and drawn at
                // the control's font size, unaffected by GraphicsHelper's ratio.
                SizeF textSize = GetLabelSize(g, this.Text, this.Font);
                int y1 = (int)((rc.Height - textSize.Height) / 2);

                x += 4;

                // The label rectangle reaches 3 pixels left and 1 pixel right of the text and 2
                // pixels above and below it.
                m_LabelRect = new Rectangle(x - 3, y1  -2, (int)textSize.Width + 4, (int)textSize.Height + 4);

                g.DrawString(this.Text, this.Font, brush, x, y1);
            }
            catch
            {
            }
            finally
            {
                if(brush != null)
                    brush.Dispose();
                if(pen != null)
                    pen.Dispose();
            }
        }
        protected SizeF GetLabelSize(Graphics g, string label, Font font)
        {
            return g.MeasureString(label, font);
        }

        protected void DrawDottedRect(Rectangle r)
        {
            // Capturing the mouse lets GetCapture return this control's window handle for GetDC;
            // capture is released at the end.
            this.Capture = true;

            m_hWnd = GetCapture();
            m_hPen = CreatePen(PenStyle.PS_DASH, 1, ColorToWin32(Color.Black));

            // draw on the DC:
            m_hDC = GetDC(m_hWnd);
            m_hOldPen = SelectObject(m_hDC, m_hPen);
            // With a black pen (colour 0), NOTXORPEN inverts each screen pixel under the pen. The
            // dashes therefore show on any background, and drawing the same outline twice restores
            // the screen.
            SetROP2(m_hDC, ROP.R2_NOTXORPEN);
            int [] Rect = new int[]
                {
                    r.Left,   r.Top,
                    r.Right,  r.Top,
                    r.Right,  r.Bottom,
                    r.Left,   r.Bottom,
                    r.Left,   r.Top
                };
            // Five points, with the first repeated at the end, close the outline; Rect.Length / 2
            // = 5.
            Polyline(m_hDC, Rect, Rect.Length/2);

            // Selects the old pen back first, then deletes the pen that call returns, which is the
            // one created above; a GDI object must not be deleted while it is selected into a DC.
            DeleteObject(SelectObject(m_hDC, m_hOldPen)) ;
            ReleaseDC(m_hWnd, m_hDC);

            this.Capture = false;
        }

        /// <summary>
        /// Packs the colour as a Win32 COLORREF, 0x00BBGGRR: red 255, green 128, blue 0 gives
        /// 0x0080FF.
        /// </summary>
        protected int ColorToWin32(Color clr)
        {
            return (clr.B<<16) + (clr.G<<8) + (clr.R); 
        }

        #endregion
    }
}
