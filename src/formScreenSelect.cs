/*
 * Shows a full-screen, borderless copy of the screen and lets the user drag out a rectangle on it,
 * which the caller reads from recSelect after the form closes. The screenshot is taken when the
 * form is constructed. Mouse-down switches to selecting, and each mouse move goes through the
 * ptMouse setter, which recomputes the rectangle while selecting and redraws. Mouse-up closes the
 * form. Every redraw paints onto a fresh copy of the screenshot, so the screenshot stays unmarked
 * and is disposed only with the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;



namespace ElviLix
{
	public class formScreenSelect : Form
	{
		enum enuMode { Idle, Selecting, _numMode }

		bool bolActivated = false;

		enuMode _eMode = enuMode.Idle;
		Rectangle _recSelect = default(Rectangle);

		Point _ptMouseDown = default(Point);
		Point _ptMouse = default(Point);

		PictureBox pic = new PictureBox();

		/// <summary>
		/// Lets only one mouse-move update change ptMouse and redraw at a time.
		/// </summary>
		Semaphore semMouseMove = new Semaphore(1,1);

		/// <summary>
		/// Grabbed in the field initializer, before the constructor runs and before this form
		/// appears, so the form itself is not in the picture.
		/// </summary>
		Bitmap _bmpScreen = classScreenCapture.Get();


		public formScreenSelect()
		{
			FormBorderStyle = FormBorderStyle.None;
			WindowState = FormWindowState.Maximized;
			Controls.Add(pic);
			pic.Dock = DockStyle.Fill;

			pic.MouseDown += Pic_MouseDown;
			pic.MouseUp += Pic_MouseUp;
			pic.MouseMove += Pic_MouseMove;
			
			Activated += FormScreenSelect_Activated;
			Disposed += FormScreenSelect_Disposed;
		}

		/// <summary>
		/// The current overlay is disposed unless it is the screenshot itself; the screenshot is
		/// then disposed separately, so no bitmap is disposed twice.
		/// </summary>
		private void FormScreenSelect_Disposed(object sender, EventArgs e)
		{
			if (pic.Image != null && pic.Image != bmpScreen)
				pic.Image.Dispose();
			bmpScreen.Dispose();
		}

		private void FormScreenSelect_Activated(object sender, EventArgs e)
		{
			if (bolActivated)
				return;

			pic.Image = bmpScreen;
			bolActivated = true;
		}

		private void Pic_MouseMove(object sender, MouseEventArgs e)
		{
			semMouseMove.WaitOne();
			ptMouse = new Point(e.X, e.Y);
			semMouseMove.Release();
		}


		/// <summary>
		/// Closes in any mode. A press and release without movement leaves recSelect empty, because
		/// the rectangle is only recomputed on moves.
		/// </summary>
		private void Pic_MouseUp(object sender, MouseEventArgs e)
		{
			Close();
		}


		private void Pic_MouseDown(object sender, MouseEventArgs e)
		{
			ptMouseDown = new Point(e.X, e.Y);
			eMode = enuMode.Selecting;
		}


		/// <summary>
		/// In Idle, draws a yellow crosshair at the cursor: a 10-pixel cross plus four 40-pixel
		/// arms starting 10 pixels out from the centre. In Selecting, draws the current rectangle.
		/// </summary>
		private void drawScreen()
		{
			switch (eMode)
			{
				case enuMode.Idle:
					Bitmap bmp=new Bitmap(bmpScreen);

					using (Graphics g = Graphics.FromImage(bmp))
					{
						int iSquare = 5;
						int iLineSeg = 40;
						Pen pen = Pens.Yellow;

						g.DrawLine(pen, ptMouse.X - iSquare, ptMouse.Y, ptMouse.X + iSquare, ptMouse.Y );
						g.DrawLine(pen, ptMouse.X, ptMouse.Y - iSquare, ptMouse.X, ptMouse.Y + iSquare);

						g.DrawLine(pen, ptMouse.X ,ptMouse.Y-2*iSquare , ptMouse.X ,ptMouse.Y -2* iSquare - iLineSeg);
						g.DrawLine(pen, ptMouse.X, ptMouse.Y + 2 * iSquare, ptMouse.X, ptMouse.Y + 2 * iSquare + iLineSeg);

						g.DrawLine(pen, ptMouse.X - 2 * iSquare, ptMouse.Y , ptMouse.X - 2 * iSquare - iLineSeg, ptMouse.Y );
						g.DrawLine(pen, ptMouse.X + 2 * iSquare, ptMouse.Y , ptMouse.X + 2 * iSquare + iLineSeg, ptMouse.Y );
					}

					if (pic.Image != null && pic.Image != bmpScreen)
						pic.Image.Dispose();
					pic.Image = bmp;

					break;

				case enuMode.Selecting:
					Bitmap bmpSelect = new Bitmap(bmpScreen);

					using (Graphics g = Graphics.FromImage(bmpSelect))
					{
						g.DrawRectangle(Pens.Yellow, recSelect);
					}

					if (pic.Image != null && pic.Image != bmpScreen)
						pic.Image.Dispose();
					pic.Image = bmpSelect;

					break;
			}


		}

		
		Bitmap bmpScreen
		{
			get
			{
				return _bmpScreen;
			}
		}

		enuMode eMode
		{
			get
			{
				return _eMode;
			}

			set
			{
				_eMode = value;
			}
		}


		public Rectangle recSelect
		{
			get
			{
				return _recSelect;
			}
		}


		Point ptMouseDown
		{
			get
			{
				return _ptMouseDown;
			}

			set
			{
				_ptMouseDown = value;
			}
		}


		Point ptMouse
		{
			get
			{
				return _ptMouse;
			}

			set
			{
				// Redraws only when the position actually changes, which limits copying of the
				// full-screen bitmap on each move.
				if (_ptMouse.X != value.X || _ptMouse.Y != value.Y)
				{
					_ptMouse = value;

					switch(eMode)
					{
						case enuMode.Selecting:
							// Normalizes to upper-left and lower-right corners so the drag may go
							// in any direction; pressing at (200,150) and moving to (120,300)
							// gives (120,150) with size 80 by 150.
							Point ptUL = new Point(ptMouse.X < ptMouseDown.X ? ptMouse.X : ptMouseDown.X,
								ptMouse.Y < ptMouseDown.Y ? ptMouse.Y : ptMouseDown.Y);

							Point ptLR = new Point(ptMouse.X > ptMouseDown.X ? ptMouse.X : ptMouseDown.X,
								ptMouse.Y > ptMouseDown.Y ? ptMouse.Y : ptMouseDown.Y);

							_recSelect = new Rectangle(ptUL, new Size(ptLR.X - ptUL.X, ptLR.Y - ptUL.Y));
							break;

					}

					drawScreen();
				}
			}
		}
	}
}
