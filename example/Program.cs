/*
 * Builds one window holding one of each control in the library, each at a fixed position and with
 * sample values set, then runs the Windows Forms message loop on that window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dratalin.HMI;

namespace Dratalin.HMI.Example
{
	/// <summary>
	/// A form holding one of each control with sample values set.
	/// </summary>
	public class Program
	{
		/// <summary>
		/// Windows Forms needs the UI thread to run in a single-threaded apartment.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			Form form = new Form();
			form.Text = "Dratalin.HMI example";
			form.ClientSize = new Size(720, 420);

			Led led = new Led();
			led.Bounds = new Rectangle(10, 10, 60, 70);
			led.Shape = Shape.Circular;
			led.CaptionText = "Pump";
			led.CaptionVisible = true;
			led.Value = true;

			LedDisplay ledDisplay = new LedDisplay();
			ledDisplay.Bounds = new Rectangle(90, 10, 160, 90);
			ledDisplay.Value = 12.34;
			ledDisplay.CaptionVisible = true;
			ledDisplay.UnitsVisible = true;
			ledDisplay.CaptionText = "VOLTS";
			ledDisplay.UnitsText = "mV";

			MwRadioButton radioButton = new MwRadioButton();
			radioButton.Bounds = new Rectangle(270, 10, 120, 20);
			radioButton.Text = "Auto";
			radioButton.Checked = true;

			MwRadioGroup radioGroup = new MwRadioGroup();
			radioGroup.Bounds = new Rectangle(270, 40, 130, 50);
			radioGroup.NumberOfColumns = 2;
			radioGroup.Items.Add("Low");
			radioGroup.Items.Add("Mid");
			radioGroup.Items.Add("High");
			// Index 1 of the three items added above selects "Mid".
			radioGroup.SelectedIndex = 1;

			PercentBarChart barChart = new PercentBarChart();
			barChart.Bounds = new Rectangle(420, 10, 140, 140);
			// DrawChart divides each value by the total of 4, so the bars stand at 25% and 75% of
			// the chart area's height.
			barChart.Values = new double[] {1, 3};

			PieChart pieChart = new PieChart();
			pieChart.Bounds = new Rectangle(570, 10, 140, 140);
			// The total is 4, so the slices sweep 90, 90 and 180 degrees clockwise from the
			// positive x axis.
			pieChart.Values = new double[] {1, 1, 2};

			RotaryMeter rotaryMeter = new RotaryMeter();
			rotaryMeter.Bounds = new Rectangle(10, 170, 160, 80);
			rotaryMeter.DisplayValue.Visible = true;
			rotaryMeter.Value = -29;

			Tank tank = new Tank();
			tank.Bounds = new Rectangle(200, 170, 80, 200);
			tank.Value = 60;

			Thermometer thermometer = new Thermometer();
			thermometer.Bounds = new Rectangle(300, 170, 60, 200);
			thermometer.LowAlarmEnable = true;
			thermometer.HighAlarmEnable = true;
			thermometer.Value = 80;

			form.Controls.AddRange(new Control[] {led, ledDisplay, radioButton, radioGroup, barChart, pieChart, rotaryMeter, tank, thermometer});
			// Run returns only when the form is closed.
			Application.Run(form);
		}
	}
}
