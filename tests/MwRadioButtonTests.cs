/*
 * Checks how MwRadioButton reacts to clicks, key presses and direct setting of Checked: it checks
 * itself, unchecks only MwRadioButton siblings under the same parent, respects AutoCheck, and
 * draws its focus outline while it holds mouse capture. Each test builds buttons with Button and
 * puts them on a shown form through Painting.Show, so they have a parent and a handle. It then
 * drives input through Raise.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Dratalin.HMI.Tests
{
	public class MwRadioButtonTests
	{
		/// <summary>
		/// Calls a protected On* method of the control, as the framework does on input.
		/// </summary>
		internal static void Raise(Control control, string method, EventArgs e)
		{
			// GetMethod looks the name up on Control, so only Control's non-public instance
			// methods are found. Invoke still dispatches to the control's override, so
			// MwRadioButton's own handling runs as it would for real input.
			typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] {e});
		}

		private static MwRadioButton Button(string text, int y)
		{
			MwRadioButton button = new MwRadioButton();
			button.Text = text;
			// Distinct y values keep the buttons on one form from overlapping.
			button.Bounds = new Rectangle(0, y, 120, 20);
			return button;
		}

		[Fact]
		public void ClickSpaceOrEnterChecksItAndUnchecksItsSiblings()
		{
			MwRadioButton a = Button("A", 0);
			MwRadioButton b = Button("B", 30);
			int changes = 0;
			a.CheckedChanged += delegate { changes++; };
			using (Form form = Painting.Show(a, b))
			{
				Raise(a, "OnClick", EventArgs.Empty);
				Assert.True(a.Checked);
				Assert.Equal(1, changes);
				// A key other than space or Enter changes nothing.
				Raise(b, "OnKeyPress", new KeyPressEventArgs('x'));
				Assert.False(b.Checked);
				Raise(b, "OnKeyPress", new KeyPressEventArgs(' '));
				Assert.True(b.Checked);
				Assert.False(a.Checked);
				// The handler is on a alone. It fires once when the click checks a and once when
				// the space on b unchecks it.
				Assert.Equal(2, changes);
				Raise(a, "OnKeyPress", new KeyPressEventArgs('\r'));
				Assert.True(a.Checked);
				Assert.False(b.Checked);
			}
		}

		[Fact]
		public void ExclusionReachesOnlyMwRadioButtonSiblingsOfTheSameParent()
		{
			MwRadioButton a = Button("A", 0);
			RadioButton plain = new RadioButton();
			plain.Checked = true;
			Panel other = new Panel();
			MwRadioButton c = Button("C", 0);
			other.Controls.Add(c);
			c.Checked = true;
			using (Form form = Painting.Show(a, plain, other))
			{
				a.Checked = true;
				Assert.True(plain.Checked);
				Assert.True(c.Checked);
			}
			// A button with no parent has no siblings to uncheck.
			MwRadioButton alone = new MwRadioButton();
			alone.Checked = true;
			Assert.True(alone.Checked);
		}

		[Fact]
		public void ClickChangesNothingWithoutAutoCheck()
		{
			MwRadioButton a = Button("A", 0);
			a.AutoCheck = false;
			int changes = 0;
			a.CheckedChanged += delegate { changes++; };
			using (Form form = Painting.Show(a))
			{
				Raise(a, "OnClick", EventArgs.Empty);
				Raise(a, "OnKeyPress", new KeyPressEventArgs(' '));
				Assert.False(a.Checked);
				Assert.Equal(0, changes);
			}
		}

		[Fact]
		public void FocusedButtonPaintsItsOutlineThroughTheStandIn()
		{
			MwRadioButton a = Button("A", 0);
			using (Form form = Painting.Show(a))
			{
				Assert.True(a.Focus());
				Assert.True(a.Focused);
				// The outline is drawn through coredll while the button holds the mouse capture.
				int captures = 0;
				// The handler is attached after focusing, so only capture changes made while
				// drawing are counted.
				a.MouseCaptureChanged += delegate { captures++; };
				Painting.Draw(a);
				Assert.Equal(1, captures);
			}
		}

		[Fact]
		public void CheckSetsTheButtonFromAValue()
		{
			MwRadioButton a = Button("A", 0);
			using (Form form = Painting.Show(a))
			{
				a.Check(true);
				Assert.True(a.Checked);
				a.Check(EventArgs.Empty);
				Assert.True(a.Checked);
				a.Check(false);
				Assert.False(a.Checked);
			}
		}
	}
}
