/*
 * Copies screen pixels into a new bitmap. The parameterless overload passes the primary screen's
 * full bounds to the rectangle overload, which copies that area into the bitmap starting at its
 * top-left corner.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ElviLix
{
	public class classScreenCapture
	{
		static Point ptZero = new Point(0, 0);

		public static Bitmap Get()
		{
			return Get(new Rectangle(0, 0, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height));
		}


		public static Bitmap Get(Rectangle recCapture)
		{
			// The returned bitmap belongs to the caller, who must dispose it.
			Bitmap bmpReturn = new System.Drawing.Bitmap(recCapture.Width, recCapture.Height);

			using(Graphics g=Graphics.FromImage(bmpReturn) )
			{
				g.CopyFromScreen(recCapture.Location, ptZero, recCapture.Size);
			}

			return bmpReturn;
		}
	}
}
