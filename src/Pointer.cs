using System.Drawing;

namespace Dratalin.HMI
{
	/// <summary>
	/// The value pointer of a RotaryMeter: marks the middle of the scale, where the scale puts
	/// the current value.
	/// </summary>
	public class Pointer
	{
		protected int m_size = 8;
		protected Color m_color = Color.Red;

		public Pointer()
		{
		}

		/// <summary>
		/// Length of the pointer's marks; the scale's major ticks are this long and its minor
		/// ticks half as long.
		/// </summary>
		public int Size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		/// <summary>
		/// For a vertical scale a mark in from each side edge at the vertical middle, otherwise a
		/// mark in from the top and bottom edges at the horizontal middle.
		/// </summary>
		internal void Draw(Graphics g, Rectangle rect, bool vertical)
		{
			Pen pen = new Pen(m_color, 2);
			if (vertical)
			{
				int y = rect.Top + rect.Height / 2;
				g.DrawLine(pen, rect.Left, y, rect.Left + m_size, y);
				g.DrawLine(pen, rect.Right - m_size, y, rect.Right, y);
			}
			else
			{
				int x = rect.Left + rect.Width / 2;
				g.DrawLine(pen, x, rect.Top, x, rect.Top + m_size);
				g.DrawLine(pen, x, rect.Bottom - m_size, x, rect.Bottom);
			}
			pen.Dispose();
		}
	}
}
