/*
 * Draws a chart control into an off-screen PaintBuffer: a gradient background, an optional border,
 * an optional caption at the top or bottom, and then DrawChart in the space left over. Most
 * appearance properties store their value and call Refresh, while Values invalidates only the
 * chart area found by the last paint. Resizing discards the buffer bitmap, keeps the control at
 * least 20x20 and repaints. The first paint applies a 150x150 default unless a size was chosen
 * before.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Dratalin.HMI {
    public partial class PercentBarChart : Control
    {

        /// <summary>
        /// Designer container, disposed together with the control.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Starts null; the Values setter ignores null, so once it has been set it stays non-null.
        /// </summary>
        protected double[] m_values;
        /// <summary>
        /// Caption drawn above or below the chart; the constructor hides it and places it at the
        /// top.
        /// </summary>
        protected Caption m_caption;
        protected Gradient m_BackgroundGradient;
        protected BorderStyle m_BorderStyle = BorderStyle.Fixed3D;

        protected Color m_BorderColor = Color.Black;
        protected Color m_BorderShadowColor = Color.LightGray;

        protected short m_BorderSize = 1;
        /// <summary>
        /// Space left for the chart after the border and caption, recomputed on each paint. It is
        /// Rectangle.Empty until the first paint.
        /// </summary>
        protected Rectangle m_ChartRectangle = Rectangle.Empty;

        protected Font m_LabelFont;
        protected Color m_LabelColor = Color.Black;
        protected Color[] m_BarColors = {Color.Red,
        Color.RoyalBlue,
        Color.Purple,
        Color.Turquoise,
        Color.Magenta,
        Color.Aqua,
        Color.CadetBlue,
        Color.LightSlateGray};

        /// <summary>
        /// Eight empty strings, the same count as the default bar colour list.
        /// </summary>
        protected string[] m_DataLabels = {"",
        "",
        "",
        "",
        "",
        "",
        "",
        ""};

        protected bool m_ShowDataLabels;
        protected bool m_ShowPercentValues = true;
        protected bool m_ShowValues;
        /// <summary>
        /// Set once the 150x150 default has been applied, or once the control has been sized to
        /// anything but 200x200; see OnPaint and OnResize.
        /// </summary>
        protected bool m_sizeInit;
        protected Color m_BackgroundGradientColor = Color.White;

        internal PaintBuffer m_paintBuffer;
        protected Bitmap m_bitmap;

        public PercentBarChart()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            m_caption = new Caption();
            m_caption.Visible = false;
            m_caption.Placement = CaptionPlacement.Top;
            m_caption.Text = "Percent Bar Chart";
            m_LabelFont = new Font("Arial", 8f, FontStyle.Regular);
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

        #region  Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// The bitmap is dropped so the next paint builds one of the new size. The size is then
        /// clamped to at least 20x20, and Refresh repaints at once instead of waiting for the
        /// invalidation.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (this.Height != 200 || this.Width != 200)
            {
                m_sizeInit = true;
            }

            if (m_bitmap != null)
            {
                m_bitmap.Dispose();
            }

            m_bitmap = null;

            base.OnResize(e);
            Height = Math.Max(Height, 20);
            Width = Math.Max(Width, 20);
            Refresh();
        }
        /// <summary>
        /// Left empty so the background is painted only into the buffer by OnPaint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Setting Size here raises OnResize, which discards m_bitmap and calls Refresh, before
            // the buffer below is prepared.
            if (!m_sizeInit)
            {
                this.Size = new Size(150, 150);
                m_sizeInit = true;
            }

            Rectangle ClientRect = this.ClientRectangle;

            if (m_paintBuffer == null)
            {
                m_paintBuffer = new PaintBuffer(e, this.ClientRectangle);
                m_bitmap = m_paintBuffer.Bitmap;
            }

            // A null bitmap means a resize discarded it, so the buffer builds a new one for the
            // current client size; otherwise the existing bitmap is reused.
            if (m_bitmap == null)
            {
                m_paintBuffer.Init(e.Graphics, this.ClientRectangle);
                m_bitmap = m_paintBuffer.Bitmap;
            }
            else
            {
                m_paintBuffer.Init(e, this.ClientRectangle, m_bitmap);
            }

            Graphics g = m_paintBuffer.Graphics;
            // A brush is created up front so the Dispose call after the try block always has one.
            // Painting changes its colour rather than replacing it.
            SolidBrush bkbrush = new SolidBrush(this.BackColor);
            try
            {
                GradientHelper.FillGradientRectangle(g, ClientRect, this.BackColor, m_BackgroundGradientColor, m_BackgroundGradient, this.Site);

                Rectangle rcBorder = ClientRect;
                Rectangle rcClient = ClientRect;

                // With Fixed3D the top and left strips use BorderColor and the bottom and right
                // strips use BorderShadowColor; any other style except None draws all four in
                // BorderColor. The right strip starts below the top one so they don't overlap.
                if (m_BorderStyle != BorderStyle.None)
                {
                    bkbrush.Color = m_BorderColor;
                    //Top
                    g.FillRectangle(bkbrush, rcBorder.Left, rcBorder.Top, rcBorder.Width, m_BorderSize);
                    //Left
                    g.FillRectangle(bkbrush, rcBorder.Left, rcBorder.Top, m_BorderSize, rcBorder.Height);
                    if (m_BorderStyle == BorderStyle.Fixed3D)
                    {
                        bkbrush.Color = m_BorderShadowColor;
                    }

                    //Bottom
                    g.FillRectangle(bkbrush, rcBorder.Left, rcBorder.Bottom - m_BorderSize, rcBorder.Width, m_BorderSize);
                    //Right
                    g.FillRectangle(bkbrush, rcBorder.Right - m_BorderSize, rcBorder.Top + m_BorderSize, m_BorderSize, rcBorder.Height - m_BorderSize);

                    // Shrinks the area by the border width on every side: a 150x150 control with
                    // border 1 leaves (1,1,148,148).
                    rcClient.Inflate(-m_BorderSize, -m_BorderSize);

                }

                m_ChartRectangle = rcClient;

                // The caption's height is taken out of the chart area. With Top placement the
                // chart area also moves down by that height; with Bottom it keeps its top edge.
                if (m_caption.Visible)
                {
                    m_caption.Rectangle = CalculateCaptionRectangle(g, rcClient);
                    m_caption.Draw(g, m_caption.Rectangle);
                    m_ChartRectangle.Height -= m_caption.Rectangle.Height;

                    if (m_caption.Placement == CaptionPlacement.Top)
                    {
                        m_ChartRectangle.Offset(0, m_caption.Rectangle.Height);
                    }
                }

                DrawChart(g, m_ChartRectangle);
            }
            catch
            {

                // If any step throws, the whole control is filled with plain BackColor, so no
                // half-drawn frame is flushed.
                bkbrush.Color = this.BackColor;
                g.FillRectangle(bkbrush, this.ClientRectangle);
            }

            bkbrush.Dispose();

            m_paintBuffer.Flush(false);
        }

        /// <summary>
        /// A null assignment is ignored. The array reference is stored, not a copy, and only the
        /// chart area is invalidated, not the border or caption.
        /// </summary>
        public double[] Values
        {
            get { return m_values; }
            set {
                if (value != null)
                {
                    m_values = value;
                    Invalidate(m_ChartRectangle);
                }
            }
        }

        public Color BackgroundGradientColor
        {
            get { return m_BackgroundGradientColor; }
            set {
                m_BackgroundGradientColor = value;
                Refresh();
            }
        }

        public Gradient BackgroundGradient
        {
            get { return m_BackgroundGradient; }
            set {
                m_BackgroundGradient = value;
                Refresh();
            }
        }

        public BorderStyle BorderStyle
        {
            get { return m_BorderStyle; }
            set { 
                m_BorderStyle = value;
                Refresh();
            }
        }

        public Color BorderColor
        {
            get { return m_BorderColor; }
            set { 
                m_BorderColor = value;
                Refresh();

            }
        }

        public Color BorderShadowColor
        {
            get { return m_BorderShadowColor; }
            set { 
                m_BorderShadowColor = value;
                Refresh();
            }
        }

        public short BorderSize
        {
            get { return m_BorderSize; }
            set { 
                m_BorderSize = value;
                Refresh();
            }
        }

        /// <summary>
        /// Sets the base font and passes GraphicsHelper the ratio of its size to 9, so a size of 12
        /// gives about 1.33. Unlike the other properties, it does not call Refresh.
        /// </summary>
        public override Font Font
        {
            get { return base.Font; }
            set {
                base.Font = value;
                GraphicsHelper.SetFontRatio(Font.Size / 9.0);
            }
        }

        /// <summary>
        /// This property and the caption properties after it forward to m_caption and repaint.
        /// </summary>
        public Color CaptionColor
        {
            get { return m_caption.Color; }
            set { 
                m_caption.Color = value;
                Refresh();

            }
        }

        public Font CaptionFont
        {
            get { return m_caption.Font; }
            set { 
                m_caption.Font = value;
                Refresh();
            }
        }

        public CaptionPlacement CaptionPlacement
        {
            get { return m_caption.Placement; }
            set { 
                m_caption.Placement = value;
                Refresh();
            }
        }

        public string CaptionText
        {
            get { return m_caption.Text; }
            set { 
                m_caption.Text = value;
                Refresh();
            }
        }

        public bool CaptionVisible
        {
            get { return m_caption.Visible; }
            set { 
                m_caption.Visible = value;
                Refresh();
            }
        }

        public Font LabelFont
        {
            get { return m_LabelFont; }
            set { 
                m_LabelFont = value;
                Refresh();
            }
        }

        public Color LabelColor
        {
            get { return m_LabelColor; }
            set { 
                m_LabelColor = value;
                Refresh();
            }
        }

        public Color[] BarColors
        {
            get { return m_BarColors; }
            set { 
                m_BarColors = value;
                Refresh();
            }
        }

        public string[] DataLabels
        {
            get { return m_DataLabels; }
            set { 
                m_DataLabels = value;
                Refresh();
            }
        }

        public bool ShowDataLabels
        {
            get { return m_ShowDataLabels; }
            set { 
                m_ShowDataLabels = value;
                Refresh();
            }
        }

        public bool ShowPercentValues
        {
            get { return m_ShowPercentValues; }
            set { 
                m_ShowPercentValues = value;
                Refresh();
            }
        }

        public bool ShowValues
        {
            get { return m_ShowValues; }
            set { 
                m_ShowValues = value;
                Refresh();
            }
        }


        /// <summary>
        /// Returns a strip as wide as clientRectangle, one label height plus 2 pixels tall, lying 1
        /// pixel inside its top or bottom edge. A label 13 pixels high in a (1,1,148,148) area
        /// gives height 15, at Y 2 for Top and at Y 149-15-1 = 133 for Bottom.
        /// </summary>
        protected Rectangle CalculateCaptionRectangle(Graphics g, Rectangle clientRectangle)
        {
            SizeF szCaption = GraphicsHelper.GetLabelSize(g, m_caption.Text, m_caption.Font);

            // The height is truncated before the 2-pixel margin is added, so 13.8 becomes 15.
            int captionHeight = (int)szCaption.Height + 2;


            Rectangle rc = Rectangle.Empty;
            rc.X = clientRectangle.X;
            rc.Y = clientRectangle.Y;
            rc.Width = clientRectangle.Width;
            if (m_caption.Placement == CaptionPlacement.Top)
            {
                rc.Offset(0, 1);
            }
            else
            {
                rc.Y = clientRectangle.Bottom - captionHeight;
                rc.Offset(0, -1);
            }
            rc.Height = captionHeight;

            return rc;
        }
    }
}
