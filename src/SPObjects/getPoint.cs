/*
 * Shows a framed box holding two labelled numeric inputs and exposes them as one Point. The
 * constructor creates the labels and inputs, lists them under this element and lays them out. It
 * then sizes the height and attaches the resize and move handlers. Size or location changes rerun
 * placeObjects, and input changes are re-raised through ValueChanged.
 */
using System;
using System.Linq;

using System.Drawing;
using System.Drawing.Drawing2D;

using System.Windows.Forms;
namespace SPObjects
{
	public class getPoint : GroupBox
	{
		Label lblX = null;
		Label lblY = null;
		public numericUpDown nudX = null;
		public numericUpDown nudY = null;
		EventHandler _ValueChanged = null;
		public getPoint(ref SPContainer SPContainer) : base(ref SPContainer)
		{
			this.SPContainer = SPContainer;
			cEle.obj = this;
			eSP_ObjectType = cEle.eSP_ObjectType=enuSweepPrune_ObjectType.getPoint;
			cEle.Name = "getPoint";
			Backcolor_Change = new EventHandler(GrbBackcolorChanged);
			Forecolor_Change = new EventHandler(GrbForecolorChanged);

			#region Objects to appear within the container
			lblX = new Label(ref SPContainer);lblX.cEle.Name="lblX";
			lblY = new Label(ref SPContainer);lblY.cEle.Name="lblY";
			lblX.AutoSize=lblY.AutoSize=true;
			lblX.Text="X";
			lblY.Text="Y";

			nudX = new numericUpDown(ref SPContainer);nudX.cEle.Name="nudX";
			nudY = new numericUpDown(ref SPContainer);nudY.cEle.Name="nudY";

			nudX.Value=nudY.Value=10;
			nudX.ValueChanged += grbValueChanged;
			nudY.ValueChanged += grbValueChanged;
			#endregion

			#region Add the above elements to the container
			// Draw walks this list to paste each child's image into the box.
			this.cEle.lstEle.Add(ref nudY.cEle);
			this.cEle.lstEle.Add(ref nudX.cEle);
			this.cEle.lstEle.Add(ref lblY.cEle);
			this.cEle.lstEle.Add(ref lblX.cEle);
			#endregion


			placeObjects();
			// The bottom margin equals the top offset: with intGap 4 and labels 20 pixels tall,
			// lblX.Top is 16, nudY.Bottom is 56 and Height becomes 72.
			Height = nudY.Bottom + lblX.Top;
			#region Move the rectangles on size or reposition
			// These handlers are attached after the Height assignment above, so that assignment
			// does not run GrbSizeChanged.
			this.Sizechanged = new EventHandler(GrbSizeChanged);
			this.LocationChanged = new EventHandler(GrbLocationChanged);
			#endregion
		}
		public Point Value
		{
			get{return new Point(nudX.Value,nudY.Value);}
			set 
			{
				nudX.Value=value.X;nudY.Value=value.Y;
				// The parent is flagged as well, so its next Draw does not return early.
				if (this.cEle.Parent != null) {cEle.Parent.NeedsToBeRedrawn=true;}
				cEle.NeedsToBeRedrawn=true;
			}
		}
		public Point Min {get {return new Point(nudX.Min,nudY.Min);} set {nudX.Min=value.X;nudY.Min=value.Y;}}
		public Point Max {get {return new Point(nudX.Max,nudY.Max);} set {nudX.Max=value.X;nudY.Max=value.Y;}}

		public int X_Min {get{return (nudX.Min);} set {nudX.Min=value;}}
		public int X_Max {get{return (nudX.Max);} set {nudX.Max=value;}}
		public int Y_Min {get{return (nudY.Min);} set {nudY.Min=value;}}
		public int Y_Max {get{return (nudY.Max);} set {nudY.Max = (value);}}

		public int X {get	{return nudX.Value;}	set {nudX.Value = value;}}
		public int Y {get	{return nudY.Value;}	set {nudY.Value = value;}}
		public EventHandler ValueChanged { get { return _ValueChanged; } set { _ValueChanged= value; } }
		/// <summary>
		/// Re-raises a change from either input with this box as the sender, so subscribers see a
		/// single source for both coordinates.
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
			nudX.ForeColor =  
			nudY.ForeColor = lblY.ForeColor = lblX.ForeColor = ForeColor;
		}
		private void GrbBackcolorChanged(object sender, EventArgs e)
		{
			nudX.BackColor = nudY.BackColor = lblY.BackColor = lblX.BackColor = BackColor;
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
			// Estimated width is the digit count times the character width; for example, 3 places
			// at 8 pixels gives 24.
			int intWidthX = nudX.intNumPlaces * nudX.szChar.Width;
			int intWidthY = nudY.intNumPlaces * nudY.szChar.Width;

			return (intWidthX > intWidthY ? intWidthX : intWidthY);
		}
		public void placeObjects()
		{
			// Labels stack at x = 2*intGap starting 4*intGap down, which clears the frame's top
			// edge and caption. Each input sits on its label's row.
			lblX.Location = new Point(2*intGap,4*intGap);
			nudX.Location = new Point(lblX.Right,lblX.Top);
			lblY.Location = new Point(lblX.Left,lblX.Bottom);
			nudY.Location = new Point(lblY.Right,lblY.Top);
			// Both inputs take a width measured from nudX.Left to 2*intGap short of the right
			// edge: with Width 120, nudX.Left 20 and intGap 4, the width is 92.
			nudX.Size = nudY.Size = new Size(this.Width-nudX.Left-2*intGap,lblX.Height);
			this.cEle.DrawSequence_Set();
			this.SPContainer.Reset();
		}
	}
}
