using System.Drawing;

namespace Dratalin.HMI
{
	/// <summary>
	/// A LinearScale that marks its low and high alarm ranges with coloured bands along the ticks.
	/// </summary>
	public class AlarmedLinearScale : LinearScale
	{
		protected bool m_lowAlarmEnable;
		protected bool m_highAlarmEnable;
		protected double m_lowAlarmValue = 0.0d;
		protected double m_highAlarmValue = 100.0d;
		protected Color m_lowAlarmColor = Color.Lime;
		protected Color m_highAlarmColor = Color.Red;

		public AlarmedLinearScale(AxisPlacement placement) : base(placement)
		{
		}

		public bool LowAlarmEnable
		{
			get { return m_lowAlarmEnable; }
			set { m_lowAlarmEnable = value; }
		}

		public bool HighAlarmEnable
		{
			get { return m_highAlarmEnable; }
			set { m_highAlarmEnable = value; }
		}

		public double LowAlarmValue
		{
			get { return m_lowAlarmValue; }
			set { m_lowAlarmValue = value; }
		}

		public double HighAlarmValue
		{
			get { return m_highAlarmValue; }
			set { m_highAlarmValue = value; }
		}

		public Color LowAlarmColor
		{
			get { return m_lowAlarmColor; }
			set { m_lowAlarmColor = value; }
		}

		public Color HighAlarmColor
		{
			get { return m_highAlarmColor; }
			set { m_highAlarmColor = value; }
		}

		/// <summary>
		/// Fills MinValue to LowAlarmValue and HighAlarmValue to MaxValue along the ticks in the
		/// alarm colours of the enabled alarms, then draws the scale over them.
		/// </summary>
		public override void Draw(Graphics g, Rectangle rect)
		{
			int length = GetMajorTickLength(g);
			SolidBrush brush = new SolidBrush(m_lowAlarmColor);
			if (m_lowAlarmEnable)
			{
				int top = GetPosition(rect, m_lowAlarmValue);
				g.FillRectangle(brush, rect.Right - length, top, length, rect.Bottom - top);
			}
			if (m_highAlarmEnable)
			{
				brush.Color = m_highAlarmColor;
				g.FillRectangle(brush, rect.Right - length, rect.Top, length, GetPosition(rect, m_highAlarmValue) - rect.Top);
			}
			brush.Dispose();
			base.Draw(g, rect);
		}
	}
}
