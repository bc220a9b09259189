/*
 * A list box that draws itself into the sweep-and-prune container's bitmap instead of being a
 * native control. It keeps the items, the selected index, the first visible row (TopIndex) and the
 * hovered row. Each setter asks for a redraw only when its value really changes. The lbx_ mouse
 * handlers turn pointer positions into visible rows and scroll one row per wheel event. Draw
 * paints the visible rows into a new bitmap and assigns it to Image.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SPObjects
{
    public class ListBox : SweepPrune_Object
    {
        #region Constructor/Destructor
        /// <summary>
        /// A class's this cannot be passed by ref, so the constructor copies it into a local before
        /// handing it to the container's Add.
        /// </summary>
        public ListBox(ref SPContainer SPContainer) : base(ref SPContainer)
        {
            this.SPContainer = SPContainer;
            ListBox lbx = this;
            SPContainer.Add(ref lbx);
        }
        #endregion

        #region Items, SelectedIndex
        /// <summary>
        /// Changing Items does not mark the element for redrawing; only the property setters below
        /// do that.
        /// </summary>
        public List<string> Items = new List<string>();

        /// <summary>
        /// -1 means no selection. The setter does not check the value against Items.Count.
        /// </summary>
        int intSelectedIndex = -1;
        public int SelectedIndex
        {
            get
            {
                return intSelectedIndex;
            }
            set
            {
                if (intSelectedIndex != value)
                {
                    intSelectedIndex = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        #endregion

        #region TopIndex, HighlightRow
        int intTopIndex = 0;
        private int TopIndex
        {
            get
            {
                return intTopIndex;
            }
            set
            {
                #region Keep the list in view
                // With 10 items and a Height of 3 font heights, the maximum is 7, so the last view
                // shows items 7 to 9. The upper clamp runs first, so a list shorter than the box
                // (negative maximum) ends at 0.
                int intTopIndexMax = Items.Count - Height / Font.Height;
                if (value > intTopIndexMax)
                    value = intTopIndexMax;
                if (value < 0)
                    value = 0;
                #endregion
                if (intTopIndex != value)
                {
                    intTopIndex = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        // the row under the mouse, counted from the top of the list
        int intHighlightRow = -1;
        private int HighlightRow
        {
            get
            {
                return intHighlightRow;
            }
            set
            {
                if (intHighlightRow != value)
                {
                    intHighlightRow = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        /// <summary>
        /// Rows are counted from TopIndex, the first visible item, not from item 0. With a font
        /// height of 13, Y = 20 gives row 1; if TopIndex is 2, that is item 3. The method returns
        /// -1 above the box or past the last item.
        /// </summary>
        private int RowFromPoint(Point pt)
        {
            int intRow = pt.Y / Font.Height;
            if (pt.Y < 0 || TopIndex + intRow >= Items.Count)
                return -1;
            return intRow;
        }
        #endregion

        #region lbx_ Mouse Handlers
        public void lbx_MouseMove(object sender, MouseEventArgs e)
        {
            HighlightRow = RowFromPoint(e.Location);
        }

        public void lbx_MouseDown(object sender, MouseEventArgs e)
        {
            int intRow = RowFromPoint(e.Location);
            if (intRow >= 0)
                SelectedIndex = TopIndex + intRow;
        }

        public void lbx_MouseUp(object sender, MouseEventArgs e)
        {
        }

        public void lbx_MouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Each wheel event moves one row whatever the size of Delta; a positive Delta scrolls up.
        /// The TopIndex setter keeps the result in range.
        /// </summary>
        public void lbx_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
                TopIndex--;
            else if (e.Delta < 0)
                TopIndex++;
        }

        public void lbx_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Leaving the box removes the hover frame.
        /// </summary>
        public void lbx_MouseLeave(object sender, MouseEventArgs e)
        {
            HighlightRow = -1;
        }
        #endregion

        #region Draw
        public override void Draw()
        {
            #region IF NeedsToBeRedrawn == false Then
            // Nothing is drawn while the container is still being built, or while no change is
            // pending.
            if (!cEle.NeedsToBeRedrawn || this.SPContainer.BuildingInProgress) { return; }
            #endregion

            // Below 10 pixels in either direction, Draw returns and the previous Image stays in
            // place.
            if (recSPArea.Width < 10 || recSPArea.Height < 10)
            {
                return;
            }

            Bitmap bmp = new Bitmap(recSPArea.Width, recSPArea.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                //Paint Background
                if (BackgroundImage != null)
                    g.DrawImage(BackgroundImage, new Point(0, 0));
                else
                    g.FillRectangle(sbrBackColor, new RectangleF(0, 0, bmp.Width, bmp.Height));

                #region Print Items
                // The loop stops at the last item or when a row's top reaches Height, so the last
                // row may be cut off. With Height 40 and font height 13, rows 0 to 3 are drawn
                // (row 3 starts at 39).
                for (int intRow = 0; TopIndex + intRow < Items.Count && intRow * Font.Height < Height; intRow++)
                {
                    Rectangle recItem = new Rectangle(0, intRow * Font.Height, Width - 1, Font.Height - 1);
                    // TopIndex + intRow is the absolute item index, which is the scale
                    // SelectedIndex uses.
                    bool bolSelected = (TopIndex + intRow == SelectedIndex);

                    if (bolSelected)
                        using (SolidBrush sbr = new SolidBrush(BackColor_Highlight))
                            g.FillRectangle(sbr, recItem);
                    using (SolidBrush sbr = new SolidBrush(ForeColor_Highlight))
                        g.DrawString(Items[TopIndex + intRow], Font, bolSelected ? sbr : sbrForeColor, recItem.Location);
                    // HighlightRow counts visible rows, so it is compared with intRow, not with
                    // the item index.
                    if (intRow == HighlightRow)
                        using (Pen pen = new Pen(ForeColor_Dull))
                            g.DrawRectangle(pen, recItem);
                }
                #endregion

                // The outer border is drawn after the rows, so no row can paint over it.
                using (Pen pen = new Pen(ForeColor_Dull))
                    g.DrawRectangle(pen, new Rectangle(0, 0, bmp.Width - 1, bmp.Height - 1));
            }
            Image = bmp;
        }
        #endregion
    }
}
