/*
 * Builds a window whose controls are all created on one SPContainer wrapped around a PictureBox
 * that fills the form. Building_Start is called first. Every control is then constructed against
 * the container and given its text, position and size. Two controls are put under a parent by
 * adding their cEle to that parent's lstEle. The container's full and visible areas are set just
 * before Building_Complete, and Application.Run then shows the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SPObjects;

using Button = SPObjects.Button;
using CheckBox = SPObjects.CheckBox;
using GroupBox = SPObjects.GroupBox;
using Label = SPObjects.Label;
using ListBox = SPObjects.ListBox;
using Panel = SPObjects.Panel;
using ProgressBar = SPObjects.ProgressBar;

namespace SPObjectsExample
{
	// one of each SPObjects control, drawn by one SPContainer into one PictureBox
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Form form = new Form();
			form.Text = "SPObjects Example";
			form.ClientSize = new Size(320, 420);
			PictureBox pic = new PictureBox();
			pic.Dock = DockStyle.Fill;
			form.Controls.Add(pic);

			SPContainer SPContainer = new SPContainer(ref pic);
			SPContainer.Building_Start();

			Label lbl = new Label(ref SPContainer);
			lbl.Text = "SPObjects: one of each control";
			lbl.Location = new Point(10, 10);
			lbl.Size = new Size(280, 20);

			ProgressBar prb = new ProgressBar(ref SPContainer);
			prb.Max = 100;
			prb.Location = new Point(140, 40);
			prb.Size = new Size(150, 25);

			Button btn = new Button(ref SPContainer);
			btn.Text = "Advance";
			btn.Location = new Point(10, 40);
			btn.Size = new Size(120, 25);
			// Each click adds 10 and wraps modulo 110, so the bar steps 0, 10, …, 100 and then 100
			// + 10 = 110 gives 0 again.
			btn.MouseClick = (sender, e) => prb.Value = (prb.Value + 10) % 110;

			CheckBox chx = new CheckBox(ref SPContainer);
			chx.Text = "CheckBox";
			chx.Location = new Point(10, 75);
			chx.Size = new Size(150, 25);

			numericUpDown nud = new numericUpDown(ref SPContainer);
			nud.Heading = "numericUpDown:";
			nud.Location = new Point(10, 110);
			nud.Size = new Size(200, 20);
			nud.Value = 42;

			Textbox txt = new Textbox(ref SPContainer);
			txt.Text = "Textbox";
			txt.Location = new Point(10, 140);
			txt.Size = new Size(200, 20);

			ListBox lbx = new ListBox(ref SPContainer);
			for (int i = 1; i <= 20; i++)
				lbx.Items.Add("Item " + i);
			lbx.Location = new Point(10, 170);
			lbx.Size = new Size(200, 80);

			Panel pnl = new Panel(ref SPContainer);
			pnl.BackColor = Color.LightYellow;
			pnl.Location = new Point(10, 260);
			pnl.Size = new Size(280, 50);
			// The label is still constructed on the container. Its cEle is then added to the
			// panel's lstEle, and its Location is set only after that.
			Label lblInPanel = new Label(ref SPContainer);
			lblInPanel.Text = "Label in a Panel";
			lblInPanel.Size = new Size(200, 20);
			pnl.cEle.lstEle.Add(ref lblInPanel.cEle);
			lblInPanel.Location = new Point(10, 15);

			GroupBox grb = new GroupBox(ref SPContainer);
			grb.Text = "GroupBox";
			grb.Location = new Point(10, 320);
			grb.Size = new Size(280, 70);
			Button btnInGroupBox = new Button(ref SPContainer);
			btnInGroupBox.Text = "Button in a GroupBox";
			btnInGroupBox.Size = new Size(200, 25);
			// The same pattern as the panel puts this button under the group box: its cEle is
			// added to grb.cEle.lstEle before its Location is set.
			grb.cEle.lstEle.Add(ref btnInGroupBox.cEle);
			btnInGroupBox.Location = new Point(20, 30);

			getPoint gpt = new getPoint(ref SPContainer);
			gpt.Text = "getPoint";
			gpt.Location = new Point(10, 400);
			gpt.Width = 280;

			getSize gsz = new getSize(ref SPContainer);
			gsz.Text = "getSize";
			// Each of these three controls is placed 10 pixels below the Bottom of the one before
			// it, so they stack downward from y = 400.
			gsz.Location = new Point(10, gpt.Bottom + 10);
			gsz.Width = 280;

			getRectangle grc = new getRectangle(ref SPContainer);
			grc.Text = "getRectangle";
			grc.Location = new Point(10, gsz.Bottom + 10);
			grc.Width = 280;

			// The area is 10 pixels taller than the bottom of the last control, so it covers every
			// control, including those below the 420-pixel client height.
			SPContainer.recSPArea = new Rectangle(0, 0, 320, grc.Bottom + 10);
			// The visible rectangle takes the PictureBox's size as it is at this point.
			SPContainer.recVisible = new Rectangle(0, 0, pic.Width, pic.Height);
			SPContainer.Building_Complete();

			Application.Run(form);
		}
	}
}
