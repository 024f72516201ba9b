/*
 * Checks how Thermometer paints its bar and alarm zones and how it clamps Value. Each test builds
 * a 0 to 100 scale with Make, shows it through Painting.Show and draws it with Painting.Draw.
 * TankTests.Wall and TankTests.Ticks then find the bar's wall and the eleven major tick rows, top
 * tick first. Row picks sample rows between those ticks.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Dratalin.HMI.Tests
{
	public class ThermometerTests
	{
		/// <summary>
		/// A thermometer with a tick every 10 and no minor ticks, the low alarm below 30 and the
		/// high alarm above 70.
		/// </summary>
		static Thermometer Make(bool alarms)
		{
			Thermometer thermometer = new Thermometer();
			thermometer.Bounds = new Rectangle(0, 0, 80, 250);
			thermometer.MajorTickCount = 10;
			thermometer.MinorTickCount = 0;
			thermometer.LowAlarmValue = 30;
			thermometer.HighAlarmValue = 70;
			thermometer.LowAlarmEnable = alarms;
			thermometer.HighAlarmEnable = alarms;
			return thermometer;
		}

		/// <summary>
		/// The row halfway between the ticks of value and value + 10.
		/// </summary>
		static int Row(List<int> ticks, int value)
		{
			// Ticks run from 100 at index 0 down to 0 at index 10, so value 80 averages ticks[2]
			// and ticks[1], the 80 and 90 rows. Integer division treats 45 like 40, and values of
			// 100 or more index past the list.
			return (ticks[10 - value / 10] + ticks[9 - value / 10]) / 2;
		}

		[Fact]
		public void BarRisesToItsValueOnTheScale()
		{
			Thermometer thermometer = Make(false);
			using (Form form = Painting.Show(thermometer))
			{
				thermometer.Value = 60;
				Bitmap bitmap = Painting.Draw(thermometer);
				int wall = TankTests.Wall(bitmap);
				List<int> ticks = TankTests.Ticks(bitmap, wall, 11);
				Assert.Equal(11, ticks.Count);
				// ticks[4] is the 60 tick. Aqua fills the column just below it and silver, the
				// empty tube, lies 3 rows above, so the bar's top meets the value.
				Assert.True(Painting.Count(bitmap, Color.Aqua, new Rectangle(wall + 8, ticks[4], 1, 4)) > 0);
				Assert.Equal(Color.Silver.ToArgb(), bitmap.GetPixel(wall + 8, ticks[4] - 3).ToArgb());
			}
		}

		[Fact]
		public void AlarmZonesColourTheBarAndBandTheScale()
		{
			Thermometer thermometer = Make(true);
			using (Form form = Painting.Show(thermometer))
			{
				thermometer.Value = 90;
				Bitmap bitmap = Painting.Draw(thermometer);
				int wall = TankTests.Wall(bitmap);
				List<int> ticks = TankTests.Ticks(bitmap, wall, 11);
				// 10 lies below the low alarm at 30, 50 between the alarms and 80 above the high
				// alarm at 70. The band left of the wall is coloured only in the alarm zones.
				int[] values = {10, 50, 80};
				Color[] bar = {Color.Lime, Color.Aqua, Color.Red};
				Color[] band = {Color.Lime, thermometer.BackColor, Color.Red};
				for (int i = 0; i < 3; i++)
				{
					int y = Row(ticks, values[i]);
					Assert.True(Painting.Count(bitmap, bar[i], new Rectangle(wall + 8, y - 2, 1, 4)) > 0);
					Assert.Equal(band[i].ToArgb(), bitmap.GetPixel(wall - 3, y).ToArgb());
				}
			}
		}

		[Fact]
		public void QuickDrawModeFillsTheZonesWhole()
		{
			Thermometer thermometer = Make(true);
			thermometer.QuickDrawMode = true;
			using (Form form = Painting.Show(thermometer))
			{
				thermometer.Value = 90;
				Bitmap bitmap = Painting.Draw(thermometer);
				int wall = TankTests.Wall(bitmap);
				List<int> ticks = TankTests.Ticks(bitmap, wall, 11);
				int[] values = {10, 50, 80};
				Color[] bar = {Color.Lime, Color.Aqua, Color.Red};
				for (int i = 0; i < 3; i++)
				{
					// In quick draw mode, each sampled 6-row window is entirely its zone colour.
					Assert.Equal(6, Painting.Count(bitmap, bar[i], new Rectangle(wall + 8, Row(ticks, values[i]) - 3, 1, 6)));
				}
				thermometer.Value = 50;
				bitmap = Painting.Draw(thermometer);
				Assert.Equal(Color.Aqua.ToArgb(), bitmap.GetPixel(wall + 8, Row(ticks, 40)).ToArgb());
				Assert.Equal(Color.Silver.ToArgb(), bitmap.GetPixel(wall + 8, Row(ticks, 80)).ToArgb());
			}
		}

		[Fact]
		public void ValueClampsScalarsAveragesArraysAndFollowsALoweredMaximum()
		{
			Thermometer thermometer = Make(false);
			using (Form form = Painting.Show(thermometer))
			{
				thermometer.Value = 150;
				Assert.Equal(100.0, (double)thermometer.Value);
				thermometer.Value = -5;
				Assert.Equal(0.0, (double)thermometer.Value);
				thermometer.Value = new int[] {10, 20, 60};
				Assert.Equal(30.0, (double)thermometer.Value);
				// Lowering MaxValue below the stored 80 pulls Value down to the new maximum.
				thermometer.Value = 80;
				thermometer.MaxValue = 50;
				Assert.Equal(50.0, (double)thermometer.Value);
			}
		}
	}
}
