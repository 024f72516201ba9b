using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Dratalin.HMI.Tests
{
	public class RotaryMeterTests
	{
		// Meters 120x226 (Vertical) and 238x80 (Horizontal) give a scale 200 px long from 13 to
		// 212 down the rows, or from 19 to 218 across the columns, with its middle, where the
		// pointer is, 100 px from its start and major ticks 40 px apart.

		/// <summary>
		/// Where the scale starts: rows for a vertical scale, columns otherwise.
		/// </summary>
		static int First(bool rows)
		{
			return rows ? 13 : 19;
		}

		/// <summary>
		/// Positions along the scale where the line 6 px in from its edge has the colour: black
		/// for major ticks, red for the pointer (minor ticks are too short to reach it).
		/// </summary>
		static List<int> Marks(Bitmap b, bool rows, Color color)
		{
			List<int> marks = new List<int>();
			for (int a = First(rows); a < First(rows) + 200; a++)
			{
				Color p = rows ? b.GetPixel(19, a) : b.GetPixel(a, 19);
				if (p.ToArgb() == color.ToArgb())
				{
					marks.Add(a);
				}
			}
			return marks;
		}

		/// <summary>
		/// The whole tick labels (drawn in blue) as {centre along the scale, width in pixels}; a
		/// label whose ink touches either end of the scale is cut there and left out.
		/// </summary>
		static List<int[]> Labels(Bitmap b, bool rows)
		{
			List<int[]> labels = new List<int[]>();
			int start = -1, last = -1, left = int.MaxValue, right = -1;
			int end = First(rows) + 199;
			for (int a = First(rows); a <= end; a++)
			{
				for (int c = 0; c < (rows ? b.Width : b.Height); c++)
				{
					Color p = rows ? b.GetPixel(c, a) : b.GetPixel(a, c);
					if (p.B - p.R > 60)
					{
						if (start < 0)
						{
							start = a;
						}
						last = a;
						left = Math.Min(left, rows ? c : a);
						right = Math.Max(right, rows ? c : a);
					}
				}
				// A label ends after a gap wider than the one between its digits, or at the end of
				// the scale.
				if (start >= 0 && (a - last > 4 || a == end))
				{
					if (start > First(rows) && last < end)
					{
						labels.Add(new int[] {(start + last) / 2, right - left + 1});
					}
					start = -1;
					left = int.MaxValue;
					right = -1;
				}
			}
			return labels;
		}

		/// <summary>
		/// What the control shows on the screen.
		/// </summary>
		static Bitmap Screen(Control control)
		{
			Bitmap bitmap = new Bitmap(control.Width, control.Height);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.CopyFromScreen(control.PointToScreen(Point.Empty), Point.Empty, control.Size);
			}
			return bitmap;
		}

		[Fact]
		public void ValueSitsAtThePointerAmongItsLabelsInBothOrientations()
		{
			foreach (Orientation orientation in new Orientation[] {Orientation.Horizontal, Orientation.Vertical})
			{
				bool rows = orientation == Orientation.Vertical;
				int middle = First(rows) + 100;
				// Smaller values lie down the scale for rows and to the left otherwise.
				int down = rows ? 1 : -1;
				RotaryMeter meter = new RotaryMeter();
				meter.Orientation = orientation;
				meter.Bounds = rows ? new Rectangle(0, 0, 120, 226) : new Rectangle(0, 0, 238, 80);
				meter.RotaryScale.TickLabelColor = Color.Blue;
				using (Form form = Painting.Show(meter))
				{
					meter.Value = 23;
					Bitmap b = Painting.Draw(meter);
					List<int> pointer = Marks(b, rows, Color.Red);
					Assert.InRange(pointer.Count, 2, 3);
					Assert.InRange(pointer[0], middle - 1, middle);
					// The 20 tick is 0.3 of a step below the pointer and the 30 tick 0.7 above it.
					List<int> ticks = Marks(b, rows, Color.Black);
					Assert.Contains(middle + 12 * down, ticks);
					Assert.Contains(middle - 28 * down, ticks);
					// The 0 label, the only one-digit label, sits two steps below the 20 tick.
					int[] narrowest = null;
					int widest = 0;
					foreach (int[] label in Labels(b, rows))
					{
						if (narrowest == null || label[1] < narrowest[1])
						{
							narrowest = label;
						}
						widest = Math.Max(widest, label[1]);
					}
					Assert.True(narrowest[1] * 3 < widest * 2);
					Assert.InRange(narrowest[0], middle + 92 * down - 3, middle + 92 * down + 3);
					// Below zero the scale rounds down too: at -29 the -30 tick is 0.1 of a step
					// below the pointer, and the ticks and labels run from -50 to -10.
					meter.Value = -29;
					b = Painting.Draw(meter);
					List<int> expected = new List<int>();
					for (int k = -2; k <= 2; k++)
					{
						expected.Add(middle + 4 * down + 40 * k);
					}
					Assert.Equal(expected, Marks(b, rows, Color.Black));
					List<int[]> labels = Labels(b, rows);
					Assert.Equal(5, labels.Count);
					for (int i = 0; i < 5; i++)
					{
						Assert.InRange(labels[i][0], expected[i] - 3, expected[i] + 3);
					}
					meter.RotaryScale.TickLabelsVisible = false;
					Assert.Empty(Labels(Painting.Draw(meter), rows));
				}
			}
		}

		[Fact]
		public void EvenTickCountAlsoPutsTheValueAtThePointer()
		{
			RotaryMeter meter = new RotaryMeter();
			meter.Orientation = Orientation.Vertical;
			meter.Bounds = new Rectangle(0, 0, 120, 226);
			meter.RotaryScale.MajorTickCount = 4;
			using (Form form = Painting.Show(meter))
			{
				meter.Value = 23;
				// Steps of 50 px: the 20 tick is 15 px below the pointer.
				Assert.Contains(113 + 15, Marks(Painting.Draw(meter), true, Color.Black));
			}
		}

		[Fact]
		public void CaptionAndReadoutShowWhenVisible()
		{
			RotaryMeter meter = new RotaryMeter();
			meter.Bounds = new Rectangle(0, 0, 156, 68);
			meter.Caption.Text = "Flow";
			meter.Value = 23;
			using (Form form = Painting.Show(meter))
			{
				// The caption's ink lies in the top half and the readout's in the bottom half,
				// wherever their glyphs end.
				Rectangle top = new Rectangle(0, 0, 156, 34);
				Rectangle bottom = new Rectangle(0, 34, 156, 34);
				Action<Color> caption = delegate(Color c) { meter.Caption.Color = c; };
				Action<Color> readout = delegate(Color c) { meter.DisplayValue.Color = c; };
				Assert.Equal(0, Painting.Ink(meter, caption, Color.Black, top));
				Assert.Equal(0, Painting.Ink(meter, readout, Color.Black, bottom));
				meter.Caption.Visible = true;
				meter.DisplayValue.Visible = true;
				Assert.True(Painting.Ink(meter, caption, Color.Black, top) > 20);
				int shown = Painting.Ink(meter, readout, Color.Black, bottom);
				Assert.True(shown > 20);
				// "23.0" has more ink than "23".
				meter.DisplayValue.Precision = 0;
				Assert.True(Painting.Ink(meter, readout, Color.Black, bottom) < shown - 5);
			}
		}

		[Fact]
		public void ChangesShowOnScreenWithoutRefresh()
		{
			RotaryMeter meter = new RotaryMeter();
			meter.Bounds = new Rectangle(0, 0, 120, 160);
			meter.Caption.Visible = true;
			using (Form form = Painting.Show(meter))
			{
				Rectangle top = new Rectangle(2, 2, 116, 10);
				Rectangle scale = new Rectangle(20, 40, 80, 100);
				Bitmap before = Screen(meter);
				meter.RotaryScale.MajorTickIncrement = 20;
				Bitmap increment = Screen(meter);
				Assert.True(Painting.Differences(before, increment, scale) > 20);
				meter.Caption.Text = "Flow";
				Bitmap caption = Screen(meter);
				Assert.True(Painting.Differences(increment, caption, top) > 20);
				// A new Value only invalidates; it shows once the form handles its paint.
				meter.Value = 23;
				Application.DoEvents();
				Assert.True(Painting.Differences(caption, Screen(meter), scale) > 20);
			}
		}
	}
}
