/*
 * Draws a numeric entry as a row of fixed-width digit cells, read right to left from the ones
 * place. Min and Max keep each other ordered, and Value is clamped between them. Each change to
 * Min or Max recomputes intNumPlaces, the digit count of the wider bound. The mouse position picks
 * a digit through Highlight and IndexFromPoint, and Scroll_Up or Scroll_Down then add or subtract
 * that place's power of ten. Draw renders the heading, each digit, the highlighted cell and a
 * minus sign into a new bitmap assigned to Image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SPObjects
{
    public class numericUpDown : SweepPrune_Object
    {
        #region Methods and Events
        string strHeading = "";
        /// <summary>
        /// After registering with the container, it computes the digit count and character cell
        /// from the defaults: Min 0 and Max 100 give three places.
        /// </summary>
        public numericUpDown(ref SPContainer SPContainer) : base(ref SPContainer)
        {
            this.SPContainer = SPContainer;
            numericUpDown nud = this;
            SPContainer.Add(ref nud);
            NumPlaces_Set();
            szChar_Set();
        }
        public string Heading
        {
            get
            {
                return strHeading;
            }
            set
            {
                strHeading = value;
                cEle.NeedsToBeRedrawn = true;
            }
        }
        public override Font Font
        {
            get
            {
                return _Font;
            }
            set
            {
                _Font = value;
                // Recomputes the digit cell so that hit-testing and digit positions follow the new
                // font.
                szChar_Set();
            }
        }

        int intValue = 0;
        public int Value
        {
            get
            {
                return intValue;
            }
            set
            {
                #region Confirm Min & Max
                // Out-of-range input is clamped before the change test. With the default range,
                // assigning 150 stores 100, and assigning 150 again while Value is 100 raises
                // nothing.
                if (value < Min) //don't let value go "out of bounds"
                {
                    value = Min;
                }
                else if (value > Max)
                {
                    value = Max;
                }
                #endregion
                if (intValue != value)
                {
                    intValue = value;
                    // ValueChanged fires before the redraw flag is set, and only when the stored
                    // value actually changes.
                    if (_eventValueChanged != null)
                    {
                        _eventValueChanged(this, new EventArgs());
                    }
                    
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        EventHandler _eventValueChanged = null;
        public EventHandler ValueChanged
        {
            get
            {
                return _eventValueChanged;
            }
            set
            {
                _eventValueChanged = value;
            }
        }


        int intMin = 0;
        public int Min
        {
            get
            {
                return intMin;
            }
            set
            {
                // Max is pushed up first so the range never collapses. With Min 0, Max 100 and
                // Value 0, assigning Min 150 sets Max to 151, then Min to 150, and Value rises to
                // 150.
                if (value >= Max)
                {
                    Max = value + 1;
                }
                intMin = value;
                if (Value < Min)
                {
                    Value = Min;
                }
                NumPlaces_Set();
            }
        }

        int intMax = 100;
        public int Max
        {
            get
            {
                return intMax;
            }
            set
            {
                // Mirror of Min. With Min 0, Max 100 and Value 0, assigning Max -5 first sets Min
                // to -6, then Max to -5, and Value drops to -5.
                if (value <= Min)
                {
                    Min = value - 1;
                }
                intMax = value;
                if (Value > Max)
                {
                    Value = Max;
                }
                NumPlaces_Set();
            }
        }

        public override string Text
        {
            get
            {
                return Value.ToString();
            }
        }

        int intHighlightIndex = -1;
        /// <summary>
        /// Call on mouse movement; a point outside the digit cells clears the highlight.
        /// </summary>
        public void Highlight(Point ptMouse)
        {
            #region Get Highlight Index
            HighlightIndex = IndexFromPoint(ptMouse);
            #endregion
        }

        private int HighlightIndex
        {
            get
            {
                return intHighlightIndex;
            }
            set
            {
                #region Confirm Value is Accurate
                if(intHighlightIndex != value)
                {
                    // Indices 0 through intNumPlaces are kept; anything else becomes -1, meaning
                    // no digit is selected.
                    if (value <= intNumPlaces && value >= 0)
                    {
                        intHighlightIndex = value;
                    }
                    else
                        intHighlightIndex = -1;

                    cEle.NeedsToBeRedrawn = true;
                }
                #endregion
            }
        }

        public void Scroll_Down()
        {
            // With no digit selected, scrolling does nothing.
            if (intHighlightIndex < 0)
            {
                return;
            }

            // Index 0 changes the ones place, 1 the tens, and so on. Example: Value 5, index 1 and
            // Min 0 give -5, which is replaced by Min, so Value becomes 0.
            int intDelta = (int)Math.Pow(10, intHighlightIndex);
            int intValue = Value - intDelta;

            #region Confirm Set Value is Accurate
            if (intValue < Min)
            {
                Value = Min;
            }
            else
                Value = intValue;
            #endregion
        }

        public void Scroll_Up()
        {
            if (intHighlightIndex < 0)
            {
                return;
            }

            int intDelta = (int)Math.Pow(10, intHighlightIndex);
            // Example: Value 95, index 1 and Max 100 give 105, so Value becomes Max, 100.
            int intValue = Value + intDelta;

            #region Confirm Set Value is Accurate
            if (intValue > Max)
            {
                Value = Max;
            }
            else
                Value = intValue;
            #endregion
        }

        public int intNumPlaces
        {
            get
            {
                return _intNumPlaces;
            }
            set
            {
                _intNumPlaces = value;
            }
        }

        private void NumPlaces_Set()
        {
            // Uses the larger magnitude so that negative bounds count, but the sign adds no place.
            // Min -250 and Max 100 give 3.
            int intMagMin = Math.Abs(Min);
            int intMagMax = Math.Abs(Max);
            int intMag = (intMagMin > intMagMax ? intMagMin : intMagMax);
            string strMag = intMag.ToString();
            intNumPlaces = strMag.Length;
        }

        #region rTab, szChar, and Related
        int intRightTab = 5;
        int _intNumPlaces = 0;
        Size _szChar = new Size(10, 10);
        public Size szChar
        {
            get
            {
                return _szChar;
            }
            set
            {
                _szChar = value;
            }
        }

        private void szChar_Set()
        {
            // Every digit is laid out in a cell this size, measured from '#' so all cells share
            // one width.
            szChar = new Size(getCharWidth('#', Font), getCharHeight('#', Font));
            
        }
        #endregion

        private int IndexFromPoint(Point pt)
        {
            // Cells run leftward from intRightTab pixels inside the right edge. With Width 100 and
            // a 10-pixel cell, X 88 gives (100-88-5)/10 = 0, the ones place, and X 80 gives 1.
            // Integer division truncates toward zero, so X values up to 104 still give 0 rather
            // than -1.
            int intIndex = (Width - pt.X - intRightTab) / szChar.Width;

            int intIndexMax = intNumPlaces;
            if (intIndex >= intIndexMax || intIndex <0)
            {
                intIndex = -1;
            }
            return intIndex;
        }

        #region Draw
        public override void Draw()
        {
            #region IF .NeedsToBeRedrawn == false Then
            if (!cEle.NeedsToBeRedrawn || this.SPContainer.BuildingInProgress) { return; }
            #endregion

            // Very small areas are skipped, and the previous Image remains.
            if (recSPArea.Width < 10 || recSPArea.Height < 10)
            {
                return;
            }

            Bitmap bmp = new Bitmap(recSPArea.Width, recSPArea.Height);
            
            
            int intPlace = 0;
            // Digits are drawn from the magnitude; the sign is added after the loop.
            bool bolNeg = (Value < 0);
            int intValue = Math.Abs(Value);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                //Paint in Background
                if (BackgroundImage != null)
                    g.DrawImage(BackgroundImage,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        new Rectangle(0, 0, BackgroundImage.Width, BackgroundImage.Height),
                        GraphicsUnit.Pixel);
                else
                    g.FillRectangle(sbrBackColor, new RectangleF(0, 0, bmp.Width, bmp.Height));

                // A do-while loop, so a value of 0 still draws one digit.
                do
                {
                    int intPartialValueMod = intValue % 10;

                    #region Heading
                    if (Heading.Length > 0)
                    {
                        Size szFont = TextRenderer.MeasureText(Heading, Font);

                        Point ptHeading = new Point(0, (Height - szFont.Height) / 2);
                        g.DrawString(Heading, Font, sbrForeColor, ptHeading);
                    }
                    #endregion

                    #region Number
                    // Place 0 is the rightmost cell. With Width 100, cell width 10 and intRightTab
                    // 5, place 0 sits at x 85 and place 1 at x 75. The cell is centered
                    // vertically.
                    Point pt = new Point(Width - (1 + intPlace) * szChar.Width - intRightTab, (bmp.Height - szChar.Height) / 2);

                    #region IF Highlighted
                    // The selected place is drawn inverted: an sbrForeColor cell with sbrBackColor
                    // text.
                    g.FillRectangle(intPlace == intHighlightIndex ? sbrForeColor : sbrBackColor, new RectangleF(pt.X, 0, szChar.Width, bmp.Height));
                    #endregion

                    string strValue = intPartialValueMod.ToString();

                    g.DrawString(strValue, Font,
                        (intPlace == intHighlightIndex ? sbrBackColor : sbrForeColor),
                        pt);
                    #endregion

                    intValue = intValue / 10;

                    #region Iteration
                    intPlace++;
                    #endregion
                } while (intValue > 0);

                #region IF Still Intersting Highlighting
                // When the selected place lies beyond the value's own digits, such as the hundreds
                // place of 7, an empty highlighted cell is still drawn. This shows the user which
                // place scrolling will change.
                for(int intCount = intPlace; intCount <= intNumPlaces; intCount++)
                {
                    if(intCount == intHighlightIndex)
                    {
                        Point ptHighlight = new Point(Width - (1 + intCount) * szChar.Width - intRightTab, (bmp.Height - szChar.Height) / 2);
                        g.FillRectangle(sbrForeColor, new RectangleF(ptHighlight.X, 0, szChar.Width, bmp.Height));
                    }
                }
                #endregion

                #region IF Negative
                // The minus sign goes one cell left of the last digit drawn; for -42 it sits left
                // of the 4.
                if (bolNeg)
                {
                    Point pt = new Point(Width - (1 + intPlace) * szChar.Width - 4, (bmp.Height - szChar.Height) / 2);
                    g.DrawString("-", Font, sbrForeColor, pt);
                }
                #endregion
            }
            Image = bmp;
        }
        #endregion
        #endregion
    }
}
