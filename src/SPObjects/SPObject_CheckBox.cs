/*
 * Draws a checkbox as a Button subclass: text on the left and a square box near the right edge,
 * crossed out when Checked. Changing Checked flags a redraw and calls the CheckedChanged handler.
 * Draw then builds a fresh bitmap, paints cEle's child elements over it and clears the redraw
 * flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SPObjects
{
    public class CheckBox : Button
    {
        #region Constructor/Destructor
        /// <summary>
        /// Button's constructor has already registered the object with the container, so this one
        /// only retags the shared element. The chained assignment sets the type on both the element
        /// and the object.
        /// </summary>
        public CheckBox(ref SPContainer SPContainer) : base(ref SPContainer)
        {
            this.SPContainer = SPContainer;
            cEle.eSP_ObjectType = eSP_ObjectType = enuSweepPrune_ObjectType.CheckBox;
            cEle.obj = this;
            cEle.Name = "CheckBox";

            BackColor = Color.LightGray;
            ForeColor = Color.Black;
        }
        #endregion

        #region Events
        /// <summary>
        /// A plain delegate property, not an event: assigning replaces any existing handler, so use
        /// += to add one.
        /// </summary>
        EventHandler eventCheckedChanged = null;
        public EventHandler CheckedChanged
        {
            get
            {
                return eventCheckedChanged;
            }
            set
            {
                eventCheckedChanged = value;
            }
        }
        #endregion

        #region Enabled
        bool bolEnabled = true;
        public bool Enabled
        {
            get { return bolEnabled; }
            set
            {
                if(bolEnabled != value)
                {
                    bolEnabled = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        #endregion

        #region Check Properties & Events
        bool bolChecked = false;
        public bool Checked
        {
            get
            {
                return bolChecked;
            }
            set
            {
                // The handler runs only on a real change, and after the new value is stored, so it
                // reads the updated Checked.
                if(bolChecked != value)
                {
                    bolChecked = value;
                    cEle.NeedsToBeRedrawn = true;
                    #region Run Event
                    if (eventCheckedChanged != null)
                        eventCheckedChanged(this, new EventArgs());
                    #endregion
                }
            }
        }
        #endregion

        #region Draw
        public override void Draw()
        {
            #region IF NeedsToBeRedrawn == false Then
            if (!cEle.NeedsToBeRedrawn || this.SPContainer.BuildingInProgress) { return; }
            #endregion

            Bitmap bmp = new Bitmap(recSPArea.Width, recSPArea.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                //Paint Background
                if (BackgroundImage != null)
                    g.DrawImage(BackgroundImage, new Point(0, 0));
                else
                    g.FillRectangle(sbrBackColor, new RectangleF(0, 0, bmp.Width, bmp.Height));

                #region Print Text
                Size szText = TextRenderer.MeasureText(Text, Font);
                // The text is centered vertically: with Height 20 and text 14 pixels high, y is 3.
                g.DrawString(Text, Font, sbrForeColor, new Point(1, (Height - szText.Height) / 2));
                #endregion

                int intD = 10;
                Pen pn = new Pen(ForeColor, 2);
                // A 10-pixel square one pixel in from the right edge. With Width 100 and Height 20
                // it spans x 89 to 99 and y 5 to 15.
                Rectangle rctCheckBox = new Rectangle(Width - intD - 1, (Height - intD) / 2, intD, intD);

                #region CheckBox (Outline)
                g.DrawRectangle(pn, rctCheckBox);
                #endregion

                if (Checked)
                {
                    // Two diagonals, each inset by one pixel, form the cross.
                    g.DrawLine(pn, new Point(rctCheckBox.Left + 1, rctCheckBox.Top + 1), new Point(rctCheckBox.Right - 1, rctCheckBox.Bottom - 1));
                    g.DrawLine(pn, new Point(rctCheckBox.Right - 1, rctCheckBox.Top + 1), new Point(rctCheckBox.Left + 1, rctCheckBox.Bottom - 1));
                }
                pn.Dispose();


                #region Draw Eles
                // Child elements are painted in list order at their own rectangles. Each one's
                // redraw flag is cleared because its current image is now part of this bitmap.
                for (int intCount = 0; intCount < cEle.lstEle.Count; intCount++)
                {
                    classSweepAndPrune_Element e = cEle.lstEle.lst[intCount];
                    Bitmap bmpEle = e.Image;
                    if (bmpEle != null)
                    {
                        g.DrawImage(bmpEle, e.rec);
                        e.NeedsToBeRedrawn = false;
                    }
                }
                #endregion
            }
            // Every pixel exactly matching BackColor becomes transparent, including any
            // BackgroundImage pixels of that color.
            if (BackTransSPContainer)
                bmp.MakeTransparent(BackColor);
            cEle.NeedsToBeRedrawn = false;
            Image = bmp;
        }
    }

    #endregion
}
