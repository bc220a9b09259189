/*
 * Shows a framed box holding two labelled numeric inputs and exposes them as one Size, with each
 * input's minimum set to 1. The constructor creates the children, lists them under this element
 * and lays them out. It then sizes the height and attaches the resize and move handlers. Size or
 * location changes rerun placeObjects, which flags every child for redraw. Input changes are
 * re-raised through ValueChanged.
 */
using System;
using System.Linq;

using System.Drawing;
using System.Drawing.Drawing2D;

using System.Windows.Forms;

namespace SPObjects
{
	public class getSize : GroupBox
	{
		Label lblWidth = null;
		Label lblHeight = null;
		numericUpDown nudWidth = null;
		numericUpDown nudHeight = null;
		EventHandler _ValueChanged = null;
		public getSize(ref SPContainer SPContainer) : base(ref SPContainer)
		{
			this.SPContainer = SPContainer;
			cEle.obj = this;
			eSP_ObjectType = cEle.eSP_ObjectType=enuSweepPrune_ObjectType.getSize;
			cEle.Name = "getSize";
			Backcolor_Change = new EventHandler(GrbBackcolorChanged);
			Forecolor_Change = new EventHandler(GrbForecolorChanged);

			#region Objects to appear within the container
			lblWidth = new Label(ref SPContainer);lblWidth.cEle.Name="lblWidth";
			lblHeight = new Label(ref SPContainer);lblHeight.cEle.Name="lblHeight";
			lblWidth.AutoSize=lblHeight.AutoSize=true;
			lblWidth.Text="Width";
			lblHeight.Text="Height";

			// Min is set to 1 on both inputs before their value is set to 10.
			nudWidth = new numericUpDown(ref SPContainer);nudWidth.Min=1;nudWidth.cEle.Name="nudWidth";
			nudHeight = new numericUpDown(ref SPContainer);nudHeight.Min=1;nudHeight.cEle.Name="nudHeight";
			
			nudWidth.Value=nudHeight.Value=10;
			nudWidth.ValueChanged += grbValueChanged;
			nudHeight.ValueChanged += grbValueChanged;
			#endregion

			#region Add the above elements to the container
			// Draw walks this list to paste each child's image into the box.
			this.cEle.lstEle.Add(ref nudHeight.cEle);
			this.cEle.lstEle.Add(ref nudWidth.cEle);
			this.cEle.lstEle.Add(ref lblHeight.cEle);
			this.cEle.lstEle.Add(ref lblWidth.cEle);
			#endregion

			placeObjects();
			// The margin below the last row equals lblWidth.Top, which is 4*intGap: with intGap 4
			// and labels 20 pixels tall, Height is 56 + 16 = 72.
			Height = nudHeight.Bottom + lblWidth.Top;
			#region Move the rectangles on size or reposition
			// These handlers are attached after the Height assignment above, so that assignment
			// does not run GrbSizeChanged.
			this.Sizechanged = new EventHandler(GrbSizeChanged);
			this.LocationChanged = new EventHandler(GrbLocationChanged);
			#endregion
		}
		public Size Value
		{
			get{return new Size(nudWidth.Value,nudHeight.Value);}
			set 
			{
				// Acts only when a component differs, so assigning the current size leaves the
				// inputs and redraw flags untouched; setting 10x10 straight after construction
				// does nothing.
				if ((nudWidth.Value!=value.Width) || (nudHeight.Value!=value.Height))
				{
					nudWidth.Value=value.Width;
					nudHeight.Value=value.Height;
					cEle.NeedsToBeRedrawn=true;
					if (this.cEle.Parent != null) {cEle.Parent.NeedsToBeRedrawn=true;}
				}

			}
		}
		public Size Min {get {return new Size(nudWidth.Min,nudHeight.Min);} set {nudWidth.Min=value.Width;nudHeight.Min=value.Height;}}
		public Size Max {get {return new Size(nudWidth.Max,nudHeight.Max);} set {nudWidth.Max=value.Width;nudHeight.Max=value.Height;}}

		public int Width_Min {get{return (nudWidth.Min);} set {nudWidth.Min=value;}}
		public int Width_Max {get{return (nudWidth.Max);} set {nudWidth.Max=value;}}
		public int Height_Min {get{return (nudHeight.Min);} set {nudHeight.Min=value;}}
		public int Height_Max {get{return (nudHeight.Max);} set {nudHeight.Max = (value);}}

