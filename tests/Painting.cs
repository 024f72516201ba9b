using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dratalin.HMI.Tests
{
	/// <summary>
	/// Puts controls on a shown form, as a program would, and reads what they paint.
	/// </summary>
	internal static class Painting
	{
		/// <summary>
		/// Shows a form holding the given controls and returns it; the caller disposes it.
		/// </summary>
		public static Form Show(params Control[] controls)
		{
			Form form = new Form();
			form.ClientSize = new Size(400, 400);
			form.Controls.AddRange(controls);
			form.Show();
			Application.DoEvents();
			return form;
		}

		/// <summary>
		/// What the control paints, as a bitmap of its size.
		/// </summary>
		public static Bitmap Draw(Control control)
		{
			Bitmap bitmap = new Bitmap(control.Width, control.Height);
			control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
			return bitmap;
		}

		/// <summary>
		/// Counts the pixels of the given colour inside rect.
		/// </summary>
		public static int Count(Bitmap bitmap, Color color, Rectangle rect)
		{
			int count = 0;
			for (int x = rect.Left; x < rect.Right; x++)
			{
				for (int y = rect.Top; y < rect.Bottom; y++)
				{
					if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
					{
						count++;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Counts the pixels inside rect that differ between the two bitmaps.
		/// </summary>
		public static int Differences(Bitmap one, Bitmap other, Rectangle rect)
		{
			int count = 0;
			for (int x = rect.Left; x < rect.Right; x++)
			{
				for (int y = rect.Top; y < rect.Bottom; y++)
				{
					if (one.GetPixel(x, y).ToArgb() != other.GetPixel(x, y).ToArgb())
					{
						count++;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Counts the pixels inside rect that a text paints: those that change when paintIn gives
		/// the text color instead of the control's background colour. Only the text's own ink
		/// counts, however its glyphs are shaped and smoothed.
		/// </summary>
		public static int Ink(Control control, Action<Color> paintIn, Color color, Rectangle rect)
		{
			paintIn(control.BackColor);
			Bitmap hidden = Draw(control);
			paintIn(color);
			return Differences(hidden, Draw(control), rect);
		}
	}
}
