/*
 * Draws a vertical thermometer control: a bordered gradient background, an optional caption, a
 * linear scale with low and high alarm bands, a bar rising from a bulb, and a numeric readout. The
 * Value setter converts a scalar, or the mean of a one-dimensional array, to a double and clamps
 * it to the scale range. It then invalidates only the union of the bar and readout rectangles from
 * the last layout. OnPaint compares its clip rectangle with that same union: on a match it redraws
 * only the readout background, the bar and the value text over the kept buffer bitmap, and
 * otherwise it repaints everything. Each paint lays out border, caption, readout and then
 * DrawVerticalBar, which sets the scale and bar rectangles that CalculateBarPosition later uses to
 * turn values into Y positions.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dratalin.HMI
{
  public class Thermometer : System.Windows.Forms.Control
    {
    protected enum Orientation {Horizontal, Vertical};
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Value accepted by the Value, MinValue or MaxValue setters after clamping to the scale range;
    /// DrawVerticalBar passes this field, not m_internalValue, to the bar drawers.
    /// </summary>
    protected double                m_value         = 0.0d;
    /// <summary>
    /// OnPaint formats this copy for the readout text; every setter that changes m_value assigns it
    /// the same value.
    /// </summary>
    protected double                m_internalValue = 0.0d; // value used to draw bars and display value
    protected Color                 m_barColor      = Color.Aqua;
    protected Color                 m_barGradientColor = Color.DarkTurquoise;
    protected Color                 m_barBackColor  = Color.Silver;
    protected Color                 m_barBackGradientColor  = Color.White;
    protected Color                 m_lowAlarmGradientColor = Color.Green;
    protected Color                 m_highAlarmGradientColor = Color.DarkRed;
    
    protected BorderStyle           m_BorderStyle       = BorderStyle.Fixed3D;
    protected Color                 m_BorderColor       = Color.Black;
    protected Color                 m_BorderShadowColor = Color.LightGray;
    protected short                 m_BorderSize        = 1;
    protected Caption               m_caption           = null;
    protected Color                 m_BackgroundGradientColor = Color.White;

    protected Region                m_updateRgn     = null;

    protected ReadOnlyDisplay       m_displayValue = null;

    protected AlarmedLinearScale    m_scale          = null;
    protected Rectangle             m_scaleRectangle = Rectangle.Empty;
    
    protected Rectangle             m_barRectangle   = Rectangle.Empty;
    protected Point                 m_barPosition    = Point.Empty;
    
    protected Gradient              m_barGradient           = null;
    protected Gradient              m_barBackgroundGradient = null;
    protected Gradient              m_lowAlarmGradient      = null;
    protected Gradient              m_highAlarmGradient     = null;
    /// <summary>
    /// When true the bar is filled as at most three gradient rectangles by DrawQuickBarV; when
    /// false DrawBarV draws it as one-pixel stripes.
    /// </summary>
    protected bool                  m_QuickDrawMode         = false;

    /// <summary>
    /// True means a full repaint. OnPaint recomputes it from the clip rectangle at the start and
    /// sets it back to true when it finishes.
    /// </summary>
    protected bool                  m_repaint       = true;
    /// <summary>
    /// Union of the bar and readout rectangles from the last layout, the only area a Value change
    /// invalidates.
    /// </summary>
    protected Rectangle             m_rcInvalidate  = Rectangle.Empty;

    /// <summary>
    /// Stays false until a resize to anything but 200x200 or the first paint; while false, OnPaint
    /// forces the size to 60x200.
    /// </summary>
    protected bool                  m_sizeInit      = false;
    protected Gradient              m_BackgroundGradient = null;

    /// <summary>
    /// Buffer bitmap kept between paints so that a partial repaint still shows the border, caption
    /// and scale from the last full one. OnResize disposes and clears it so the next paint builds
    /// one at the new size.
    /// </summary>
    protected Bitmap                m_bitmap        = null;
    internal PaintBuffer            m_paintBuffer   = null;

    /// <summary>
    /// Sets up a nine-major-tick scale whose maximum is 100, with low and high alarms at 30 and 70,
    /// and starts the value at the scale's MinValue so the bar begins empty.
    /// </summary>
    public Thermometer()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      m_caption = new Caption();
        m_displayValue = new ReadOnlyDisplay();
        m_displayValue.Visible = true;

      // create a linear scale
      m_scale = new AlarmedLinearScale(AxisPlacement.Left);
      m_scale.MajorTickCount = 9;
      m_scale.MinorTickCount = 4;
      m_scale.LabelsVisible = true;
      m_scale.LabelPrecision = 0;
      m_scale.LabelFont = new Font("Arial", 8.0f, FontStyle.Regular);
      m_scale.LowAlarmColor = Color.Lime;
      m_scale.HighAlarmColor = Color.Red;
      m_scale.MaxValue = 100.0m;
      m_scale.LowAlarmValue = 30.0d;
      m_scale.HighAlarmValue = 70.0d;

      m_value = m_internalValue = (double)m_scale.MinValue;
    }


    /// <summary>
    /// The container and the buffer bitmap are released only when disposing is true; the finalizer
    /// path goes straight to the base class.
    /// </summary>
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

    /// <summary>
    /// A size other than the 200x200 checked here marks the size as chosen, so the first paint will
    /// not replace it with 60x200.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
      if (Height != 200 || Width != 200)
      {
        m_sizeInit = true;
      }

      base.OnResize(e);

      // a lower limit on the control size
      Height = Math.Max(Height, 20);
      Width = Math.Max(Width, 20);

      // force a reinit on next paint
      if (m_bitmap != null)
      {
        m_bitmap.Dispose();
      }
      m_bitmap = null;

      // The bitmap was just cleared, so this paint is a full one and allocates a new buffer
      // bitmap.
      Refresh();
    }

    /// <summary>
    /// Left empty so the control is not erased on its own; OnPaint fills the whole client area
    /// itself on a full repaint.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      // Setting Size raises OnResize, which clears the bitmap and calls Refresh.
      if (m_sizeInit == false)
      {
        // first time drawing
        this.Size = new Size(60, 200);
        m_sizeInit = true;
      }

      Rectangle clientRectangle = ClientRectangle;

        // Rebuilt from the rectangles of the previous layout so the test below sees the same area
        // the Value setter invalidated.
        m_rcInvalidate = m_barRectangle;
        if (m_displayValue.Visible && m_displayValue.Rectangle != Rectangle.Empty)
        {
            m_rcInvalidate = Rectangle.Union(m_barRectangle, m_displayValue.Rectangle);
        }
        // A clip equal to the bar-plus-readout union, as after a Value change, gives a partial
        // repaint; any other clip, such as after a resize or after the window is uncovered, gives
        // a full one.
        m_repaint = e.ClipRectangle != m_rcInvalidate;


      // The first paint creates the buffer together with its bitmap.
      if (m_paintBuffer == null)
      {
        m_paintBuffer = new PaintBuffer(e, ClientRectangle);
        m_bitmap = m_paintBuffer.Bitmap;
      }

      // A null bitmap here means OnResize discarded it, so Init builds a new one at the current
      // client size; otherwise the old bitmap, with its earlier drawing, is reused.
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

      // Serves both the border fill and the fallback fill in the catch block, then is disposed
      // after the try.
      SolidBrush brush = new SolidBrush(BackColor);
      try
      {
        if (m_repaint)
        {
          // fill background
            GradientHelper.FillGradientRectangle(g, clientRectangle, BackColor, m_BackgroundGradientColor, m_BackgroundGradient, Site);
        }
        else
        {
          // just clear display value if needed
          if (m_displayValue.Visible && m_displayValue.Rectangle != Rectangle.Empty)
          {
              // Limits the background fill to the readout rectangle so only the old value text is
              // wiped, then restores the earlier clip and disposes the saved region.
              Region rgn = g.Clip;
              g.SetClip(m_displayValue.Rectangle);
              GradientHelper.FillGradientRectangle(g, clientRectangle, BackColor, m_BackgroundGradientColor, m_BackgroundGradient, Site);
              g.Clip = rgn;
              rgn.Dispose();
          }
        }

        Rectangle borderRectangle = clientRectangle;
        Rectangle drawingRectangle = clientRectangle;

        // draw control border
        if (m_BorderStyle != BorderStyle.None)
        {
            // The top and left edges take BorderColor. Only Fixed3D changes the bottom and right
            // edges to BorderShadowColor; FixedSingle uses BorderColor on all four.
            if (m_repaint)
            {
                // change border color to fake 3-D for FixedSingle and Fixed3D
                brush.Color = m_BorderColor;

                g.FillRectangle(brush, borderRectangle.Left, borderRectangle.Top, borderRectangle.Width, m_BorderSize);
                g.FillRectangle(brush, borderRectangle.Left, borderRectangle.Top, m_BorderSize, borderRectangle.Height);

                if (m_BorderStyle == BorderStyle.Fixed3D)
                {
                    brush.Color = m_BorderShadowColor;
                }

                g.FillRectangle(brush, borderRectangle.Left, borderRectangle.Bottom - m_BorderSize, borderRectangle.Width, m_BorderSize);
                g.FillRectangle(brush, borderRectangle.Right - m_BorderSize, borderRectangle.Top + m_BorderSize, m_BorderSize, borderRectangle.Height - m_BorderSize);
            } // end only on redraw
            // Shrinks the drawing area on partial repaints as well, so the layout matches that of
            // the last full repaint.
            drawingRectangle.Inflate(-m_BorderSize, -m_BorderSize);
        }

        // captions
        if (m_caption.Visible == true)
        {
          // The caption rectangle is computed on every paint because the rest of the layout
          // depends on it, but it is drawn only on a full repaint.
          m_caption.Rectangle = CalculateCaptionRectangle(g, drawingRectangle);
          if (m_repaint)
          {
            m_caption.Draw(g, m_caption.Rectangle);
          }
          // make room for caption
          drawingRectangle.Height -= m_caption.Rectangle.Height;
          if (m_caption.Placement == CaptionPlacement.Top)
          {
            // With the caption on top, the remaining area moves down below it; a bottom caption
            // only needs the height cut.
            drawingRectangle.Offset(0, m_caption.Rectangle.Height);
          }
        }

        // give the string a tweak
        string strDisplayValue = GetDisplayValue(m_internalValue);
        if (m_displayValue.Visible)
        {
            // The readout sits at the bottom of the remaining area, or just above a bottom
            // caption, and is raised 2 pixels; its height then comes off the area left for the
            // bar.
            m_displayValue.Rectangle = CalculateValueRectangle(g, drawingRectangle, m_caption.Rectangle, strDisplayValue);
            m_displayValue.Rectangle.Offset(0, -2);
            drawingRectangle.Height -= m_displayValue.Rectangle.Height;
        }

        // Leaves a 6-pixel margin on every side around the scale and the bar.
        drawingRectangle.Inflate(-6, -6);

        // draw the bar
        DrawVerticalBar(g, drawingRectangle);
        
        // put up the display value
        if (m_displayValue.Visible && m_displayValue.Rectangle != Rectangle.Empty)
        {
            m_displayValue.Draw(g, m_displayValue.Rectangle, strDisplayValue);
        }
      }
      catch
      {
        // An exception anywhere in the layout or drawing replaces the whole client area with
        // BackColor rather than flushing a half-drawn image.
        brush.Color = BackColor;
        g.FillRectangle(brush, ClientRectangle);
      }

      brush.Dispose();
      
      // Sets the flag back to a full repaint, so only a paint whose clip matches the union again
      // is drawn partially.
      m_paintBuffer.Flush(false);
      m_repaint = true;
      m_rcInvalidate = Rectangle.Empty;
    }
    #region Properties

    /// <summary>
    /// The getter returns the clamped double, boxed. A null assignment is ignored and invalidates
    /// nothing.
    /// </summary>
    public object Value
    {
      get
      {
        return m_value;
      }
      set
      {
        if (value != null)
        {
          Type type = value.GetType();
          // An array whose rank is not 1 leaves the value unchanged but still invalidates the bar
          // area.
          if (type.IsArray == true)
          {
            Array array = value as Array;
            int rank = array.Rank;
            if (rank == 1)
            {
              int length = array.Length;
              int count = 0;
              double sum = 0.0d;
              for (int i=0; i<length; i++)
              {
                try
                {
                  // An element that cannot be converted stops the sum, and the divisor is the
                  // number of elements summed. With {10, "x", 30} the sum is 10 and the value is
                  // 10/1 = 10.
                  sum += (double)System.Convert.ChangeType(array.GetValue(i), TypeCode.Double);
                  count++;
                }
                catch
                {
                  break;
                }
              }
              // An array with no element summed leaves m_value unchanged. The array mean is
              // clamped to MinValue and MaxValue, like a scalar.
              if (count > 0)
              {
                m_value = Math.Max((double)m_scale.MinValue, Math.Min((double)m_scale.MaxValue, sum / count));
              }
            }
          }
          else
          {
            try
            {
              // Any IConvertible input is accepted; for example the string "42" becomes 42.0. A
              // failed conversion leaves m_value as it was, and the catch below swallows the
              // error.
              m_value = (double)System.Convert.ChangeType(value, TypeCode.Double);
              // Clamping into the range, for example 150 on a scale of 0 to 100 gives 100 and -5
              // gives 0.
              if (m_value < (double)m_scale.MinValue)
              {
                m_value = (double)m_scale.MinValue;
              }
              if (m_value > (double)m_scale.MaxValue)
              {
                m_value = (double)m_scale.MaxValue;
              }
            }
            catch
            {}
          }
          m_internalValue = m_value;
          // Only the bar and readout rectangles from the last layout are invalidated, which lets
          // OnPaint detect the partial repaint.
          m_rcInvalidate = m_barRectangle;
          if (m_displayValue.Visible && m_displayValue.Rectangle != Rectangle.Empty)
          {
            m_rcInvalidate = Rectangle.Union(m_barRectangle, m_displayValue.Rectangle);
          }
          Invalidate(m_rcInvalidate);
        }
      }
    }

        public BorderStyle BorderStyle
        {
            get { return m_BorderStyle; }
            set { m_BorderStyle = value; Refresh(); }
        }

        public Color BorderColor
        {
            get { return m_BorderColor; }
            set { m_BorderColor = value; Refresh(); }
        }

        public Color BorderShadowColor
        {
            get { return m_BorderShadowColor; }
            set { m_BorderShadowColor = value; Refresh(); }
        }

        public short BorderSize
        {
            get { return m_BorderSize; }
            set { m_BorderSize = value; Refresh(); }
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
        // Passes the size relative to 9 points, so an 18-point font gives a ratio of 2.0.
        GraphicsHelper.SetFontRatio(base.Font.Size / 9.0d );
      }
    }

        public Color CaptionColor
        {
          get { return m_caption.Color; }
          set { m_caption.Color = value; Refresh(); }
        }

        public Font CaptionFont
        {
          get { return m_caption.Font; }
          set { m_caption.Font = value; Refresh(); }
        }

        public CaptionPlacement CaptionPlacement
        {
          get { return m_caption.Placement; }
          set { m_caption.Placement = value; Refresh(); }
        }

        public string CaptionText
        {
          get { return m_caption.Text; }
          set { m_caption.Text = value; Refresh(); }
        }

        public bool CaptionVisible
        {
          get { return m_caption.Visible; }
          set { m_caption.Visible = value; Refresh(); }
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
            set { m_displayValue.Visible = value; Refresh(); }
        }

    // LinearScale mappings
        public decimal MaxValue
        {
            get { return m_scale.MaxValue; }
            // Lowering the maximum below the current value pulls both value copies down to it; for
            // example a value of 80 with MaxValue set to 50 becomes 50.
            set
            {
                m_scale.MaxValue = value;
                if (m_value > (double)m_scale.MaxValue)
                {
                    m_value = m_internalValue = (double)m_scale.MaxValue;
                }
                Refresh();
            }
        }

        public decimal MinValue
        {
            get { return m_scale.MinValue; }
            // Raising the minimum above the current value lifts both value copies up to it.
            set
            {
                m_scale.MinValue = value;
                if (m_value < (double)m_scale.MinValue)
                {
                    m_value = m_internalValue = (double)m_scale.MinValue;
                }
                Refresh();
            }
        }

        public bool QuickDrawMode
        {
            get { return m_QuickDrawMode; }
            set { m_QuickDrawMode = value; Refresh(); }
        }

    public Font LabelFont
    {
      get { return m_scale.LabelFont; }
      set { m_scale.LabelFont = value; Refresh(); }
    }

    public int LabelPrecision
    {
      get { return m_scale.LabelPrecision; }
      set { m_scale.LabelPrecision = value; Refresh(); }
    }

    public Color TickLabelColor
    {
      get { return m_scale.TickLabelColor; }
      set { m_scale.TickLabelColor = value; Refresh(); }
    }

    public int MajorTickCount
    {
      get { return m_scale.MajorTickCount; }
      set { m_scale.MajorTickCount = value; Refresh(); }
    }

    public int MinorTickCount
    {
      get { return m_scale.MinorTickCount; }
      set { m_scale.MinorTickCount = value; Refresh(); }
    }

    public Color MajorTickColor
    {
      get { return m_scale.MajorTickColor; }
      set { m_scale.MajorTickColor = value; Refresh(); }
    }

    public Color MinorTickColor
    {
      get { return m_scale.MinorTickColor; }
      set { m_scale.MinorTickColor = value; Refresh(); }
    }

    public Color BackgroundGradientColor
    {
        get { return m_BackgroundGradientColor; }
        set { m_BackgroundGradientColor = value; Refresh(); }
    }

    public Gradient BackgroundGradient
    {
        get { return m_BackgroundGradient; }
        set { m_BackgroundGradient = value; Refresh(); }
    }

        public Color BarColor
        {
            get { return m_barColor; }
            set { m_barColor = value; Refresh(); }
        }

        public Color BarGradientColor
        {
            get { return m_barGradientColor; }
            set { m_barGradientColor = value; Refresh(); }
        }

        public Gradient BarGradient
        {
            get { return m_barGradient; }
            set { m_barGradient = value; Refresh(); }
        }

        public Color BarBackColor
        {
            get { return m_barBackColor; }
            set { m_barBackColor = value; Refresh(); }
        }

        public Color BarBackGradientColor
        {
            get { return m_barBackGradientColor; }
            set { m_barBackGradientColor = value; Refresh(); }
        }

        public Gradient BarBackgroundGradient
        {
            get { return m_barBackgroundGradient; }
            set { m_barBackgroundGradient = value; Refresh(); }
        }

    public bool LowAlarmEnable
    {
      get { return m_scale.LowAlarmEnable; }
      set { m_scale.LowAlarmEnable = value; Refresh(); }
    }

    public bool HighAlarmEnable
    {
      get { return m_scale.HighAlarmEnable; }
      set { m_scale.HighAlarmEnable = value; Refresh(); }
    }

    public double LowAlarmValue
    {
      get { return m_scale.LowAlarmValue; }
      set { m_scale.LowAlarmValue = value; Refresh(); }
    }

    public double HighAlarmValue
    {
      get { return m_scale.HighAlarmValue; }
      set { m_scale.HighAlarmValue = value; Refresh(); }
    }

    public Color LowAlarmColor
    {
      get { return m_scale.LowAlarmColor; }
      set { m_scale.LowAlarmColor = value; Refresh(); }
    }

    public Color LowAlarmGradientColor
    {
        get { return m_lowAlarmGradientColor; }
        set { m_lowAlarmGradientColor = value; Refresh(); }
    }

    public Gradient LowAlarmGradient
    {
        get { return m_lowAlarmGradient; }
        set { m_lowAlarmGradient = value; Refresh(); }
    }

    public Color HighAlarmColor
    {
      get { return m_scale.HighAlarmColor; }
      set { m_scale.HighAlarmColor = value; Refresh(); }
    }

    public Color HighAlarmGradientColor
    {
        get { return m_highAlarmGradientColor; }
        set { m_highAlarmGradientColor = value; Refresh(); }
    }

    public Gradient HighAlarmGradient
    {
        get { return m_highAlarmGradient; }
        set { m_highAlarmGradient = value; Refresh(); }
    }

    // used by the serializer
    internal AlarmedLinearScale LinearScale
    {
      get { return m_scale; }
      // Replaces the scale without calling Refresh and without re-clamping m_value to the new
      // range.
      set { m_scale = value; }
    }
    #endregion

    /// <summary>
    /// The rectangle spans the full width and is the caption text height plus 2. It sits 1 pixel
    /// below the top, or ends 1 pixel above the bottom: with Y 1, height 198 and a 14-pixel text, a
    /// bottom caption gets Y 199 - 16 - 1 = 182.
    /// </summary>
    protected Rectangle CalculateCaptionRectangle(Graphics g, Rectangle clientRectangle)
    {
      SizeF labelSize = GraphicsHelper.GetLabelSize(g, m_caption.Text, m_caption.Font);
      int height = (int)labelSize.Height+2;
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
        rc.Y = clientRectangle.Bottom - height;
        rc.Offset(0, -1);
      }
      rc.Height = height;
      return rc;
    }

    /// <summary>
    /// Builds a composite format such as "{0:f1}", so precision 1 turns 23.456 into "23.5".
    /// </summary>
    protected string GetDisplayValue(double value)
    {
        string strFormat = "0:f" + m_displayValue.Precision.ToString();
        string strFormatI = "{" + strFormat + "}";
        return string.Format(strFormatI, value);
    }

    /// <summary>
    /// The scale width is 1.1 times the widest label plus half the label height, and the bar gets
    /// what remains. For a 46-pixel area and a 20x14 label: scale width 22 + 7 = 29 and barWidth 46
    /// - 29 - 2 = 15.
    /// </summary>
    protected void DrawVerticalBar(Graphics g, Rectangle drawingRectangle)
    {
      m_scale.Placement = AxisPlacement.Left;

      m_scaleRectangle = drawingRectangle;
      float fLabelX = 0;
      SizeF sizeLabel = m_scale.GetMaxLabelSizeF(g);
      if (m_scale.LabelsVisible)
      {
        fLabelX = 1.1f * sizeLabel.Width;
      }
      else
      {
        fLabelX = 2;
      }
      m_scaleRectangle.Width = (int)(fLabelX + 0.5d * sizeLabel.Height);
      // The scale is cut 7 pixels at each end and the bar 5, so the scale ends lie 2 pixels inside
      // the bar frame; both then lose 3*barWidth/4 at the bottom (11 for a barWidth of 15) to make
      // room for the bulb.
      m_scaleRectangle.Inflate(0, -7);
      int barWidth = drawingRectangle.Width - m_scaleRectangle.Width - 2;
      m_scaleRectangle.Offset(barWidth/4, 0); // center the scale in the bar
      m_scaleRectangle.Height -= 3 * barWidth/4;
      // The scale rectangle is computed on every paint because CalculateBarPosition maps values
      // onto it, but the scale is drawn only on a full repaint.
      if (m_repaint)
      {
        m_scale.Draw(g, m_scaleRectangle);
      }

      m_barRectangle = drawingRectangle;
      m_barRectangle.X = m_scaleRectangle.Right + 2;
      m_barRectangle.Width = barWidth;
      m_barRectangle.Inflate(0, -5);
      m_barRectangle.Height -= 3 * barWidth/4;
      // After this inflate the left edge is reset to 2 pixels right of the scale, so the net
      // effect is a narrower bar: with a barWidth of 15 the width becomes 15 - 2*3 = 9.
      m_barRectangle.Inflate(-barWidth/4, 0);  // center the bar
      m_barRectangle.X = m_scaleRectangle.Right + 2;

      Pen pen = new Pen(m_BorderColor);
      // The bar background and frame are redrawn on every paint, which erases the previous fill
      // before the new level is drawn.
      GradientHelper.FillGradientRectangle(g, m_barRectangle, m_barBackColor, m_barBackGradientColor, m_barBackgroundGradient, Site);
      g.DrawLine(pen, m_barRectangle.Left, m_barRectangle.Top, m_barRectangle.Right, m_barRectangle.Top);
      g.DrawLine(pen, m_barRectangle.Left, m_barRectangle.Top, m_barRectangle.Left, m_barRectangle.Bottom);

      pen.Color = m_BorderShadowColor;
      g.DrawLine(pen, m_barRectangle.Left, m_barRectangle.Bottom, m_barRectangle.Right, m_barRectangle.Bottom);
      g.DrawLine(pen, m_barRectangle.Right, m_barRectangle.Top, m_barRectangle.Right, m_barRectangle.Bottom);

      // draw a glass ball in the bottom
      Rectangle rcEllipse = new Rectangle(drawingRectangle.X + m_scaleRectangle.Width + 2,
                                          m_barRectangle.Bottom - m_barRectangle.Width/4, 
                                          barWidth, barWidth);
      Brush brush;
      // The bulb takes the low alarm color only when the low alarm is enabled and the scale
      // minimum lies below the low alarm value, since then the bottom of the bar is in the low
      // band.
      if (m_scale.LowAlarmEnable && (double)m_scale.MinValue < m_scale.LowAlarmValue)
      {
        brush = new SolidBrush(m_scale.LowAlarmColor);
      }
      else
      {
        brush = new SolidBrush(m_barColor);
      }
      g.FillEllipse(brush, rcEllipse);

      pen.Color = m_BorderColor;
      g.DrawEllipse(pen, rcEllipse);

      if (m_QuickDrawMode)
      {
        DrawQuickBarV(g, m_barRectangle, m_value);
      }
      else
      {
        DrawBarV(g, m_barRectangle, m_value, m_scale.LowAlarmColor, m_scale.HighAlarmColor, m_barColor);
      }

      pen.Dispose();
      brush.Dispose();
    }

    /// <summary>
    /// Fills the bar from the bottom up to the value's Y position in steps of 3 pixels: a one-pixel
    /// colored line, a black line above it, then one pixel left as background. Lines are inset 2
    /// pixels from each side.
    /// </summary>
    protected void DrawBarV(Graphics g, Rectangle barRectangle, double value, Color lowColor, Color highColor, Color normalColor)
    {
      barRectangle.Inflate(0, -2);
      m_barPosition = CalculateBarPosition(value);
      int yLowAlarm = CalculateBarPosition(m_scale.LowAlarmValue).Y;
      int yHighAlarm = CalculateBarPosition(m_scale.HighAlarmValue).Y;
      Point pStart = Point.Empty;
      Point pEnd = Point.Empty;

      pStart.X = barRectangle.Left + 2;
      pStart.Y = barRectangle.Bottom;
      pEnd.X = barRectangle.Right - 2;
      pEnd.Y = pStart.Y;
      
      Pen penBlack = new Pen(Color.Black);
      Pen penNormal    = new Pen(normalColor);
      Pen penLowAlarm  = new Pen(lowColor);
      Pen penHighAlarm = new Pen(highColor);
     
      // Screen Y grows downward, so the loop runs while the stripe is at or below the value
      // position, and decreasing Y climbs the bar.
      while (pStart.Y >= m_barPosition.Y)
      {
        // The low band is tested first, so a stripe at or below the low alarm position takes the
        // low color even if it also lies above the high alarm position.
        if (m_scale.LowAlarmEnable == true && pStart.Y >= yLowAlarm)
        {
          g.DrawLine(penLowAlarm, pStart.X, pStart.Y, pEnd.X, pEnd.Y);
          pStart.Y -= 1; pEnd.Y -= 1;
          g.DrawLine(penBlack,  pStart.X, pStart.Y, pEnd.X, pEnd.Y);
          pStart.Y -= 2; pEnd.Y -= 2;
        }
        else if (m_scale.HighAlarmEnable == true && pStart.Y <= yHighAlarm)
        {
          g.DrawLine(penHighAlarm, pStart.X, pStart.Y, pEnd.X, pEnd.Y);
          pStart.Y -= 1; pEnd.Y -= 1;
          g.DrawLine(penBlack,  pStart.X, pStart.Y, pEnd.X, pEnd.Y);
          pStart.Y -= 2; pEnd.Y -= 2;
        }
        else
        {
          g.DrawLine(penNormal, pStart.X, pStart.Y, pEnd.X, pEnd.Y);
          pStart.Y -= 1; pEnd.Y -= 1;
          g.DrawLine(penBlack,  pStart.X, pStart.Y, pEnd.X, pEnd.Y);
          pStart.Y -= 2; pEnd.Y -= 2;
        }
      }
    
      penBlack.Dispose();
      penNormal.Dispose();
      penLowAlarm.Dispose();
      penHighAlarm.Dispose();
    }

    /// <summary>
    /// Draws the same level with gradient rectangles instead of stripes: low band from the bottom,
    /// normal band in between, high band at the top, each only where enabled and reached by the
    /// value.
    /// </summary>
    protected void DrawQuickBarV(Graphics g, Rectangle barRectangle, double value)
    {
      barRectangle.Inflate(0, -2);
      m_barPosition = CalculateBarPosition(value);
      int y = m_barPosition.Y; // start bar here
      int lowY = CalculateBarPosition(m_scale.LowAlarmValue).Y;
      int highY = CalculateBarPosition(m_scale.HighAlarmValue).Y;
      int left = barRectangle.Left + 2;
      // The left edge is inset 2 pixels while the right edge keeps the bar's own edge.
      int width = barRectangle.Right - left;
      int bottom = barRectangle.Bottom;
      Color color = m_barColor;
      Color lowColor  = m_scale.LowAlarmColor;
      Color highColor = m_scale.HighAlarmColor;

      if (m_scale.LowAlarmEnable == false &&
          m_scale.HighAlarmEnable == false)
      {
        // The +2 extends the fill back over the 2 pixels that the Inflate above removed from the
        // bottom.
        Rectangle rcBar = new Rectangle(left,y,width,bottom-y+2);
        GradientHelper.FillGradientRectangle(g, rcBar, color, m_barGradientColor, m_barGradient, Site);
        return;
      }
      
      // draw the low bar
      if (m_scale.LowAlarmEnable == true)
      {
        // A value at or above the low alarm shows the whole low band, with the normal color above
        // it up to the value, or up to the high alarm position when the value passes an enabled
        // high alarm.
        if (value >= m_scale.LowAlarmValue)
        {
          Rectangle rcBar = new Rectangle(left,lowY,width,bottom-lowY+2);
          GradientHelper.FillGradientRectangle(g, rcBar, lowColor, m_lowAlarmGradientColor, m_lowAlarmGradient, Site);
          if (value > m_scale.HighAlarmValue)
          {
            if (m_scale.HighAlarmEnable == true)
            {
              Rectangle rcNormalBar = new Rectangle(left,highY,width,lowY-highY);
              GradientHelper.FillGradientRectangle(g, rcNormalBar, color, m_barGradientColor, m_barGradient, Site);
              Rectangle rcHighAlarmBar = new Rectangle(left,y,width,highY-y);
              GradientHelper.FillGradientRectangle(g, rcHighAlarmBar, highColor, m_highAlarmGradientColor, m_highAlarmGradient, Site);
            }
            else
            {
              rcBar = new Rectangle(left,y,width,lowY-y);
              GradientHelper.FillGradientRectangle(g, rcBar, color, m_barGradientColor, m_barGradient, Site);
            }
          }
          else
          {
            rcBar = new Rectangle(left,y,width,lowY-y);
            GradientHelper.FillGradientRectangle(g, rcBar, color, m_barGradientColor, m_barGradient, Site);
          }
        }
        else
        {
          // A value below the low alarm fills the whole bar in the low alarm color.
          Rectangle rcBar = new Rectangle(left,y,width,bottom-y+2);
          GradientHelper.FillGradientRectangle(g, rcBar, lowColor, m_lowAlarmGradientColor, m_lowAlarmGradient, Site);
        }
      }
      else
      {
        // draw the very high bar
        if (value > m_scale.HighAlarmValue)
        {
          // Without a low alarm, a value past the high alarm shows the normal band from the bottom
          // to the high alarm position and the high color above it; this band has no +2.
          Rectangle rcNormalBar = new Rectangle(left,highY,width,bottom-highY);
          GradientHelper.FillGradientRectangle(g, rcNormalBar, color, m_barGradientColor, m_barGradient, Site);
          Rectangle rcHighAlarmBar = new Rectangle(left,y,width,highY-y);
          GradientHelper.FillGradientRectangle(g, rcHighAlarmBar, highColor, m_highAlarmGradientColor, m_highAlarmGradient, Site);
        }
        else
        {
          Rectangle rcBar = new Rectangle(left,y,width,bottom-y+2);
          GradientHelper.FillGradientRectangle(g, rcBar, color, m_barGradientColor, m_barGradient, Site);
        }
      }
    }

    protected void DrawDisplayValue(Graphics g, Rectangle rc)
    {
      Rectangle rcValue = Rectangle.Empty;
    }

    /// <summary>
    /// Returns a full-width rectangle the text height plus 2 tall at the bottom of the given area.
    /// A visible bottom caption moves it to end at the caption top: with the caption at Y 182 and
    /// the area ending at 183, it sits 1 pixel higher.
    /// </summary>
    protected Rectangle CalculateValueRectangle(Graphics g, Rectangle clientRectangle, Rectangle captionRectangle, string value)
    {
      Rectangle rc = Rectangle.Empty;
      SizeF labelSize = GraphicsHelper.GetLabelSize(g, value, m_displayValue.Font);
      int height = (int)labelSize.Height+2;
      rc.X = clientRectangle.X;
      rc.Y = clientRectangle.Bottom - height;
      rc.Width = clientRectangle.Width;
      rc.Height = height;

      if (m_caption.Visible && captionRectangle != Rectangle.Empty && m_caption.Placement == CaptionPlacement.Bottom)
      {
        rc.Y = captionRectangle.Top - height;
      }
      return rc;
    }

    /// <summary>
    /// Maps a value linearly onto the vertical span of the last scale rectangle. With a range of 0
    /// to 100, top 14 and bottom 150, the value 25 gives 150 - 0.25*136 = 116. A zero range maps
    /// everything to the bottom.
    /// </summary>
    protected Point CalculateBarPosition(double barValue)
    {
      double fScaleMinValue = (double)m_scale.MinValue;
      double fScaleMaxValue = (double)m_scale.MaxValue;
      double fRatio;
      if ((fScaleMaxValue - fScaleMinValue) != 0)
      {
        fRatio = (barValue - fScaleMinValue) / (fScaleMaxValue - fScaleMinValue);
      }
      else
      {
        fRatio = 0;
      }
      // A value outside the range gives a ratio outside 0 to 1, so the Y falls above or below the
      // scale rectangle; alarm values outside the range can do this.
      double scaleY = m_scaleRectangle.Bottom - fRatio * (m_scaleRectangle.Bottom - m_scaleRectangle.Top);

      Point p = Point.Empty;
        // X is the horizontal center of the bar rectangle from the last layout; Y is truncated
        // toward zero by the cast.
        p.X = (m_barRectangle.Left + m_barRectangle.Right) / 2;
        p.Y = (int)scaleY;
      
      return p;
    }

  } //end of class
} //end of namespace
