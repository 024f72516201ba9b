/*
 * A control that shows a numeric value on a rotary scale with a pointer, over a gradient
 * background, with an optional border, caption and text readout. OnPaint redoes the layout each
 * time. It fills the background, draws the border and shrinks the area, and takes the caption and
 * readout strips off the top or bottom. It then pads what remains and hands it to the RotaryScale
 * with the value and the Pointer. Caption, DisplayValue and RotaryScale get a ControlRef to this
 * control in the constructor and again whenever one is replaced. Most setters repaint at once,
 * while Value only invalidates the rectangles laid out by the last paint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dratalin.HMI
{
    /// <summary>
    /// Inherits from Control and provides a rotary meter control.
    /// </summary>
    public class RotaryMeter : System.Windows.Forms.Control
    {
        private System.ComponentModel.Container components = null;

        protected Pointer m_pointer = new Pointer();

        protected RotaryScale m_scale = new RotaryScale();

        protected Orientation m_orientation;

        //  * -----------------------------------------------------------------------
        //  * BackgroundGradient
        //  * BackgroundGradientColor
        //  *
        //  * Set the background Gradient and gradient color.
        //  * -----------------------------------------------------------------------
        protected Gradient m_BackgroundGradient;
        protected Color m_BackgroundGradientColor = Color.White;

        //  * -----------------------------------------------------------------------
        //  * Caption
        //  *
        //  * Caption is used to determine whether the meter has a caption.
        //  * -----------------------------------------------------------------------
        protected Caption m_caption = new Caption(false, CaptionPlacement.Top, "", new Font("Arial", 8.0F, FontStyle.Regular), Color.Black);

        //  * -----------------------------------------------------------------------
        //  * DisplayValue
        //  *
        //  * DisplayValue is used to determine whether the meter displays its current value.
        //  * -----------------------------------------------------------------------
        protected ReadOnlyDisplay m_displayValue = new ReadOnlyDisplay(false, new Font("Arial", 8.0F, FontStyle.Regular), Color.Black, 1);

        //  * -----------------------------------------------------------------------
        //  * Value
        //  *
        //  * Value is the current value of the meter.
        //  * -----------------------------------------------------------------------

        protected double m_value = 0.0;

        //  * -----------------------------------------------------------------------
        //  * Border
        //  *
        //  * Border color and border style.
        //  * -----------------------------------------------------------------------
        protected BorderStyle m_borderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        protected Color m_borderColor = Color.Black;
        protected Color m_borderShadowColor = Color.LightGray;
        protected short m_borderSize = 1;

        /// <summary>
        /// Area left for the meter by the last OnPaint, which Value invalidates; it is
        /// Rectangle.Empty until the first paint.
        /// </summary>
        protected Rectangle m_meterRectangle = Rectangle.Empty;

        protected Region m_updateRgn = null;
        protected bool m_sizeInit = false; // dont change this

        /// <summary>
        /// Created on the first paint and reused. m_bitmap is its bitmap, and OnResize drops it so
        /// the next paint takes one at the new size.
        /// </summary>
        internal PaintBuffer m_paintBuffer = null;
        protected Bitmap m_bitmap = null;

        public RotaryMeter()
        {
            InitializeComponent();

            // Gives the caption, the value display and the scale a reference back to this control.
            m_caption.ControlRef = this;
            m_displayValue.ControlRef = this;
            m_scale.ControlRef = this;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (m_bitmap != null)
                {
                    m_bitmap.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        protected override void OnResize(EventArgs e)
        {
            // just to stop the size being reset by OnPaint
            if((this.Height != 200) || (this.Width != 200))
            {
                // Any resize to a size other than exactly 200 by 200 marks the size as set, so the
                // first paint keeps it instead of forcing 156 by 68.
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

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            if(!m_sizeInit)
            {
                this.Size = new Size(156,68);
                m_sizeInit = true;
            }

            Rectangle rc = this.ClientRectangle;

            if(m_paintBuffer == null)
            {
                m_paintBuffer = new PaintBuffer(e, this.ClientRectangle);
                m_bitmap = m_paintBuffer.Bitmap;
            }
            // When OnResize has cleared m_bitmap, the buffer is reinitialised from e.Graphics and
            // its new bitmap kept; otherwise the kept bitmap is reused.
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
            SolidBrush brush = new SolidBrush(this.BackColor);

            try
            {
                GradientHelper.FillGradientRectangle(g, rc, BackColor, m_BackgroundGradientColor, m_BackgroundGradient, this.Site);

                Rectangle tmpRc = rc;
                Rectangle captionRectangle = Rectangle.Empty;

                // The top and left strips use BorderColor. The bottom and right strips use
                // BorderShadowColor with Fixed3D and BorderColor otherwise. The right strip starts
                // below the top one, so the top-right corner keeps the top colour.
                if(m_borderStyle != System.Windows.Forms.BorderStyle.None)
                {
                    brush.Color = m_borderColor;
                    g.FillRectangle(brush, tmpRc.Left, tmpRc.Top, tmpRc.Width, m_borderSize);
                    g.FillRectangle(brush, tmpRc.Left, tmpRc.Top, m_borderSize, tmpRc.Height);

                    if(m_borderStyle == System.Windows.Forms.BorderStyle.Fixed3D)
                    {
                        brush.Color = m_borderShadowColor;
                    }
                    g.FillRectangle(brush, tmpRc.Left, tmpRc.Bottom-m_borderSize, tmpRc.Width, m_borderSize);
                    g.FillRectangle(brush, tmpRc.Right-m_borderSize, tmpRc.Top+m_borderSize, m_borderSize, tmpRc.Height-m_borderSize);

                    // Removes the border from the layout area: the default 156 by 68 with size 1
                    // leaves 154 by 66 at (1, 1).
                    tmpRc.Inflate(-m_borderSize, -m_borderSize);
                }

                m_meterRectangle = tmpRc;

                if(m_caption.Visible == true)
                {
                    // The caption's height comes off the meter area, and with top placement the
                    // meter area also moves down by that height.
                    captionRectangle = CalculateCaptionRectangle(g, tmpRc);

                    m_caption.Rectangle = captionRectangle;
                    m_caption.Draw(g, m_caption.Rectangle);
                    m_meterRectangle.Height -= captionRectangle.Height; 
                    
                    if(m_caption.Placement == CaptionPlacement.Top)
                    {
                        m_meterRectangle.Offset(0, captionRectangle.Height);
                    }
                }

                string newValue = GetDisplayValue(m_value);

                if(m_displayValue.Visible == true)
                {
                    m_displayValue.Rectangle = CalculateValueRectangle(g, tmpRc, captionRectangle, newValue);
                    m_displayValue.Rectangle.Offset(0, -2);
                    
                    m_meterRectangle.Height -= m_displayValue.Rectangle.Height; 


                    if(m_displayValue.Rectangle != Rectangle.Empty)
                        m_displayValue.Draw(g, m_displayValue.Rectangle, newValue);
                }


                // Trace for the default size with border 1 and a top caption and readout each 16
                // high: (1, 1, 154, 66) becomes (1, 17, 154, 50), then height 34. The horizontal
                // inflate gives (13, 23, 130, 22), and DrawMeter pads that to (18, 28, 120, 12).
                if(m_orientation == Dratalin.HMI.Orientation.Vertical)
                {
                    m_meterRectangle.Inflate(-6, -6);
                }
                else
                {
                    m_meterRectangle.Inflate(-12, -6);
                }

                DrawMeter(g, m_meterRectangle);
            }
            catch
            {
                // Any failure in layout or drawing leaves the client area filled with BackColor;
                // the buffer is still flushed below.
                brush.Color = this.BackColor;
                g.FillRectangle(brush, this.ClientRectangle);
            }
            finally
            {
                brush.Dispose();
            }

            m_paintBuffer.Flush(false);
        }

        public double Value
        {
            get
            {
                return m_value;
            }
            set
            {
                // The value is stored as given. Only the meter rectangle, and the readout's
                // rectangle when one was laid out, are invalidated, so the border and caption are
                // not repainted.
                m_value = value;
                Invalidate(m_meterRectangle);
                if(m_displayValue.Visible && m_displayValue.Rectangle != Rectangle.Empty)
                {
                    Invalidate(m_displayValue.Rectangle);
                }
            }
        }

        public Color BackgroundGradientColor
        {
            get
            {
                return m_BackgroundGradientColor;
            }
            set
            {
                m_BackgroundGradientColor = value;
                Refresh();
            }
        }

        public Gradient BackgroundGradient
        {
            get
            {
                return m_BackgroundGradient;
            }
            set
            {
                m_BackgroundGradient = value;
                Refresh();
            }
        }

        public Orientation Orientation
        {
            get
            {
                return m_orientation;
            }
            set
            {
                m_orientation = value;
                Refresh();
            }
        }
	
        public Pointer Pointer
        {
            get
            {
                return m_pointer;
            }
            set
            {
                m_pointer = value;
                Refresh();
            }
        }
	
        public RotaryScale RotaryScale
        {
            get
            {
                return m_scale;
            }
            set
            {
                m_scale = value;
                m_scale.ControlRef = this;
                Refresh();
            }
        }

        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                // The ratio is the font size over 9: 9 pt gives 1.0 and 12 pt about 1.33. It is
                // static in GraphicsHelper, so it rescales scaled text for every control, not just
                // this meter.
                GraphicsHelper.SetFontRatio(base.Font.Size / 9.0);
            }  
        }

        public Caption Caption
        {
            get
            {
                return m_caption;
            }
            set
            {
                m_caption = value;
                m_caption.ControlRef = this;
                Refresh();
            }
        }

        public ReadOnlyDisplay DisplayValue
        {
            get
            {
                return m_displayValue;
            }
            set
            {
                m_displayValue = value;
                m_displayValue.ControlRef = this;
                Refresh();
            }
        }

        public BorderStyle BorderStyle
        {
            get
            {
                return m_borderStyle;
            }
            set
            {
                m_borderStyle = value;
                Refresh();
            }
        }

        public Color BorderColor
        {
            get
            {
                return m_borderColor;
            }
            set
            {
                m_borderColor = value;
                Refresh();
            }
        }

        public Color BorderShadowColor
        {
            get
            {
                return m_borderShadowColor;
            }
            set
            {
                m_borderShadowColor = value;
                Refresh();
            }
        }

        /// <summary>
        /// Thickness in pixels of each border strip, and the inset the border takes off the layout
        /// area.
        /// </summary>
        public Int16 BorderSize
        {
            get
            {
                return m_borderSize;
            }
            set
            {
                m_borderSize = value;
                Refresh();
            }
        }

        /// <summary>
        /// The type argument is not used; any call repaints the whole control.
        /// </summary>
        public void SubComponentChanged(Type type)
        {
            Refresh();
        }

        /// <summary>
        /// Height is the measured text plus 2, measured through GraphicsHelper, so the shared font
        /// ratio applies. For a 14 high caption in client (1, 1, 154, 66), top placement gives Y 2
        /// and bottom gives Y 67 - 16 - 1 = 50; both are 16 high and full width.
        /// </summary>
        protected Rectangle CalculateCaptionRectangle(Graphics g, Rectangle clientRectangle)
        {
            Rectangle captionRectangle = Rectangle.Empty;

            SizeF textSize = GraphicsHelper.GetLabelSize(g, m_caption.Text, m_caption.Font);

            int textHeight = (int)textSize.Height + 2; // We add a small offset, (1)

            captionRectangle.X = clientRectangle.X;
            captionRectangle.Y = clientRectangle.Y;
            captionRectangle.Width = clientRectangle.Width;

            if(m_caption.Placement == CaptionPlacement.Top)
            {
                captionRectangle.Offset(0, 1); // (1) We add the small offset here if we are drawing from the top.
            }
            else
            {
                captionRectangle.Y = clientRectangle.Bottom - textHeight;
                captionRectangle.Offset(0, -1);
            }

            captionRectangle.Height = textHeight;

            return captionRectangle;
        }

        /// <summary>
        /// Builds a format such as "{0:f2}" from Precision, so Precision 2 turns 3.14159 into
        /// "3.14"; formatting follows the current culture.
        /// </summary>
        protected string GetDisplayValue(double value)
        {
            string precisionFormat = String.Format("0:f{0}", m_displayValue.Precision);
            string format = "{" + precisionFormat + "}";
            string newValue = String.Format(format, value);

            return newValue;    
        }

        protected void DrawDisplayValue(Graphics g, Rectangle rc)
        {
            Rectangle tmpRc = Rectangle.Empty;
        }
        /// <summary>
        /// Lays the readout as a full-width strip at the bottom of the client area. When the
        /// caption is visible at the bottom, the strip sits directly above it: a caption at Y 50
        /// with a 16 high readout gives Y 34.
        /// </summary>
        protected Rectangle CalculateValueRectangle(Graphics g, Rectangle clientRectangle, Rectangle captionRectangle, string value)
        {
            Rectangle displayRectangle = Rectangle.Empty;

            SizeF textSize = GraphicsHelper.GetLabelSize(g, value, m_displayValue.Font);
            int textHeight = (int)textSize.Height + 2; // We add a small offset, (1)

            displayRectangle.X = clientRectangle.X;
            displayRectangle.Y = clientRectangle.Bottom - textHeight;
            displayRectangle.Width = clientRectangle.Width;
            displayRectangle.Height = textHeight;

            if(m_caption.Visible == true && captionRectangle != Rectangle.Empty
                && m_caption.Placement == CaptionPlacement.Bottom)
            {
                displayRectangle.Y = captionRectangle.Top - textHeight;
            }

            return displayRectangle;
        }

        protected void DrawMeter(Graphics g, Rectangle rectangle)
        {
            // The rectangle is a copy, so this 5 pixel padding leaves m_meterRectangle, and the
            // area Value invalidates, unchanged.
            rectangle.Inflate(-5, -5);
            bool vertical = false;

            if(m_orientation == Orientation.Vertical)
                vertical = true;
            m_scale.Draw(g, rectangle, vertical, m_value, m_borderColor, m_borderShadowColor, m_pointer);
        }
    }
}
