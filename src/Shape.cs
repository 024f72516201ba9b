using System.Windows.Forms;


namespace Dratalin.HMI
{
	/// <summary>
	/// Various GUI definitions
	/// </summary>
	public enum Shape {Circular, Rectangular};
	public enum CaptionPlacement {Top, Bottom};
	public enum Orientation {Horizontal, Vertical};
	public enum AxisPlacement {Left};
	/// <summary>
	/// The value is the number of digit positions of a LedDisplay.
	/// </summary>
	public enum Resolution {Three = 3, ThreeAndHalf = 4, FourAndHalf = 5, FiveAndHalf = 6, SixAndHalf = 7, SevenAndHalf = 8};
}
