using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ralveto.Imaging;

namespace Ralveto.Components
{
    /// <summary>
    /// Minimal RIFF AVI writer: one video stream of uncompressed 8-bit frames with a 256-entry grey
    /// palette and an index. The first frame fixes the size; frames of another size are skipped.
    /// </summary>
    internal sealed class AviWriter
    {
        /// <summary>
        /// Bytes from the file start to the 'movi' tag; index offsets count from there.
        /// </summary>
        private const int moviTag = 1244;

        private readonly BinaryWriter writer;
        private readonly List<int> offsets = new List<int>();
        private int width, height, stride;

        public AviWriter(Stream stream)
        {
            writer = new BinaryWriter(stream);
        }

        public void AddFrame(GrayImage image)
        {
            if (offsets.Count == 0)
            {
                width = image.Width;
                height = image.Height;
                stride = (width + 3) & ~3;
                WriteHeader(0, 1);
            }
            else if (image.Width != width || image.Height != height)
            {
                return;
            }

            offsets.Add((int)writer.BaseStream.Position - moviTag);
            Write("00db", stride * height);
            var row = new byte[stride];
            var shift = Math.Max(0, image.BitsPerPixel - 8);
            // Rows are stored bottom-up.
            for (var i = height - 1; i >= 0; i--)
            {
                for (var j = 0; j < width; j++)
                {
                    row[j] = (byte)Math.Min(255, image[i, j] >> shift);
                }
                writer.Write(row);
            }
        }

        /// <summary>
        /// Appends the index, completes the header and closes the stream.
        /// </summary>
        public void Close(double framesPerSecond)
        {
            if (offsets.Count == 0)
            {
                WriteHeader(0, 1);
            }
            writer.Seek(0, SeekOrigin.End);
            Write("idx1", 16 * offsets.Count);
            foreach (var offset in offsets)
            {
                Write("00db", 0x10, offset, stride * height);
            }
            WriteHeader(offsets.Count, Math.Min(framesPerSecond, 1000));
            writer.Dispose();
        }

        private void WriteHeader(int frames, double framesPerSecond)
        {
            int frameSize = stride * height, moviSize = 4 + frames * (8 + frameSize);
            writer.Seek(0, SeekOrigin.Begin);
            Write("RIFF", moviTag + moviSize + 16 * frames, "AVI ",
                "LIST", 1216, "hdrl",
                "avih", 56, (int)(1000000 / framesPerSecond), 0, 0, 0x10, frames, 0, 1, frameSize, width, height, 0, 0, 0, 0,
                "LIST", 1140, "strl",
                "strh", 56, "vids", "DIB ", 0, 0, 0, 1000, (int)(framesPerSecond * 1000), 0, frames, frameSize, -1, 0, 0, width | height << 16,
                "strf", 1064, 40, width, height, 1 | 8 << 16, 0, frameSize, 0, 0, 256, 0);
            for (var i = 0; i < 256; i++)
            {
                writer.Write(i | i << 8 | i << 16);
            }
            Write("LIST", moviSize, "movi");
        }

        /// <summary>
        /// Writes four-character codes and 32-bit little-endian integers.
        /// </summary>
        private void Write(params object[] values)
        {
            foreach (var value in values)
            {
                if (value is string code)
                {
                    writer.Write(Encoding.ASCII.GetBytes(code));
                }
                else
                {
                    writer.Write((int)value);
                }
            }
        }
    }
}
