/*
 * A group box that edits a Rectangle through four numericUpDown fields (X, Y, Width, Height), each
 * with a label. All eight are created in the same SPContainer and listed as children of this
 * element. placeObjects stacks the label and field pairs down the left side and stretches each
 * field toward the right edge. The size setters and the size and location change handlers run it
 * again. Each field's change is forwarded to one ValueChanged handler, and the color handlers copy
 * the box's colors onto all eight children.
 */
using System;
using System.Linq;

using System.Drawing;
using System.Drawing.Drawing2D;

using System.Windows.Forms;

namespace SPObjects
{
	public class getRectangle : GroupBox
	{
		Label lblX = null;
		Label lblY = null;
		Label lblWidth = null;
		Label lblHeight = null;
		numericUpDown nudX = null;
		numericUpDown nudY = null;
		numericUpDown nudWidth = null;
		numericUpDown nudHeight = null;
		EventHandler _ValueChanged = null;
		public getRectangle(ref SPContainer SPContainer) : base(ref SPContainer)
		{
			this.SPContainer = SPContainer;
			// The element points back to this object and carries the getRectangle type and name
			// instead of a plain group box's.
			cEle.obj = this;
			eSP_ObjectType = cEle.eSP_ObjectType=enuSweepPrune_ObjectType.getRectangle;
			cEle.Name = "getRectangle";
			Backcolor_Change = new EventHandler(GrbBackcolorChanged);
			Forecolor_Change = new EventHandler(GrbForecolorChanged);

			#region Objects to appear within the container
			lblX = new Label(ref SPContainer);lblX.cEle.Name="lblX";
			lblY = new Label(ref SPContainer);lblY.cEle.Name="lblY";
			lblWidth = new Label(ref SPContainer);lblWidth.cEle.Name="lblWidth";
			lblHeight = new Label(ref SPContainer);lblHeight.cEle.Name="lblHeight";
			lblX.AutoSize=lblY.AutoSize=lblWidth.AutoSize=lblHeight.AutoSize=true;
			lblX.Text="X";
			lblY.Text="Y";
			lblWidth.Text="Width";
			lblHeight.Text="Height";

			nudX = new numericUpDown(ref SPContainer);nudX.cEle.Name="nudX";
			nudY = new numericUpDown(ref SPContainer);nudY.cEle.Name="nudY";
			// Width and Height cannot go below 1; X and Y keep the field's own minimum.
			nudWidth = new numericUpDown(ref SPContainer);nudWidth.Min=1;nudWidth.cEle.Name="nudWidth";
			nudHeight = new numericUpDown(ref SPContainer);nudHeight.Min=1;nudHeight.cEle.Name="nudHeight";

			// Every field starts at 10, so a new control reads (10, 10, 10, 10). The ValueChanged
			// handlers are attached only afterwards, so this start-up value raises no event.
			nudX.Value=nudY.Value=nudWidth.Value=nudHeight.Value=10;
			nudX.ValueChanged += grbValueChanged;
			nudY.ValueChanged += grbValueChanged;
			nudWidth.ValueChanged += grbValueChanged;
			nudHeight.ValueChanged += grbValueChanged;
			#endregion

			#region Add the above elements to the container
			this.cEle.lstEle.Add(ref nudHeight.cEle);
			this.cEle.lstEle.Add(ref nudWidth.cEle);
			this.cEle.lstEle.Add(ref nudY.cEle);
			this.cEle.lstEle.Add(ref nudX.cEle);
			this.cEle.lstEle.Add(ref lblHeight.cEle);
			this.cEle.lstEle.Add(ref lblWidth.cEle);
			this.cEle.lstEle.Add(ref lblY.cEle);
			this.cEle.lstEle.Add(ref lblX.cEle);
			#endregion

			// Layout runs first because Height depends on nudHeight.Bottom. The bottom margin
			// equals lblX.Top, which is 4*intGap. Sizechanged is assigned only below, so this
			// Height assignment runs the setter's own placeObjects but not GrbSizeChanged.
			placeObjects();
			Height = nudHeight.Bottom + lblX.Top;
			#region Move the rectangles on size or reposition
			this.Sizechanged = new EventHandler(GrbSizeChanged);
			this.LocationChanged = new EventHandler(GrbLocationChanged);
			#endregion
		}
		public Rectangle Value
		{
			get{return new Rectangle(nudX.Value,nudY.Value,nudWidth.Value,nudHeight.Value);}
			set 
			{
				nudX.Value=value.X;nudY.Value=value.Y;
				nudWidth.Value=value.Width;nudHeight.Value=value.Height;
				if (this.cEle.Parent != null) {cEle.Parent.NeedsToBeRedrawn=true;}
				cEle.NeedsToBeRedrawn=true;
			}
		}

