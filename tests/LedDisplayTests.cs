using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Dratalin.HMI.Tests
{
	public class LedDisplayTests
	{
		/// <summary>
		/// The characters the digits show, each followed by '.' when its decimal point is lit.
		/// </summary>
		private static string Digits(LedDisplay display)
		{
			string digits = "";
			foreach (object segment in (System.Array)typeof(LedDisplay).GetField("m_Segments", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(display))
			{
				digits += (string)segment.GetType().GetProperty("Value").GetValue(segment, null);
				if ((bool)segment.GetType().GetProperty("DecimalPoint").GetValue(segment, null))
				{
					digits += ".";
				}
			}
			return digits;
		}

		private static LedDisplay NewDisplay()
		{
			LedDisplay display = new LedDisplay();
			display.Bounds = new Rectangle(0, 0, 160, 60);
			return display;
		}

		[Fact]
		public void DecimalNegativeAndOverloadValuesFillTheFourDigits()
		{
			LedDisplay display = NewDisplay();
			using (Form form = Painting.Show(display))
			{
				display.Value = 12.34;
				Assert.Equal("12.34", Digits(display));
				display.Value = -1.5;
				Assert.Equal("-1.50", Digits(display));
				display.Value = 1234;
				Assert.Equal(" OL ", Digits(display));
				display.Value = -1000;
				Assert.Equal(" OL ", Digits(display));
			}
		}

		[Fact]
		public void ResolutionChangeGivesMoreDigitsAndReformatsTheValue()
		{
			LedDisplay display = NewDisplay();
			using (Form form = Painting.Show(display))
			{
				display.Value = 1234;
				display.Resolution = Resolution.FiveAndHalf;
				Assert.Equal("1234.00", Digits(display));
				// The sixth digit's cell, inside the border, shows its 0.
				Rectangle sixth = new Rectangle(132, 2, 26, 56);
				Assert.True(Painting.Count(Painting.Draw(display), Color.LimeGreen, sixth) > 0);
			}
		}

		[Fact]
		public void ShortValueBlanksLeadingDigitsAndTheirOldDecimalPoint()
		{
			LedDisplay display = NewDisplay();
			using (Form form = Painting.Show(display))
			{
				display.Value = 1.5;
				display.Precision = 1;
				Assert.Equal("1.500", Digits(display));
				display.Value = 5;
				Assert.Equal("  5.0", Digits(display));
			}
		}

		[Fact]
		public void LitSegmentsDrawInOnColourAndUnlitInOffColour()
		{
			LedDisplay display = NewDisplay();
			display.OnColor = Color.Red;
			display.OffColor = Color.Blue;
			using (Form form = Painting.Show(display))
			{
				// In the first digit's cell (2, 2, 39, 56) the middle segment crosses (18, 29), the
				// top one (18, 7), and the decimal point covers (37, 52); the next cell is 39 to the right.
				display.Value = -1.5;
				Bitmap bitmap = Painting.Draw(display);
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(18, 29).ToArgb());
				Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(18, 7).ToArgb());
				Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(37, 52).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(76, 52).ToArgb());
				// Hidden, the display does not paint on the Value change, so the next paint draws
				// only the segments over the last frame: the blank digit lights nothing.
				display.Visible = false;
				display.Value = 1234;
				bitmap = Painting.Draw(display);
				Rectangle first = new Rectangle(2, 2, 39, 56);
				Assert.Equal(0, Painting.Count(bitmap, Color.Red, first));
				Assert.True(Painting.Count(bitmap, Color.Blue, first) > 0);
				Assert.True(Painting.Count(bitmap, Color.Red, new Rectangle(41, 2, 39, 56)) > 0);
			}
		}

		[Fact]
		public void CaptionAndUnitsTextSetAfterVisibleShowAboveAndBelowTheDigits()
		{
			LedDisplay before = new LedDisplay();
			LedDisplay after = new LedDisplay();
			using (Form form = Painting.Show(before, after))
			{
				foreach (LedDisplay display in new LedDisplay[] {before, after})
				{
					display.Bounds = new Rectangle(0, 0, 200, 90);
					display.Value = 12.34;
				}
				before.CaptionText = "VOLTS";
				before.UnitsText = "mV";
				before.CaptionVisible = true;
				before.UnitsVisible = true;
				after.CaptionVisible = true;
				after.UnitsVisible = true;
				after.CaptionText = "VOLTS";
				after.UnitsText = "mV";
				// Set after Visible, the texts paint exactly as those set before: "VOLTS" in the
				// top half, "mV" in the bottom half.
				Assert.Equal(0, Painting.Differences(Painting.Draw(before), Painting.Draw(after), new Rectangle(0, 0, 200, 90)));
				Assert.True(Painting.Ink(after, delegate(Color c) { after.CaptionColor = c; }, Color.LimeGreen, new Rectangle(0, 0, 200, 45)) > 20);
				Assert.True(Painting.Ink(after, delegate(Color c) { after.UnitsColor = c; }, Color.LimeGreen, new Rectangle(0, 45, 200, 45)) > 20);
			}
		}
	}
}
