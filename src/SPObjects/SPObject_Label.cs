/*
 * Label is a Button variant that tags its shared element record as a Label and keeps one fixed
 * color per channel rather than separate dull and highlight colors.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SPObjects
{
    public class Label: Button
    {
        #region Constructor, Destructor, and Events
        public Label(ref SPContainer SPContainer) : base(ref SPContainer)
        {
            this.SPContainer = SPContainer;
            // The same Label tag goes on both the element record and this object, so the two
            // match.
            cEle.eSP_ObjectType = eSP_ObjectType = enuSweepPrune_ObjectType.Label;
            cEle.obj = this;
            cEle.Name = "Label";
        }
        #endregion

        #region Colors, HighLight
        public override Color BackColor
        {
            get
            {
                return cEle.BackColor;
            }
            set
            {
                // The Dull and Highlight colors both get the same value, so the two states look
                // alike.
                BackColor_Dull = BackColor_Highlight = value;
            }
        }
        public override Color ForeColor
        {
            get
            {
                return cEle.ForeColor;
            }
            set
            {
                ForeColor_Dull = ForeColor_Highlight = value;
            }
        }
        #endregion
    }
}
