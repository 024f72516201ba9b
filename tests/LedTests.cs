using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Dratalin.HMI.Tests
{
	public class LedTests
	{
		[Fact]
		public void Probe()
		{
			Form form = new Form();
			Led led = new Led();
			led.Size = new Size(60, 60);
			form.Controls.Add(led);
			form.Show();
			led.OnColor = Color.Lime;
			led.Value = true;
			Bitmap bmp = new Bitmap(60, 60);
			led.DrawToBitmap(bmp, new Rectangle(0, 0, 60, 60));
			Assert.Equal(Color.Lime.ToArgb(), bmp.GetPixel(30, 30).ToArgb());
			form.Close();
		}
	}
}
