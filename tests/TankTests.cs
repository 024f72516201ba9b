using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Dratalin.HMI.Tests
{
	public class TankTests
	{
		/// <summary>
		/// The left wall of the tank or thermometer bar: the first column black down three rows at a
		/// third of the height.
		/// </summary>
		internal static int Wall(Bitmap bitmap)
		{
			int y = bitmap.Height / 3;
			int x = 1;
			while (!(IsBlack(bitmap, x, y) && IsBlack(bitmap, x, y + 1) && IsBlack(bitmap, x, y + 2)))
			{
				x++;
			}
			return x;
		}

		/// <summary>
		/// The rows of the first count major ticks from the top, black where they end two pixels
		/// left of the wall and three pixels further left.
		/// </summary>
		internal static List<int> Ticks(Bitmap bitmap, int wall, int count)
		{
			List<int> rows = new List<int>();
			for (int y = 1; y < bitmap.Height && rows.Count < count; y++)
			{
				if (IsBlack(bitmap, wall - 2, y) && IsBlack(bitmap, wall - 5, y))
				{
					rows.Add(y);
				}
			}
			return rows;
		}

		static bool IsBlack(Bitmap bitmap, int x, int y)
		{
			return bitmap.GetPixel(x, y).ToArgb() == Color.Black.ToArgb();
		}

		/// <summary>
		/// The number of pixels in rect that are not the background colour.
		/// </summary>
		static int Ink(Bitmap bitmap, Color back, Rectangle rect)
		{
			return rect.Width * rect.Height - Painting.Count(bitmap, back, rect);
		}

		[Fact]
		public void FillMeetsTheScaleAtItsValueAndTheReadoutShowsIt()
		{
			Tank tank = new Tank();
			tank.Bounds = new Rectangle(0, 0, 100, 200);
			using (Form form = Painting.Show(tank))
			{
				tank.Value = 60;
				Bitmap bitmap = Painting.Draw(tank);
				int wall = Wall(bitmap);
				// 100, 80, 60, 40, 20 and 0 from the top
				List<int> ticks = Ticks(bitmap, wall, 6);
				Assert.Equal(6, ticks.Count);
				Assert.Equal(Color.Silver.ToArgb(), bitmap.GetPixel(wall + 10, ticks[2] - 8).ToArgb());
				Assert.Equal(Color.Aqua.ToArgb(), bitmap.GetPixel(wall + 10, ticks[2] + 8).ToArgb());
				// "100" beside the top tick has more ink than "0" beside the bottom one, each label
				// taken whole: half a step above and below its tick, left of the tick's start.
				Color back = tank.BackColor;
				Assert.True(Ink(bitmap, back, new Rectangle(1, ticks[0] - 12, wall - 9, 25)) > Ink(bitmap, back, new Rectangle(1, ticks[5] - 12, wall - 9, 25)));

				// "60.0" in the readout has more ink than "60"
				Rectangle readout = new Rectangle(1, 178, 98, 20);
				int shown = Ink(bitmap, back, readout);
				tank.DisplayValuePrecision = 0;
				int less = Ink(Painting.Draw(tank), back, readout);
				Assert.True(less > 0 && less < shown);
			}
		}

		[Fact]
		public void TankWidthFixesTheWidthOfTheFill()
		{
			Tank tank = new Tank();
			tank.Bounds = new Rectangle(0, 0, 100, 200);
			tank.Value = 100;
			using (Form form = Painting.Show(tank))
			{
				tank.TankWidth = 30;
				Bitmap bitmap = Painting.Draw(tank);
				Assert.Equal(28, Painting.Count(bitmap, Color.Aqua, new Rectangle(0, 100, 100, 1)));
			}
		}

		[Fact]
		public void CaptionShowsWhenVisible()
		{
			Tank tank = new Tank();
			tank.Bounds = new Rectangle(0, 0, 100, 200);
			tank.CaptionText = "Level";
			using (Form form = Painting.Show(tank))
			{
				// The caption's ink lies in the top half, wherever its glyphs end.
				Rectangle top = new Rectangle(0, 0, 100, 100);
				Action<Color> caption = delegate(Color c) { tank.CaptionColor = c; };
				Assert.Equal(0, Painting.Ink(tank, caption, Color.Black, top));
				tank.CaptionVisible = true;
				Assert.True(Painting.Ink(tank, caption, Color.Black, top) > 20);
			}
		}

		[Fact]
		public void ValueClampsScalarsAveragesArraysAndFollowsALoweredMaximum()
		{
			Tank tank = new Tank();
			tank.Bounds = new Rectangle(0, 0, 100, 200);
			using (Form form = Painting.Show(tank))
			{
				tank.Value = 150;
				Assert.Equal(100.0, (double)tank.Value);
				tank.Value = -5;
				Assert.Equal(0.0, (double)tank.Value);
				tank.Value = new int[] {10, 20, 60};
				Assert.Equal(30.0, (double)tank.Value);
				tank.Value = 80;
				tank.MaxValue = 50;
				Assert.Equal(50.0, (double)tank.Value);
			}
		}
	}
}
