/*
 * Loads the button images from the assembly's embedded PNG resources by name.
 */
using System.Drawing;
using System.Reflection;

namespace ElviLix.Properties
{
	// the button images, embedded from Resources/*.png
	internal static class Resources
	{
		static Bitmap getBitmap(string strName)
		{
			// The resource name is built as "ElviLix.Resources." + strName + ".png". Each property
			// read calls this, so every read decodes a new Bitmap for the caller.
			return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("ElviLix.Resources." + strName + ".png"));
		}

		internal static Bitmap Pause { get { return getBitmap("Pause"); } }
		internal static Bitmap Pause_Highlight { get { return getBitmap("Pause_Highlight"); } }
		internal static Bitmap record { get { return getBitmap("record"); } }
		internal static Bitmap Record_Highlight { get { return getBitmap("Record_Highlight"); } }
		internal static Bitmap Stop { get { return getBitmap("Stop"); } }
		internal static Bitmap Stop_Highlight { get { return getBitmap("Stop_Highlight"); } }
	}
}
