using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Dratalin.HMI.Tests
{
	public class PercentBarChartTests
	{
		/// <summary>
		/// Pixels of the two bar colours: labels on the bars take some away.
		/// </summary>
		private static int BarPixels(Bitmap bitmap)
		{
			Rectangle all = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			return Painting.Count(bitmap, Color.Red, all) + Painting.Count(bitmap, Color.RoyalBlue, all);
		}

		[Fact]
		public void OneThreeDrawsQuarterAndThreeQuarterBarsWithTheirPercentages()
		{
			PercentBarChart chart = new PercentBarChart();
			chart.Bounds = new Rectangle(0, 0, 150, 150);
			chart.Values = new double[] {1, 3};
			using (Form form = Painting.Show(chart))
			{
				// The chart area is 148 px high inside the border: bars of 37 and 111 px standing
				// on its bottom edge.
				Bitmap bitmap = Painting.Draw(chart);
				Assert.Equal(37, Painting.Count(bitmap, Color.Red, new Rectangle(10, 75, 1, 75)));
				Assert.Equal(111, Painting.Count(bitmap, Color.RoyalBlue, new Rectangle(85, 20, 1, 130)));

				// The percentages paint exactly as the labels "25%" and "75%" do.
				int percentages = BarPixels(bitmap);
				chart.ShowPercentValues = false;
				Assert.True(BarPixels(Painting.Draw(chart)) > percentages);
				chart.DataLabels = new string[] {"25%", "75%"};
				chart.ShowDataLabels = true;
				Assert.Equal(percentages, BarPixels(Painting.Draw(chart)));
			}
		}

		[Fact]
		public void DataLabelsAndValuesShowWhenAsked()
		{
			PercentBarChart chart = new PercentBarChart();
			chart.Bounds = new Rectangle(0, 0, 150, 150);
			chart.ShowPercentValues = false;
			chart.Values = new double[] {1, 3};
			using (Form form = Painting.Show(chart))
			{
				int bare = BarPixels(Painting.Draw(chart));

				// The values paint exactly as the labels "1" and "3" do.
				chart.ShowValues = true;
				int values = BarPixels(Painting.Draw(chart));
				Assert.True(values < bare);
				chart.ShowValues = false;
				chart.DataLabels = new string[] {"1", "3"};
				Assert.Equal(bare, BarPixels(Painting.Draw(chart)));
				chart.ShowDataLabels = true;
				Assert.Equal(values, BarPixels(Painting.Draw(chart)));

				// A bar beyond DataLabels goes without a data label.
				chart.DataLabels = new string[] {"1"};
				int first = BarPixels(Painting.Draw(chart));
				Assert.True(first > values && first < bare);
			}
		}
	}
}
