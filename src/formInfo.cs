/*
 * Shows a borderless summary window after a recording, with the frame rate, time and filename
 * drawn through an SPContainer that wraps a picture box filling the form. The constructor only
 * creates and styles the controls. Layout, the background bitmap and centring happen once, on
 * first activation. Pressing the heading starts a timer that moves the form with the cursor until
 * the button is released. Ok disposes the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SPObjects;

using Label = SPObjects.Label;
using Button = SPObjects.Button;

namespace ElviLix
{
	public class formInfo : Form
	{
		PictureBox pic = new PictureBox();
		SPContainer SPContainer = null;

		/// <summary>
		/// Mouse position at the heading press, subtracted on each tick so the grabbed point stays
		/// under the cursor.
		/// </summary>
		Point ptGrab = default(Point);

		Timer tmrGrab = new Timer();

		Label lblHeading = null;
		Label lblFrameRate = null;
		Label lblTime = null;
		Label lblFilename = null;

		Button btnOk = null;

		classRecordingInfo cRecInfo = null;

		bool bolActivated = false;


		public formInfo(classRecordingInfo cRecInfo)
		{
			this.cRecInfo = cRecInfo;

			FormBorderStyle = FormBorderStyle.None;
			Controls.Add(pic);
			pic.Dock = DockStyle.Fill;

			// At 100 ms, a drag repositions the form at most ten times per second.
			tmrGrab.Interval = 100;
			tmrGrab.Tick += TmrGrab_Tick;


			SPContainer = new SPContainer(ref pic);
			lblHeading = new Label(ref SPContainer);
			lblHeading.Text = "Recording Finished";
			lblHeading.Font = new Font("Caveat", 14);
			lblHeading.MouseDown = lblHeading_MouseDown;
			lblHeading.MouseUp = lblHeading_MouseUp;

			lblFrameRate = new Label(ref SPContainer);
			lblFrameRate.AutoSize = true;
			lblFrameRate.Text = "Frame Rate:" + cRecInfo.FrameRate;

			lblTime = new Label(ref SPContainer);
			lblTime.AutoSize=true;
			lblTime.Text = cRecInfo.Time;

			lblFilename = new Label(ref SPContainer);

			lblFilename.Text = "Filename:" + cRecInfo.filename;
			lblFilename.AutoSize = true;

			btnOk = new Button(ref SPContainer);
			btnOk.Text = "Ok";
			btnOk.AutoSize = true;
			btnOk.MouseClick = btnOk_MouseClick;


			lblFrameRate.Font = lblTime.Font = lblFilename.Font = btnOk.Font = new Font("mongolian baiti", 12);

			lblFrameRate.Height = lblTime.Height = lblFilename.Height = btnOk.Height = 14;

			SPContainer.BackColor = Color.White; 
			SPContainer.ForeColor =  lblHeading.BackColor = Color.DarkBlue;
			lblHeading.ForeColor = Color.White;

			Activated += FormInfo_Activated;
			
		}


		private void TmrGrab_Tick(object sender, EventArgs e)
		{
			// Example: a press at (30,5) with the cursor at (500,300) places the form at
			// (470,295).
			Location = new System.Drawing.Point(System.Windows.Forms.Cursor.Position.X - ptGrab.X, System.Windows.Forms.Cursor.Position.Y - ptGrab.Y);
		}


		bool Grab
		{
			get
			{
				return tmrGrab.Enabled;
			}

			set
			{
				tmrGrab.Enabled = value;
			}
		}

		private void FormInfo_Activated(object sender, EventArgs e)
		{
			// Later activations, such as refocusing, would otherwise redo the layout and rebuild
			// the background.
			if (bolActivated)
				return;

			Width = 1000;
			lblHeading.Location = new System.Drawing.Point(0, 0);

			lblHeading.Height = TextRenderer.MeasureText(lblHeading.Text, lblHeading.Font).Height;

			lblHeading.Width = Width;

			lblFrameRate.Location = new System.Drawing.Point(2, lblHeading.Bottom);
			lblTime.Location = new System.Drawing.Point(lblFrameRate.Left, lblFrameRate.Bottom);
			lblFilename.Location = new System.Drawing.Point(lblFrameRate.Left, lblTime.Bottom);

			// Right-aligns the button with the same 2-pixel margin the labels use on the left: x =
			// 1000 - 2 - button width.
			btnOk.Location = new System.Drawing.Point(Width-lblFrameRate.Left-btnOk.Width, lblFilename.Bottom);

			// Sizes the form to end 2 pixels below the button.
			Height = btnOk.Bottom+lblFrameRate.Left;

			SPContainer.recVisible = SPContainer.recSPArea = new Rectangle(0, 0, Width, Height);

			Bitmap bmp = new Bitmap(Width, Height);

			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.FillRectangle(Brushes.White, new RectangleF(0, 0, Width, Height));
				// Width-1 and Height-1 keep the border's right and bottom edges inside the bitmap.
				g.DrawRectangle(Pens.DarkBlue, new Rectangle(0, 0, Width-1, Height-1));
			}

			SPContainer.BackgroundImage = bmp;

			// Called only after the areas and the background image are set.
			SPContainer.Building_Complete();

			bolActivated = true;

			// Centring runs last because it depends on the final Width and Height.
			Location = new Point((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - Width) / 2,
				(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - Height) / 2);

		}


		private void lblHeading_MouseDown(object sender, MouseEventArgs e)
		{
			Grab = true;

			ptGrab = new System.Drawing.Point(e.X, e.Y);
		}


		private void lblHeading_MouseUp(object sender, EventArgs e)
		{
			Grab = false;
		}


		private void btnOk_MouseClick(object sender, EventArgs e)
		{
			Dispose();
		}
	}
}
