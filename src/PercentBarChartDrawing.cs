using System.Drawing;

namespace Dratalin.HMI
{
    public partial class PercentBarChart
    {
        /// <summary>
        /// Draws one bar per value side by side across rect, each as tall as its share of the
        /// total (100% fills the height). Nothing is drawn when Values is null, empty or sums to 0.
        /// </summary>
        protected void DrawChart(Graphics g, Rectangle rect)
        {
            double total = GraphicsHelper.GetTotal(m_values);
            if (total == 0)
            {
                return;
            }

            int barWidth = rect.Width / m_values.Length;
            SolidBrush labelBrush = new SolidBrush(m_LabelColor);
            for (int i = 0; i < m_values.Length; i++)
            {
                int height = (int)(rect.Height * m_values[i] / total);
                Rectangle bar = new Rectangle(rect.X + i * barWidth + 2, rect.Bottom - height, barWidth - 4, height);
                SolidBrush brush = new SolidBrush(m_BarColors[i % m_BarColors.Length]);
                g.FillRectangle(brush, bar);
                brush.Dispose();

                string dataLabel = (m_ShowDataLabels && i < m_DataLabels.Length) ? m_DataLabels[i] : null;
                GraphicsHelper.DrawChartLabel(g, m_LabelFont, labelBrush, bar.X + bar.Width / 2f, bar.Y + bar.Height / 2f,
                    dataLabel, m_values[i], total, m_ShowValues, m_ShowPercentValues);
            }
            labelBrush.Dispose();
        }
    }
}
