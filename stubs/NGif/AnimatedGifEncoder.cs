// Stand-in for NGif (not served by NuGet here): its animated GIF encoder, with only the members that
// RalsaTec uses. The frames are encoded by WPF's GifBitmapEncoder; since that writes no frame delay
// and no repeat count, the encoder then gives every frame a graphic control extension with the delay
// and the file a NETSCAPE2.0 loop extension, as the GIF89a format lays them down.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;

namespace Gif.Components
{
    /// <summary>Writes the frames that are added between Start and Finish as one animated GIF file.</summary>
    public class AnimatedGifEncoder
    {
        private GifBitmapEncoder _encoder;
        private string _bestand;
        private int _vertraging;
        private int _herhalingen = -1;

        /// <summary>Starts a new file; false when no file is given.</summary>
        public bool Start(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                return false;
            }
            _bestand = file;
            _encoder = new GifBitmapEncoder();
            return true;
        }

        /// <summary>The time that each frame is shown, in milliseconds.</summary>
        public void SetDelay(int ms)
        {
            _vertraging = (int)Math.Round(ms / 10.0);
        }

        /// <summary>How often the animation is played again: 0 for ever, -1 (the default) played once.</summary>
        public void SetRepeat(int iter)
        {
            _herhalingen = iter;
        }

        public bool AddFrame(System.Drawing.Image im)
        {
            if (_encoder == null || im == null)
            {
                return false;
            }
            using (var png = new MemoryStream())
            {
                im.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                png.Position = 0;
                _encoder.Frames.Add(BitmapFrame.Create(png, BitmapCreateOptions.None, BitmapCacheOption.OnLoad));
            }
            return true;
        }

        /// <summary>Writes the file; false when nothing was started or no frame was added.</summary>
        public bool Finish()
        {
            if (_encoder == null || _encoder.Frames.Count == 0)
            {
                return false;
            }
            using (var gif = new MemoryStream())
            {
                _encoder.Save(gif);
                File.WriteAllBytes(_bestand, Herschrijf(gif.ToArray()));
            }
            _encoder = null;
            return true;
        }

        /// <summary>
        /// Copies the GIF block by block: a loop extension after the global colour table, each
        /// frame's graphic control extension with the delay (added where missing), all else as is.
        /// </summary>
        private byte[] Herschrijf(byte[] gif)
        {
            var uit = new List<byte>();
            int pos = 13 + ((gif[10] & 0x80) != 0 ? 3 << ((gif[10] & 7) + 1) : 0);
            uit.AddRange(Deel(gif, 0, pos));
            if (_herhalingen >= 0)
            {
                uit.AddRange(new byte[] { 0x21, 0xFF, 11 });
                uit.AddRange(System.Text.Encoding.ASCII.GetBytes("NETSCAPE2.0"));
                uit.AddRange(new byte[] { 3, 1, (byte)(_herhalingen & 0xFF), (byte)(_herhalingen >> 8), 0 });
            }
            bool besturing = false;
            while (pos < gif.Length && gif[pos] != 0x3B)
            {
                int begin = pos;
                if (gif[pos] == 0x21)
                {
                    int label = gif[pos + 1];
                    pos = NaBlokken(gif, pos + 2);
                    if (label == 0xFF)
                    {
                        continue;
                    }
                    var blok = Deel(gif, begin, pos);
                    if (label == 0xF9)
                    {
                        blok[4] = (byte)(_vertraging & 0xFF);
                        blok[5] = (byte)(_vertraging >> 8);
                        besturing = true;
                    }
                    uit.AddRange(blok);
                }
                else
                {
                    if (!besturing)
                    {
                        uit.AddRange(new byte[] { 0x21, 0xF9, 4, 0, (byte)(_vertraging & 0xFF), (byte)(_vertraging >> 8), 0, 0 });
                    }
                    besturing = false;
                    int vlaggen = gif[pos + 9];
                    pos += 10 + ((vlaggen & 0x80) != 0 ? 3 << ((vlaggen & 7) + 1) : 0);
                    pos = NaBlokken(gif, pos + 1);
                    uit.AddRange(Deel(gif, begin, pos));
                }
            }
            uit.Add(0x3B);
            return uit.ToArray();
        }

        /// <summary>The position after a run of data sub-blocks and its terminator.</summary>
        private static int NaBlokken(byte[] gif, int pos)
        {
            while (gif[pos] != 0)
            {
                pos += gif[pos] + 1;
            }
            return pos + 1;
        }

        private static byte[] Deel(byte[] gif, int van, int tot)
        {
            var deel = new byte[tot - van];
            Array.Copy(gif, van, deel, 0, deel.Length);
            return deel;
        }
    }
}

namespace NGif
{
    /// <summary>The same encoder under the namespace that most of the program imports.</summary>
    public class AnimatedGifEncoder : Gif.Components.AnimatedGifEncoder
    {
    }
}
