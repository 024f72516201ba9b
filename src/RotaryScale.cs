/*
 * Draws a scrolling linear scale whose tick marks and labels shift with the current value. Draw
 * paints the background and a one-pixel border, clips to the inner area and calls DrawVertical or
 * DrawHorizontal. Each of these splits the area into MajorTickCount intervals, shifts the tick
 * grid by how far the value lies past the last whole MajorTickIncrement, and labels each major
 * tick. The pointer passed in sets the tick lengths and is drawn last, over the ticks. Property
 * setters store the new value and then call NotifyControl.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dratalin.HMI
{
	/// <summary>
	///  RotaryScale Class
	/// </summary>
	public class RotaryScale: ViComponent
	{
		/// <summary>  Default colors  </summary>
		protected Color m_backColor = Color.White;
		/// <summary>
		/// m_backColor is the start color of the background; these two fields give the end color
		/// and the profile that are passed to GradientHelper.
		/// </summary>
		protected Gradient m_BackgroundGradient = null;
		protected Color m_BackgroundGradientColor = Color.White;
		/// <summary>
		/// Value distance between neighbouring major ticks.
		/// </summary>
		protected double m_majorTickIncrement = 10.0;
		/// <summary>
		/// Number of major intervals across the scale; the drawing methods draw one more tick and
		/// label than this.
		/// </summary>
		protected int m_majorTickCount = 5;
		/// <summary>
		/// Minor ticks inside each major interval, so each interval is cut into this many parts
		/// plus one.
		/// </summary>
		protected int m_minorTickCount = 4;
		protected Color m_minorTickColor = Color.Red;
		protected Color m_majorTickColor = Color.Black;
		protected Color m_tickLabelColor = Color.Black;
		protected bool m_tickLabelsVisible = true;
		protected Font m_tickLabelFont = new Font("Arial", 8, FontStyle.Regular);
		/// <summary>
		/// Decimal places shown in tick labels; used to build a format such as {0:f2}.
		/// </summary>
		protected int m_labelPrecision = 0;

		public RotaryScale()
		{
		}


		/// <param name="tickLabelColor">color of tick value labels</param>
		/// <param name="tickLabelsVisible">are tick labels visible?</param>
		/// <param name="tickLabelFont">font of tick value labels</param>
		public RotaryScale(Color backColor,
			double majorTickIncrement,
			int majorTickCount,
			Color majorTickColor,
			int minorTickCount,
			Color minorTickColor,
			Color tickLabelColor,
			bool tickLabelsVisible,
			Font tickLabelFont,
			int labelPrecision)
		{
			// Copies each argument into its field without checks; the gradient fields keep their
			// defaults.
			m_backColor = backColor;
			m_majorTickIncrement = majorTickIncrement;
			m_majorTickCount = majorTickCount;
			m_majorTickColor = majorTickColor;
			m_minorTickCount = minorTickCount;
			m_minorTickColor = minorTickColor;
			m_tickLabelColor = tickLabelColor;
			m_tickLabelsVisible = tickLabelsVisible;
			m_tickLabelFont = tickLabelFont;
			m_labelPrecision = labelPrecision;
		}
		/// <summary>
		/// Constructor including background gradient colors
		/// </summary>
		/// <param name="backgroundGradientColor">End color of background gradient</param>
		/// <param name="backgroundGradient">Gradient profile used to create background gradient</param>
		public RotaryScale(Color backColor,
			double majorTickIncrement,
			int majorTickCount,
			Color majorTickColor,
			int minorTickCount,
			Color minorTickColor,
			Color tickLabelColor,
			bool tickLabelsVisible,
			Font tickLabelFont,
			int labelPrecision,
			Color backgroundGradientColor,
			Gradient backgroundGradient)
		{
			// Same as the shorter constructor, plus the two gradient settings.
			m_backColor = backColor;
			m_majorTickIncrement = majorTickIncrement;
			m_majorTickCount = majorTickCount;
			m_majorTickColor = majorTickColor;
			m_minorTickCount = minorTickCount;
			m_minorTickColor = minorTickColor;
			m_tickLabelColor = tickLabelColor;
			m_tickLabelsVisible = tickLabelsVisible;
			m_tickLabelFont = tickLabelFont;
			m_labelPrecision = labelPrecision;

			m_BackgroundGradientColor = backgroundGradientColor;
			m_BackgroundGradient = backgroundGradient;
		}


		#region Public Properties

		public Color BackColor
		{
			get { return m_backColor; }
			set {
				m_backColor = value;
				NotifyControl();
			}
		}

		public Color BackgroundGradientColor
		{
			get { return m_BackgroundGradientColor; }
			set
			{
				m_BackgroundGradientColor = value;
				NotifyControl();
			}
		}
		
		public Gradient BackgroundGradient
		{
			get { return m_BackgroundGradient;}
			set
			{
				m_BackgroundGradient = value;
				NotifyControl();
			}
		}

		public double MajorTickIncrement
		{
			get { return m_majorTickIncrement;}
			set
			{
				m_majorTickIncrement = value;
				NotifyControl();
			}
		}
		public int MajorTickCount
		{
			get { return m_majorTickCount;}
			set
			{
				m_majorTickCount = value;
				NotifyControl();
			}
		}
		public Color MajorTickColor
		{
			get { return m_majorTickColor; }
			set {
				m_majorTickColor = value;
				NotifyControl();
			}
		}
		public int MinorTickCount
		{
			get { return m_minorTickCount;}
			set
			{
				m_minorTickCount = value;
				NotifyControl();
			}
		}
		public Color MinorTickColor
		{
			get { return m_minorTickColor; }
			set {
				m_minorTickColor = value;
				NotifyControl();
			}
		}
		public Color TickLabelColor
		{
			get { return m_tickLabelColor; }
			set {
				m_tickLabelColor = value;
				NotifyControl();
			}
		}

		public bool TickLabelsVisible
		{
			get { return m_tickLabelsVisible; }
			set {
				m_tickLabelsVisible = value;
				NotifyControl();
			}
		}
		public Font TickLabelFont
		{
			get { return m_tickLabelFont; }
			set {
				m_tickLabelFont = value;
				NotifyControl();
			}
		}

		public int LabelPrecision
		{
			get { return m_labelPrecision; }
			set {
				m_labelPrecision = value;
				NotifyControl();
			}
		}
		#endregion

		internal virtual void Draw(Graphics g, Rectangle rectangle, bool vertical, double value, Color borderColor, Color borderShadowColor, Pointer pointer)
		{
			// The background is filled over the full rectangle before the border is drawn, so the
			// border stays on top.
			GradientHelper.FillGradientRectangle(
				g,
				rectangle,
				m_backColor,
				m_BackgroundGradientColor,
				m_BackgroundGradient,
				this.ControlRef.Site);

			// Top and left lines use borderColor; bottom and right lines use borderShadowColor.
			Pen p = new Pen(borderColor);
			g.DrawLine(p, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top);
			g.DrawLine(p, rectangle.Left, rectangle.Top, rectangle.Left, rectangle.Bottom);

			p.Color = borderShadowColor;
			g.DrawLine(p, rectangle.Left, rectangle.Bottom, rectangle.Right, rectangle.Bottom);
			g.DrawLine(p, rectangle.Right, rectangle.Top, rectangle.Right, rectangle.Bottom);

			// The scale is drawn one pixel inside the border.
			rectangle.Inflate(-1, -1);

			p.Dispose();
			
			// Saves the current clip and limits drawing to the inner area, so ticks and labels
			// shifted past the edges are cut off; the saved clip is put back afterwards.
			Region r = g.Clip;
			g.SetClip(rectangle);
			if (vertical)
			{
				DrawVertical(g, rectangle, value, pointer);
			}
			else
			{
				DrawHorizontal(g, rectangle, value, pointer);
			}
			g.Clip = r;
			r.Dispose();
		}

		protected void DrawVertical(Graphics g, Rectangle rectangle, double value, Pointer pointer)
		{
			double y_offset = 0.0; //amount to shift chart
			// Height of one major interval in pixels; for example, 100 pixels with 5 major ticks
			// gives 20.
			double major_step = (double) rectangle.Height / m_majorTickCount;
			// Rounds down, so off_by lies between 0 and the increment for negative values too. For
			// -23 with increment 10, round is -3 and off_by is 7.
			int round = (int)Math.Floor(value / m_majorTickIncrement);
			double off_by = value - (round * m_majorTickIncrement);
			// Turns the remainder into pixels: value 23, increment 10 and step 20 give off_by 3
			// and an offset of 6.
			y_offset = (off_by) * major_step / m_majorTickIncrement;
			// With an odd tick count, half a step is taken off; in the example above the offset
			// becomes -4.
			if (m_majorTickCount%2 != 0)
				y_offset = y_offset - major_step / 2;

			string[] labels = new string[m_majorTickCount+1];
			// The first label lies count/2 increments below the rounded value, using integer
			// division. For value 23, increment 10 and 5 ticks, round is 2 and the labels run 0,
			// 10, 20, 30, 40, 50.
			double label_start  = (round * m_majorTickIncrement) - (m_majorTickCount/2 * m_majorTickIncrement);
			string prefix = string.Format("0:f{0}", m_labelPrecision);
			// Builds a composite format such as {0:f1}, so precision 1 turns 20 into 20.0.
			string label_format = "{" + prefix  + "}";
			for (int i=0; i<=m_majorTickCount; i++)
			{
				labels[i] = string.Format(label_format, label_start + i * m_majorTickIncrement);
			}
			// Every label is taken to be as tall as the first one, whose measured height sizes all
			// label boxes.
			double label_height = GraphicsHelper.GetLabelSize(g, labels[0], m_tickLabelFont).Height;
			GetMaxLabelSize(g, labels);

			// Spacing between minor ticks; 20 pixel major steps with 4 minor ticks give 4 pixels.
			double minor_step = major_step / (m_minorTickCount+1);

			//coordinates for drawing ticks
			double y = rectangle.Bottom + y_offset;
			// Major ticks reach pointer.Size pixels in from both side edges, and minor ticks reach
			// half as far.
			int xl1 = rectangle.Left, //left tick
				xl2 = xl1 + pointer.Size, //left pointer tick
				xl3 = xl1 + pointer.Size/2, //left pointer minor tick
				xr1 = rectangle.Right, //right tick
				xr2 = xr1 - pointer.Size, //right pointer tick
				xr3 = xr1 - pointer.Size/2; //right pointer minor tick
			// The baseline starts at the bottom edge plus the offset, and the major ticks climb
			// from it one major_step at a time.
			double yy = y; //major tick

			//store dimension of label rectangle
			Rectangle labelRectangle = new Rectangle(xl1, 0, rectangle.Width, (int)label_height);

			Pen majorTickPen = new Pen(m_majorTickColor);
			Pen minorTickPen = new Pen(m_minorTickColor);
			SolidBrush labelBrush = new SolidBrush(m_tickLabelColor);

			double yyy;

			// Draws minor ticks below the baseline, which the main loop never reaches because it
			// only draws above each major tick; clipping hides any that fall outside the area.
			for (int i=1; i<=m_minorTickCount; i++)
			{
				yyy = y + i * minor_step;
				//left minor tick
				g.DrawLine(minorTickPen, xl1, (int) yyy, xl3, (int)yyy);
				//right minor tick
				g.DrawLine(minorTickPen, xr1, (int) yyy, xr3, (int)yyy);
			}

			// Draws the major ticks upward from the baseline, each with its label and the minor
			// ticks of the interval above it. Label i belongs to tick i, so the lowest tick shows
			// the smallest value.
			for (int i=0; i<=m_majorTickCount; i++)
			{
				yy = y - i * major_step;
				//left major tick
				g.DrawLine(majorTickPen, xl1, (int) yy, xl2, (int)yy);
				//right major
				g.DrawLine(majorTickPen, xr1, (int) yy, xr2, (int)yy);

				//draw minor ticks
				for (int j=1; j<=m_minorTickCount; j++)
				{
					yyy = yy - j * minor_step;
					//left minor tick
					g.DrawLine(minorTickPen, xl1, (int) yyy, xl3, (int)yyy);
					//right minor tick
					g.DrawLine(minorTickPen, xr1, (int) yyy, xr3, (int)yyy);
				}

				//draw label
				labelRectangle.Y  = (int) (yy - label_height / 2);
				// The label box spans the full width and is centred on the tick line; it is
				// positioned even when labels are hidden.
				if (m_tickLabelsVisible)
					GraphicsHelper.DrawStringCenter(g, labelBrush, labelRectangle, labels[i], m_tickLabelFont);
			}

			majorTickPen.Dispose();
			minorTickPen.Dispose();
			labelBrush.Dispose();

			//draw value pointer
			pointer.Draw(g, rectangle, true);
		}

		/// <summary>
		/// Works like DrawVertical along the X axis: the baseline starts left of the left edge by
		/// the offset, and major ticks advance rightward, so larger labels sit further right.
		/// </summary>
		protected void DrawHorizontal(Graphics g, Rectangle rectangle, double value, Pointer pointer)
		{
			double x_offset = 0.0; //amount to shift chart
			double major_step = (double) rectangle.Width / m_majorTickCount;
			// Uses the same floor-based split as DrawVertical, so off_by stays between 0 and the
			// increment.
			int round = (int)Math.Floor(value / m_majorTickIncrement);
			double off_by = value - (round * m_majorTickIncrement);
			x_offset = (off_by) * major_step / m_majorTickIncrement;
			if (m_majorTickCount%2 != 0)
				x_offset = x_offset - major_step / 2;

			string[] labels = new string[m_majorTickCount+1];
			double label_start  = (round * m_majorTickIncrement) - (m_majorTickCount/2 * m_majorTickIncrement);
			string prefix = string.Format("0:f{0}", m_labelPrecision);
			string label_format = "{" + prefix  + "}";
			for (int i=0; i<=m_majorTickCount; i++)
			{
				labels[i] = string.Format(label_format, label_start + i * m_majorTickIncrement);
			}
			double label_height = GraphicsHelper.GetLabelSize(g, labels[0], m_tickLabelFont).Height;
			// The widest label plus 10 percent sets the width of the label box, so each label is
			// centred on its tick in a box of the same size.
			float label_width = GetMaxLabelSize(g, labels);

			double minor_step = major_step / (m_minorTickCount+1);

			//coordinates for drawing ticks
			double x = rectangle.Left - x_offset;
			int yt1 = rectangle.Top, //top tick
				yt2 = yt1 + pointer.Size, //top pointer tick
				yt3 = yt1 + pointer.Size/2, //top pointer minor tick
				yb1 = rectangle.Bottom, //bottom tick
				yb2 = yb1 - pointer.Size, //bottom pointer tick
				yb3 = yb1 - pointer.Size/2; //bottom pointer minor tick
			double xx = x; //major tick
			double xxx; //minor_tick

			//store dimension of label rectangle
			int label_y = rectangle.Y + (int)((rectangle.Height - label_height)/2);
			// Label boxes are centred vertically in the area and horizontally on each major tick,
			// through the X value set in the loop.
			Rectangle labelRectangle = new Rectangle(0, label_y, (int)label_width, (int)label_height);

			Pen majorTickPen = new Pen(m_majorTickColor);
			Pen minorTickPen = new Pen(m_minorTickColor);
			SolidBrush labelBrush = new SolidBrush(m_tickLabelColor);

			//draw tick marks
			for (int i=1; i<=m_minorTickCount; i++)
			{
				// Minor ticks left of the baseline fill the gap back to the left edge.
				xxx = x - i * minor_step;
				//top minor tick
				g.DrawLine(minorTickPen, (int) xxx, yt1, (int)xxx, yt3);
				//bottom minor tick
				g.DrawLine(minorTickPen, (int) xxx, yb1, (int)xxx, yb3);
			}

			//draw major ticks and labels
			for (int i=0; i<=m_majorTickCount; i++)
			{
				xx = x + i*major_step;
				//top major tick
				g.DrawLine(majorTickPen, (int) xx, yt1, (int)xx, yt2);
				//bottom major
				g.DrawLine(majorTickPen, (int) xx, yb1, (int)xx, yb2);

				//minor ticks
				for (int j=1; j<=m_minorTickCount; j++)
				{
					xxx = xx + j*minor_step;
					//top minor tick
					g.DrawLine(minorTickPen, (int)xxx, yt1, (int)xxx, yt3);
					//bottom minor tick
					g.DrawLine(minorTickPen, (int)xxx, yb1, (int)xxx, yb3);
				}

				//draw label
				labelRectangle.X  = (int) (xx - label_width / 2);
				if (m_tickLabelsVisible)
					GraphicsHelper.DrawStringCenter(g, labelBrush, labelRectangle, labels[i], m_tickLabelFont);
			}

			majorTickPen.Dispose();
			minorTickPen.Dispose();
			labelBrush.Dispose();

			//draw value pointer
			pointer.Draw(g, rectangle, false);
		}

		/// <summary>
		/// Returns the width of the widest label as measured by GraphicsHelper, enlarged by 10
		/// percent; for labels 40, 45 and 50 pixels wide it returns 55, and an empty array gives 0.
		/// </summary>
		internal float GetMaxLabelSize(Graphics g, string[] labels)
		{
			float width = 0.0f;
			float label_width = 0.0f;
			foreach (string s in labels)
			{
				label_width = GraphicsHelper.GetLabelSize(g, s, m_tickLabelFont).Width;
				if (label_width > width)
					width = label_width;
			}
			width = width * 1.1f;//fudge it a little
			return width;
		}
	}
}
