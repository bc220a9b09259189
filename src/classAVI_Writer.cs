/*
 * Records the screen area recSelect as JPEG frames into one AVI file, with all state held in
 * static fields. Start creates the file and writes the headers, leaving zero placeholders for
 * sizes and counts and remembering where they are. While tmrCapture is enabled, each tick appends
 * one frame chunk and records its offset and size. Pause and Unpause only switch the timer. Stop
 * writes the index, patches the placeholders, closes the file and opens formInfo. recSelect and
 * FrameRate must be set before Start, because the headers take them from there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace ElviLix
{
	// Writes the recording as a Motion-JPEG AVI:
	// RIFF 'AVI ' ( LIST 'hdrl' ( avih, LIST 'strl' ( strh, strf ) ), LIST 'movi' ( 00dc ... ), idx1 )
	public static class classAVI_Writer
	{
		#region variable declarations

		/// <summary>
		/// A Windows Forms timer, so capture ticks run on the UI thread.
		/// </summary>
		public static Timer tmrCapture = new Timer();
		public static string WorkingDirectory = "";
		public static classRecordingInfo cRecFileInfo = new classRecordingInfo();
		public static Rectangle recSelect = default(Rectangle);

		static BinaryWriter bwAVI = null;
		static List<int> lstFrameOffsets = new List<int>();
		static List<int> lstFrameSizes = new List<int>();

		// places of the sizes and counts that only Stop() knows
		static long lngTotalFramesPos = 0, lngLengthPos = 0, lngMoviSizePos = 0;

		#endregion


		public static void Start()
		{
			// FileMode.CreateNew throws if a file with this timestamped name already exists.
			cRecFileInfo.filename = Path.Combine(WorkingDirectory, "GetIt_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fff") + ".avi");
			bwAVI = new BinaryWriter(new FileStream(cRecFileInfo.filename, FileMode.CreateNew));
			lstFrameOffsets.Clear();
			lstFrameSizes.Clear();

			// The RIFF size is left 0 here and patched at offset 4 by Stop.
			writeFourCC("RIFF"); bwAVI.Write(0); writeFourCC("AVI ");
			// 4 ('hdrl') + 64 (avih) + 12 (strl LIST header and type) + 64 (strh) + 48 (strf) =
			// 192 bytes.
			writeFourCC("LIST"); bwAVI.Write(4 + 8 + 56 + 8 + 4 + 8 + 56 + 8 + 40); writeFourCC("hdrl");

			#region avih
			writeFourCC("avih"); bwAVI.Write(56);
			// This is integer division: 10 fps gives 100000. A FrameRate of 0 throws
			// DivideByZeroException.
			bwAVI.Write(1000000 / cRecFileInfo.FrameRate);	// dwMicroSecPerFrame
			bwAVI.Write(0);									// dwMaxBytesPerSec
			bwAVI.Write(0);									// dwPaddingGranularity
			bwAVI.Write(0x10);								// dwFlags: AVIF_HASINDEX
			lngTotalFramesPos = bwAVI.BaseStream.Position;
			bwAVI.Write(0);									// dwTotalFrames
			bwAVI.Write(0);									// dwInitialFrames
			bwAVI.Write(1);									// dwStreams
			bwAVI.Write(0);									// dwSuggestedBufferSize
			bwAVI.Write(recSelect.Width);
			bwAVI.Write(recSelect.Height);
			bwAVI.Write(new byte[16]);						// dwReserved
			#endregion

			// 4 ('strl') + 64 (strh) + 48 (strf) = 116 bytes.
			writeFourCC("LIST"); bwAVI.Write(4 + 8 + 56 + 8 + 40); writeFourCC("strl");

			#region strh
			writeFourCC("strh"); bwAVI.Write(56);
			writeFourCC("vids"); writeFourCC("MJPG");
			bwAVI.Write(0);									// dwFlags
			bwAVI.Write(0);									// wPriority, wLanguage
			bwAVI.Write(0);									// dwInitialFrames
			bwAVI.Write(1);									// dwScale
			bwAVI.Write(cRecFileInfo.FrameRate);			// dwRate
			bwAVI.Write(0);									// dwStart
			lngLengthPos = bwAVI.BaseStream.Position;
			bwAVI.Write(0);									// dwLength
			bwAVI.Write(0);									// dwSuggestedBufferSize
			bwAVI.Write(-1);								// dwQuality
			bwAVI.Write(0);									// dwSampleSize
			// rcFrame is four shorts, so the width and height are cut to 16 bits here.
			bwAVI.Write((short)0); bwAVI.Write((short)0);	// rcFrame
			bwAVI.Write((short)recSelect.Width); bwAVI.Write((short)recSelect.Height);
			#endregion

			#region strf
			writeFourCC("strf"); bwAVI.Write(40);
			bwAVI.Write(40);								// biSize
			bwAVI.Write(recSelect.Width);
			bwAVI.Write(recSelect.Height);
			bwAVI.Write((short)1);							// biPlanes
			bwAVI.Write((short)24);							// biBitCount
			writeFourCC("MJPG");							// biCompression
			// biSizeImage is the uncompressed 24-bit size. For example, 640 × 480 × 3 = 921600.
			bwAVI.Write(recSelect.Width * recSelect.Height * 3);
			bwAVI.Write(new byte[16]);						// resolution, colours
			#endregion

			writeFourCC("LIST");
			lngMoviSizePos = bwAVI.BaseStream.Position;
			bwAVI.Write(0);
			writeFourCC("movi");

			tmrCapture.Enabled = true;
		}


		public static void TmrCapture_Tick(object sender, EventArgs e)
		{
			using (Bitmap bmp = classScreenCapture.Get(recSelect))
			using (MemoryStream ms = new MemoryStream())
			{
				bmp.Save(ms, ImageFormat.Jpeg);

				// idx1 offsets count from the 'movi' FourCC
				lstFrameOffsets.Add((int)(bwAVI.BaseStream.Position - lngMoviSizePos - 4));
				lstFrameSizes.Add((int)ms.Length);

				writeFourCC("00dc"); bwAVI.Write((int)ms.Length); bwAVI.Write(ms.ToArray());
				// RIFF chunks are padded to an even length. The size field still holds the
				// unpadded JPEG length.
				if (ms.Length % 2 == 1)
					bwAVI.Write((byte)0);
			}
		}


		public static void Pause()
		{
			// The file stays open. Ticks missed while paused add no frames, so paused time is left
			// out of the length.
			tmrCapture.Enabled = false;
		}


		public static void Unpause()
		{
			tmrCapture.Enabled = true;
		}


		public static void Stop()
		{
			tmrCapture.Enabled = false;

			long lngMoviEnd = bwAVI.BaseStream.Position;
			// Each index entry is 16 bytes: FourCC, flags, offset and size.
			writeFourCC("idx1"); bwAVI.Write(16 * lstFrameSizes.Count);
			for (int i = 0; i < lstFrameSizes.Count; i++)
			{
				writeFourCC("00dc");
				bwAVI.Write(0x10);							// AVIIF_KEYFRAME
				bwAVI.Write(lstFrameOffsets[i]);
				bwAVI.Write(lstFrameSizes[i]);
			}
			long lngEnd = bwAVI.BaseStream.Position;

			// writeAt moves the stream, so the index has to be complete before this patching
			// starts. The RIFF size excludes the 8-byte 'RIFF' and size header.
			writeAt(4, lngEnd - 8);
			// The movi LIST size runs from the 'movi' FourCC to the end of the last frame chunk.
			writeAt(lngMoviSizePos, lngMoviEnd - lngMoviSizePos - 4);
			writeAt(lngTotalFramesPos, lstFrameSizes.Count);
			writeAt(lngLengthPos, lstFrameSizes.Count);
			bwAVI.Close();
			bwAVI = null;

			// The duration is frames divided by FrameRate. For example, 25 frames at 10 fps is 2.5
			// s, shown as 00:00:02.
			cRecFileInfo.Time = "Time:" + TimeSpan.FromSeconds(lstFrameSizes.Count / (double)cRecFileInfo.FrameRate).ToString(@"hh\:mm\:ss");

			new formInfo(cRecFileInfo).Show();
		}


		static void writeFourCC(string strFourCC)
		{
			// Writes exactly four raw ASCII bytes. BinaryWriter.Write(string) would add a length
			// prefix.
			bwAVI.Write(Encoding.ASCII.GetBytes(strFourCC));
		}


		static void writeAt(long lngPos, long lngValue)
		{
			// BinaryWriter.Seek takes an int offset, so the position is cast before seeking.
			bwAVI.Seek((int)lngPos, SeekOrigin.Begin);
			bwAVI.Write((int)lngValue);
		}
	}
}
