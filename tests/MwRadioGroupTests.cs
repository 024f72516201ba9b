/*
 * Checks that MwRadioGroup turns each item into a child MwRadioButton laid out across
 * NumberOfColumns and keeps SelectedIndex and the buttons' Checked state in step both ways. It
 * also checks that the arrow keys move focus and that a space on a button is reported as a tab
 * KeyPress on the group. Input is raised on the child buttons with MwRadioButtonTests.Raise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Dratalin.HMI.Tests
{
	public class MwRadioGroupTests
	{
		/// <summary>
		/// A 130x50 group of three items, A, B and C, in two columns.
		/// </summary>
		private static MwRadioGroup Group()
		{
			MwRadioGroup group = new MwRadioGroup();
			group.Bounds = new Rectangle(0, 0, 130, 50);
			// With two columns, A and B share the first row and C starts the second row under A,
			// as ItemsMakeButtonsInColumns asserts.
			group.NumberOfColumns = 2;
			group.Items.Add("A");
			group.Items.Add("B");
			group.Items.Add("C");
			return group;
		}

		[Fact]
		public void ItemsMakeButtonsInColumns()
		{
			MwRadioGroup group = Group();
			using (Form form = Painting.Show(group))
			{
				Assert.Equal(3, group.Controls.Count);
				Assert.Equal("C", group.Controls[2].Text);
				Assert.Equal(group.Controls[0].Top, group.Controls[1].Top);
				Assert.True(group.Controls[1].Left > group.Controls[0].Right);
				Assert.Equal(group.Controls[0].Left, group.Controls[2].Left);
				Assert.True(group.Controls[2].Top > group.Controls[0].Bottom);
			}
		}

		[Fact]
		public void SelectedIndexChecksItsButton()
		{
			MwRadioGroup group = Group();
			int changes = 0;
			group.SelectedIndexChanged += delegate { changes++; };
			using (Form form = Painting.Show(group))
			{
				group.SelectedIndex = 1;
				Assert.True(((MwRadioButton)group.Controls[1]).Checked);
				Assert.Equal(1, changes);
			}
		}

		[Fact]
		public void ClickOnAButtonSelectsItAlone()
		{
			MwRadioGroup group = Group();
			using (Form form = Painting.Show(group))
			{
				group.SelectedIndex = 1;
				// Clicking C unchecks B and moves SelectedIndex from 1 to 2.
				MwRadioButtonTests.Raise(group.Controls[2], "OnClick", EventArgs.Empty);
				Assert.False(((MwRadioButton)group.Controls[1]).Checked);
				Assert.True(((MwRadioButton)group.Controls[2]).Checked);
				Assert.Equal(2, group.SelectedIndex);
			}
		}

		[Fact]
		public void ArrowKeysMoveTheFocus()
		{
			MwRadioGroup group = Group();
			using (Form form = Painting.Show(group))
			{
				group.Controls[1].Focus();
				// Arrows step through the buttons in item order, not by grid position. Right from
				// B (index 1) reaches C on the next row, and Right from the last button leaves
				// focus where it is. Up from C returns to B without checking it.
				MwRadioButtonTests.Raise(group.Controls[1], "OnKeyDown", new KeyEventArgs(Keys.Right));
				Assert.True(group.Controls[2].Focused);
				MwRadioButtonTests.Raise(group.Controls[2], "OnKeyDown", new KeyEventArgs(Keys.Right));
				Assert.True(group.Controls[2].Focused);
				MwRadioButtonTests.Raise(group.Controls[2], "OnKeyDown", new KeyEventArgs(Keys.Up));
				Assert.True(group.Controls[1].Focused);
				Assert.False(((MwRadioButton)group.Controls[1]).Checked);
			}
		}

		[Fact]
		public void SpaceOnAButtonIsATabOnTheGroup()
		{
			MwRadioGroup group = Group();
			char pressed = 'x';
			group.KeyPress += delegate(object sender, KeyPressEventArgs e) { pressed = e.KeyChar; };
			using (Form form = Painting.Show(group))
			{
				MwRadioButtonTests.Raise(group.Controls[0], "OnKeyPress", new KeyPressEventArgs(' '));
				Assert.Equal('\t', pressed);
				Assert.True(((MwRadioButton)group.Controls[0]).Checked);
			}
		}
	}
}
