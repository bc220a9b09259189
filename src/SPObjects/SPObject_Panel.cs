/*
 * Panel registers itself with its container on construction, then renders its children into a
 * single bitmap. Draw composes the background and each child element's Image at that element's
 * rectangle, then stores the result as its own Image.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SPObjects
{
    public class Panel: SweepPrune_Object
    {
        #region Constructor/Destructor
        public Panel(ref SPContainer SPContainer) : base(ref SPContainer)
        {
            this.SPContainer = SPContainer;
            // The local copy is needed because `this` cannot be passed by ref in a class.
            Panel pnl = this;
            SPContainer.Add(ref pnl);
        }
        #endregion

        #region Draw
        public override void Draw()
        {
            #region IF NeedsToBeRedrawn == false Then
            // Nothing is redrawn while the container is still building or while this panel is not
            // flagged.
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

                #region Print Eles
                for (int intCount = 0; intCount < cEle.lstEle.Count; intCount++)
                {
                    classSweepAndPrune_Element e = cEle.lstEle.lst[intCount];
                    Bitmap bmpEle = e.Image;
                    if (bmpEle != null)
                    {
                        g.DrawImage(bmpEle, e.rec);
                        // A child whose Image is null is not drawn and stays flagged for redraw.
                        e.NeedsToBeRedrawn = false;
                    }
                }
                #endregion
            }
            // When set, pixels matching BackColor become transparent in the composed bitmap.
            if (BackTransSPContainer)
                bmp.MakeTransparent(BackColor);
            cEle.NeedsToBeRedrawn = false;
            Image = bmp;
        }
        #endregion
    }
}
