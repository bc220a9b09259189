/*
 * Frame rate, duration text and output path of one recording.
 */
namespace ElviLix
{
	public class classRecordingInfo
	{
		public int FrameRate = 10;
		public string Time = "";
		public string filename = "";
	}
}