		public EventHandler ValueChanged { get { return _ValueChanged; } set { _ValueChanged= value; } }
		/// <summary>
		/// The event is raised with the getRectangle as sender instead of the field that changed,
		/// so subscribers never see the individual fields.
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
			nudX.ForeColor = nudY.ForeColor = nudWidth.ForeColor = nudHeight.ForeColor =
			lblX.ForeColor = lblY.ForeColor = lblWidth.ForeColor = lblHeight.ForeColor = ForeColor;
		}
		private void GrbBackcolorChanged(object sender, EventArgs e)
		{
			nudX.BackColor = nudY.BackColor = nudWidth.BackColor = nudHeight.BackColor =
			lblX.BackColor = lblY.BackColor = lblWidth.BackColor = lblHeight.BackColor = BackColor;
		}
		/// <summary>
		/// Each size setter replaces rec but keeps the location, lays out the children, raises
		/// Sizechanged (GrbSizeChanged after construction, which lays them out once more), marks a
		/// redraw and resets the container.
		/// </summary>
		public override int Width { get{return this.cEle.rec.Width;} set {this.cEle.rec = new Rectangle(cEle.rec.Location,new Size(value,cEle.rec.Height));placeObjects();if (Sizechanged != null){Sizechanged(this,new EventArgs());}cEle.NeedsToBeRedrawn=true;cEle.SPContainer.Reset();} }
		public override int Height { get{return (this.cEle.rec.Height);} set {this.cEle.rec = new Rectangle(cEle.rec.Location,new Size(cEle.rec.Width,value));placeObjects();if (Sizechanged != null){Sizechanged(this,new EventArgs());}cEle.NeedsToBeRedrawn=true;cEle.SPContainer.Reset();} }
		public override Size Size { get{return (this.cEle.rec.Size);} set {this.cEle.rec = new Rectangle(cEle.rec.Location,value);placeObjects();if (Sizechanged != null){Sizechanged(this,new EventArgs());}cEle.NeedsToBeRedrawn=true;cEle.SPContainer.Reset();} }

		/// <summary>
		/// Labels form a column at x = 2*intGap, starting at y = 4*intGap, each placed under the
		/// previous one. Each field starts at its own label's right edge, so auto-sized labels give
		/// the fields different left edges. Each field is as tall as its label and reaches to
		/// 2*intGap from the box's right edge. For example, with Width 250, a label ending at 40
		/// and intGap 5, the field is 250 - 40 - 10 = 200 wide.
		/// </summary>
		public void placeObjects()
		{
			lblX.Location = new Point(2*intGap,4*intGap);
			nudX.Location = new Point(lblX.Right,lblX.Top);
			lblY.Location = new Point(lblX.Left,lblX.Bottom);
			nudY.Location = new Point(lblY.Right,lblY.Top);
			lblWidth.Location = new Point(lblX.Left,lblY.Bottom);
			nudWidth.Location = new Point(lblWidth.Right,lblWidth.Top);
			lblHeight.Location = new Point(lblX.Left,lblWidth.Bottom);
			nudHeight.Location = new Point(lblHeight.Right,lblHeight.Top);

			nudX.Size = new System.Drawing.Size(this.Width-nudX.Left-2*intGap,lblX.Height);
			nudY.Size = new System.Drawing.Size(this.Width-nudY.Left-2*intGap,lblY.Height);
			nudWidth.Size = new System.Drawing.Size(this.Width-nudWidth.Left-2*intGap,lblWidth.Height);
			nudHeight.Size = new System.Drawing.Size(this.Width-nudHeight.Left-2*intGap,lblHeight.Height);

			// These run only after all eight children have their new places, so both see the
			// finished layout.
			this.cEle.DrawSequence_Set();
			this.SPContainer.Reset();
		}
	}
}
