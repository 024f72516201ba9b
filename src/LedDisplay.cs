/*
 * Shows a number as a row of LedSegment digits, one segment per unit of the Resolution value, with
 * an optional border, caption and units label. The Value setter formats the number into
 * m_ValueString; SetSegmentValues spreads its characters and decimal points over the segments;
 * OnPaint draws them through a PaintBuffer. SizeSegments splits the area left after the border,
 * caption and units into equal segment widths, and it must run again whenever that geometry
 * changes. m_repaint decides how much a paint redraws: the Value, OnColor and OffColor setters
 * clear it so that only the segments are drawn onto the cached bitmap, and each paint sets it
 * again at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
namespace Dratalin.HMI{
    /// <summary>
    /// Summary description for LedDisplay.
    /// </summary>
    public class LedDisplay : System.Windows.Forms.Control
    {
		private Container components;
		/// <summary>
		/// One segment per digit position, left to right. Its length is the integer value of
		/// m_Resolution, and CreateSegments rebuilds it.
		/// </summary>
		internal LedSegment[] m_Segments;

		protected double m_Value;
		protected Color m_OnColor = Color.LimeGreen;
		protected Color m_OffColor = Color.FromArgb(0,64,64);
		protected Resolution m_Resolution = Resolution.ThreeAndHalf;
		/// <summary>
		/// Digits after the decimal separator used when Value is formatted.
		/// </summary>
		protected int m_Precision = 7;
		protected string m_ValueString = " 0.00000";
		/// <summary>
		/// True makes the next paint discard the bitmap and redraw the background, border and
		/// captions; false redraws only the segments over the cached bitmap.
		/// </summary>
		protected bool m_repaint = true;
		/// <summary>
		/// Forces the first paint to draw the background even when m_repaint is false.
		/// </summary>
		protected bool m_init = false;
		protected BorderStyle m_BorderStyle = BorderStyle.Fixed3D;
		protected Color m_BorderColor = Color.White;
		protected Color m_BorderShadowColor = Color.DarkGray;
		protected short m_BorderSize = 2;

		/// <summary>
		/// The caption defaults to the top and the units label to the bottom, both in lime green
		/// Arial 8. Their rectangles are set by SizeSegments, not by OnPaint.
		/// </summary>
		protected Caption m_caption = new Caption(false, CaptionPlacement.Top, "", new Font("Arial", 8, FontStyle.Regular), Color.LimeGreen);
		protected Caption m_units = new Caption(false, CaptionPlacement.Bottom, "", new Font("Arial", 8, FontStyle.Regular), Color.LimeGreen);

		protected Rectangle m_MeterRectangle = Rectangle.Empty;
		protected Gradient m_BackgroundGradient;
		protected Color m_BackgroundGradientColor = Color.White;

		public LedDisplay()
		{
			InitializeComponent();
			// If black differs from the inherited colour, the BackColor setter runs before any
			// segments exist and builds them in its else branch; CreateSegments below then builds
			// them again.
			this.BackColor = Color.Black;
			CreateSegments();
		}
		internal PaintBuffer m_paintBuffer;
		/// <summary>
		/// While false, the first paint forces the default 160x60 size; any resize to a size other
		/// than 200x200 sets it.
		/// </summary>
		protected bool m_sizeInit = false;
		protected System.Drawing.Bitmap m_bitmap = null;
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (m_bitmap != null)
				{
					m_bitmap.Dispose();
				}
				if (components != null)
				{
					components.Dispose();
				}
			}
			
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		protected override void OnResize(EventArgs e)
		{
			if (this.Height != 200 || this.Width != 200)
			{
				m_sizeInit = true;
			}
			// The cached bitmap has the old size; dropping it makes the next paint create a new
			// one.
			if (m_bitmap != null)
			{
				m_bitmap.Dispose();
			}
			m_bitmap = null;
			base.OnResize (e);
			// Segment rectangles depend on the client size, so they are recomputed and a full
			// redraw is requested.
			SizeSegments(base.ClientRectangle);
			m_repaint = true;
			Refresh();
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			if (!m_sizeInit)
			{ //default size
				this.Size = new System.Drawing.Size(160, 60);
				m_sizeInit = true;
			}
			System.Drawing.Rectangle r = this.ClientRectangle;
			// A full redraw discards the cached bitmap so that the buffer starts from a fresh one
			// below.
			if (m_repaint)
			{
				if (m_bitmap != null)
				{
					m_bitmap.Dispose();
				}
				m_bitmap = null;

			}

			if (m_paintBuffer == null)
			{
				m_paintBuffer = new PaintBuffer(e, this.ClientRectangle);
				m_bitmap = m_paintBuffer.Bitmap;
			}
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

			SolidBrush brush = new SolidBrush(this.BackColor);
			try
			{
				// The background gradient, the border, the caption and the units are drawn only on
				// a full redraw or on the very first paint; otherwise they stay as they are in the
				// reused bitmap.
				if ((m_repaint) || (!m_init))
				{
					m_init = true;
					GradientHelper.FillGradientRectangle(g, this.ClientRectangle, this.BackColor, this.m_BackgroundGradientColor, m_BackgroundGradient, this.Site);
					
					System.Drawing.Rectangle rectangle = r;
					if (m_BorderStyle != BorderStyle.None)
					{
						brush.Color = m_BorderColor;
						g.FillRectangle(brush, rectangle.Left, rectangle.Top, rectangle.Width, m_BorderSize);
						g.FillRectangle(brush, rectangle.Left, rectangle.Top, m_BorderSize, rectangle.Height);
						
						//Change the step on what should be the shadowcolour
						if (m_BorderStyle == BorderStyle.Fixed3D)
						{
							brush.Color = m_BorderShadowColor;
						}
						
						g.FillRectangle(brush, rectangle.Left, rectangle.Bottom - m_BorderSize, rectangle.Width, m_BorderSize);
						g.FillRectangle(brush, rectangle.Right - m_BorderSize, rectangle.Top + m_BorderSize, m_BorderSize, rectangle.Height - m_BorderSize);
					}

					if(m_caption.Visible)
					{
						m_caption.Draw(g, m_caption.Rectangle);
					}

					if(m_units.Visible)
					{
						m_units.Draw(g, m_units.Rectangle);
					}
				}
				// Segments are drawn on every paint and are passed m_repaint.
				DrawSegments(g);
			}
			catch
			{
				// Any exception while drawing blanks the control in BackColor; Flush still runs.
				brush.Color = this.BackColor;
				g.FillRectangle(brush, this.ClientRectangle);
			}
			brush.Dispose();
			m_paintBuffer.Flush(false);
			// Restores the full-redraw default, so only a paint raised directly by a setter that
			// cleared the flag draws just the segments.
			m_repaint = true;
		}

		public double Value
		{
			get 
			{
				return m_Value;
			}
			set 
			{
				m_Value = value;
				//use formatting based on the resolution and the overload condition
				if (System.Math.Abs(m_Value) >= TenToThePowerOf[(int)(m_Resolution)-1])
				{
					m_ValueString = " OL      ";
				}
				else 
				{
					// Non-negative values get a leading space in the sign position. That space is
					// dropped if the digit count without the separator exceeds the segment count.
					// With 4 segments, precision 2 and '.' as the separator, 12.5 gives " 12.50",
					// which has 5 digits, so the space is removed and "12.50" fills all four
					// segments.
					string format = "{0:f" + m_Precision.ToString() + "}";
					if (m_Value >= 0.0)
					{
						m_ValueString = string.Format(" " + format, m_Value);
						int i = m_ValueString.Length;
						if (m_ValueString.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) != -1)
						{
							i--;
						}
						if (i > (int)m_Resolution)
						{
							m_ValueString = m_ValueString.Remove(0,1);
						}
					}
					else
					{
						// Negative values keep their minus sign as the first character.
						m_ValueString = string.Format(format, m_Value);
					}
				}
				
				SetSegmentValues(m_ValueString);
				// Clearing m_repaint makes the Refresh below draw only the segments over the
				// cached bitmap.
				m_repaint = false;
				Refresh();
			}
		}

		public Resolution Resolution
		{
			get 
			{
				return m_Resolution;
			}
			set 
			{
				// A new resolution changes the segment count. The segments are rebuilt and sized,
				// then Value is reassigned so the number is reformatted and spread over them, and
				// a full redraw follows.
				if (m_Resolution != value)
				{
					m_Resolution = value;
					CreateSegments();
					SizeSegments(base.ClientRectangle);
					Value = m_Value;
					m_repaint = true;
					Refresh();
				}
			}
		}

		public int Precision
		{
			get 
			{
				return m_Precision;
			}
			set 
			{
				// Only stores the value; the displayed string changes the next time Value is
				// assigned.
				m_Precision = value;
				Refresh();
			}
		}

		public override Color BackColor
		{
			get 
			{
				return base.BackColor;
			}
			set 
			{
				if (value != base.BackColor)
				{
					base.BackColor = value;
					// Each segment carries its own background colour, so each one gets the new
					// colour. m_Segments is null only before the first CreateSegments call.
					if (m_Segments != null)
					{
						for (int i =0; i < m_Segments.Length ; i++)
						{
							m_Segments[i].BackColor = this.BackColor;
						}
					}
					else
					{
						CreateSegments();
					}
					m_repaint = true;
					Refresh();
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
				if (value != m_BackgroundGradientColor)
				{
					m_BackgroundGradientColor = value;
					if (m_Segments != null)
					{
						for (int i =0; i < m_Segments.Length ; i++)
						{
							m_Segments[i].BackgroundGradientColor = this.m_BackgroundGradientColor;
						}
					}
					else
					{
						CreateSegments();
					}
					m_repaint = true;
					Refresh();
				}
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
				if (value != m_BackgroundGradient)
				{
					m_BackgroundGradient = value;
					if (m_Segments != null)
					{
						for (int i =0; i < m_Segments.Length ; i++)
						{
							m_Segments[i].BackgroundGradient = this.m_BackgroundGradient;
						}
					}
					else
					{
						CreateSegments();
					}
					m_repaint = true;
					Refresh();
				}
			}
		}

		public Color OnColor
		{
			get 
			{
				return m_OnColor;
			}
			set 
			{
				if (value != m_OnColor)
				{
					m_OnColor = value;
					if (m_Segments != null)
					{
						for (int i =0; i < m_Segments.Length ; i++)
						{
							m_Segments[i].OnColor = m_OnColor;
						}
					}
					else
					{
						CreateSegments();
					}
					// Only segment colours change, so a segments-only paint is enough.
					m_repaint = false;
					Refresh();
				}
			}
		}

		
		public Color OffColor
		{
			get 
			{
				return m_OffColor;
			}
			set 
			{
				if (value != m_OffColor)
				{
					m_OffColor = value;
					if (m_Segments != null)
					{
						for (int i =0; i < m_Segments.Length ; i++)
						{
							m_Segments[i].OffColor = m_OffColor;
						}
					}
					else
					{
						CreateSegments();
					}
					m_repaint = false;
					Refresh();
				}
			}
		}

		public BorderStyle BorderStyle 
		{
			get 
			{
				return m_BorderStyle;
			}
			set 
			{
				m_BorderStyle = value;
				m_repaint = true;
				Refresh();
			}
		}

		public Color BorderColor 
		{
			get 
			{
				return m_BorderColor;
			}
			set 
			{
				m_BorderColor = value;
				m_repaint = true;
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
				m_repaint = true;
				Refresh();
			}
		}

		public short BorderSize 
		{
			get 
			{
				return m_BorderSize;
			}
			set 
			{
				m_BorderSize = value;
				m_repaint = true;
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
				// Passes the ratio of the new size to 9 points to GraphicsHelper; this setter does
				// not repaint.
				GraphicsHelper.SetFontRatio(base.Font.Size / 9d);
			}
		}

		public Color CaptionColor 
		{
			get 
			{
				return m_caption.Color;
			}
			set 
			{
				m_caption.Color = value;
				m_repaint = true;
				Refresh();
			}
		}

		public Font CaptionFont 
		{
			get 
			{
				return m_caption.Font;
			}
			set 
			{
				m_caption.Font = value;
				// Changing the caption font, placement, text or visibility changes the space left
				// for the digits, so the segments are resized; a colour change alone does not need
				// this.
				SizeSegments(base.ClientRectangle);
				m_repaint = true;
				Refresh();
			}
		}

		public CaptionPlacement CaptionPlacement 
		{
			get 
			{
				return m_caption.Placement;
			}
			set 
			{
				m_caption.Placement = value;
				SizeSegments(base.ClientRectangle);
				m_repaint = true;
				Refresh();
			}
		}

		public string CaptionText 
		{
			get 
			{
				return m_caption.Text;
			}
			set 
			{
				m_caption.Text = value;
				SizeSegments(base.ClientRectangle);
				m_repaint = true;
				Refresh();
			}
		}

		public bool CaptionVisible 
		{
			get 
			{
				return m_caption.Visible;
			}
			set 
			{
				m_caption.Visible = value;
				SizeSegments(base.ClientRectangle);
				m_repaint = true;
				Refresh();
			}
		}

		public Color UnitsColor 
		{
			get 
			{
				return m_units.Color;
			}
			set 
			{
				m_units.Color = value;
				m_repaint = true;
				Refresh();
			}
		}

		public Font UnitsFont 
		{
			get 
			{
				return m_units.Font;
			}
			set 
			{
				m_units.Font = value;
				SizeSegments(base.ClientRectangle);
				m_repaint = true;
				Refresh();
			}
		}

		public CaptionPlacement UnitsPlacement 
		{
			get 
			{
				return m_units.Placement;
			}
			set 
			{
				m_units.Placement = value;
				SizeSegments(base.ClientRectangle);
				m_repaint = true;
				Refresh();
			}
		}

		public string UnitsText 
		{
			get 
			{
				return m_units.Text;
			}
			set 
			{
				m_units.Text = value;
				SizeSegments(base.ClientRectangle);
				m_repaint = true;
				Refresh();
			}
		}

		public bool UnitsVisible 
		{
			get 
			{
				return m_units.Visible;
			}
			set 
			{
				m_units.Visible = value;
				SizeSegments(base.ClientRectangle);
				m_repaint = true;
				Refresh();
			}
		}

		/// <summary>
		/// Uses the same layout as the caption strip: full width, and the text height plus 2 pixels
		/// high. Here Bottom placement also moves the strip one pixel down, so its bottom lies one
		/// pixel below the given area. Text 13 px high over a bottom of 58 gives Y = 58 - 15 + 1 =
		/// 44.
		/// </summary>
		protected Rectangle CalculateCaptionRectangle(Graphics g, Rectangle clientRectangle, Caption caption) 
		{
			SizeF sizeText = GraphicsHelper.GetLabelSize(g, caption.Text, caption.Font);
			int captionHeight = (int)(sizeText.Height) + 2;
			Rectangle rectangle = Rectangle.Empty;
			rectangle.X = clientRectangle.X;
			rectangle.Y = clientRectangle.Y;
			rectangle.Width = clientRectangle.Width;
			if (caption.Placement == CaptionPlacement.Top) 
			{
				rectangle.Offset(0, 1);
			} 
			else 
			{
				rectangle.Y = clientRectangle.Bottom - captionHeight;
				rectangle.Offset(0, 1);
			}
			rectangle.Height = captionHeight;
			return rectangle;
		}

		protected void CreateSegments()
		{
			m_Segments = new LedSegment[(int)m_Resolution];
			// Site is set only after construction, so segments built from the constructor get
			// false here.
			bool designMode = (this.Site != null) && this.Site.DesignMode;
			for (int i = 0; i < (int)m_Resolution; i++) 
			{
				// Each new segment starts showing 8 with no decimal point and takes the display's
				// current colours and gradient.
				m_Segments[i] = new LedSegment("8", false, m_OnColor, m_OffColor, this.BackColor, m_BackgroundGradientColor, m_BackgroundGradient, designMode);
			}
		}

		protected void SizeSegments(System.Drawing.Rectangle rc) 
		{
			Graphics g = null;
			// The area left for digits is the client area minus the border, then minus the caption
			// strip, then minus the units strip, each taken from the top or bottom. A Graphics is
			// created only when a strip must be measured, and it is disposed after both strips are
			// measured.
			if (m_BorderStyle != BorderStyle.None)
			{
				rc.Inflate(-m_BorderSize, -m_BorderSize);
			}

			if (m_units.Visible || m_caption.Visible)
			{
				g = this.CreateGraphics();
			}

			if (m_caption.Visible)
			{
				m_caption.Rectangle = this.CalculateCaptionRectangle(g, rc, m_caption);
				rc.Height -= m_caption.Rectangle.Height;
				if (m_caption.Placement == CaptionPlacement.Top)
				{
					rc.Offset(0, m_caption.Rectangle.Height);
				}
			}
			
			if (m_units.Visible)
			{
				m_units.Rectangle = this.CalculateCaptionRectangle(g, rc, m_units);
				rc.Height -= m_units.Rectangle.Height;
				if (m_units.Placement == CaptionPlacement.Top)
				{
					rc.Offset(0, m_units.Rectangle.Height);
				}
			}

			if (g != null)
			{
				g.Dispose();
			}

			// Widths are equal integers, and the remainder stays empty at the right. A 160x60
			// client with border 2 leaves (2,2,156,56); with four segments each one is 39 wide, at
			// X = 2, 41, 80 and 119.
			int segmentWidth = rc.Width / (int)m_Resolution;

			Rectangle r = new Rectangle(rc.Left, rc.Top, segmentWidth, rc.Height);
			if (m_Segments == null)
			{
				CreateSegments();
			}
			for (int i = 0; i < m_Segments.Length; i++) 
			{
				m_Segments[i].Resize(r);
				r.X += segmentWidth;
			}
		}

		protected void DrawSegments(Graphics g) 
		{
			if (m_Segments == null)
			{
				// Segments can be missing on a first draw, so they are built and sized here.
				CreateSegments();
				SizeSegments(base.ClientRectangle);
			}
			for (int i = 0; i < m_Segments.Length; i++) 
			{
				m_Segments[i].Draw(g, m_repaint);
			}
		}

		protected void SetSegmentValues(string values) 
		{
			if (m_Segments == null)
			{
				CreateSegments();
			}
			// The separator does not take a segment of its own, so it is not counted.
			int valueLength = values.Length;
			//remove the occurrence of a decimal point from the count
			if (values.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) != -1)
			{
				valueLength--;
			}
			int j = 0;
			char dp;
			//fill with blanks if not enough values to fill the display
			int diff = 0;
			// Shorter strings are right-aligned by blanking the leading segments. With 4 segments,
			// "5.0" counts 2, so segments 0 and 1 are blank, segment 2 shows 5 with a point and
			// segment 3 shows 0.
			if (valueLength < m_Segments.Length)
			{
				diff = m_Segments.Length - valueLength;
				for (int i = 0; i < diff; i++)
				{
					m_Segments[i].Value = " ";
					m_Segments[i].DecimalPoint = false;
				}
			}
			//then fill with values
			for (int i = diff; i < m_Segments.Length; i++) 
			{
				// j walks the string and skips each separator by turning it into a decimal point
				// on the preceding digit. Characters beyond the last segment are dropped, so with
				// precision 7 and 4 segments, "0.0000000" shows 0.000.
				m_Segments[i].Value = values[j].ToString();
				dp = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[0];
				if (j + 1 < values.Length)
				{
					if(values[j+1] == dp)
					{
						m_Segments[i].DecimalPoint = true;
						j++;
					}
					else
					{
						m_Segments[i].DecimalPoint = false;
					}
				}
				else
				{
					m_Segments[i].DecimalPoint = false;
				}
				j++;
			}
		}

		/// <summary>
		/// Overload thresholds from 10^0 to 10^7, indexed by the integer value of Resolution minus
		/// one.
		/// </summary>
		private static readonly double[] TenToThePowerOf = new double[]{1.0, 10.0, 100.0, 1000.0, 10000.0, 100000.0, 1000000.0, 10000000.0};

	}
}
