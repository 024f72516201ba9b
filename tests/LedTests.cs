/*
 * Each test paints a Led on a shown form through the Painting helpers and checks pixels. The tests
 * cover the centre colour for each Value in both shapes, the background left in a round lamp's
 * corners, caption ink above the lamp, and OnText covering part of the lit lamp.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Dratalin.HMI.Tests
{
	public class LedTests
	{
		[Fact]
		public void ValueShowsOnOrOffColourAtTheCentreInBothShapes()
		{
			Led led = new Led();
			led.Bounds = new Rectangle(0, 0, 60, 60);
			using (Form form = Painting.Show(led))
			{
				led.OnColor = Color.Lime;
				led.OffColor = Color.Navy;
				foreach (Shape shape in new Shape[] {Shape.Circular, Shape.Rectangular})
				{
					led.Shape = shape;
					led.Value = true;
					// (30, 30) is the centre of the 60 by 60 control, inside the lamp in either
					// shape.
					Assert.Equal(Color.Lime.ToArgb(), Painting.Draw(led).GetPixel(30, 30).ToArgb());
					led.Value = false;
					Assert.Equal(Color.Navy.ToArgb(), Painting.Draw(led).GetPixel(30, 30).ToArgb());
				}
			}
		}

		[Fact]
		public void RoundLampLeavesItsCornersToTheBackground()
		{
			Led led = new Led();
			led.Bounds = new Rectangle(0, 0, 60, 60);
			led.BackColor = Color.White;
			led.OnColor = Color.Lime;
			led.Value = true;
			using (Form form = Painting.Show(led))
			{
				led.Shape = Shape.Rectangular;
				Assert.Equal(Color.Lime.ToArgb(), Painting.Draw(led).GetPixel(10, 10).ToArgb());
				led.Shape = Shape.Circular;
				// A pixel near the corner takes the lamp colour for the square lamp but the
				// background colour for the round one.
				Assert.Equal(Color.White.ToArgb(), Painting.Draw(led).GetPixel(10, 10).ToArgb());
			}
		}

		[Fact]
		public void CaptionShowsAboveTheLamp()
		{
			Led led = new Led();
			led.Bounds = new Rectangle(0, 0, 60, 80);
			led.BackColor = Color.White;
			led.CaptionColor = Color.Blue;
			led.CaptionText = "Pump";
			using (Form form = Painting.Show(led))
			{
				// The caption's ink lies in the top half, wherever its glyphs end.
				Rectangle top = new Rectangle(0, 0, 60, 40);
				Action<Color> caption = delegate(Color c) { led.CaptionColor = c; };
				// The caption text is set but hidden, so no blue ink appears in the top half.
				Assert.Equal(0, Painting.Ink(led, caption, Color.Blue, top));
				led.CaptionVisible = true;
				Assert.True(Painting.Ink(led, caption, Color.Blue, top) > 20);
			}
		}

		[Fact]
		public void OnTextShowsOnTheLitLampWhenVisible()
		{
			Led led = new Led();
			led.Bounds = new Rectangle(0, 0, 80, 80);
			led.Shape = Shape.Rectangular;
			led.OnColor = Color.Lime;
			led.Value = true;
			using (Form form = Painting.Show(led))
			{
				Rectangle lamp = new Rectangle(20, 20, 40, 40);
				// Without OnText, the 40 by 40 square at the centre is entirely lime: 1600 pixels.
				Assert.Equal(40 * 40, Painting.Count(Painting.Draw(led), Color.Lime, lamp));
				led.OnText.Visible = true;
				// Once the on text is shown, it covers more than 20 of those pixels.
				Assert.True(Painting.Count(Painting.Draw(led), Color.Lime, lamp) < 40 * 40 - 20);
			}
		}
	}
}
