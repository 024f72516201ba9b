using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Dratalin.HMI
{
	/// <summary>
	/// Fills rectangles plainly or with a gradient profile.
	/// </summary>
	internal class GradientHelper
	{
		/// <summary>
		/// Fills rect with color when gradient is null, else blends from color to gradientColor in
		/// the gradient's direction. A rectangle without width or height draws nothing.
		/// </summary>
		public static void FillGradientRectangle(Graphics g, Rectangle rect, Color color, Color gradientColor, Gradient gradient, ISite site)
		{
			if (rect.Width <= 0 || rect.Height <= 0)
			{
				return;
			}
			Brush brush;
			if (gradient == null)
			{
				brush = new SolidBrush(color);
			}
			else
			{
				brush = new LinearGradientBrush(rect, color, gradientColor, gradient.Mode);
			}
			g.FillRectangle(brush, rect);
			brush.Dispose();
		}
	}
}
