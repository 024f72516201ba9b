using System.Drawing;

namespace Dratalin.HMI
{
	/// <summary>
	/// The caption of a control, above or below it.
	/// </summary>
	public class Caption : TextDisplay
	{
		protected CaptionPlacement m_placement;

		/// <summary>
		/// Where the caption was last laid out; callers offset it in place.
		/// </summary>
		public Rectangle Rectangle = Rectangle.Empty;

		public Caption() : this(false, CaptionPlacement.Top, "", new Font("Arial", 8, FontStyle.Regular), Color.Black)
		{
		}

		public Caption(bool visible, CaptionPlacement placement, string text, Font font, Color color) : base(visible, text, font, color)
		{
			m_placement = placement;
		}

		public CaptionPlacement Placement
		{
			get { return m_placement; }
			set
			{
				m_placement = value;
				NotifyControl();
			}
		}
	}
}
