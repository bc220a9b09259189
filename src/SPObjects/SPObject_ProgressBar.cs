/*
 * Draws a progress bar on top of Button: a bar grows from the left edge in proportion to Value
 * between Min and Max, with the text drawn over it. The Min, Max and Value setters keep Min below
 * Max and Value inside the range by assigning each other's properties. Draw builds the bar in a
 * separate masked bitmap and lays it over a background carrying the text. It then adds child
 * elements and clears the redraw flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SPObjects
{
    public class ProgressBar: Button
    {
        #region Constructor/Destructor
        /// <summary>
        /// Button's constructor has already registered the object with the container; this only
        /// retags the shared element as a progress bar.
        /// </summary>
        public ProgressBar(ref SPContainer SPContainer): base(ref SPContainer)
        {
            this.SPContainer = SPContainer;
            cEle.eSP_ObjectType = eSP_ObjectType = enuSweepPrune_ObjectType.ProgressBar;
            cEle.obj = this;
            cEle.Name = "ProgressBar";
            BackColor = Color.LightGray;
            ForeColor = Color.LimeGreen;
        }
        #endregion

        #region Min, Max, and Value
        int intMin = 0;
        public int Min
        {
            get
            {
                return intMin;
            }
            set
            {
                if (intMin != value)
                {
                    intMin = value;

                    #region IF Max <= Min Then
                    // Assigning through Max lets its setter clamp Value too. Example: with Max
                    // 100, setting Min to 150 makes Max 151.
                    if (intMax <= intMin)
                        Max = Min + 1;
                    #endregion

                    #region IF .Value < Min Then
                    if (Value < Min)
                        Value = Min;
                    #endregion

                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        #region intMax, .Max
        int intMax = 0;
        public int Max
        {
            get
            {
                return intMax;
            }
            set
            {
                if (intMax != value)
                {
                    intMax = value;

                    #region IF Min >= Max Then
                    // Example: with Min 10, setting Max to 5 makes Min 4. Min's setter then sees 5
                    // > 4 and leaves Max alone.
                    if (Min >= Max)
                        Min = Max - 1;
                    #endregion

                    #region IF .Value > Max Then
                    if (Value > Max)
                        Value = Max;
                    #endregion

                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        #endregion
        #region intValue, .Value
        int intValue = 0;
        public int Value
        {
            get
            {
                return intValue;
            }
            set
            {
                if (intValue != value)
                {
                    // The raw value is stored first, then clamped by assigning the property again;
                    // that inner call stores the bound. Example: with a range of 0 to 100,
                    // assigning 150 ends with 100.
                    intValue = value;

                    #region IF Value < Min Then
                    if (intValue < Min)
                        Value = Min;
                    #endregion
                    #region IF Value > Max Then
                    else if (Value > Max)
                        Value = Max;
                    #endregion

                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }
        #endregion
        #endregion

        #region Draw
        public override void Draw()
        {
            #region IF NeedsToBeRedrawn == false Then
            if (!cEle.NeedsToBeRedrawn || this.SPContainer.BuildingInProgress) { return; }
            #endregion

            double dblRange = Max - Min;
            double dblValue = Value - Min;
            // The fraction of the range covered. A range of 0 to 200, Value 50 and Width 120 give
            // 0.25 and a 30-pixel bar.
            double dblProgress = dblValue / dblRange;
            int intLength = (int)(Width * dblProgress);

            #region Measure Text to Calculate Y-Coord
            Size szText = TextRenderer.MeasureText(Text, Font);
            Point pt = new Point(0, (recSPArea.Height - szText.Height) / 2);
            #endregion

            #region Create Mask bmpForeColor
            Color clrMask = Color.FromArgb(1, 2, 3);
            Bitmap bmpFGLength = null;
            // With no progress, no overlay bitmap is made.
            if (intLength > 0)
            {
                bmpFGLength = new Bitmap(intLength, recSPArea.Height);
                using (Graphics g = Graphics.FromImage(bmpFGLength))
                {
                    //Insert Mask
                    using (SolidBrush sbrMask = new SolidBrush(clrMask))
                        g.FillRectangle(sbrMask, new RectangleF(0, 0, bmpFGLength.Width, bmpFGLength.Height));
                    //Painting the Progress Bar. Bmp only needs to be same height as button and of length of the ProgressBar's length
                    g.FillRectangle(sbrForeColor, new RectangleF(0, 0, intLength, Height));
                    //Insert Text
                    g.DrawString(Text, Font, sbrBackColor, pt);
                }
                // Pixels still holding clrMask become transparent, so only the bar and its text
                // cover the background.
                bmpFGLength.MakeTransparent(clrMask);
            }
            #endregion

            #region Mask on bmpBackground and Draw on bmpFGLength
            // The whole area first gets an sbrBackColor fill with sbrForeColor text. The overlay
            // then covers the left part with an sbrForeColor bar carrying sbrBackColor text at the
            // same point. As a result, the text reads inverted where the bar has reached and
            // normal elsewhere.
            Bitmap bmp = new Bitmap(recSPArea.Width, recSPArea.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                //Paint in background because could be a transparent image
                g.FillRectangle(sbrBackColor, new RectangleF(0, 0, bmp.Width, bmp.Height));
                //Draw Text
                g.DrawString(Text, Font, sbrForeColor, pt);
                //Draw in other bitmap
                if (bmpFGLength != null)
                {
                    g.DrawImage(bmpFGLength, new PointF(0, 0));
                    // The overlay is disposed once it has been copied.
                    bmpFGLength.Dispose();
                }

                #region Draw Eles
                // Child elements are painted last, on top of the bar, and their redraw flags are
                // cleared.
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
            // Any pixel exactly equal to BackColor becomes transparent, including text drawn over
            // the bar in that color.
            if (BackTransSPContainer)
                bmp.MakeTransparent(BackColor);
            cEle.NeedsToBeRedrawn = false;
            Image = bmp;
            #endregion
        }
        #endregion
    }
}
