/*
 * Renders a text button that sits in an SPContainer and draws itself into a bitmap assigned to
 * Image. Property setters change state on the shared element cEle and set its NeedsToBeRedrawn
 * flag. Draw later reads that flag, picks highlight or dull artwork and colors, and writes the
 * text. The size setters also rerun the auto-size step, raise Sizechanged and call Reset on the
 * element's container. Draw does nothing while the container reports BuildingInProgress, so
 * changes made during a build only show on a later Draw.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SPObjects
{
    public class Button: SweepPrune_Object
    {
        /// <summary>
        /// Decides whether Toggled counts in Draw; Highlight still switches to highlight rendering
        /// when this is false.
        /// </summary>
        bool bolCanBeToggled = false;
        /// <summary>
        /// The base constructor runs first. The local copy is needed because this cannot be passed
        /// by ref inside a class, and Add registers the button with the container.
        /// </summary>
        public Button(ref SPContainer SPContainer): base(ref SPContainer)
        {
            this.SPContainer = SPContainer;
            Button btn = this;
            SPContainer.Add(ref btn);
        }
        public bool CanBeToggled
        {
            get
            {
                return bolCanBeToggled;
            }
            set
            {
                bolCanBeToggled = value;
            }
        }

        bool bolToggled = false;
        public bool Toggled
        {
            get
            {
                return bolToggled;
            }
            set
            {
                // Redraw is flagged only on an actual change, so setting the same value again does
                // nothing.
                if(bolToggled != value)
                {
                    bolToggled = value;
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        /// <summary>
        /// All three toggle helpers assign through Toggled, so its change check and redraw flag
        /// apply.
        /// </summary>
        public void Toggle_On()
        {
            Toggled = true;
        }
        public void Toggle_Off()
        {
            Toggled = false;
        }
        
        public void Toggle()
        {
            Toggled = !Toggled;
        }

        bool bolAutoSize = false;
        public bool AutoSize
        {
            get
            {
                return bolAutoSize;
            }
            set
            {
                // bolAutoSize is stored before Autosize_SetSize runs because that method reads
                // AutoSize. Turning it off keeps the current size.
                if (bolAutoSize != value)
                {
                    bolAutoSize = value;
                    Autosize_SetSize();
                    cEle.NeedsToBeRedrawn = true;
                }
            }
        }

        public override int Width
        {
            get
            {
                return cEle.rec.Width;
            }
            set
            {
                // Keeps the location and height. If AutoSize is on, Autosize_SetSize then replaces
                // the width just set with the measured text size through the Size setter. That
                // setter raises Sizechanged and calls Reset itself, so listeners can see the event
                // twice for one assignment.
                cEle.rec = new Rectangle(cEle.rec.Location, new Size(value, cEle.rec.Height));
                Autosize_SetSize();
                if (Sizechanged != null)
                {
                    Sizechanged(this, new System.EventArgs());
                }

                cEle.NeedsToBeRedrawn = true;
                cEle.SPContainer.Reset();
            }
        }

        public override int Height
        {
            get
            {
                return cEle.rec.Height;
            }
            set
            {
                cEle.rec = new Rectangle(cEle.rec.Location, new Size(cEle.rec.Width, value));
                Autosize_SetSize();

                #region IF Assigned(.Sizechanged)
                if (Sizechanged != null)
                {
                    Sizechanged(this, new System.EventArgs());
                }
                #endregion

                cEle.NeedsToBeRedrawn = true;
                cEle.SPContainer.Reset();
            }
        }

        public override Size Size
        {
            get
            {
                return cEle.rec.Size;
            }
            set
            {
                cEle.rec = new Rectangle(cEle.rec.Location, value);
                Autosize_SetSize();

                #region IF Assigned(.Sizechanged)
                if (Sizechanged != null)
                {
                    Sizechanged(this, new System.EventArgs());
                }
                #endregion

                cEle.NeedsToBeRedrawn = true;
                cEle.SPContainer.Reset();
            }
        }

        /// <summary>
        /// Runs after every change to text, font or size. When the measured size differs, it
        /// assigns Size, whose setter calls this method again. The second call finds the sizes
        /// equal and stops, which ends the recursion. Example: text measuring 60x15 on an 80x20
        /// button sets Size to 60x15 once.
        /// </summary>
        private void Autosize_SetSize()
        {
            #region IF .AutoSize == true
            if(AutoSize)
            {
                Size sizeText = TextRenderer.MeasureText(Text, Font);
                if (sizeText.Width != Width || sizeText.Height != Height)
                       Size = sizeText;
            }
            #endregion
        }

        public override string Text
        {
            get
            {
                return strText;
            }
            set
            {
                strText = value;
                Autosize_SetSize();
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
                Autosize_SetSize();
                cEle.NeedsToBeRedrawn = true;
            }
        }

        public override void Draw()
        {
            #region IF .NeedsToBeRedrawn == false Then
            // Skips all work when nothing has changed or the container is in the middle of a
            // build.
            if (!cEle.NeedsToBeRedrawn || this.SPContainer.BuildingInProgress) { return; }
            #endregion

            #region IF AutoSize Then
            // Resizes the element straight to the measured text, bypassing the Size setter, so
            // Draw raises no Sizechanged and calls no Reset.
            if (bolAutoSize)
            {
                cEle.rec = new Rectangle(cEle.rec.Location, TextRenderer.MeasureText(Text, Font));
            }
            #endregion

            // Rectangles narrower than 10 or with no height are not drawn, and Image keeps its
            // previous bitmap.
            if (cEle.rec.Width < 10 || cEle.rec.Height < 1)
            {
                return;
            }

            // Same size as the element but placed at the origin, because drawing happens in the
            // bitmap's own coordinates.
            Rectangle rLocal = new Rectangle(0, 0, cEle.rec.Size.Width, cEle.rec.Size.Height);
            Bitmap bmp = new Bitmap(rLocal.Width, rLocal.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                #region If Toggled Then
                // && binds tighter than ||, so this reads (CanBeToggled && Toggled) || Highlight.
                // A highlighted button uses highlight rendering even when it cannot toggle.
                if (CanBeToggled && Toggled || Highlight)
                {
                    #region IF Button Pops in SweepPrune Area Then
                    // Blending paints no background and leaves the new bitmap's blank pixels, so
                    // the container shows through; only the text is drawn.
                    if (BlendIntoSPContainer)
                    {

                    }
                    #endregion
                    #region If there is a .bmpHighlight and Button doesn't pop in SweepPrune Area
                    else if(bmpHighlight != null && !BlendIntoSPContainer)
                    {
                        // The artwork is stretched from its full size onto the button rectangle,
                        // so an image of any size fits.
                        g.DrawImage(bmpHighlight,
                            rLocal,
                            new Rectangle(0,0,bmpHighlight.Width, bmpHighlight.Height),
                            GraphicsUnit.Pixel);
                    }
                    #endregion
                    #region If there is a BackgroundImage and Button doesn't pop in SweepPrune Area
                    else if (BackgroundImage != null)
                    {
                        g.DrawImage(BackgroundImage,
                            rLocal,
                            new Rectangle(0, 0, BackgroundImage.Width, BackgroundImage.Height),
                            GraphicsUnit.Pixel);
                    }
                    #endregion
                    #region ELSE, don't pop in SPContainer and no BackgroundImage
                    else
                    {
                        #region IF Button Doesn't Pop in SweepPrune Area Then
                        // A flat color fill, used only when no artwork is available.
                        if (!BlendIntoSPContainer)
                            using (SolidBrush sbr = new SolidBrush(BackColor_Highlight))
                                g.FillRectangle(sbr, rLocal);
                        #endregion
                    }
                    #endregion

                    // Highlight text is offset one pixel right and down; dull text starts at the
                    // origin.
                    using (SolidBrush sbr = new SolidBrush(ForeColor_Highlight))
                        g.DrawString(Text, Font, sbr, new Point(1, 1));
                }
                #endregion
                #region .Toggled == false AND .Highlight == false Then
                else
                {
                    #region IF Pop in Container Then
                    if (BlendIntoSPContainer)
                    {

                    }
                    #endregion
                    #region IF .bmpDull Assigned and No Pop Then
                    else if (bmpDull != null)
                    {
                        g.DrawImage(bmpDull,
                                rLocal,
                                new Rectangle(0, 0, bmpDull.Width, bmpDull.Height),
                                GraphicsUnit.Pixel);
                    }
                    #endregion
                    #region IF Not Pop in Container and BackgroundImage Then
                    else if (BackgroundImage != null)
                    {
                        g.DrawImage(BackgroundImage,
                                rLocal,
                                new Rectangle(0, 0, BackgroundImage.Width, BackgroundImage.Height),
                                GraphicsUnit.Pixel);
                    }
                    #endregion
                    #region ELSE don't pop and no BackgroundImage
                    else
                    {
                        #region IF Not Pop Background Then
                        if (!BlendIntoSPContainer)
                            using (SolidBrush sbr = new SolidBrush(BackColor_Dull))
                                g.FillRectangle(sbr, rLocal);
                        #endregion
                    }
                    #endregion

                    using (SolidBrush sbr = new SolidBrush(ForeColor_Dull))
                        g.DrawString(Text, Font, sbr, rLocal.Location);
                }
                #endregion
            }
            // The finished bitmap is handed to Image rather than disposed.
            Image = bmp;
        }
    }
}
