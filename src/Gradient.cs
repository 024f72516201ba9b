using System.Drawing.Drawing2D;

namespace Dratalin.HMI
{
	/// <summary>
	/// Gradient profile of a background: the direction in which the colour blends.
	/// </summary>
	public class Gradient
	{
		private LinearGradientMode m_mode = LinearGradientMode.Vertical;

		public LinearGradientMode Mode
		{
			get { return m_mode; }
			set { m_mode = value; }
		}
	}
}
