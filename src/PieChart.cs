/*
 * Draws a pie chart control with an optional caption, a border and a gradient background, and
 * reports which slice a mouse click falls in. OnPaint renders into a PaintBuffer and keeps that
 * buffer's bitmap in m_bitmap between paints. OnResize throws the bitmap away, so the next paint
 * rebuilds it at the new size. Each paint fills the background, draws the border, cuts the caption
 * strip off the chart rectangle and passes what is left to DrawChart. OnMouseDown uses
 * m_PieCenter, m_Radius and m_SliceAngles from the last drawn pie to turn a click into SliceIndex,
 * then raises SliceClicked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dratalin.HMI
{
	public partial class PieChart : Control
	{
		#region Member Declarations

		/// <summary>
		/// Data shown by the chart; the Values setter never stores null, so this is null only until
		/// the first non-null assignment.
		/// </summary>
		protected double[] m_values;
    
		protected BorderStyle m_BorderStyle = BorderStyle.Fixed3D;
		protected Color m_BorderColor = Color.Black;
		protected Color m_BorderShadowColor = Color.LightGray;
		protected short m_BorderSize = 1;
		/// <summary>
		/// Area left for the pie once the border and caption are taken off; it is recomputed on
		/// every paint, and the Values setter uses it to invalidate only that area.
		/// </summary>
		protected Rectangle m_ChartRectangle = Rectangle.Empty;
		protected Caption m_caption;

		protected Font m_LabelFont;
		protected Color m_LabelColor = Color.Black;
		protected bool m_ShowDataLabels;
		/// <summary>
		/// Defaults to eight empty strings, one for each of the eight default slice colors below.
		/// </summary>
		protected string[] m_DataLabels = new string[] {"", "", "", "", "", "", "", ""};
		protected bool m_ShowValues = false;
		protected bool m_ShowPercentValues = true;

		protected Color[] m_SliceColors = new Color[] {Color.Red, Color.RoyalBlue, Color.Purple, Color.Turquoise, Color.Magenta, Color.Aqua, Color.CadetBlue, Color.LightSlateGray};
		/// <summary>
		/// False until the control has a size of its own; while it is false, the first paint forces
		/// a 150 by 150 size.
		/// </summary>
		protected bool m_sizeInit;
		/// <summary>
		/// Angle bounds in degrees that OnMouseDown compares in order; a click picks the first
		/// slice whose bound exceeds the click angle.
		/// </summary>
		protected double[] m_SliceAngles;
		/// <summary>
		/// Stays -1 until a click inside the pie sets it.
		/// </summary>
		protected int m_SliceIndex = -1;
		/// <summary>
		/// While this is still (0,0), OnMouseDown ignores clicks.
		/// </summary>
		protected Point m_PieCenter = Point.Empty;
		protected double m_Radius;
    
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Off-screen buffer, created on the first paint and reused on every later paint.
		/// </summary>
		internal PaintBuffer m_paintBuffer = null;

		/// <summary>
		/// Bitmap behind the buffer; null makes the next paint build a new one from the current
		/// client size.
		/// </summary>
		protected Bitmap m_bitmap = null;
		
		protected Color m_BackgroundGradientColor = Color.White;
		protected Gradient m_BackgroundGradient = null;
		#endregion

		#region Construction/Destruction

		public PieChart()
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();

			m_caption = new Caption();
			m_caption.Visible = false;
			m_caption.Placement = CaptionPlacement.Top;
			m_caption.Text = "Pie Chart";

			m_LabelFont = new Font("Arial", 8, FontStyle.Regular);
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// The control holds the buffer's bitmap across paints, so it is released here.
				if (m_bitmap != null)
					m_bitmap.Dispose();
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
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Control Event Handlers
		protected override void OnResize(EventArgs e)
		{
			// Any size other than 200 by 200 counts as a set size, so OnPaint will not apply its
			// 150 by 150 default.
			if (this.Height != 200 || this.Width != 200)
				m_sizeInit = true;

			// The cached bitmap still has the old size, so it is dropped and OnPaint builds a new
			// one.
			if (m_bitmap != null)
				m_bitmap.Dispose();
			m_bitmap = null;

			base.OnResize (e);
			// Keeps each side at least 20 pixels, so a request for a width of 5 ends up 20 wide.
			this.Height = Math.Max(this.Height, 20);
			this.Width = Math.Max(this.Width, 20);
			Refresh();
		}

		/// <summary>
		/// Left empty because OnPaint fills the whole client area itself; a separate erase would
		/// only be painted over.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			//no call to base implementation
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (!m_sizeInit)
			{
				this.Size = new Size(150, 150);
				m_sizeInit = true;
			}
			Rectangle rectangle = this.ClientRectangle;

			if (m_paintBuffer == null)
			{
				m_paintBuffer = new PaintBuffer(e, this.ClientRectangle);
				m_bitmap = m_paintBuffer.Bitmap;
			}

			// After a resize the bitmap is null, so the buffer builds a new one for the current
			// client size; otherwise the cached bitmap is reused.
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

			

			SolidBrush b = new SolidBrush(this.BackColor);
			try
			{

				GradientHelper.FillGradientRectangle(g, rectangle, this.BackColor, m_BackgroundGradientColor, m_BackgroundGradient, this.Site);

				Rectangle border_rectangle = rectangle;
				Rectangle rect = rectangle;

				// Top and left edges use BorderColor. Bottom and right edges switch to
				// BorderShadowColor only for Fixed3D and use BorderColor for every other style.
				if (m_BorderStyle != BorderStyle.None)
				{
					b.Color = m_BorderColor;
					g.FillRectangle(b, border_rectangle.Left, border_rectangle.Top, border_rectangle.Width, m_BorderSize);
					g.FillRectangle(b, border_rectangle.Left, border_rectangle.Top, m_BorderSize, border_rectangle.Height);

					if (m_BorderStyle == BorderStyle.Fixed3D)
					{
						b.Color = m_BorderShadowColor;
					}

					g.FillRectangle(b, border_rectangle.Left, border_rectangle.Bottom - m_BorderSize, border_rectangle.Width, m_BorderSize);
					g.FillRectangle(b, border_rectangle.Right - m_BorderSize, border_rectangle.Top + m_BorderSize, m_BorderSize, border_rectangle.Height - m_BorderSize);

					// Shrinks the drawing area by the border width on each side; for example, a
					// 150 by 150 client with BorderSize 2 leaves 146 by 146 at (2,2).
					rect.Inflate(-m_BorderSize, -m_BorderSize);
				}

				m_ChartRectangle = rect;
          
				// The caption height is subtracted from the chart area. For Top placement the
				// chart is also moved down by that height, so it starts below the caption.
				if (m_caption.Visible)
				{
					m_caption.Rectangle = this.CalculateCaptionRectangle(g, rect);
					m_caption.Draw(g, m_caption.Rectangle);
					m_ChartRectangle.Height -= m_caption.Rectangle.Height;
					if (m_caption.Placement == CaptionPlacement.Top)
						m_ChartRectangle.Offset(0, m_caption.Rectangle.Height);
				}

				DrawChart(g, m_ChartRectangle);

			}
			//in case of error, fill the control with solid color to cover its tracks
			catch
			{
				// If anything throws while drawing, the control shows a plain background rather
				// than a half-drawn chart, and the buffer is still flushed below.
				b.Color = this.BackColor;
				g.FillRectangle(b, this.ClientRectangle);
			}
			b.Dispose();
			// Copies the finished buffer to the screen, after both the normal path and the error
			// path.
			m_paintBuffer.Flush(false);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (m_PieCenter != Point.Empty)
			{
				Point p = new Point(e.X, e.Y);
				// Only clicks strictly closer to the center than the radius count as hits.
				if (GetLength(p, m_PieCenter) < m_Radius)
				{
					if (m_SliceAngles != null)
					{
						double angle = GetAngle(p, m_PieCenter);
						// The bounds are scanned in order, so they must ascend. If the angle is
						// past every bound, SliceIndex keeps its previous value, and SliceClicked
						// still fires.
						for (int i = 0; i < m_SliceAngles.Length; i++)
						{
							if (angle < m_SliceAngles[i])
							{
								m_SliceIndex = i;
								break;
							}
						}
					}
					else
					{
						// Without slice angles, the whole pie counts as slice 0.
						m_SliceIndex = 0;
					}
					if (SliceClicked != null)
						SliceClicked(this, new EventArgs());
				}
			}
			base.OnMouseDown (e);
		}
		#endregion

		#region Event declarations

		public event EventHandler SliceClicked;

		#endregion

		#region Public Properties
		public double[] Values
		{
			get { return m_values;}
			set 
			{
				// A null value is ignored, and the previous values stay.
				if (value != null)
				{
					m_values = value;
					// Marks only the chart area for repaint, whereas the other setters call
					// Refresh on the whole control.
					Invalidate(m_ChartRectangle);
				}
			}
		}

		/// <summary>
		/// End color of background gradient
		/// </summary>
		public Color BackgroundGradientColor
		{
			get { return m_BackgroundGradientColor; }
			set
			{
				m_BackgroundGradientColor = value;
				Refresh();
			}
		}

		/// <summary>
		/// Gradient profile for creating background gradient effect
		/// </summary>
		public Gradient BackgroundGradient
		{
			get { return m_BackgroundGradient;}
			set
			{
				m_BackgroundGradient = value;
				Refresh();
			}
		}

		public BorderStyle BorderStyle
		{
			get { return m_BorderStyle; }
			set
			{
				m_BorderStyle = value;
				Refresh();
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
		public short BorderSize
		{
			get { return m_BorderSize; }
			set
			{
				m_BorderSize = value;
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
				// Passes GraphicsHelper the font size relative to 9 points; for example, 12 pt
				// gives about 1.33.
				GraphicsHelper.SetFontRatio(Font.Size/9.0);
			}
		}
		public Color CaptionColor
		{
			get { return m_caption.Color; }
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
				m_caption.Font = value;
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
				m_caption.Text = value;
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

		public Font LabelFont
		{
			get { return m_LabelFont; }
			set 
			{ 
				m_LabelFont = value;
				Refresh();
			}
		}

		public Color LabelColor
		{
			get { return m_LabelColor; }
			set 
			{ 
				m_LabelColor = value;
				Refresh();
			}
		}
        
		public Color[] SliceColors
		{
			get { return m_SliceColors; }
			set 
			{ 
				m_SliceColors = value;
				Refresh();
			}
		}

		public string[] DataLabels
		{
			get { return m_DataLabels; }
			set 
			{ 
				m_DataLabels = value;
				Refresh();
			}
		}

		public bool ShowDataLabels
		{
			get { return m_ShowDataLabels; }
			set 
			{ 
				m_ShowDataLabels = value;
				Refresh();
			}
		}

		public bool ShowPercentValues
		{
			get { return m_ShowPercentValues; }
			set 
			{ 
				m_ShowPercentValues = value;
				Refresh();
			}
		}

		public bool ShowValues
		{
			get { return m_ShowValues; }
			set 
			{ 
				m_ShowValues = value;
				Refresh();
			}
		}
		
		/// <summary>
		/// Index of the slice that has been clicked
		/// </summary>
		public int SliceIndex
		{
			get { return m_SliceIndex; }
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Builds a strip as wide as the given area and two pixels taller than the measured caption
		/// text, one pixel inside the top or bottom edge. For example, text 13 high in an area
		/// running from y=2 to y=148 gives height 15 at y=3 for Top, or at y=148-15-1=132 for
		/// Bottom.
		/// </summary>
		protected Rectangle CalculateCaptionRectangle(Graphics g, Rectangle clientRectangle)
		{
			SizeF sf = GraphicsHelper.GetLabelSize(g, m_caption.Text, m_caption.Font);

			int height = (int) (sf.Height) + 2;
			Rectangle rectangle = Rectangle.Empty;
			rectangle.X = clientRectangle.X;
			rectangle.Y = clientRectangle.Y;
			rectangle.Width = clientRectangle.Width;
			if (m_caption.Placement == CaptionPlacement.Top)
			{
				rectangle.Offset(0, 1);
			}
			else
			{
				rectangle.Y = clientRectangle.Bottom - height;
				rectangle.Offset(0, -1);
			}
			rectangle.Height = height;
    
			return rectangle;
		}

		/// <summary>
		/// Draws a filled pie slice approximated by a polygon
		/// </summary>
		protected void FillSlice(Graphics g, SolidBrush brush, Pen pen, Point center, int radius, double start, double sweep, int count)
		{

			// Places count points on the arc from start to start+sweep degrees and adds the center
			// as the last point to close the wedge. The step divides by count-1 so both ends are
			// included: sweep 90 with count 4 gives points at start, +30, +60 and +90.
			Point[] points = new Point[count+1];
			double step = sweep/(count-1);
			double rad_per_deg = Math.PI/180.0;
			for (int i=0; i<count; i++)
			{
				// Angles run clockwise on screen because Y grows downward.
				points[i].X = (int) (center.X + Math.Cos((start)*rad_per_deg) * radius);
				points[i].Y = (int) (center.Y + Math.Sin((start)*rad_per_deg) * radius);
				start = start + step;
			}
			points[count] = center;

			g.FillPolygon(brush, points);
			g.DrawPolygon(pen, points);
		}

		/// <summary>
		/// Calculates the magnitude of the vector going from center to point
		/// </summary>
		protected double GetLength(Point Point, Point Center)
		{
			// Straight-line distance; for example, (13,14) measured from (10,10) gives 5.
			return Math.Sqrt(Math.Pow(Point.X - Center.X, 2) + Math.Pow(Point.Y - Center.Y, 2));
		}

		/// <summary>
		/// Calculates the angle between a point and the coordinates of the center of the pie
		/// </summary>
		protected double GetAngle(Point Point, Point Center)
		{
			double angle = 0.0;
			double dx = Point.X - Center.X;
			double dy = Point.Y - Center.Y;

			// The result runs from 0 to 360 degrees, clockwise from the positive X axis. A point
			// 10 right of and 10 above the center gives Atan2(-10,10) = -45, which is shifted to
			// 315. A point straight below gives 90 and one straight above gives 270; the center
			// itself also falls into the 270 branch.
			if (dx != 0.0)
			{
				angle = Math.Atan2(dy, dx);
				angle *= 180.0 / Math.PI;  //convert to degrees

				if (angle < 0)
					angle += 360;  //angle = 360 minus alpha
			}
			else if (dy > 0)
				angle = 90;
			else
				angle = 270;

			return angle;
		}
		#endregion
	}

}
