using System.Drawing;

namespace Dratalin.HMI
{
	/// <summary>
	/// One digit of a LedDisplay: seven segments and a decimal point in a cell of the display.
	/// </summary>
	internal class LedSegment
	{
		/// <summary>
		/// Segments a to g as bits 0 to 6: a top, b upper right, c lower right, d bottom, e lower
		/// left, f upper left, g middle.
		/// </summary>
		private const string Characters = "0123456789-OL";
		private static readonly int[] Patterns = new int[] {0x3F, 0x06, 0x5B, 0x4F, 0x66, 0x6D, 0x7D, 0x07, 0x7F, 0x6F, 0x40, 0x3F, 0x38};

		protected string m_value;
		protected bool m_decimalPoint;
		protected Color m_onColor;
		protected Color m_offColor;
		protected Color m_backColor;
		protected Color m_backgroundGradientColor;
		protected Gradient m_backgroundGradient;
		protected bool m_designMode;
		protected Rectangle m_rectangle = Rectangle.Empty;
		protected Point[][] m_segments = new Point[7][];
		protected Rectangle m_pointRectangle = Rectangle.Empty;

		public LedSegment(string value, bool decimalPoint, Color onColor, Color offColor, Color backColor, Color backgroundGradientColor, Gradient backgroundGradient, bool designMode)
		{
			m_value = value;
			m_decimalPoint = decimalPoint;
			m_onColor = onColor;
			m_offColor = offColor;
			m_backColor = backColor;
			m_backgroundGradientColor = backgroundGradientColor;
			m_backgroundGradient = backgroundGradient;
			m_designMode = designMode;
		}

		/// <summary>
		/// The character shown: 0 to 9, blank, '-', 'O' or 'L'; any other lights nothing.
		/// </summary>
		public string Value
		{
			get { return m_value; }
			set { m_value = value; }
		}

		public bool DecimalPoint
		{
			get { return m_decimalPoint; }
			set { m_decimalPoint = value; }
		}

		public Color OnColor
		{
			get { return m_onColor; }
			set { m_onColor = value; }
		}

		public Color OffColor
		{
			get { return m_offColor; }
			set { m_offColor = value; }
		}

		public Color BackColor
		{
			get { return m_backColor; }
			set { m_backColor = value; }
		}

		public Color BackgroundGradientColor
		{
			get { return m_backgroundGradientColor; }
			set { m_backgroundGradientColor = value; }
		}

		public Gradient BackgroundGradient
		{
			get { return m_backgroundGradient; }
			set { m_backgroundGradient = value; }
		}

		/// <summary>
		/// Lays out the seven segments and the decimal point in the digit's cell. The digit takes
		/// the left three quarters of the cell and the decimal point sits at its bottom right.
		/// </summary>
		public void Resize(Rectangle rectangle)
		{
			m_rectangle = rectangle;
			int thickness = System.Math.Max(2, System.Math.Min(rectangle.Width, rectangle.Height) / 8);
			int left = rectangle.Left + rectangle.Width / 8;
			int right = rectangle.Left + rectangle.Width * 3 / 4;
			int top = rectangle.Top + rectangle.Height / 10;
			int bottom = rectangle.Bottom - rectangle.Height / 10 - 1;
			int middle = (top + bottom) / 2;
			m_segments[0] = HorizontalSegment(left, right, top, thickness);
			m_segments[1] = VerticalSegment(right, top, middle, thickness);
			m_segments[2] = VerticalSegment(right, middle, bottom, thickness);
			m_segments[3] = HorizontalSegment(left, right, bottom, thickness);
			m_segments[4] = VerticalSegment(left, middle, bottom, thickness);
			m_segments[5] = VerticalSegment(left, top, middle, thickness);
			m_segments[6] = HorizontalSegment(left, right, middle, thickness);
			m_pointRectangle = new Rectangle(right + thickness, bottom - thickness / 2, thickness, thickness);
		}

		/// <summary>
		/// With repaint the cell's background is filled first. Every segment is drawn, lit ones in
		/// OnColor and the others in OffColor, so no segment of an older value stays lit.
		/// </summary>
		public void Draw(Graphics g, bool repaint)
		{
			if (repaint)
			{
				GradientHelper.FillGradientRectangle(g, m_rectangle, m_backColor, m_backgroundGradientColor, m_backgroundGradient, null);
			}
			int pattern = 0;
			int index = m_value.Length == 1 ? Characters.IndexOf(m_value[0]) : -1;
			if (index >= 0)
			{
				pattern = Patterns[index];
			}
			SolidBrush onBrush = new SolidBrush(m_onColor);
			SolidBrush offBrush = new SolidBrush(m_offColor);
			for (int i = 0; i < m_segments.Length; i++)
			{
				if (m_segments[i] != null)
				{
					g.FillPolygon((pattern & (1 << i)) != 0 ? onBrush : offBrush, m_segments[i]);
				}
			}
			g.FillEllipse(m_decimalPoint ? onBrush : offBrush, m_pointRectangle);
			onBrush.Dispose();
			offBrush.Dispose();
		}

		/// <summary>
		/// A six-cornered bar from x1 to x2 centred on y.
		/// </summary>
		private static Point[] HorizontalSegment(int x1, int x2, int y, int thickness)
		{
			int half = thickness / 2;
			return new Point[] {new Point(x1 + 1, y), new Point(x1 + half + 1, y - half), new Point(x2 - half - 1, y - half),
				new Point(x2 - 1, y), new Point(x2 - half - 1, y + half), new Point(x1 + half + 1, y + half)};
		}

		/// <summary>
		/// A six-cornered bar from y1 to y2 centred on x.
		/// </summary>
		private static Point[] VerticalSegment(int x, int y1, int y2, int thickness)
		{
			int half = thickness / 2;
			return new Point[] {new Point(x, y1 + 1), new Point(x + half, y1 + half + 1), new Point(x + half, y2 - half - 1),
				new Point(x, y2 - 1), new Point(x - half, y2 - half - 1), new Point(x - half, y1 + half + 1)};
		}
	}
}
