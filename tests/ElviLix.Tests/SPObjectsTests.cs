/*
 * Tests the sweep-and-prune controls inside a 300 by 300 PictureBox. xunit creates a new instance
 * for each test, so every test gets a fresh SPContainer that the constructor puts into building
 * mode. A test places controls, calls Building_Complete with a chosen scrollable area, then drives
 * the container with synthetic mouse and key input. It checks hit searches, pixels, focus events,
 * text selection, scrolling and values. Same compares sorted element IDs, so the order of Search
 * results does not matter.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SPObjects;
using Xunit;

using Button = SPObjects.Button;
using CheckBox = SPObjects.CheckBox;
using GroupBox = SPObjects.GroupBox;
using ListBox = SPObjects.ListBox;
using Panel = SPObjects.Panel;

namespace ElviLix.Tests
{
	public class SPObjectsTests
	{
		PictureBox pic = new PictureBox();
		SPContainer SPContainer = null;

		public SPObjectsTests()
		{
			pic.Size = new Size(300, 300);
			SPContainer = new SPContainer(ref pic);
			// While building, controls added by a test are only collected; ListBox.Draw, for one,
			// skips drawing until the build is complete.
			SPContainer.Building_Start();
		}

		void Building_Complete(Rectangle recSPArea)
		{
			SPContainer.recSPArea = recSPArea;
			// The visible window starts at the origin with the picture's size, so a scrollable
			// area taller than 300 can be scrolled.
			SPContainer.recVisible = new Rectangle(new Point(), pic.Size);
			SPContainer.Building_Complete();
		}

		static MouseEventArgs Mouse(Point pt, int intDelta)
		{
			return new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, intDelta);
		}

		static T Place<T>(T obj, int intLeft, int intTop, int intWidth, int intHeight) where T : SweepPrune_Object
		{
			// The method returns its argument, so a control can be created and placed in one
			// expression.
			obj.Location = new Point(intLeft, intTop);
			obj.Size = new Size(intWidth, intHeight);
			return obj;
		}

		// compares by ID: xunit would describe the controls themselves through their drawing properties
		static void Same(SweepPrune_Object[] expected, System.Collections.Generic.List<classSweepAndPrune_Element> lstFound)
		{
			Assert.Equal(expected.Select(obj => obj.cEle.ID).OrderBy(intID => intID), lstFound.Select(cEle => cEle.ID).OrderBy(intID => intID));
		}

		#region classSweepAndPrune_Engine
		[Fact]
		public void Search_FindsExactlyTheElementsUnderAPointOrRectangle_ChildrenByTheirParent()
		{
			Panel pnlA = Place(new Panel(ref SPContainer), 0, 0, 100, 100);
			Panel pnlB = Place(new Panel(ref SPContainer), 50, 50, 100, 100);
			GroupBox grb = Place(new GroupBox(ref SPContainer), 200, 0, 80, 80);
			Button btnChild = new Button(ref SPContainer);
			grb.cEle.lstEle.Add(ref btnChild.cEle);
			Place(btnChild, 10, 10, 20, 20);

			// pnlA covers 0 to 100 and pnlB covers 50 to 150 on both axes, so (60, 60) lies in
			// both panels.
			Same(new SweepPrune_Object[] { pnlA, pnlB }, SPContainer.Search(new Point(60, 60)));
			// (100, 100) is pnlA's right and bottom limit (0 + 100), which the search must treat
			// as outside; it still falls inside pnlB.
			Same(new SweepPrune_Object[] { pnlB }, SPContainer.Search(new Point(100, 100)));
			// The child is placed at (10, 10) inside grb at (200, 0), so it covers 210 to 230 by
			// 10 to 30 and (215, 15) hits both.
			Same(new SweepPrune_Object[] { grb, btnChild }, SPContainer.Search(new Point(215, 15)));
			// the child's own rec holds (15, 15), but it stands at its parent's place
			Same(new SweepPrune_Object[] { pnlA }, SPContainer.Search(new Point(15, 15)));
			// a child inserted at the end of its parent's list stands at its parent's place too
			Button btnInserted = new Button(ref SPContainer);
			// Inserting at index Count appends, which covers the end-of-list case of Insert.
			grb.cEle.lstEle.Insert(grb.cEle.lstEle.Count, ref btnInserted.cEle);
			Place(btnInserted, 40, 40, 20, 20);
			Same(new SweepPrune_Object[] { grb, btnInserted }, SPContainer.Search(new Point(245, 45)));

			// The square from 90 to 110 touches the corner where pnlA and pnlB overlap.
			Same(new SweepPrune_Object[] { pnlA, pnlB }, SPContainer.Search(new Rectangle(90, 90, 20, 20)));
			// The box spanned by the two points reaches pnlB, which ends at 150, and grb, which
			// starts at 200.
			Same(new SweepPrune_Object[] { pnlB, grb }, SPContainer.Search(new Point(140, 60), new Point(205, 160)));
			// x from 100 to 200 starts where pnlA ends and stops where grb starts, and pnlB only
			// begins at y = 50, so nothing is found.
			Same(new SweepPrune_Object[] { }, SPContainer.Search(new Rectangle(100, 0, 100, 40)));
		}

		[Fact]
		public void Search_AfterAMove_FindsTheElementAtItsNewPlaceOnly()
		{
			Panel pnlA = Place(new Panel(ref SPContainer), 0, 0, 100, 100);
			Panel pnlB = Place(new Panel(ref SPContainer), 50, 50, 100, 100);
			Same(new SweepPrune_Object[] { pnlA, pnlB }, SPContainer.Search(new Point(60, 60)));

			pnlB.Location = new Point(200, 200);

			Same(new SweepPrune_Object[] { pnlA }, SPContainer.Search(new Point(60, 60)));
			Same(new SweepPrune_Object[] { pnlB }, SPContainer.Search(new Point(210, 210)));
		}
		#endregion

		#region SPContainer
		[Fact]
		public void Hide_PaintsTheElementOverWithTheBackground()
		{
			SPContainer.BackColor = Color.White;
			Button btn = Place(new Button(ref SPContainer), 10, 10, 50, 20);
			btn.BackColor = Color.Red;
			Building_Complete(new Rectangle(0, 0, 300, 300));
			// (20, 20) lies inside the button, which covers 10 to 60 by 10 to 30.
			Assert.Equal(Color.Red.ToArgb(), ((Bitmap)pic.Image).GetPixel(20, 20).ToArgb());

			btn.Hide();

			Assert.Equal(Color.White.ToArgb(), ((Bitmap)pic.Image).GetPixel(20, 20).ToArgb());
		}

		[Fact]
		public void SendToBack_AChildStaysAfterItsParentInTheDrawOrder()
		{
			GroupBox grb = Place(new GroupBox(ref SPContainer), 0, 0, 100, 100);
			Button btnA = new Button(ref SPContainer), btnB = new Button(ref SPContainer);
			grb.cEle.lstEle.Add(ref btnA.cEle);
			grb.cEle.lstEle.Add(ref btnB.cEle);

			btnB.SendToBack();

			// btnB moves ahead of its sibling, but grb still comes first in the container's draw
			// list.
			Assert.Equal(new[] { grb.cEle.ID, btnB.cEle.ID, btnA.cEle.ID }, SPContainer.lstElements.Select(cEle => cEle.ID));
		}

		[Fact]
		public void Image_OfAUserDefinedChildThatItsParentDrewWithoutIt_IsDrawnWhenAskedFor()
		{
			Panel pnl = Place(new Panel(ref SPContainer), 0, 0, 100, 100);
			// The element is created by hand, registered with the container and the panel, and
			// only then wrapped in a SweepPrune_Object. obj.Image is read in the element's own
			// coordinates, so (5, 5) lies inside it.
			classSweepAndPrune_Element cEle = new classSweepAndPrune_Element(ref SPContainer);
			cEle.eSP_ObjectType = enuSweepPrune_ObjectType.UserDefined;
			SPContainer.Add(ref cEle);
			pnl.cEle.lstEle.Add(ref cEle);
			SweepPrune_Object obj = new SweepPrune_Object(ref SPContainer);
			obj.cEle = cEle;
			obj.eSP_ObjectType = enuSweepPrune_ObjectType.UserDefined;
			Place(obj, 10, 10, 20, 20);
			obj.BackColor = Color.Red;
			Building_Complete(new Rectangle(0, 0, 300, 300));

			Assert.Equal(Color.Red.ToArgb(), obj.Image.GetPixel(5, 5).ToArgb());
		}

		[Fact]
		public void Textbox_BorderIsDrawnInItsForeColor()
		{
			Textbox txt = Place(new Textbox(ref SPContainer), 10, 10, 100, 20);
			txt.Text = "ab";
			txt.ForeColor = Color.Red;
			Building_Complete(new Rectangle(0, 0, 300, 300));

			// x = 10 is the textbox's left edge, so the pixel there is on the border.
			Assert.Equal(Color.Red.ToArgb(), ((Bitmap)pic.Image).GetPixel(10, 12).ToArgb());
		}

		void Click(Point pt)
		{
			// The pointer moves to the point before the button events, as a real mouse does.
			SPContainer.MouseMove(pic, Mouse(pt, 0));
			SPContainer.MouseDown(pic, Mouse(pt, 0));
			SPContainer.MouseUP(pic, Mouse(pt, 0));
			SPContainer.MouseClick(pic, Mouse(pt, 0));
		}

		[Fact]
		public void Click_TogglesACheckBoxAndCallsAButton_AKeyGoesIntoTheFocusedTextbox()
		{
			CheckBox chx = Place(new CheckBox(ref SPContainer), 10, 10, 100, 20);
			Button btn = Place(new Button(ref SPContainer), 10, 40, 100, 20);
			Textbox txt = Place(new Textbox(ref SPContainer), 10, 70, 200, 20);
			txt.Text = "ab";
			Building_Complete(new Rectangle(0, 0, 300, 300));
			int intClicks = 0;
			btn.MouseClick = (sender, e) => intClicks++;

			// (20, 20) lies on the checkbox (10 to 30 high), and (20, 50) lies on the button (40
			// to 60 high).
			Click(new Point(20, 20));
			Assert.True(chx.Checked);
			Click(new Point(20, 20));
			Assert.False(chx.Checked);
			Click(new Point(20, 50));
			Assert.Equal(1, intClicks);

			// a click past the text puts the caret at its end; the key reaches the hidden TextBox as a WM_CHAR
			Click(new Point(200, 80));
			// WndProc is protected, so reflection delivers WM_CHAR to the hidden TextBox without a
			// running message loop; wParam carries the character.
			MethodInfo WndProc = typeof(TextBox).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
			const int WM_CHAR = 0x0102;
			Message msg = Message.Create(SPContainer.txtFocus.Handle, WM_CHAR, (IntPtr)'c', IntPtr.Zero);
			WndProc.Invoke(SPContainer.txtFocus, new object[] { msg });
			Assert.Equal("abc", txt.Text);
		}

		[Fact]
		public void Click_MovesTheFocus_LostFocusAndGotFocusOnceEachAndOnlyWhenItMoves()
		{
			Button btnA = Place(new Button(ref SPContainer), 10, 10, 100, 20);
			Button btnB = Place(new Button(ref SPContainer), 10, 40, 100, 20);
			Building_Complete(new Rectangle(0, 0, 300, 300));
			string strEvents = "";
			btnA.GotFocus = (sender, e) => strEvents += "A+";
			btnA.LostFocus = (sender, e) => strEvents += "A-";
			btnB.GotFocus = (sender, e) => strEvents += "B+";
			btnB.LostFocus = (sender, e) => strEvents += "B-";

			Click(new Point(20, 20));
			Click(new Point(20, 20));
			Click(new Point(20, 50));

			// The second click on A raises nothing; moving to B raises A's LostFocus before B's
			// GotFocus.
			Assert.Equal("A+A-B+", strEvents);
		}

		[Fact]
		public void Textbox_DragLeftOfWhereTheMouseWentDownThenRightOfIt_SelectsFromThere()
		{
			Textbox txt = Place(new Textbox(ref SPContainer), 10, 10, 200, 20);
			txt.Text = "abcdefgh";
			Building_Complete(new Rectangle(0, 0, 300, 300));
			using (Form form = new Form())
			{
				// the hidden TextBox lays out its characters once it is shown
				form.Controls.Add(pic);
				form.Show();
				// The textbox's left edge is 10, and 1 pixel is added so the point lies inside the
				// character; y = 15 is within the box's 10 to 30.
				Func<int, Point> ptChar = (intIndex) => new Point(10 + txt.GetPositionFromCharIndex(intIndex).X + 1, 15);

				SPContainer.MouseMove(pic, Mouse(ptChar(4), 0));
				SPContainer.MouseDown(pic, Mouse(ptChar(4), 0));
				SPContainer.MouseMove(pic, Mouse(ptChar(1), 0));
				// Dragging left from index 4 to index 1 selects characters 1 to 3, keeping 4 as
				// the anchor.
				Assert.Equal(new[] { 1, 3 }, new[] { txt.SelectionStart, txt.SelectionLength });
				SPContainer.MouseMove(pic, Mouse(ptChar(6), 0));

				// Moving back past the anchor to index 6 selects 4 and 5.
				Assert.Equal(new[] { 4, 2 }, new[] { txt.SelectionStart, txt.SelectionLength });
			}
		}

		[Fact]
		public void Textbox_SelectingWorksAfterASelectionWhileBuildingFailed()
		{
			Textbox txt = Place(new Textbox(ref SPContainer), 10, 10, 200, 20);
			txt.Text = "abcdefgh";
			// while the container is being built, the textbox has no image to draw the selection into
			try { txt.SelectionLength = 1; }
			catch (NullReferenceException) { }
			Building_Complete(new Rectangle(0, 0, 300, 300));

			// DrawSelection waits for its semaphore first: a kept one would hang the next selection
			Assert.True(txt.semDrawSelected.WaitOne(0), "the failed DrawSelection kept its semaphore");
			// Release gives back the count that WaitOne just took, so the next selection can draw.
			txt.semDrawSelected.Release();
			txt.SelectionLength = 2;
			Assert.Equal("ab", txt.SelectedText);
		}

		[Fact]
		public void Scrolling_DragTheVerticalBarOrWheelOverNoControl_StaysWithinTheArea()
		{
			Place(new Button(ref SPContainer), 0, 0, 100, 20);
			Building_Complete(new Rectangle(0, 0, 300, 900));
			// the slider fills the top third of the bar at the right edge
			Point ptBar = new Point(pic.Width - 2, 50);
			SPContainer.MouseMove(pic, Mouse(ptBar, 0));
			SPContainer.MouseDown(pic, Mouse(ptBar, 0));
			SPContainer.MouseMove(pic, Mouse(new Point(ptBar.X, 150), 0));
			// The bar is 300 high for a 900 area, so each pixel of drag scrolls 3 pixels: 100 × 3
			// = 300.
			Assert.Equal(300, SPContainer.recVisible.Top);
			SPContainer.MouseMove(pic, Mouse(new Point(ptBar.X, 1000), 0));
			// The drag is clamped at 900 - 300 = 600.
			Assert.Equal(new Rectangle(0, 600, 300, 300), SPContainer.recVisible);
			SPContainer.MouseUP(pic, Mouse(new Point(ptBar.X, 1000), 0));

			Point ptEmpty = new Point(150, 150);
			SPContainer.MouseMove(pic, Mouse(ptEmpty, 0));
			SPContainer.MouseWheel(pic, Mouse(ptEmpty, 120));
			// A wheel event over no control scrolls the container; the test only requires the top
			// to stay within the area.
			Assert.InRange(SPContainer.recVisible.Top, 0, 599);
		}

		[Fact]
		public void KeyState_HoldsAModifierKeyWhileItIsDown()
		{
			// as the key reaches the container's hidden TextBox; Mono's KeyValue carries the modifier bits too
			MethodInfo OnKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
			OnKeyDown.Invoke(SPContainer.txtFocus, new object[] { new KeyEventArgs(Keys.ControlKey | Keys.Control) });

			// KeyState is asked with the plain ControlKey code, even though the event also carried
			// the Control modifier bit.
			Assert.True(SPContainer.KeyState((int)Keys.ControlKey));
		}
		#endregion

		[Fact]
		public void ListBox_MouseSelectsAndWheelScrollsWithinTheList_ContainerStaysPut()
		{
			ListBox lbx = new ListBox(ref SPContainer);
			for (int i = 0; i < 10; i++)
				lbx.Items.Add("Item " + i);
			int h = lbx.Font.Height;
			// The list is exactly three rows tall, and ptRow1 is the middle of the second visible
			// row.
			Place(lbx, 0, 0, 100, 3 * h);
			Building_Complete(new Rectangle(0, 0, 300, 900));
			Point ptRow1 = new Point(10, h + h / 2);

			SPContainer.MouseMove(pic, Mouse(ptRow1, 0));
			SPContainer.MouseDown(pic, Mouse(ptRow1, 0));
			Assert.Equal(1, lbx.SelectedIndex);

			SPContainer.MouseWheel(pic, Mouse(ptRow1, -120));
			SPContainer.MouseDown(pic, Mouse(ptRow1, 0));
			// One notch down makes TopIndex 1, so visible row 1 is item 2.
			Assert.Equal(2, lbx.SelectedIndex);

			for (int i = 0; i < 20; i++)
				SPContainer.MouseWheel(pic, Mouse(ptRow1, -120));
			SPContainer.MouseDown(pic, Mouse(ptRow1, 0));
			// Twenty notches clamp TopIndex at 10 - 3 = 7, so row 1 is item 8. The container,
			// whose area is 900 tall, stays at the top because the list took the wheel.
			Assert.Equal(10 - 3 + 1, lbx.SelectedIndex);
			Assert.Equal(0, SPContainer.recVisible.Top);
		}

		[Fact]
		public void getRectangle_WheelOverADigit_ChangesValueAndRaisesValueChanged()
		{
			getRectangle grc = new getRectangle(ref SPContainer);
			grc.Location = new Point(10, 10);
			grc.Width = 250;
			Building_Complete(new Rectangle(0, 0, 300, 300));
			int intChanged = 0;
			grc.ValueChanged = (sender, e) => intChanged++;

			Rectangle rec = SPContainer.lstElements.Single(cEle => cEle.Name == "nudWidth").recSP;
			// Six pixels from the right edge is the field's rightmost digit. The test expects a
			// wheel step up there to change Width from 10 to 11 and raise ValueChanged once.
			Point ptUnits = new Point(rec.Right - 6, rec.Top + rec.Height / 2);
			SPContainer.MouseMove(pic, Mouse(ptUnits, 0));
			SPContainer.MouseWheel(pic, Mouse(ptUnits, 120));

			Assert.Equal(new Rectangle(10, 10, 11, 10), grc.Value);
			Assert.Equal(1, intChanged);
		}
	}
}
