using System.Drawing;

namespace Dratalin.HMI
{
	/// <summary>
	/// A line of text drawn centred in a rectangle.
	/// </summary>
	public class TextDisplay : ViComponent
	{
		protected bool m_visible;
		protected string m_text;
		protected Font m_font;
		protected Color m_color;

		public TextDisplay(bool visible, string text, Font font, Color color)
		{
			m_visible = visible;
			m_text = text;
			m_font = font;
			m_color = color;
		}

		public bool Visible
		{
			get { return m_visible; }
			set
			{
				m_visible = value;
				NotifyControl();
			}
		}

		public string Text
		{
			get { return m_text; }
			set
			{
				m_text = value;
				NotifyControl();
			}
		}

		public Font Font
		{
			get { return m_font; }
			set
			{
				m_font = value;
				NotifyControl();
			}
		}

		public Color Color
		{
			get { return m_color; }
			set
			{
				m_color = value;
				NotifyControl();
			}
		}

		/// <summary>
		/// Draws Text centred in rect.
		/// </summary>
		public void Draw(Graphics g, Rectangle rect)
		{
			Draw(g, rect, m_text);
		}

		/// <summary>
		/// Draws text centred in rect, in this display's font and colour.
		/// </summary>
		public void Draw(Graphics g, Rectangle rect, string text)
		{
			SolidBrush brush = new SolidBrush(m_color);
			GraphicsHelper.DrawStringCenter(g, brush, rect, text, m_font);
			brush.Dispose();
		}
	}
}
