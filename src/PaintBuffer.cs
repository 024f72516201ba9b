using System.Drawing;
using System.Windows.Forms;

namespace Dratalin.HMI
{
	/// <summary>
	/// Double buffer of a control: drawing goes into Bitmap through Graphics, and Flush copies
	/// the bitmap onto the paint target.
	/// </summary>
	internal class PaintBuffer
	{
		private Graphics m_target;
		private Rectangle m_rectangle;
		private Bitmap m_bitmap;
		private Graphics m_graphics;

		/// <summary>
		/// Makes a bitmap of the rectangle's size for the paint target of e.
		/// </summary>
		public PaintBuffer(PaintEventArgs e, Rectangle rectangle)
		{
			Init(e.Graphics, rectangle);
		}

		/// <summary>
		/// Makes a fresh bitmap of the rectangle's size.
		/// </summary>
		public void Init(Graphics target, Rectangle rectangle)
		{
			Init(target, rectangle, new Bitmap(rectangle.Width, rectangle.Height));
		}

		/// <summary>
		/// Draws into the given bitmap, so what it holds from the last paint stays.
		/// </summary>
		public void Init(PaintEventArgs e, Rectangle rectangle, Bitmap bitmap)
		{
			Init(e.Graphics, rectangle, bitmap);
		}

		private void Init(Graphics target, Rectangle rectangle, Bitmap bitmap)
		{
			if (m_graphics != null)
			{
				m_graphics.Dispose();
			}
			m_target = target;
			m_rectangle = rectangle;
			m_bitmap = bitmap;
			m_graphics = Graphics.FromImage(m_bitmap);
		}

		public Bitmap Bitmap
		{
			get { return m_bitmap; }
		}

		public Graphics Graphics
		{
			get { return m_graphics; }
		}

		/// <summary>
		/// Copies the bitmap onto the paint target and releases the bitmap's Graphics; the bitmap
		/// itself is disposed too when disposeBitmap is true.
		/// </summary>
		public void Flush(bool disposeBitmap)
		{
			m_graphics.Dispose();
			m_graphics = null;
			m_target.DrawImage(m_bitmap, m_rectangle.X, m_rectangle.Y, m_rectangle.Width, m_rectangle.Height);
			if (disposeBitmap)
			{
				m_bitmap.Dispose();
				m_bitmap = null;
			}
		}
	}
}
