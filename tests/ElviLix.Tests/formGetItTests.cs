/*
 * These xUnit tests drive the recorder form and the screen-select form through real shown windows,
 * pumping messages until each has drawn itself. Show reads the recorder's private SPContainer by
 * reflection. The tests then feed built mouse events straight into its handlers, or into the
 * PictureBox's protected On* methods for formScreenSelect. They check the element list, pixels of
 * the drawn bitmap, the form's location, the heading menu, and that replaced images were disposed.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SPObjects;
using Xunit;

using Button = SPObjects.Button;
using Label = SPObjects.Label;

namespace ElviLix.Tests
{
	public class formGetItTests
	{
		// shows the recorder and waits for its Activated handler to lay it out (needs a window manager)
		static SPContainer Show(formGetIt form)
		{
			form.Show();
			// Waits up to ten seconds for the width to reach 130, which the test treats as the
			// sign that layout has finished.
			Assert.True(Pump.Until(() => form.Width == 130, 10000), "formGetIt was not laid out: is a window manager running?");
			// Reads the private instance field by its name, so renaming that field leaves GetField
			// returning null and this line throwing.
			return (SPContainer)typeof(formGetIt).GetField("SPContainer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		static MouseEventArgs Mouse(Point pt, int intDelta)
		{
			// No buttons and zero clicks, so the event carries only a position and a wheel delta,
			// where 120 is one notch up and -120 one notch down.
			return new MouseEventArgs(MouseButtons.None, 0, pt.X, pt.Y, intDelta);
		}

		[Fact]
		public void Start_ShowsHeadingRecordButtonAndFrameRate()
		{
			using (formGetIt form = new formGetIt())
			{
				SPContainer SPContainer = Show(form);

				Assert.Equal("LANRANEX - Get-It", Heading(SPContainer).Text);
				// Two buttons exist even though only one is visible at start, so the visibility
				// filter below is what singles out the record button.
				Assert.Equal(2, SPContainer.lstElements.Count(cEle => cEle.eSP_ObjectType == enuSweepPrune_ObjectType.Button));
				numericUpDown nudFrameRate = (numericUpDown)SPContainer.lstElements.Single(cEle => cEle.eSP_ObjectType == enuSweepPrune_ObjectType.numericUpDown).obj;
				Assert.Equal("Frame Rate:", nudFrameRate.Heading);
				Assert.Equal(10, nudFrameRate.Value);

				// only the record button shows until recording starts, and the mouse finds it where it is drawn
				Button btnStartStop = (Button)SPContainer.lstElements.Single(cEle => cEle.eSP_ObjectType == enuSweepPrune_ObjectType.Button && cEle.Visible).obj;
				Point ptCenter = new Point(btnStartStop.Left + btnStartStop.Width / 2, btnStartStop.Top + btnStartStop.Height / 2);
				// Hit-testing the button's centre must return that button's element and nothing
				// else.
				Assert.Equal(new[] { btnStartStop.cEle.ID }, SPContainer.Search(ptCenter).Select(cEle => cEle.ID));
				// Pure red at the centre shows the record button is drawn where Search finds it.
				Assert.Equal(Color.FromArgb(255, 0, 0), ((Bitmap)SPContainer.pic.Image).GetPixel(ptCenter.X, ptCenter.Y));
				// beside it the white background, at the edge the border
				Assert.Equal(Color.White.ToArgb(), ((Bitmap)SPContainer.pic.Image).GetPixel(form.Width - 4, ptCenter.Y).ToArgb());
				// Column 0 takes the form's ForeColor.
				Assert.Equal(form.ForeColor.ToArgb(), ((Bitmap)SPContainer.pic.Image).GetPixel(0, ptCenter.Y).ToArgb());
			}
		}

		static Label Heading(SPContainer SPContainer)
		{
			// Single throws unless exactly one Label element exists, so this also checks that the
			// heading is unique.
			return (Label)SPContainer.lstElements.Single(cEle => cEle.eSP_ObjectType == enuSweepPrune_ObjectType.Label).obj;
		}

		[Fact]
		public void Heading_LeftDragMovesTheFormWithThePointer_UntilMouseUp()
		{
			using (formGetIt form = new formGetIt())
			{
				SPContainer SPContainer = Show(form);
				Point ptGrab = new Point(40, Heading(SPContainer).Height / 2);
				// Hovering first lets the container know which element is under the pointer before
				// the press.
				SPContainer.MouseMove(SPContainer.pic, Mouse(ptGrab, 0));
				MouseEventArgs eLeft = new MouseEventArgs(MouseButtons.Left, 1, ptGrab.X, ptGrab.Y, 0);
				SPContainer.MouseDown(SPContainer.pic, eLeft);

				Cursor.Position = new Point(300, 200);
				// The form follows the cursor, keeping the grab offset: with a heading 20 high,
				// the grab point is (40,10) and the form goes to (260,190).
				Assert.True(Pump.Until(() => form.Location == new Point(300 - ptGrab.X, 200 - ptGrab.Y), 3000), "the form is at " + form.Location);

				SPContainer.MouseUP(SPContainer.pic, eLeft);
				Cursor.Position = new Point(400, 300);
				// Pumps for half a second so that any leftover drag handling would have time to
				// move the form.
				Pump.For(500);
				Assert.Equal(new Point(300 - ptGrab.X, 200 - ptGrab.Y), form.Location);
			}
		}

		[Fact]
		public void HeadingMenu_TopMostToggles_QuitDisposesTheForm()
		{
			// Not in a using block, because quit disposes the form itself.
			formGetIt form = new formGetIt();
			Menu.MenuItemCollection mnuItems = Heading(Show(form)).ContextMenu.MenuItems;
			Assert.Equal(new[] { "TopMost", "quit" }, mnuItems.Cast<MenuItem>().Select(mnu => mnu.Text));

			mnuItems[0].PerformClick();
			Assert.True(form.TopMost);
			mnuItems[0].PerformClick();
			Assert.False(form.TopMost);

			mnuItems[1].PerformClick();
			Assert.True(form.IsDisposed);
		}

		static void Mouse(PictureBox pic, string strOnMouse, MouseButtons button, int x, int y)
		{
			// Calls Control's protected OnMouse* method by name, so the PictureBox's handlers run
			// without real input.
			typeof(Control).GetMethod(strOnMouse, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pic, new object[] { new MouseEventArgs(button, 0, x, y, 0) });
		}

		[Fact]
		public void ScreenSelect_DragMarksTheRegion_EachReplacedShotIsReleased()
		{
			using (formScreenSelect form = new formScreenSelect())
			{
				form.Show();
				PictureBox pic = form.Controls.OfType<PictureBox>().Single();
				Assert.True(Pump.Until(() => pic.Image != null, 10000), "formScreenSelect shows no shot: is a window manager running?");

				Mouse(pic, "OnMouseMove", MouseButtons.None, 100, 100);
				Image imgCrosshair = pic.Image;
				Mouse(pic, "OnMouseDown", MouseButtons.Left, 100, 100);
				Mouse(pic, "OnMouseMove", MouseButtons.Left, 300, 150);
				Image imgRegion = pic.Image;
				// Dragging back past the start point is what makes the selection normalise below.
				Mouse(pic, "OnMouseMove", MouseButtons.Left, 50, 200);
				Mouse(pic, "OnMouseUp", MouseButtons.Left, 50, 200);

				// Only the press point (100,100) and the release point (50,200) count: x =
				// min(100,50) = 50, width 50, y 100, height 100.
				Assert.Equal(new Rectangle(50, 100, 50, 100), form.recSelect);
				// a disposed image has no size
				Assert.Throws<ArgumentException>(() => imgCrosshair.Width);
				Assert.Throws<ArgumentException>(() => imgRegion.Width);
			}
		}

		[Fact]
		public void FrameRate_WheelChangesTheDigitUnderTheMouse_Within6To50()
		{
			using (formGetIt form = new formGetIt())
			{
				SPContainer SPContainer = Show(form);
				numericUpDown nudFrameRate = (numericUpDown)SPContainer.lstElements.Single(cEle => cEle.eSP_ObjectType == enuSweepPrune_ObjectType.numericUpDown).obj;
				Rectangle rec = nudFrameRate.cEle.recSP;
				// Six pixels in from the right edge lands on the units digit, and one character
				// width further left lands on the tens digit.
				Point ptUnits = new Point(rec.Right - 6, rec.Top + rec.Height / 2);
				Point ptTens = new Point(ptUnits.X - nudFrameRate.szChar.Width, ptUnits.Y);

				SPContainer.MouseMove(SPContainer.pic, Mouse(ptUnits, 0));
				SPContainer.MouseWheel(SPContainer.pic, Mouse(ptUnits, 120));
				Assert.Equal(11, nudFrameRate.Value);

				SPContainer.MouseMove(SPContainer.pic, Mouse(ptTens, 0));
				SPContainer.MouseWheel(SPContainer.pic, Mouse(ptTens, -120));
				// Taking ten off 11 would give 1, so the value is held at the minimum of 6.
				Assert.Equal(6, nudFrameRate.Value);
				for (int i = 0; i < 5; i++)
					SPContainer.MouseWheel(SPContainer.pic, Mouse(ptTens, 120));
				// Five tens added to 6 would reach 56, so the value stops at the maximum of 50.
				Assert.Equal(50, nudFrameRate.Value);
			}
		}
	}
}
