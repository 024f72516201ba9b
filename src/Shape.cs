using System.Windows.Forms;


namespace Dratalin.HMI
{
	/// <summary>
	/// Various GUI definitions
	/// </summary>
	public enum Shape {Circular, Rectangular};
}
