/*
 * Measures and draws text for the controls, applying one font scale shared by the whole process.
 * SetFontRatio stores the ratio; RotaryMeter's Font setter passes its font size divided by 9. The
 * methods without "Unscaled" in their name use that ratio: when it is not exactly 1, they build a
 * temporary font of the scaled size, use it and dispose it. The right and centre variants align
 * only horizontally, so the text top stays at the rectangle's top. GetTotal and DrawChartLabel
 * build a chart value's label and place it through the scaled methods.
 */
using System.Drawing;

namespace Dratalin.HMI
{
	/// <summary>
	/// Summary description for GraphicsHelper.
	/// </summary>
	internal class GraphicsHelper
	{
        /// <summary>
        /// Shared by every caller, so a ratio set from one control changes the size of all later
        /// scaled text; 1 means no scaling.
        /// </summary>
        protected static float m_fontRatio = 1.0f;
        public static void SetFontRatio(double ratio)
        {
            m_fontRatio = (float) ratio;
        }
        /// <summary>
        /// Uses the same scaled font as DrawString, so the size returned matches what DrawString
        /// paints; with a ratio of 2, an 8 pt font is measured at 16 pt.
        /// </summary>
        public static SizeF GetLabelSize(Graphics g, string label, Font font)
        {
            if(m_fontRatio != 1.0)
            {
                Font tmpFont = new Font(font.Name, font.Size * m_fontRatio, font.Style);
                SizeF size = g.MeasureString(label, tmpFont);
                tmpFont.Dispose();
                return size;
            }
            else
            {
                return g.MeasureString(label, font);
            }
        }
        public static void DrawString(Graphics g, string str, Font font, SolidBrush brush, float x, float y)
        {
            if(m_fontRatio != 1.0)
            {
                Font tmpFont = new Font(font.Name, font.Size * m_fontRatio, font.Style);
                g.DrawString(str, tmpFont, brush, x, y);
                tmpFont.Dispose();
            }
            else
            {
                g.DrawString(str, font, brush, x, y);
            }
        }
        /// <summary>
        /// Puts the text's right edge on rect.Right: x = rect.X + rect.Width - textWidth, so text
        /// wider than rect starts left of rect.X.
        /// </summary>
        public static void DrawStringRight(Graphics g, SolidBrush brush, Rectangle rect, string str, Font font)
        {
            if(m_fontRatio != 1.0)
            {
                Font tmpFont = new Font(font.Name, font.Size * m_fontRatio, font.Style);
                float x = rect.X + ((rect.Width - g.MeasureString(str, tmpFont).Width));
                g.DrawString(str, tmpFont, brush, x, rect.Y);
                tmpFont.Dispose();
            }
            else
            {
                float x = rect.X + ((rect.Width - g.MeasureString(str, font).Width));
                g.DrawString(str, font, brush, x, rect.Y);
            }
        }

        /// <summary>
        /// Splits the spare width evenly on both sides: for a 100 wide rect at X 10 and 40 wide
        /// text, x = 10 + 30 = 40.
        /// </summary>
        public static void DrawStringCenter(Graphics g, SolidBrush brush, Rectangle rect, string str, Font font)
        {
            if(m_fontRatio != 1.0)
            {
                Font tmpFont = new Font(font.Name, font.Size * m_fontRatio, font.Style);
                float x = rect.X + ((rect.Width - g.MeasureString(str, tmpFont).Width) / 2);
                g.DrawString(str, tmpFont, brush, x, rect.Y);
                tmpFont.Dispose();
            }
            else
            {
                float x = rect.X + ((rect.Width - g.MeasureString(str, font).Width) / 2);
                g.DrawString(str, font, brush, x, rect.Y);
            }
        }

        /// <summary>
        /// The sum of a chart's values, 0 when there are none.
        /// </summary>
        public static double GetTotal(double[] values)
        {
            double total = 0;
            if (values != null)
            {
                foreach (double value in values)
                {
                    total += value;
                }
            }
            return total;
        }

        /// <summary>
        /// Draws the labels of one chart value centred on (x, y), one a line: dataLabel unless it
        /// is null or empty, the value when showValue, its whole percentage of total when showPercent.
        /// </summary>
        public static void DrawChartLabel(Graphics g, Font font, SolidBrush brush, float x, float y, string dataLabel, double value, double total, bool showValue, bool showPercent)
        {
            // Adds "\n" only after a non-empty part. For dataLabel "A", value 30, total 200 and
            // both flags, the lines are "A", "30" and "15%". A total of 0 makes the percentage an
            // infinity or NaN rather than throwing.
            string label = dataLabel;
            if (showValue)
            {
                label = (string.IsNullOrEmpty(label) ? "" : label + "\n") + value.ToString();
            }
            if (showPercent)
            {
                label = (string.IsNullOrEmpty(label) ? "" : label + "\n") + string.Format("{0:f0}%", 100 * value / total);
            }
            // The label is null only when dataLabel is null and neither flag is set, and then
            // nothing is drawn; otherwise the middle of the scaled text lands on (x, y).
            if (label != null)
            {
                SizeF size = GetLabelSize(g, label, font);
                DrawString(g, label, font, brush, x - size.Width / 2, y - size.Height / 2);
            }
        }

        /// <summary>
        /// These three ignore the shared font ratio and draw with the font as given.
        /// </summary>
        public static void DrawUnscaledString(Graphics g, string str, Font font, System.Drawing.SolidBrush brush, float x, float y)
        {
            g.DrawString(str, font, brush, x, y);
        }
        public static void DrawUnscaledStringRight(Graphics g, SolidBrush brush, Rectangle rect, string str, Font font)
        {
            float x = rect.X + ((rect.Width - g.MeasureString(str, font).Width));
            g.DrawString(str, font, brush, x, rect.Y);
        }

        public static void DrawUnscaledStringCenter(Graphics g, SolidBrush brush, Rectangle rect, string str, Font font)
        {
            float x = rect.X + ((rect.Width - g.MeasureString(str, font).Width) / 2);
            g.DrawString(str, font, brush, x, rect.Y);
        }
    }
}
