/*
 * Runs a small borderless, draggable control panel for recording the screen: a heading, a
 * record/stop button, a pause button and a frame-rate spinner, all drawn through an SPContainer
 * laid over a docked picture box. Pressing record opens formScreenSelect modally, copies the
 * chosen rectangle and frame rate into classAVI_Writer and starts it; stop and pause also call
 * into that class. The eMode property holds the recording state: its setter swaps button bitmaps
 * and shows or hides the pause button, and the click handlers read it to decide what a press
 * means. Layout is built on first activation and again whenever the global hotkey makes the form
 * visible.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

using CSRegisterHotkey;
using SPObjects;

using ElviLix.Properties;

using Label = SPObjects.Label;
using Button = SPObjects.Button;


namespace ElviLix
{
	public partial class formGetIt : Form
	{
		#region variable declarations

		/// <summary>
		/// Set by the constructor to the most recently created form.
		/// </summary>
		public static formGetIt instance;

		/// <summary>
		/// Cached copies of the button images with their background made transparent; each is
		/// filled on first use by its matching property below.
		/// </summary>
		private Bitmap _bmpPause = null, _bmpPause_Highlight = null, _bmpRecord = null,
			_bmpRecord_Highlight = null, _bmpStop = null, _bmpStop_Highlight = null;


		enum enuMode { Idle, Capturing, Paused, _num }
		/// <summary>
		/// Starts at _num rather than Idle so that the first assignment of Idle in
		/// FormGetit_Activated passes the change check in the eMode setter and installs the record
		/// bitmaps.
		/// </summary>
		enuMode _eMode = enuMode._num;

		/// <summary>
		/// While enabled, moves the form to follow the cursor every 100 ms; this is how the
		/// borderless form is dragged by its heading.
		/// </summary>
		Timer tmrGrab = new Timer();
		/// <summary>
		/// Offset of the mouse within the heading at the left press; because the heading sits at
		/// (0,0) of a borderless form, it is also the offset from the form's top-left corner.
		/// </summary>
		Point _ptGrab = default(Point);
						
		ContextMenu cMnu = new ContextMenu();

		PictureBox pic = new PictureBox();
		SPContainer SPContainer = null;
		Label lblHeading = null;		
		Button btnPause = null, btnStartStop = null;
		numericUpDown nudFrameRate = null;

		bool bolActivated = false;

		
		#endregion


		public formGetIt()
		{
			instance = this;

			InitializeComponent();
			FormBorderStyle = FormBorderStyle.None;
			Controls.Add(pic);
			pic.Dock = DockStyle.Fill;

			// The container and every element created after it draw onto pic, so pic is added and
			// docked first.
			SPContainer = new SPContainer(ref pic);
			lblHeading = new Label(ref SPContainer);
			lblHeading.Text = "LANRANEX - Get-It";
			lblHeading.Font = new Font("Caveat", 14);
			lblHeading.MouseDown = lblHeading_MouseDown;
			lblHeading.MouseUp = lblHeading_MouseUp;

			cMnu.MenuItems.Add(new MenuItem("TopMost",mnuTopMost_Click));
			cMnu.MenuItems.Add(new MenuItem("quit",mnuQuit_Click));
			lblHeading.ContextMenu = cMnu;

			btnPause = new Button(ref SPContainer);
			// Hidden until capturing begins; the eMode setter shows it.
			btnPause.bmpDull = bmpPause;
			btnPause.bmpHighlight = bmpPause_Highlight;
			btnPause.Hide();
			btnPause.MouseClick = btnPause_Click;

			btnStartStop = new Button(ref SPContainer);
			btnStartStop.bmpDull = bmpRecord;
			btnStartStop.bmpHighlight = bmpRecord_Highlight;
			btnStartStop.MouseClick = btnStartStop_Click;

			// Min of 6 and Max of 50 keep the capture interval computed in Capture_Start between
			// 20 and 166 ms and its divisor non-zero.
			nudFrameRate = new numericUpDown(ref SPContainer);
			nudFrameRate.Heading = "Frame Rate:";
			nudFrameRate.Height = 12;
			nudFrameRate.Min = 6;
			nudFrameRate.Max = 50;
			nudFrameRate.Value = 10;				

			SPContainer.BackColor = Color.White;
			SPContainer.ForeColor = Color.DarkBlue;
			lblHeading.BackColor = Color.DarkBlue;
			lblHeading.ForeColor = Color.White;



			tmrGrab.Interval = 100;
			tmrGrab.Tick += TmrGrab_Tick;

			
			classAVI_Writer.tmrCapture.Tick += classAVI_Writer.TmrCapture_Tick;

			TopMost = false;

			classAVI_Writer.WorkingDirectory = Directory.GetCurrentDirectory();

			// Ctrl+Shift+Home, registered with this window's handle, calls eventToggleView to hide
			// or show the panel.
			HotKeyRegister.hotKey_Register(Handle, Keys.Home, KeyModifiers.Control | KeyModifiers.Shift, eventToggleView);

			// Layout and the initial mode wait for the first activation; see FormGetit_Activated.
			Activated += FormGetit_Activated;
		}


		#region Property definitions

		/// <summary>
		/// Each image property loads its resource once and makes the colour of its top-left pixel
		/// transparent. It then returns a new copy on every call, so each button gets its own
		/// bitmap and the cached original is never handed out.
		/// </summary>
		Bitmap bmpPause
		{
			get
			{
				if(_bmpPause==null)
				{
					_bmpPause = new Bitmap(Resources.Pause);
					_bmpPause.MakeTransparent(_bmpPause.GetPixel(0, 0));
				}

				return new Bitmap(_bmpPause);
			}
		}


		Bitmap bmpPause_Highlight
		{
			get
			{
				if (_bmpPause_Highlight == null)
				{
					_bmpPause_Highlight = new Bitmap(Resources.Pause_Highlight);
					_bmpPause_Highlight.MakeTransparent(_bmpPause_Highlight.GetPixel(0, 0));
				}

				return new Bitmap(_bmpPause_Highlight);
			}
		}
		Bitmap bmpRecord
		{
			get
			{
				if (_bmpRecord == null)
				{
					_bmpRecord = new Bitmap(Resources.record);
					_bmpRecord.MakeTransparent(_bmpRecord.GetPixel(0, 0));
				}

				return new Bitmap(_bmpRecord);
			}
		}


		Bitmap bmpRecord_Highlight
		{
			get
			{
				if (_bmpRecord_Highlight == null)
				{
					_bmpRecord_Highlight = new Bitmap(Resources.Record_Highlight);
					_bmpRecord_Highlight.MakeTransparent(_bmpRecord_Highlight.GetPixel(0, 0));
				}

				return new Bitmap(_bmpRecord_Highlight);
			}
		}

		Bitmap bmpStop
		{
			get
			{
				if (_bmpStop == null)
				{
					_bmpStop = new Bitmap(Resources.Stop);
					_bmpStop.MakeTransparent(_bmpStop.GetPixel(0, 0));
				}

				return new Bitmap(_bmpStop);
			}
		}


		Bitmap bmpStop_Highlight
		{
			get
			{
				if (_bmpStop_Highlight == null)
				{
					_bmpStop_Highlight = new Bitmap(Resources.Stop_Highlight);
					_bmpStop_Highlight.MakeTransparent(_bmpStop_Highlight.GetPixel(0, 0));
				}

				return new Bitmap(_bmpStop_Highlight);
			}
		}

		
		Point ptGrab
		{
			get
			{
				return _ptGrab;
			}

			set
			{
				_ptGrab = value;
			}
		}


		/// <summary>
		/// Dragging is on exactly while the grab timer runs.
		/// </summary>
		bool Grab
		{
			get
			{
				return tmrGrab.Enabled;
			}

			set
			{
				tmrGrab.Enabled=value;
			}
		}

				
		/// <summary>
		/// Only Idle and Capturing change the buttons. On Paused the bitmaps stay as they are, and
		/// btnPause_Click hides the start/stop button itself. Assigning the current value does
		/// nothing.
		/// </summary>
		enuMode eMode
		{ get { return _eMode;	}
			set
			{
				if (_eMode != value)
				{
					_eMode = value;
										
					switch (_eMode)
					{
						case enuMode.Idle:
							btnStartStop.bmpDull = bmpRecord;
							btnStartStop.bmpHighlight = bmpRecord_Highlight;
							btnStartStop.cEle.NeedsToBeRedrawn = true;

							btnPause.Hide();
							break;

						case enuMode.Capturing:
							btnStartStop.bmpDull = bmpStop;							
							btnStartStop.bmpHighlight = bmpStop_Highlight;
							btnStartStop.cEle.NeedsToBeRedrawn = true;

							btnPause.bmpDull = bmpPause;
							btnPause.bmpHighlight = bmpPause_Highlight;
							btnPause.Show();

							break;
					}

				}
			}
		}
		#endregion


		#region eventHandlers

		private void mnuQuit_Click(object sender, EventArgs e)
		{
			Dispose();
		}


		private void mnuTopMost_Click(object sender, EventArgs e)
		{
			TopMost = !TopMost;
		}


		private void lblHeading_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				ptGrab = new System.Drawing.Point(e.X, e.Y);
				Grab = true;
			}

		}


		private void lblHeading_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				Grab = false;
		}


		/// <summary>
		/// Example: grabbed at (20,5) with the cursor at screen (300,200) puts the form at
		/// (280,195), so the grabbed point stays under the cursor.
		/// </summary>
		private void TmrGrab_Tick(object sender, EventArgs e)
		{
			Location = new System.Drawing.Point(Cursor.Position.X - ptGrab.X, Cursor.Position.Y - ptGrab.Y);
		}


		/// <summary>
		/// While paused the start/stop button is hidden, so a recording can only be stopped after
		/// it has been resumed.
		/// </summary>
		private void btnPause_Click(object sender, EventArgs e)
		{
			switch (eMode)
			{
				case enuMode.Capturing:
					classAVI_Writer.Pause();
					btnStartStop.Hide();
					eMode = enuMode.Paused;
					break;

				case enuMode.Paused:
					classAVI_Writer.Unpause();
					btnStartStop.Show();
					eMode = enuMode.Capturing;
					break;
			}
		}
		/// <summary>
		/// In Paused this does nothing, and the button is hidden then anyway. Capture_Stop already
		/// returns the mode to Idle, so the assignment after it changes nothing. Capture_Start
		/// leaves the mode alone, and the assignment after it switches the buttons to stop and
		/// pause.
		/// </summary>
		private void btnStartStop_Click(object sender, EventArgs e)
		{


			switch (eMode)
			{
				case enuMode.Capturing:
					Capture_Stop();
					eMode = enuMode.Idle;
					break;


				case enuMode.Idle:
					Capture_Start();
					eMode = enuMode.Capturing;
					break;
			}

		}




		#endregion


		#region eventHandlers

		/// <summary>
		/// Layout is rebuilt each time the hotkey makes the form visible again.
		/// </summary>
		void eventToggleView(Object sender, EventArgs e)
		{
			Visible = !Visible;
			if(Visible) placeObjects();
		}

		/// <summary>
		/// Does its work only on the first activation; later activations return at once.
		/// </summary>
		private void FormGetit_Activated(object sender, EventArgs e)
		{
			if (bolActivated)
				return;

			eMode = enuMode.Idle;
			placeObjects();
			
			bolActivated = true;
		}

		#endregion


		/// <summary>
		/// Does nothing unless capturing, so a paused recording isn't stopped here.
		/// </summary>
		private void Capture_Stop()
		{
			if (eMode == enuMode.Capturing)
			{

				classAVI_Writer.Stop();
				eMode = enuMode.Idle;
			}
		}


		private void Capture_Start()
		{
			if (eMode == enuMode.Idle)
			{
				// ShowDialog blocks until the selection form closes itself on mouse-up, after
				// which its recSelect holds the dragged rectangle.
				formScreenSelect formScreenSelect = new formScreenSelect();
				formScreenSelect.ShowDialog();

				classAVI_Writer.cRecFileInfo.FrameRate = nudFrameRate.Value;
				// Integer division: 10 fps gives 100 ms, 6 gives 166 ms, 50 gives 20 ms.
				classAVI_Writer.tmrCapture.Interval = 1000 / nudFrameRate.Value;
				classAVI_Writer.recSelect = formScreenSelect.recSelect;
				// The rectangle and frame rate are copied out before the selection form and its
				// screenshot are disposed.
				formScreenSelect.Dispose();

				classAVI_Writer.Start();
			}
		}


		/// <summary>
		/// Builds a fixed 130-pixel-wide layout from top to bottom, sizes the form to fit, and
		/// paints a background with a one-pixel border. All changes are made between Building_Start
		/// and Building_Complete.
		/// </summary>
		private void placeObjects()
		{
			SPContainer.Building_Start();

			Width = 130;

			lblHeading.Location = new System.Drawing.Point(0, 0);			
			lblHeading.Width = Width;
			lblHeading.Height = TextRenderer.MeasureText(lblHeading.Text, lblHeading.Font).Height;

			// Both buttons take the size of the pause image, so the layout assumes all button
			// images share that size.
			using (Bitmap bmp = Resources.Pause)
				btnPause.Size = btnStartStop.Size = bmp.Size;


			// Splits the free width into three equal gaps: left, between and right. With 32-pixel
			// buttons, (130 - 64) / 3 = 22, so pause starts at 22, start/stop at 76, and 22 pixels
			// remain at the right. The same gap is used vertically.
			int iShift = (Width - btnPause.Width - btnStartStop.Width) / 3;

			btnPause.Left = iShift;
			btnStartStop.Left = btnPause.Right + iShift;

			btnPause.Top = btnStartStop.Top = lblHeading.Bottom + iShift;

			nudFrameRate.Left = 2;
			nudFrameRate.Width = Width - 2 * nudFrameRate.Left;
			nudFrameRate.Height = 12;
			
			nudFrameRate.Top = btnStartStop.Bottom + iShift;

			// Leaves two pixels below the spinner, matching its left inset.
			Height = nudFrameRate.Bottom + nudFrameRate.Left;

			Bitmap bmpBack = new Bitmap(Width, Height);

			using (Graphics g = Graphics.FromImage(bmpBack))
			using (SolidBrush sbr = new SolidBrush(SPContainer.BackColor))
			using (Pen pen = new Pen(ForeColor))
			{
				g.FillRectangle(sbr, new RectangleF(0, 0, Width, Height));
				// Width-1 and Height-1 keep the right and bottom border lines inside the bitmap.
				g.DrawRectangle(pen, new Rectangle(0, 0, Width-1, Height-1));
			}

			// The previous background is disposed before it is replaced, so repeated layouts (one
			// per hotkey show) don't pile up bitmaps.
			if (SPContainer.BackgroundImage != null)
				SPContainer.BackgroundImage.Dispose();
			SPContainer.BackgroundImage = bmpBack;

			SPContainer.recVisible = SPContainer.recSPArea = new Rectangle(0, 0, Width, Height);

			SPContainer.Building_Complete();

			BringToFront();
		}
	}
}
