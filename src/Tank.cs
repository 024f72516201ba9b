/*
 * Draws a vertical tank gauge as a Windows Forms control: a scale on the left, a bar filled up to
 * the current value with ellipses at its ends, an optional caption and a value readout. Painting
 * goes through a PaintBuffer whose bitmap is kept between paints, so OnPaint can redraw only the
 * bar and readout when the clip matches the area the Value setter invalidated, and redraws
 * everything otherwise. OnPaint lays out border, caption and readout, then DrawVerticalBar
 * computes the scale and bar rectangles that CalculateBarPosition and the Value setter later rely
 * on. Most property setters store their value and call Refresh for a full repaint.
 */
namespace Dratalin.HMI
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;  

	/// <summary>
	/// Summary description for Tank.
	/// </summary>
	public class Tank  : System.Windows.Forms.Control
	{
		#region Instance Variables ###################################################
		private System.ComponentModel.Container components;

        /// <summary>
        /// Created on the first paint and reused afterwards; its bitmap is handed back on later
        /// paints so unchanged pixels persist across partial repaints.
        /// </summary>
        internal PaintBuffer m_paintBuffer; 
        /// <summary>
        /// Bitmap of the paint buffer at the current size; OnResize disposes and nulls it so the
        /// next paint gets one that matches the new client size.
        /// </summary>
        protected Bitmap m_bitmap;
        protected BorderStyle m_BorderStyle = BorderStyle.Fixed3D;
        protected Color m_BorderColor = Color.Black;
        protected Color m_BorderShadowColor = Color.LightGray;
        protected Color m_BackgroundGradientColor = Color.White;
        protected Color m_barBackColor = Color.Silver;
        protected Gradient m_BackgroundGradient;
        protected short m_BorderSize = 1;
        /// <summary>
        /// True asks OnPaint for a full redraw of background, border, caption and scale; OnPaint
        /// recomputes it on each paint and sets it back to true afterwards.
        /// </summary>
        protected bool m_repaint = true;
        /// <summary>
        /// Area covering the bar and, when shown, the readout; the Value setter invalidates exactly
        /// this, and OnPaint treats a clip equal to it as a partial repaint.
        /// </summary>
        protected Rectangle m_rcInvalidate = Rectangle.Empty;

        /// <summary>
        /// Current value, already clamped to the scale range; m_internalValue is kept equal to it
        /// by the constructor and every setter here, and is the one formatted for the readout.
        /// </summary>
        protected double m_value; 
        protected double m_internalValue;
        protected Caption m_caption;
        protected Region m_updateRgn;
        protected ReadOnlyDisplay m_displayValue;
        protected LinearScale m_scale;

        /// <summary>
        /// Both rectangles are produced by DrawVerticalBar during paint and read by
        /// CalculateBarPosition, so bar levels only mean something after a first paint.
        /// </summary>
        protected Rectangle m_scaleRectangle;
        protected Rectangle m_barRectangle;
        protected Orientation m_orientation;
        protected Point m_barPosition;
        /// <summary>
        /// Bar width set through TankWidth; zero or less lets the bar take all the width right of
        /// the scale.
        /// </summary>
        protected int m_barWidth;
        protected Color m_barColor;
        /// <summary>
        /// Once true, OnPaint no longer forces the 80 by 200 size; OnResize sets it whenever the
        /// size differs from 200 by 200.
        /// </summary>
        protected bool m_sizeInit;
        /// <summary>
        /// Amount subtracted from each RGB channel, floored at zero, to get the darker colors of
        /// the top ellipse and the fill-level ellipse.
        /// </summary>
        protected int m_shade = 42;
		#endregion

		#region Constructor
		public Tank()
		{
            InitializeComponent();

            m_caption = new Caption();

            m_displayValue = new ReadOnlyDisplay();
            m_displayValue.Visible = true;

            m_scale = new LinearScale(AxisPlacement.Left);
            m_scale.LabelsVisible  = true;
            m_scale.LabelPrecision = 0;
			m_scale.LabelFont = new Font("Arial", 8, FontStyle.Regular);  
            m_barColor = Color.Aqua;

            // The value starts at the scale minimum, so before any assignment the fill level sits
            // at the bottom of the scale.
            m_value = m_internalValue = (double)m_scale.MinValue;
        }
		#endregion		

		#region Protected Methods #####################################################
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}

                if (m_bitmap != null)
                {
                    m_bitmap.Dispose();
                }
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// Tank
			// 			
			this.components = new System.ComponentModel.Container();
		}
		#endregion	
		
		#region Event Handlers
        protected override void OnResize(EventArgs e)
        {
            // Any size other than exactly 200 by 200 marks the size as chosen, so the first paint
            // will not override it with 80 by 200.
            if (Height != 200 || Width != 200)
            {
                m_sizeInit = true;
            }
           
            base.OnResize(e);

            // Dropping the bitmap makes the next OnPaint ask the paint buffer for a fresh one
            // sized to the new client area; Refresh then repaints immediately.
            if (m_bitmap != null)
            {
                m_bitmap.Dispose();
            }

            m_bitmap = null;
            Refresh();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Do nothing here as this can cause ugly flickering
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // If no resize has moved the control away from 200 by 200, the first paint forces a
            // size of 80 by 200.
            if (!m_sizeInit)
            {
                Size = new Size(80, 200);
                m_sizeInit = true;
            }
            Rectangle rcClient = ClientRectangle;

            // These rectangles come from the previous paint, so they match what the Value setter
            // invalidated since then.
            m_rcInvalidate = m_barRectangle;
            if (m_displayValue.Visible && m_displayValue.Rectangle != Rectangle.Empty)
            {
                m_rcInvalidate = Rectangle.Union(m_barRectangle, m_displayValue.Rectangle);
            }

            // to eliminate full control painting, we will verify if we paint full control or partial
            m_repaint = ( e.ClipRectangle != m_rcInvalidate );
			
			// On the first paint the buffer is built from the paint arguments and its bitmap is
			// kept.
			if (m_paintBuffer == null)
			{
                m_paintBuffer = new PaintBuffer(e, ClientRectangle);
				m_bitmap = m_paintBuffer.Bitmap;
			}
			
            // A null bitmap, as after a resize, makes the buffer allocate a new one; otherwise the
            // retained bitmap is reused, so regions outside a partial repaint keep their earlier
            // pixels.
            if (m_bitmap == null)
            {
                m_paintBuffer.Init(e.Graphics, ClientRectangle );
                m_bitmap = m_paintBuffer.Bitmap; 
            }
            else
            {
                m_paintBuffer.Init(e, ClientRectangle, m_bitmap ); 
            }

			Graphics g = m_paintBuffer.Graphics;

            // One brush is recolored for the background, border and error fill, and is disposed
            // after the try block.
            SolidBrush brush = new SolidBrush(BackColor);

            try
            {
                // Partial repaints skip the full background and only restore it behind the
                // readout, so the previous readout text is erased before the new one is drawn.
                if (m_repaint)
                {
                    GradientHelper.FillGradientRectangle(g, rcClient, BackColor, m_BackgroundGradientColor, m_BackgroundGradient, Site);

                }
                else if (m_displayValue.Visible && m_displayValue.Rectangle != Rectangle.Empty)
                {
                    // temporarily set clip to redraw button background
                    Region saveClip = g.Clip;
                    // The clip limits the gradient fill to the readout area; the saved clip is
                    // restored and disposed afterwards.
                    g.SetClip(m_displayValue.Rectangle);
                    {
                        GradientHelper.FillGradientRectangle(g, rcClient, BackColor, m_BackgroundGradientColor, m_BackgroundGradient, Site);
                    }
                    g.Clip = saveClip;
                    saveClip.Dispose();
                }

                // rcDrawing is shrunk step by step by border, caption and readout; with BorderSize
                // 1 on an 80 by 200 client it becomes 78 by 198 at (1,1) after the border.
                Rectangle rcBorder = rcClient;
                Rectangle rcDrawing = rcClient;

                // draw border if defined
                if (m_BorderStyle != BorderStyle.None)
                {
                    // Border strips are drawn only on full repaints, since the retained bitmap
                    // still holds them otherwise; top and left use BorderColor, and bottom and
                    // right use BorderShadowColor only for Fixed3D, BorderColor otherwise.
                    if (m_repaint)
                    {
                        brush.Color = m_BorderColor;
                        g.FillRectangle(brush, rcBorder.Left, rcBorder.Top, rcBorder.Width, m_BorderSize);
                        g.FillRectangle(brush, rcBorder.Left, rcBorder.Top, m_BorderSize, rcBorder.Height);

                        if (m_BorderStyle == BorderStyle.Fixed3D)
                        {
                            brush.Color = m_BorderShadowColor;
                        }

                        g.FillRectangle(brush, rcBorder.Left, rcBorder.Bottom - m_BorderSize, rcBorder.Width, m_BorderSize);
                        g.FillRectangle(brush, rcBorder.Right - m_BorderSize, rcBorder.Top + m_BorderSize, m_BorderSize, rcBorder.Height - m_BorderSize);

                    }

                    // we need adjusted drawing rectangle after we drawn borders
                    rcDrawing.Inflate(-m_BorderSize, -m_BorderSize);
                }

                // calculate caption
                if (m_caption.Visible)
                {
                    // The caption rectangle is recomputed on every paint because later layout
                    // reads it, but its text is drawn only on full repaints.
                    m_caption.Rectangle = CalculateCaptionRectangle(g, rcDrawing);
                    if (m_repaint)
                    {
                        m_caption.Draw(g, m_caption.Rectangle);
                    }
                    // The caption height is taken from the drawing area; a top caption also moves
                    // the area down by that height, while a bottom one just removes its lower
                    // part.
                    rcDrawing.Height -= m_caption.Rectangle.Height;
                    if (m_caption.Placement == CaptionPlacement.Top)
                    {
                        rcDrawing.Offset(0, m_caption.Rectangle.Height);
                    }
                }

                // calculate value
                string value = GetDisplayValue(m_internalValue);
                if (m_displayValue.Visible)
                {
                    // The readout sits at the bottom of the remaining area, or above a bottom
                    // caption, and its height is removed from the area left for the bar.
                    m_displayValue.Rectangle = CalculateValueRectangle(g, rcDrawing, m_caption.Rectangle, value);

                    m_displayValue.Rectangle.Offset(0, -2);
                    rcDrawing.Height -= m_displayValue.Rectangle.Height;
                }

                // Leaves 6 pixels on each side and 12 above and below around the scale and bar.
                rcDrawing.Inflate(-6, -12);

                // DrawVerticalBar also refreshes m_scaleRectangle and m_barRectangle, which the
                // next Value change uses for invalidation.
                DrawVerticalBar(g, rcDrawing);
                if (m_displayValue.Visible && m_displayValue.Rectangle != Rectangle.Empty)
                {
                    m_displayValue.Draw(g, m_displayValue.Rectangle, value);
                }
            }
            catch
            {
                // Any failure while drawing leaves the whole control filled with BackColor instead
                // of a partly drawn gauge.
                brush.Color = BackColor;
                g.FillRectangle(brush, ClientRectangle);
            }

            brush.Dispose();
            m_paintBuffer.Flush(false);
            // Reset so that the next paint is full unless its clip again matches the invalidated
            // area.
            m_repaint = true;
            m_rcInvalidate = Rectangle.Empty;
 		}
		#endregion

		/// <summary>
		/// Draw the bar directly, based on the current value
		/// </summary>
		/// <param name="barRectangle">Rectangle of the bar</param>
		/// <param name="value">Value to be drawn</param>
		/// <param name="normalColor">Fill color to be drawn with</param>
        protected void DrawQuickBarV(Graphics g, Rectangle barRectangle, double value, Color normalColor)
		{

            // The bar area loses 2 pixels at top and bottom; the fill starts 2 pixels right of its
            // left edge and runs from the computed level down to the bottom. The level comes from
            // CalculateBarPosition, so m_scaleRectangle must already have been set by a paint.
            barRectangle.Inflate(0, -2);
		
			m_barPosition = CalculateBarPosition(value);
			int lBarTop  = m_barPosition.Y;
			int lBarLeft = barRectangle.Left + 2;
			int lBarWidth = barRectangle.Right - lBarLeft;
			int lBarBottom = barRectangle.Bottom;     

			SolidBrush brush = new SolidBrush(normalColor);
            g.FillRectangle(brush, lBarLeft, lBarTop, lBarWidth, lBarBottom - lBarTop);
		    brush.Dispose();
		}
       
        protected void DrawDisplayValue(Graphics g, Rectangle rc)
        {
            Rectangle valRect = Rectangle.Empty;

        }

        /// <summary>
        /// Gives a full-width strip one text line plus 2 pixels high at the bottom of the area,
        /// moved above the caption when that is visible and at the bottom. For a label 13.6 high
        /// the height is 15, so an area bottom of 180 gives Y 165.
        /// </summary>
        protected Rectangle CalculateValueRectangle(Graphics g, Rectangle clientRectangle, Rectangle captionRectangle, string value)
        {
            Rectangle valueRectangle = Rectangle.Empty;

            SizeF size = GraphicsHelper.GetLabelSize(g, value, m_displayValue.Font);
            int height = (int)size.Height + 2;


            valueRectangle.X = clientRectangle.X;
            valueRectangle.Y = clientRectangle.Bottom - height;
            valueRectangle.Width = clientRectangle.Width;
            valueRectangle.Height = height;

           
            // check if we have caption on bottom
            if (m_caption.Visible && captionRectangle != Rectangle.Empty)
            {
                if (m_caption.Placement == CaptionPlacement.Bottom)
                {
                    valueRectangle.Y = captionRectangle.Top - height;
                }
            }

            return valueRectangle;
        }

        /// <summary>
        /// Maps a value linearly onto the scale rectangle, with MaxValue at its top and MinValue at
        /// its bottom; X is the bar center. With range 0 to 100, a scale from Y 20 to 180 and value
        /// 25, the level is 180 - 0.25 * 160 = 140. An empty range gives factor 0, which is the
        /// scale bottom.
        /// </summary>
        protected Point CalculateBarPosition(double barValue)
        {
            double min = (double)m_scale.MinValue;
            double max = (double)m_scale.MaxValue;

            double factor;

            //to prevent divide by zero errors if we are above the min and the max is not set
            if((max-min) != 0)
            {
                factor = (barValue - min) / (max - min);
            }
            else
            {
                factor = 0;
            }

            double barBottom = m_scaleRectangle.Bottom;
            double barTop    = m_scaleRectangle.Top;
            double barTopP   = barBottom - factor * (barBottom - barTop);

            // calculate bar position 
            Point barPosition= Point.Empty;
            barPosition.X = (m_barRectangle.Left + m_barRectangle.Right) / 2;
            barPosition.Y = (int) barTopP;

            return barPosition;
        }
		#region Public properties

		/// <summary>
		/// Gets or sets current value
		/// </summary>
		public Object Value               
		{			
			// Returns the stored double boxed, so reads give a double whatever type was assigned.
			get { return m_value; }
			set 
			{  								
				// check for value type and supported type 
				// if we get here and type is not supported, it is desisgner trying to set value
				// in this case we just don't set the value
				// ugly, but why should we bother designer user if he uses wrong 
				// value type
				if (value != null)
				{
					// A null assignment skips everything, including the repaint. Rank-1 arrays set
					// the mean of their elements; arrays of other ranks change nothing but still
					// cause the invalidation below.
					Type type = value.GetType();
					if (type.IsArray)
					{
						Array array = value as Array;
						int rank = array.Rank;
						if (rank == 1)
						{
							int length = array.Length;
							int count = 0;
							double val = 0; 
							for (int index = 0; index < length; index ++)
							{
								try
								{
									// When an element fails to convert, summing stops, and the
									// total is divided by the elements summed. For example, [10,
									// 20, "x", 40] gives 30/2 = 15.
									val += (double)Convert.ChangeType(array.GetValue(index), TypeCode.Double);
									count++;
								}
								catch
								{
									break;
								}
							}
							// Array means are clamped to MinValue and MaxValue, like single values.
							// An array with no element summed leaves the value unchanged.
							if (count > 0)
							{
								m_value = Math.Max((double)m_scale.MinValue, Math.Min((double)m_scale.MaxValue, val / count));
							}
						}
					}
					else 
					{
						// Scalars are converted to double and clamped; a value that cannot be
						// converted is ignored and the previous value stays.
						try
						{
							m_value = (double)Convert.ChangeType(value, TypeCode.Double);
							if(m_value < (double)m_scale.MinValue)
							{
								m_value = (double)m_scale.MinValue;
							}
							if( m_value > (double)m_scale.MaxValue)
							{
								m_value = (double)m_scale.MaxValue;
							}
						}
						catch
						{
						}
					}
					
					// Only the bar and readout area is invalidated, which lets OnPaint take its
					// partial path when its clip matches this rectangle.
					m_internalValue = m_value;

                    m_rcInvalidate = m_barRectangle;
                    if (m_displayValue.Visible && m_displayValue.Rectangle != Rectangle.Empty)
                    {
                        m_rcInvalidate = Rectangle.Union(m_barRectangle, m_displayValue.Rectangle);
                    }

                    Invalidate(m_rcInvalidate);
				}				
			}
		}

        // Background Gradient Color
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

        // this background gradient overrides background gradient color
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

        // border style property
        public BorderStyle BorderStyle
        {
            get
            {
                return m_BorderStyle;
            }
            set
            {
                m_BorderStyle = value;
                Refresh();
            }
        }

        // border color property
        public Color BorderColor
        {
            get
            {
                return m_BorderColor;
            }
            set
            {
                m_BorderColor = value;
                Refresh();
            }
        }
        public Color BorderShadowColor
        {
            get
            {
                return m_BorderShadowColor;
            }
            set
            {
                m_BorderShadowColor = value;
                Refresh();
            }
        }

        // border size property
        public short BorderSize
        {
            get
            {
                return m_BorderSize;
            }
            set
            {
                m_BorderSize = value;
                Refresh();
            }
        }

        //for our resizit property
        public override Font Font
        {
            get
            {
                return base.Font ;
            }
            set
            {
                base.Font = value;
                // The font size divided by 9 is passed on as a ratio; a 12 point font gives about
                // 1.33.
                GraphicsHelper.SetFontRatio( base.Font.Size / 9.0);
            }
        }

        public System.Drawing.Color CaptionColor
        {
            get
            {
                return m_caption.Color;
            }
            set
            {
                m_caption.Color = value;
                Refresh();
            }
        }
        public Font CaptionFont               
        {			
            get { return m_caption.Font; }
            set 
            { 
                m_caption.Font= value; 
                Refresh(); 
            }
        }
        public CaptionPlacement CaptionPlacement
        {
			get { return m_caption.Placement; }
			set
			{
                m_caption.Placement = value;
                Refresh(); 
			}
        }
        public string CaptionText               
        {			
            get { return m_caption.Text; }
            set 
            { 
                m_caption.Text= value;
                Refresh(); 
            }
        }
        public bool CaptionVisible
        {
            get { return m_caption.Visible; }
            set
            {
                m_caption.Visible = value;
                Refresh(); 
			}
        }
       
        public Color DisplayValueColor               
        {			
            get { return m_displayValue.Color; }
            set { m_displayValue.Color = value; Refresh(); }
        }
        public Font DisplayValueFont               
        {		           
            get { return m_displayValue.Font; }
            set { m_displayValue.Font = value; Refresh(); }
        }
        public int DisplayValuePrecision               
        {		           
            get { return m_displayValue.Precision; }
            set { m_displayValue.Precision = value; Refresh(); }
        }
        public bool DisplayValueVisible
        {
            get { return m_displayValue.Visible; }
            set
            {
                m_displayValue.Visible = value;
                Refresh(); 
			}
        }

		public decimal MaxValue
		{
			get 
			{ 
				return m_scale.MaxValue;    
			}
			set
			{
                // If the current value exceeds the new maximum, both value fields drop to it;
                // values at or below it are kept.
                m_scale.MaxValue = value;

                // check if current value is within new range and correct it if needed
                if (m_value > (double)m_scale.MaxValue) 
                {
                    m_value = m_internalValue = (double)m_scale.MaxValue;
                }
                Refresh();
			}  
		}
		public decimal MinValue	
		{
			get 
			{ 
				return m_scale.MinValue;    
			}
			set 
			{
				// If the current value is below the new minimum, both value fields rise to it;
				// values at or above it are kept.
				m_scale.MinValue = value;

                // check if current value is within new range and correct it if needed
                if (m_value < (double)m_scale.MinValue)
                {
                    m_value = m_internalValue = (double)m_scale.MinValue;
                }

                Refresh();
			}			
		}
        public Font LabelFont
        {		           
            get 
            { 
                return m_scale.LabelFont; 
            }
            set 
            { 
                m_scale.LabelFont = value; 
                Refresh();
            }
        }
        public int LabelPrecision      
        {		
            get { return m_scale.LabelPrecision; }
            set { m_scale.LabelPrecision= value; Refresh(); }
        }

        public Color TickLabelColor
        {			
            get { return m_scale.TickLabelColor; }
            set { m_scale.TickLabelColor= value; Refresh(); }
        }
       
        public int MajorTickCount      
        {			
            get { return m_scale.MajorTickCount; }
            set { m_scale.MajorTickCount= value; Refresh(); }
        }
        
		public int MinorTickCount      
        {			
            get { return m_scale.MinorTickCount; }
            set { m_scale.MinorTickCount= value; Refresh(); }
        }
        
		public Color MajorTickColor      
        {			
            get { return m_scale.MajorTickColor; }
            set { m_scale.MajorTickColor= value; Refresh(); }
        }
       
        public Color MinorTickColor      
        {			
            get { return m_scale.MinorTickColor; }
            set { m_scale.MinorTickColor= value; Refresh(); }
        }
        

        /// <summary>
        /// Zero or less makes the bar fill the width right of the scale; a positive width pins the
        /// bar to the right edge at that width.
        /// </summary>
        public int TankWidth
        {
            get
            {
                return m_barWidth;
            }
            set
            {
                m_barWidth = value;
                Refresh();
            }
        }

		public Color FillColor
		{
			get
			{
				return m_barColor;
			}
			set
			{
				m_barColor = value;
				Refresh();
			}
		}

        public Color FillBackColor
        {
            get
            {
                return m_barBackColor;
            }
            set
            {
                m_barBackColor = value;
                Refresh();
            }
        }

        protected Rectangle CalculateCaptionRectangle(Graphics g, Rectangle clientRectangle)
        {
            SizeF size = GraphicsHelper.GetLabelSize(g, m_caption.Text, m_caption.Font);
            int height = ( int)size.Height + 2;


            Rectangle captionRectangle = Rectangle.Empty;
            captionRectangle.X = clientRectangle.X;
            captionRectangle.Y = clientRectangle.Y;
            captionRectangle.Width = clientRectangle.Width;

            if (m_caption.Placement == CaptionPlacement.Top)
            {
                captionRectangle.Offset(0, 1);
            }
            else
            {
                captionRectangle.Y = clientRectangle.Bottom - height;
                captionRectangle.Offset(0, -1);
            }

            captionRectangle.Height = height;

            return captionRectangle;
        }

        /// <summary>
		/// Gets a display version of an object.  Used to account for differing formats
		/// </summary>
		/// <param name="value">Value to the converted to the display format</param>
        protected string GetDisplayValue(double value)
		{
            // Builds a format such as {0:f2} for precision 2, so 3.14159 becomes 3.14, with the
            // current culture's decimal separator.
            string precFormat = string.Format("0:f{0}", m_displayValue.Precision);
            string format = "{" + precFormat + "}";
            return string.Format(format, value);
        }

        /// <summary>
		/// Draws a vertical bar
		/// </summary>
		/// <param name="g">Graphics image to drawn on</param>
		/// <param name="drawingRectangle">Rectangle to be drawn on</param>
        protected void DrawVerticalBar(Graphics g, Rectangle drawingRectangle)
		{
			// calculate the rectangle for the value and units.
			m_scale.Placement = AxisPlacement.Left;
			// The scale starts as the whole drawing area and is narrowed to the label width below.
			m_scaleRectangle = drawingRectangle;

            // set scale rectangle width 
            float labelOffset;
            SizeF maxLabelSize = m_scale.GetMaxLabelSizeF(g);

            // scale width is maxLabelSize + 10% labelsize + tick (2) 
            if (m_scale.LabelsVisible)
            {
                labelOffset = 1.1f * maxLabelSize.Width;
            }
            else
            {
                labelOffset = 2;
            }
                                       
            // Scale width is the widest label plus 10% plus half a label height; labels 20 wide
            // and 14 high give 22 + 7 = 29. Without labels it is 2 plus half the height.
            m_scaleRectangle.Width = (int)(labelOffset + 0.5 * maxLabelSize.Height ); //the width of the scale

            // inflate up and down for bar to slice 
			m_scaleRectangle.Inflate(0, -7);	
            
            // calculate bar rectange.
			m_barRectangle = drawingRectangle;
            // check m_barWidth used for designer 
            if (m_barWidth <= 0)
            {
                // With automatic width the bar starts 2 pixels right of the scale and takes the
                // rest of the area.
                m_barRectangle.X = m_scaleRectangle.Right + 2;
                m_barRectangle.Width = drawingRectangle.Width - m_scaleRectangle.Width - 2;
            }
            else
            {
                // With a fixed width the bar is right-aligned, and the scale is moved so it ends 2
                // pixels left of the bar.
                m_barRectangle.X = drawingRectangle.Right - m_barWidth;
                m_barRectangle.Width = m_barWidth;

                // set up label rectangle.
                m_scaleRectangle.X = m_barRectangle.Left - 2 - m_scaleRectangle.Width;
            }
			// The bar is trimmed 5 pixels at top and bottom against 7 for the scale, so it reaches
			// 2 pixels past each end of the scale.
			m_barRectangle.Inflate(0, -5);                      

            // The scale is drawn only on full repaints; partial repaints keep it from the retained
            // bitmap.
            if( m_repaint)       
            {
                m_scale.Draw(g, m_scaleRectangle);
            }

            int shadowWidth = 6;

            Pen pen = new Pen(m_BorderColor);
            SolidBrush brush = new SolidBrush(m_barBackColor);

            // Drawing order: empty background, darker top ellipse, fill column, side lines, bottom
            // ellipse, then a darker ellipse at the fill level.
            g.FillRectangle(brush, m_barRectangle);
            // Darkens by m_shade per channel; Silver at 192,192,192 becomes 150,150,150.
            int newR = Math.Max( 0, m_barBackColor.R - m_shade);
            int newG = Math.Max( 0, m_barBackColor.G - m_shade);
            int newB = Math.Max( 0, m_barBackColor.B - m_shade);

            brush.Color = Color.FromArgb(newR, newG, newB) ;
            g.FillEllipse(brush, m_barRectangle.Left, m_barRectangle.Top - shadowWidth,
                                 m_barRectangle.Width, 2 * shadowWidth );

            // The fill level uses the scale rectangle computed above, so the bar and the scale
            // stay aligned.
            m_barPosition = CalculateBarPosition(m_value);

            int lBarTop  = m_barPosition.Y;
            int lBarLeft = m_barRectangle.Left + 2;
            int lBarWidth = m_barRectangle.Right - lBarLeft;
            int lBarBottom = m_barRectangle.Bottom;

            brush.Color = m_barColor ;
            g.FillRectangle(brush, lBarLeft, lBarTop, lBarWidth, lBarBottom - lBarTop);

            g.DrawLine(pen, m_barRectangle.Left, m_barRectangle.Top, m_barRectangle.Left, m_barRectangle.Bottom);

            pen.Color = m_BorderShadowColor;
            g.DrawLine(pen, m_barRectangle.Right, m_barRectangle.Top, m_barRectangle.Right, m_barRectangle.Bottom);

            // The bottom ellipse extends 6 pixels below the bar rectangle.
            g.DrawEllipse(pen, m_barRectangle.Left, m_barRectangle.Bottom - shadowWidth +1, m_barRectangle.Width, 2 * shadowWidth);
            brush.Color = m_barColor;
            g.FillEllipse(brush, m_barRectangle.Left, m_barRectangle.Bottom - shadowWidth, m_barRectangle.Width, 2 * shadowWidth );


            newR = Math.Max( 0, m_barColor.R - m_shade);
            newG = Math.Max( 0, m_barColor.G - m_shade);
            newB = Math.Max( 0, m_barColor.B - m_shade);

            brush.Color = Color.FromArgb(newR, newG, newB) ;
            // The darker ellipse centered on the fill level draws the surface of the fill.
            g.FillEllipse(brush, m_barRectangle.Left+1, lBarTop - shadowWidth,
                                 m_barRectangle.Width - 1, 2 * shadowWidth );
            // Grows the stored rectangle to cover the bottom ellipse, so the area invalidated for
            // value changes includes it; the rectangle is rebuilt from the drawing area on every
            // call, so the growth does not accumulate.
            m_barRectangle.Height += shadowWidth;

            brush.Dispose();
            pen.Dispose();
        }
		#endregion
	}
}
