/*
 * Renders a bordered panel in the sweep-and-prune container. The constructor adds the box to the
 * container. Draw builds a new bitmap from the background, an optional caption, an optional
 * rounded frame and the cached images of the child elements. DrawText and DrawFrame measure the
 * caption the same way, so the frame's top edge begins after the text.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;


using System.Windows.Forms;

namespace SPObjects
{
	public class GroupBox : SweepPrune_Object
	{
		/// <summary>
		/// Spacing unit: the frame's edges sit intGap inside the bounds, and its corner arcs have
		/// radius intGap and are centered 2*intGap in.
		/// </summary>
		public int intGap = 4;
		bool bolFrameIsDrawn = true;
		bool bolTextIsDrawn = true;
		public GroupBox(ref SPContainer SPContainer) : base(ref SPContainer)
		{
			this.SPContainer=SPContainer;
			var gb = this;
			SPContainer.Add(ref gb);
		}
		public virtual bool FrameIsDrawn
		{ 
			get {return bolFrameIsDrawn;}
			set {bolFrameIsDrawn=value;}
		}
		public bool TextIsDrawn
		{
			get {return bolTextIsDrawn;}
			set {bolTextIsDrawn=value;}
		}
		public void DrawFrame(ref Graphics g)
		{
			Pen pen = new Pen(ForeColor_Dull,2);
			Size szTextSize = TextRenderer.MeasureText(Text,Font);
			Rectangle recText = new Rectangle(new Point(2*intGap,0),szTextSize);
			Point ptStep = new Point();
			List<Point> lstPoints = new List<Point>();
			lstPoints.Add(new Point(Width-2*intGap,2*intGap));
			lstPoints.Add(new Point(Width-2*intGap,Height-2*intGap));
			lstPoints.Add(new Point(2*intGap,Height-2*intGap));
			lstPoints.Add(new Point(2*intGap,2*intGap));
			// With a caption, the top edge starts right of the text: for intGap 4 and a caption 40
			// pixels wide, recText.Right is 48 and the line starts at x 56.
			Point ptPrevCorner = TextIsDrawn ? new Point(2*intGap+recText.Right,intGap) : new Point(2*intGap,intGap);
			// Runs four times, for i = 0, π/2, π and 3π/2. The 0.001 slack stops floating-point
			// drift in the summed steps from adding a fifth pass at 2π.
			for (double i=0.0;i<2*Math.PI-0.001;i+=Math.PI/2)
			{
				Point ptCurrentCorner = lstPoints[0];lstPoints.RemoveAt(0);
				ptStep = classSPMath.AddTwoPoints(ptCurrentCorner,new classRadialCoordinate(i-Math.PI/2,intGap).toPoint());
				g.DrawLine(pen,ptPrevCorner,ptStep);
				g.DrawArc(pen,new RectangleF(ptCurrentCorner.X-intGap,ptCurrentCorner.Y-intGap,2*intGap,2*intGap),(float)((i-Math.PI/2)*360.0/2/Math.PI),90);
				ptPrevCorner = classSPMath.AddTwoPoints(ptCurrentCorner,new classRadialCoordinate(i,intGap).toPoint());
			}
			pen.Dispose();
		}
		public void DrawText(ref Graphics g)
		{
			Size szTextSize = TextRenderer.MeasureText(Text,Font);
			Rectangle recText = new Rectangle(new Point(2*intGap,0),szTextSize);
			using (SolidBrush sbr = new SolidBrush(ForeColor_Dull))
				g.DrawString(Text,Font,sbr,recText.Location);
		}
		public override void Draw()
		{
			// A clean element, or a container that is still being built, keeps its previous Image.
			if (!cEle.NeedsToBeRedrawn || this.SPContainer.BuildingInProgress) {return;}
			Bitmap bmp = new Bitmap(recSPArea.Width,recSPArea.Height);
			Graphics gSpArea = Graphics.FromImage(bmp);
			if (this.BackgroundImage!=null) { gSpArea.DrawImage(this.BackgroundImage,new System.Drawing.Point(0,0));} 
			else {gSpArea.FillRectangle(sbrBackColor,new RectangleF(0,0,bmp.Width,bmp.Height));}

			if (TextIsDrawn) {DrawText(ref gSpArea);}
			if (FrameIsDrawn) {DrawFrame(ref gSpArea);}
			// Children are drawn after the frame so they sit on top of it. A child with no image
			// keeps its redraw flag set.
			for (int i=0;i<cEle.lstEle.Count;i++)
			{
				classSweepAndPrune_Element cEle_current = cEle.lstEle.lst[i];
				Bitmap bmpImage = cEle_current.Image;
				if (bmpImage != null)
				{
					gSpArea.DrawImage(bmpImage,cEle_current.rec);
					cEle_current.NeedsToBeRedrawn = false;
				}
			}
			gSpArea.Dispose();
			if (BackTransSPContainer) {bmp.MakeTransparent(BackColor);}
			this.Image = bmp;
		}
	}
}
