using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Dratalin.HMI.Tests
{
	public class PieChartTests
	{
		/// <summary>
		/// Lets a test click the pie as the mouse would.
		/// </summary>
		private class ClickablePieChart : PieChart
		{
			public void ClickAt(int x, int y)
			{
				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
			}
		}

		/// <summary>
		/// Pixels of the three slice colours: labels on the slices take some away.
		/// </summary>
		private static int SlicePixels(Bitmap bitmap)
		{
			Rectangle all = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			return Painting.Count(bitmap, Color.Red, all) + Painting.Count(bitmap, Color.RoyalBlue, all) + Painting.Count(bitmap, Color.Purple, all);
		}

		[Fact]
		public void OneOneTwoDrawsQuarterQuarterHalfSlicesWithTheirPercentages()
		{
			PieChart pie = new PieChart();
			pie.Bounds = new Rectangle(0, 0, 150, 150);
			pie.Values = new double[] {1, 1, 2};
			using (Form form = Painting.Show(pie))
			{
				// Points 60 px from the centre (75, 75), 5 degrees either side of each slice edge.
				Bitmap bitmap = Painting.Draw(pie);
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(135, 80).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(80, 135).ToArgb());
				Assert.Equal(Color.RoyalBlue.ToArgb(), bitmap.GetPixel(70, 135).ToArgb());
				Assert.Equal(Color.RoyalBlue.ToArgb(), bitmap.GetPixel(15, 80).ToArgb());
				Assert.Equal(Color.Purple.ToArgb(), bitmap.GetPixel(15, 70).ToArgb());
				Assert.Equal(Color.Purple.ToArgb(), bitmap.GetPixel(135, 70).ToArgb());

				// The percentages paint exactly as the labels "25%", "25%", "50%" do.
				int percentages = SlicePixels(bitmap);
				pie.ShowPercentValues = false;
				pie.DataLabels = new string[] {"25%", "25%", "50%"};
				Assert.True(SlicePixels(Painting.Draw(pie)) > percentages);
				pie.ShowDataLabels = true;
				Assert.Equal(percentages, SlicePixels(Painting.Draw(pie)));

				pie.Values = null;
				Assert.Equal(Color.Red.ToArgb(), Painting.Draw(pie).GetPixel(135, 80).ToArgb());
			}
		}

		[Fact]
		public void ClickRaisesSliceClickedWithTheSliceUnderItOnlyInsideThePie()
		{
			ClickablePieChart pie = new ClickablePieChart();
			pie.Bounds = new Rectangle(0, 0, 150, 150);
			pie.Values = new double[] {1, 1, 2};
			int clicks = 0;
			pie.SliceClicked += delegate(object sender, System.EventArgs e) { clicks++; };
			using (Form form = Painting.Show(pie))
			{
				// Painting lays out the pie the clicks are measured against: centre (75, 75),
				// slice 1 lower left, slice 2 the upper half.
				Painting.Draw(pie);
				pie.ClickAt(45, 105);
				Assert.Equal(1, clicks);
				Assert.Equal(1, pie.SliceIndex);
				pie.ClickAt(75, 30);
				Assert.Equal(2, clicks);
				Assert.Equal(2, pie.SliceIndex);
				// A corner of the control lies outside the pie.
				pie.ClickAt(5, 5);
				Assert.Equal(2, clicks);
				Assert.Equal(2, pie.SliceIndex);
			}
		}

		[Fact]
		public void CaptionShowsAboveThePie()
		{
			PieChart pie = new PieChart();
			pie.Bounds = new Rectangle(0, 0, 150, 150);
			pie.BackColor = Color.White;
			using (Form form = Painting.Show(pie))
			{
				Rectangle top = new Rectangle(2, 2, 146, 14);
				Assert.Equal(146 * 14, Painting.Count(Painting.Draw(pie), Color.White, top));
				pie.CaptionVisible = true;
				Assert.True(Painting.Count(Painting.Draw(pie), Color.White, top) < 146 * 14 - 20);
			}
		}
	}
}
