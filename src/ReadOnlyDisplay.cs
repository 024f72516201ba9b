using System.Drawing;

namespace Dratalin.HMI
{
	/// <summary>
	/// The value readout of a control, drawn with Precision decimals.
	/// </summary>
	public class ReadOnlyDisplay : TextDisplay
	{
		protected int m_precision;

		/// <summary>
		/// Where the readout was last laid out; callers offset it in place.
		/// </summary>
		public Rectangle Rectangle = Rectangle.Empty;

		public ReadOnlyDisplay() : this(false, new Font("Arial", 8, FontStyle.Regular), Color.Black, 1)
		{
		}

		public ReadOnlyDisplay(bool visible, Font font, Color color, int precision) : base(visible, "", font, color)
		{
			m_precision = precision;
		}

		public int Precision
		{
			get { return m_precision; }
			set
			{
				m_precision = value;
				NotifyControl();
			}
		}
	}
}
