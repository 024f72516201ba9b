using System;
using System.Drawing;

namespace Dratalin.HMI
{
	public partial class PieChart
	{
		/// <summary>
		/// Draws the pie centred in rect, slice i spanning 360 * value / total degrees clockwise
		/// from the positive x axis, and stores the centre, radius and end angles that
		/// OnMouseDown reads. Nothing is drawn when Values is null, empty or sums to 0.
		/// </summary>
		protected void DrawChart(Graphics g, Rectangle rect)
		{
			m_PieCenter = Point.Empty;
			double total = GraphicsHelper.GetTotal(m_values);
			if (total == 0)
			{
				return;
			}

			int radius = Math.Min(rect.Width, rect.Height) / 2 - 4;
			Point center = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
			double[] angles = new double[m_values.Length];
			Pen pen = new Pen(m_BorderColor);
			double start = 0;
			for (int i = 0; i < m_values.Length; i++)
			{
				double sweep = 360 * m_values[i] / total;
				SolidBrush brush = new SolidBrush(m_SliceColors[i % m_SliceColors.Length]);
				FillSlice(g, brush, pen, center, radius, start, sweep, (int)Math.Abs(sweep) + 2);
				brush.Dispose();
				start += sweep;
				angles[i] = start;
			}
			pen.Dispose();
			m_PieCenter = center;
			m_Radius = radius;
			m_SliceAngles = angles;

			SolidBrush labelBrush = new SolidBrush(m_LabelColor);
			double rad_per_deg = Math.PI / 180.0;
			for (int i = 0; i < m_values.Length; i++)
			{
				double middle = (angles[i] - 360 * m_values[i] / total / 2) * rad_per_deg;
				string dataLabel = (m_ShowDataLabels && i < m_DataLabels.Length) ? m_DataLabels[i] : null;
				GraphicsHelper.DrawChartLabel(g, m_LabelFont, labelBrush,
					(float)(center.X + Math.Cos(middle) * radius * 0.6), (float)(center.Y + Math.Sin(middle) * radius * 0.6),
					dataLabel, m_values[i], total, m_ShowValues, m_ShowPercentValues);
			}
			labelBrush.Dispose();
		}
	}
}
