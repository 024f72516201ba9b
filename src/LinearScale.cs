using System.Drawing;

namespace Dratalin.HMI
{
	/// <summary>
	/// A linear scale beside the bar of a Tank or Thermometer: MinValue at the bottom of its
	/// rectangle and MaxValue at the top, with ticks along the edge towards the bar and labels
	/// beside them.
	/// </summary>
	public class LinearScale
	{
		protected AxisPlacement m_placement;
		protected decimal m_minValue = 0m;
		protected decimal m_maxValue = 100m;
		protected int m_majorTickCount = 5;
		protected int m_minorTickCount = 4;
		protected Color m_majorTickColor = Color.Black;
		protected Color m_minorTickColor = Color.Red;
		protected Color m_tickLabelColor = Color.Black;
		protected int m_labelPrecision = 0;
		protected bool m_labelsVisible = true;
		protected Font m_labelFont = new Font("Arial", 8, FontStyle.Regular);

		public LinearScale(AxisPlacement placement)
		{
			m_placement = placement;
		}

		public AxisPlacement Placement
		{
			get { return m_placement; }
			set { m_placement = value; }
		}

		public decimal MinValue
		{
			get { return m_minValue; }
			set { m_minValue = value; }
		}

		public decimal MaxValue
		{
			get { return m_maxValue; }
			set { m_maxValue = value; }
		}

		/// <summary>
		/// The number of intervals between labels.
		/// </summary>
		public int MajorTickCount
		{
			get { return m_majorTickCount; }
			set { m_majorTickCount = value; }
		}

		/// <summary>
		/// The number of ticks between two major ticks.
		/// </summary>
		public int MinorTickCount
		{
			get { return m_minorTickCount; }
			set { m_minorTickCount = value; }
		}

		public Color MajorTickColor
		{
			get { return m_majorTickColor; }
			set { m_majorTickColor = value; }
		}

		public Color MinorTickColor
		{
			get { return m_minorTickColor; }
			set { m_minorTickColor = value; }
		}

		public Color TickLabelColor
		{
			get { return m_tickLabelColor; }
			set { m_tickLabelColor = value; }
		}

		/// <summary>
		/// Number of decimals in the labels.
		/// </summary>
		public int LabelPrecision
		{
			get { return m_labelPrecision; }
			set { m_labelPrecision = value; }
		}

		public bool LabelsVisible
		{
			get { return m_labelsVisible; }
			set { m_labelsVisible = value; }
		}

		public Font LabelFont
		{
			get { return m_labelFont; }
			set { m_labelFont = value; }
		}

		/// <summary>
		/// Returns the size of the widest label.
		/// </summary>
		public SizeF GetMaxLabelSizeF(Graphics g)
		{
			SizeF max = SizeF.Empty;
			for (int i = 0; i <= m_majorTickCount; i++)
			{
				SizeF size = GraphicsHelper.GetLabelSize(g, GetLabel(i), m_labelFont);
				if (size.Width > max.Width)
				{
					max = size;
				}
			}
			return max;
		}

		/// <summary>
		/// Draws major ticks at the label positions along the right edge, MinorTickCount ticks
		/// between them, and the labels right-aligned left of the ticks.
		/// </summary>
		public virtual void Draw(Graphics g, Rectangle rect)
		{
			int majorLength = GetMajorTickLength(g);
			double majorStep = (double)rect.Height / m_majorTickCount;
			double minorStep = majorStep / (m_minorTickCount + 1);
			Pen majorPen = new Pen(m_majorTickColor);
			Pen minorPen = new Pen(m_minorTickColor);
			SolidBrush labelBrush = new SolidBrush(m_tickLabelColor);
			for (int i = 0; i <= m_majorTickCount; i++)
			{
				int y = (int)(rect.Bottom - i * majorStep);
				g.DrawLine(majorPen, rect.Right - majorLength, y, rect.Right, y);
				for (int j = 1; i < m_majorTickCount && j <= m_minorTickCount; j++)
				{
					int yMinor = (int)(y - j * minorStep);
					g.DrawLine(minorPen, rect.Right - majorLength / 2, yMinor, rect.Right, yMinor);
				}
				if (m_labelsVisible)
				{
					string label = GetLabel(i);
					int height = (int)GraphicsHelper.GetLabelSize(g, label, m_labelFont).Height;
					Rectangle labelRect = new Rectangle(rect.Left, y - height / 2, rect.Width - majorLength - 1, height);
					GraphicsHelper.DrawStringRight(g, labelBrush, labelRect, label, m_labelFont);
				}
			}
			majorPen.Dispose();
			minorPen.Dispose();
			labelBrush.Dispose();
		}

		/// <summary>
		/// The y of a value in rect: MinValue at the bottom, MaxValue at the top.
		/// </summary>
		protected int GetPosition(Rectangle rect, double value)
		{
			double min = (double)m_minValue;
			double max = (double)m_maxValue;
			if (max == min)
			{
				return rect.Bottom;
			}
			return (int)(rect.Bottom - (value - min) / (max - min) * rect.Height);
		}

		/// <summary>
		/// Major ticks are half a label high, minor ticks half of that.
		/// </summary>
		protected int GetMajorTickLength(Graphics g)
		{
			return (int)(0.5 * GetMaxLabelSizeF(g).Height);
		}

		protected string GetLabel(int index)
		{
			decimal value = m_minValue + index * (m_maxValue - m_minValue) / m_majorTickCount;
			return string.Format("{0:f" + m_labelPrecision.ToString() + "}", value);
		}
	}
}
