/*
 * Records short clips through the static classAVI_Writer into a temporary directory and reads the
 * resulting AVI files back. One test drives capture ticks by hand, then checks the RIFF and AVI
 * headers, the stream format, the index and every JPEG frame. The other lets the real capture
 * timer run, to check that pausing writes no frames. Dispose closes the formInfo windows that a
 * recording opens and deletes the directory with its files.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace ElviLix.Tests
{
	public class classAVI_WriterTests : IDisposable
	{
		/// <summary>
		/// A new GUID per test instance keeps each test's recordings apart.
		/// </summary>
		string strDirectory = Path.Combine(Path.GetTempPath(), "GetItTests_" + Guid.NewGuid().ToString("N"));

		public classAVI_WriterTests()
		{
			Directory.CreateDirectory(strDirectory);
			classAVI_Writer.WorkingDirectory = strDirectory;
		}

		public void Dispose()
		{
			foreach (formInfo form in Application.OpenForms.OfType<formInfo>().ToList())
				form.Dispose();
			Directory.Delete(strDirectory, true);
		}

		// as formGetIt.Capture_Start does
		static void Record_Start(int intFrameRate, Rectangle recSelect)
		{
			classAVI_Writer.cRecFileInfo.FrameRate = intFrameRate;
			// At 6 frames per second the interval is 1000 / 6 = 166 ms after integer division.
			classAVI_Writer.tmrCapture.Interval = 1000 / intFrameRate;
			classAVI_Writer.recSelect = recSelect;
			classAVI_Writer.Start();
		}

		static int Int(byte[] avi, int intPos)
		{
			return BitConverter.ToInt32(avi, intPos);
		}

		static string FourCC(byte[] avi, int intPos)
		{
			return Encoding.ASCII.GetString(avi, intPos, 4);
		}

		static int Find(byte[] avi, string strFourCC)
		{
			// The first match is taken; the header chunks come before any frame data in the file.
			for (int i = 0; i < avi.Length - 3; i++)
				if (FourCC(avi, i) == strFourCC)
					return i;
			return -1;
		}

		static int TotalFrames(string strFilename)
		{
			byte[] avi = File.ReadAllBytes(strFilename);
			// Chunk data starts 8 bytes after its FourCC (FourCC plus size). dwTotalFrames is the
			// fifth DWORD of the AVI main header, at offset 16.
			return Int(avi, Find(avi, "avih") + 8 + 16);
		}

		[Fact]
		public void Record_WritesAMotionJpegAviOfTheRegion()
		{
			Record_Start(6, new Rectangle(5, 7, 64, 48));
			for (int i = 0; i < 12; i++)
				classAVI_Writer.TmrCapture_Tick(null, EventArgs.Empty);
			classAVI_Writer.Stop();

			classRecordingInfo cRecFileInfo = classAVI_Writer.cRecFileInfo;
			Assert.Equal(6, cRecFileInfo.FrameRate);
			// 12 frames at 6 per second make 2 seconds.
			Assert.Equal("Time:00:00:02", cRecFileInfo.Time);
			Assert.Equal(strDirectory, Path.GetDirectoryName(cRecFileInfo.filename));
			Assert.True(Application.OpenForms.OfType<formInfo>().Any());

			byte[] avi = File.ReadAllBytes(cRecFileInfo.filename);
			Assert.Equal("RIFF", FourCC(avi, 0));
			// The RIFF size counts everything after its own 8-byte header.
			Assert.Equal(avi.Length - 8, Int(avi, 4));
			Assert.Equal("AVI ", FourCC(avi, 8));

			int intAvih = Find(avi, "avih") + 8;
			// 1000000 / 6 = 166666 microseconds per frame.
			Assert.Equal(1000000 / 6, Int(avi, intAvih));
			Assert.Equal(12, Int(avi, intAvih + 16));
			// dwWidth and dwHeight sit at offsets 32 and 36 of the main header and must equal the
			// recorded region, 64 by 48.
			Assert.Equal(64, Int(avi, intAvih + 32));
			Assert.Equal(48, Int(avi, intAvih + 36));

			int intStrh = Find(avi, "strh") + 8;
			Assert.Equal("vids", FourCC(avi, intStrh));
			Assert.Equal("MJPG", FourCC(avi, intStrh + 4));
			// dwScale at 20 and dwRate at 24 give 6 / 1 frames per second; dwLength at 32 is the
			// frame count.
			Assert.Equal(1, Int(avi, intStrh + 20));
			Assert.Equal(6, Int(avi, intStrh + 24));
			Assert.Equal(12, Int(avi, intStrh + 32));

			int intStrf = Find(avi, "strf") + 8;
			// The stream format is a BITMAPINFOHEADER, with biWidth at offset 4 and biHeight at
			// offset 8.
			Assert.Equal(64, Int(avi, intStrf + 4));
			Assert.Equal(48, Int(avi, intStrf + 8));

			int intMovi = Find(avi, "movi");
			// The LIST size just before movi counts from the movi FourCC, so movi plus that size
			// lands right after the list, on idx1.
			int intIdx1 = intMovi + Int(avi, intMovi - 4);
			Assert.Equal("idx1", FourCC(avi, intIdx1));
			// Each idx1 entry has 16 bytes (id, flags, offset, size), one per frame, and the index
			// ends the file.
			Assert.Equal(12 * 16, Int(avi, intIdx1 + 4));
			Assert.Equal(avi.Length, intIdx1 + 8 + 12 * 16);

			for (int i = 0; i < 12; i++)
			{
				int intEntry = intIdx1 + 8 + 16 * i;
				// Index offsets are counted from the movi FourCC. Each 00dc chunk's size must
				// equal its index entry's size.
				int intChunk = intMovi + Int(avi, intEntry + 8);
				Assert.Equal("00dc", FourCC(avi, intChunk));
				Assert.Equal(Int(avi, intEntry + 12), Int(avi, intChunk + 4));
				// The frame's bytes follow the 8-byte chunk header and must decode as a JPEG of
				// the region's size.
				using (Bitmap bmp = new Bitmap(new MemoryStream(avi, intChunk + 8, Int(avi, intChunk + 4))))
				{
					Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg, bmp.RawFormat);
					Assert.Equal(new Size(64, 48), bmp.Size);
				}
			}
		}

		[Fact]
		public void Pause_WritesNoFrameUntilUnpaused()
		{
			// This test uses the real timer, so the tick handler is attached here and detached in
			// finally, keeping it from later tests.
			classAVI_Writer.tmrCapture.Tick += classAVI_Writer.TmrCapture_Tick;
			try
			{
				Record_Start(50, new Rectangle(0, 0, 32, 32));
				classAVI_Writer.Pause();
				Pump.For(300);
				classAVI_Writer.Stop();
				// Pausing before the first tick leaves the file with zero frames even though the
				// timer ran for 300 ms.
				Assert.Equal(0, TotalFrames(classAVI_Writer.cRecFileInfo.filename));

				Record_Start(50, new Rectangle(0, 0, 32, 32));
				classAVI_Writer.Pause();
				classAVI_Writer.Unpause();
				Pump.For(300);
				classAVI_Writer.Stop();
				Assert.True(TotalFrames(classAVI_Writer.cRecFileInfo.filename) > 0);

				// the second recording went to a file of its own
				Assert.Equal(2, Directory.GetFiles(strDirectory, "*.avi").Length);
			}
			finally
			{
				classAVI_Writer.tmrCapture.Tick -= classAVI_Writer.TmrCapture_Tick;
			}
		}
	}
}
