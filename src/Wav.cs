using System;
using System.Text;

/// <summary>
/// Reads a 16-bit PCM WAV file (as SaveWav writes it): its sample rate, and the first channel's
/// samples as floats in -1..1.
/// </summary>
public class Wav
{
    public int SampleCount { get; private set; }
    public int Frequency { get; private set; }
    public float[] LeftChannel { get; private set; }

    public void loadWav(byte[] wav)
    {
        int channels = 1;
        int pos = 12;
        // Chunks follow the 12-byte RIFF/WAVE header: a 4-byte id, a 4-byte size, then the body.
        while (pos + 8 <= wav.Length)
        {
            string id = Encoding.ASCII.GetString(wav, pos, 4);
            int size = BitConverter.ToInt32(wav, pos + 4);
            int body = pos + 8;
            if (id == "fmt ")
            {
                channels = BitConverter.ToInt16(wav, body + 2);
                Frequency = BitConverter.ToInt32(wav, body + 4);
            }
            else if (id == "data")
            {
                size = Math.Min(size, wav.Length - body);
                SampleCount = size / (2 * channels);
                LeftChannel = new float[SampleCount];
                for (int i = 0; i < SampleCount; i++)
                {
                    LeftChannel[i] = BitConverter.ToInt16(wav, body + i * 2 * channels) / 32768f;
                }
                return;
            }
            pos = body + size + (size & 1);
        }
        LeftChannel = new float[0];
    }
}
