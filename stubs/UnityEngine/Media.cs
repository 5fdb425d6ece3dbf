// Stand-in for the Unity engine (not the real engine): textures held as pixel arrays (rows from the bottom, as the
// engine keeps them), sprites, meshes, audio clips and sources (no sound), the camera, the screen and screenshots.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;
using StbImageSharp;

namespace UnityEngine;

public class Texture : Object
{
    internal int w, h;
    internal Color32[] pixels;

    internal void Init(int width, int height)
    {
        w = width;
        h = height;
        pixels = new Color32[width * height];
    }

    public int width => w;
    public int height => h;

    internal override Object CloneAsset()
    {
        var t = (Texture)Copy();
        t.pixels = (Color32[])pixels.Clone();
        return t;
    }
}

public enum TextureFormat { RGBA32 = 4 }

public class Texture2D : Texture
{
    public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

    public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
    {
        Init(width, height);
    }

    // Out-of-range coordinates wrap around (the default Repeat wrap mode).
    int Index(int x, int y) => (y % h + h) % h * w + (x % w + w) % w;
    public void SetPixel(int x, int y, Color color) => pixels[Index(x, y)] = color;
    public Color GetPixel(int x, int y) => pixels[Index(x, y)];
    public Color32[] GetPixels32() => (Color32[])pixels.Clone();
    public void SetPixels32(Color32[] colors) => Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));

    // Uploading to the GPU: nothing to do here.
    public void Apply() { }

    // Copies the source rect of RenderTexture.active to (destX, destY).
    public void ReadPixels(Rect source, int destX, int destY)
    {
        var rt = RenderTexture.active;
        for (int y = 0; y < (int)source.height; y++)
        {
            for (int x = 0; x < (int)source.width; x++)
            {
                int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                if (sx < rt.w && sy < rt.h && dx < w && dy < h)
                    pixels[dy * w + dx] = rt.pixels[sy * rt.w + sx];
            }
        }
    }

    // An image file's pixels, or a blank 8x8 texture for other data, as the engine gives.
    internal static Texture2D Decode(byte[] data)
    {
        try
        {
            var image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            var t = new Texture2D(image.Width, image.Height);
            for (int i = 0; i < t.pixels.Length; i++)
            {
                int src = ((t.h - 1 - i / t.w) * t.w + i % t.w) * 4;
                t.pixels[i] = new Color32(image.Data[src], image.Data[src + 1], image.Data[src + 2], image.Data[src + 3]);
            }
            return t;
        }
        catch (Exception)
        {
            return new Texture2D(8, 8);
        }
    }
}

public class RenderTexture : Texture
{
    public RenderTexture(int width, int height, int depth)
    {
        Init(width, height);
    }

    public static RenderTexture active { get; set; }
    public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height, depthBuffer);

    public static void ReleaseTemporary(RenderTexture temp) => temp.destroyed = true;
}

public static class Graphics
{
    // Copies the source's pixels into dest, scaled to its size (nearest pixel).
    public static void Blit(Texture source, RenderTexture dest)
    {
        for (int y = 0; y < dest.h; y++)
        {
            for (int x = 0; x < dest.w; x++)
                dest.pixels[y * dest.w + x] = source.pixels[y * source.h / dest.h * source.w + x * source.w / dest.w];
        }
    }
}

public class Sprite : Object
{
    public Texture2D texture { get; private set; }
    public Rect rect { get; private set; }
    public Vector2 pivot { get; private set; }

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
    {
        return new Sprite { texture = texture, rect = rect, pivot = pivot };
    }
}

public class Mesh : Object
{
    public Vector3[] vertices { get; set; } = new Vector3[0];
}

public struct UIVertex
{
    public Vector3 position;
}

public class AudioClip : Object
{
    public int samples { get; private set; }
    public int frequency { get; private set; }
    public float length => samples / (float)frequency;

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
    {
        return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }
}

// Plays nothing: it is playing from Play until Stop or, when not looping, until its clip's length has passed.
public class AudioSource : Behaviour
{
    bool m_Playing;
    float m_Start;

    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1f;
    public bool loop { get; set; }
    public bool isPlaying => m_Playing && clip != null && (loop || Time.time - m_Start < clip.length);

    public void Play()
    {
        m_Playing = clip != null;
        m_Start = Time.time;
    }

    public void Stop() => m_Playing = false;
}

public class Camera : Behaviour { }

public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3 }

public static class Screen
{
    public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
}

public static class ScreenCapture
{
    // Written at the end of the frame; a relative name goes under persistentDataPath.
    public static void CaptureScreenshot(string filename) => EngineHost.captures.Add(filename);

    // Nothing is rendered: the file is a blank 8x8 PNG.
    internal static void Write(string filename)
    {
        var path = Path.Combine(Application.persistentDataPath, filename);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true))
        {
            zs.Write(new byte[(8 * 3 + 1) * 8]);
        }
        var header = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(header, 8);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), 8);
        header[8] = 8;
        header[9] = 2;
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        Chunk(png, "IHDR", header);
        Chunk(png, "IDAT", z.ToArray());
        Chunk(png, "IEND", new byte[0]);
        File.WriteAllBytes(path, png.ToArray());
    }

    static void Chunk(Stream s, string type, byte[] data)
    {
        var b = new byte[data.Length + 12];
        BinaryPrimitives.WriteInt32BigEndian(b, data.Length);
        Encoding.ASCII.GetBytes(type).CopyTo(b, 4);
        data.CopyTo(b, 8);
        uint crc = 0xFFFFFFFF;
        for (int i = 4; i < data.Length + 8; i++)
        {
            crc ^= b[i];
            for (int k = 0; k < 8; k++)
                crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
        }
        BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(data.Length + 8), ~crc);
        s.Write(b, 0, b.Length);
    }
}