		public EventHandler ValueChanged { get { return _ValueChanged; } set { _ValueChanged= value; } }
		/// <summary>
		/// Re-raises a change from either input with this box as the sender, so subscribers see one
		/// source for both dimensions.
		/// </summary>
		private void grbValueChanged(object sender, EventArgs e) 
		{
			if (ValueChanged != null)
			{
				ValueChanged(this,e);
			}
		}
		private void GrbSizeChanged(object sender, EventArgs e)
		{
			placeObjects();
			cEle.NeedsToBeRedrawn = true;
		}
		private void GrbLocationChanged(object sender, EventArgs e)
		{
			placeObjects();
			cEle.NeedsToBeRedrawn = true;
		}
		private void GrbForecolorChanged(object sender, EventArgs e)
		{
			nudWidth.ForeColor =  
			nudHeight.ForeColor = lblHeight.ForeColor = lblWidth.ForeColor = ForeColor;
		}
		private void GrbBackcolorChanged(object sender, EventArgs e)
		{
			nudWidth.BackColor = nudHeight.BackColor = lblHeight.BackColor = lblWidth.BackColor = BackColor;
		}
		/// <summary>
		/// Resizing replaces the rectangle and lays out the children. It then raises Sizechanged,
		/// whose handler lays them out again, flags a redraw and resets the container.
		/// </summary>
		public override int Width { get{return this.cEle.rec.Width;} set {this.cEle.rec = new Rectangle(cEle.rec.Location,new Size(value,cEle.rec.Height));placeObjects();if (Sizechanged != null){Sizechanged(this,new EventArgs());}cEle.NeedsToBeRedrawn=true;cEle.SPContainer.Reset();} }
		public override int Height { get{return (this.cEle.rec.Height);} set {this.cEle.rec = new Rectangle(cEle.rec.Location,new Size(cEle.rec.Width,value));placeObjects();if (Sizechanged != null){Sizechanged(this,new EventArgs());}cEle.NeedsToBeRedrawn=true;cEle.SPContainer.Reset();} }
		public override Size Size { get{return (this.cEle.rec.Size);} set {this.cEle.rec = new Rectangle(cEle.rec.Location,value);placeObjects();if (Sizechanged != null){Sizechanged(this,new EventArgs());}cEle.NeedsToBeRedrawn=true;cEle.SPContainer.Reset();} }
		/// <summary>
		/// Returns the larger of the sizes calculated for the two numericUpDowns
		/// </summary>
		/// <returns></returns>
		public int NudWidth_Max()
		{
			// Estimated width is the digit count times the character width; for example, 4 places
			// at 8 pixels gives 32.
			int intWidthWidth = nudWidth.intNumPlaces * nudWidth.szChar.Width;
			int intWidthHeight = nudHeight.intNumPlaces * nudHeight.szChar.Width;

			return (intWidthWidth > intWidthHeight ? intWidthWidth : intWidthHeight);
		}
		public void placeObjects()
		{
			// Labels stack at x = 2*intGap starting 4*intGap down, which clears the frame's top
			// edge and caption. Each input sits on its label's row.
			lblWidth.Location = new Point(2*intGap,4*intGap);
			nudWidth.Location = new Point(lblWidth.Right,lblWidth.Top);
			lblHeight.Location = new Point(lblWidth.Left,lblWidth.Bottom);
			nudHeight.Location = new Point(lblHeight.Right,lblHeight.Top);

			// Each input's width is measured from its own Left, because the two auto-sized labels
			// can differ in width: with Width 150, nudHeight.Left 60 and intGap 4, the width is
			// 82.
			nudWidth.Size = new System.Drawing.Size(this.Width-nudWidth.Left-2*intGap,lblWidth.Height);
			nudHeight.Size = new System.Drawing.Size(this.Width-nudHeight.Left-2*intGap,lblHeight.Height);
		
			// Flagging this box stops its next Draw from returning early. The children are flagged
			// too, after moving.
			lblWidth.cEle.NeedsToBeRedrawn= lblHeight.cEle.NeedsToBeRedrawn= nudWidth.cEle.NeedsToBeRedrawn= nudHeight.cEle.NeedsToBeRedrawn= cEle.NeedsToBeRedrawn= true;

			this.cEle.DrawSequence_Set();
			this.SPContainer.Reset();
		}
	}
}
