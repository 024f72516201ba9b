using System.Windows.Forms;

namespace Dratalin.HMI
{
	/// <summary>
	/// A part of a control, such as its scale or caption, that repaints its owner when changed.
	/// </summary>
	public class ViComponent
	{
		protected Control m_controlRef;

		/// <summary>
		/// The control that owns this part.
		/// </summary>
		public Control ControlRef
		{
			get { return m_controlRef; }
			set { m_controlRef = value; }
		}

		/// <summary>
		/// Asks the owning RotaryMeter to repaint; does nothing while no meter owns this part.
		/// </summary>
		protected void NotifyControl()
		{
			RotaryMeter meter = m_controlRef as RotaryMeter;
			if (meter != null)
			{
				meter.SubComponentChanged(GetType());
			}
		}
	}
}
