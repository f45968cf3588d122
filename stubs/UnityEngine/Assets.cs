// Stand-in for Unity's assets and media components (Texture2D, Sprite, AudioClip, AudioSource, AssetBundle,
// MovieTexture, BoxCollider, MeshRenderer): sizes and lengths read from file headers, no picture or sound.
// Not Unity.
using System;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Reads the size of a PNG (IHDR).
        public bool LoadImage(byte[] data)
        {
            // Only a PNG header is read here, and a JPG gives false, whereas Unity's LoadImage
            // also decodes JPG data and replaces the texture's pixels.
            if (data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = BigEndian(data, 16, 4);
                height = BigEndian(data, 20, 4);
                return true;
            }
            return false;
        }

        static int BigEndian(byte[] data, int at, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++) value = (value << 8) | data[at + i];
            return value;
        }
    }

    public class MovieTexture : Texture
    {
        public bool isPlaying { get; private set; }
        public void Stop() { isPlaying = false; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored, and the sprite only records the texture and its name,
        /// whereas Unity cuts the sprite from that rect and places it around that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }

        // The length of a PCM WAV: data bytes over the header's bytes per second.
        internal static AudioClip FromWav(string name, byte[] wav)
        {
            float length = wav.Length > 44 ? (wav.Length - 44) / (float)BitConverter.ToInt32(wav, 28) : 0;
            return new AudioClip { name = name, length = length };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; time = 0; }

        void Update()
        {
            if (isPlaying && (time += Time.deltaTime) >= clip.length) Stop();
        }
    }

    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path)
        {
            // Any existing file gives a bundle here, whereas Unity returns null for a file that is
            // not a valid asset bundle.
            return File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null;
        }
    }

    public class BoxCollider : Behaviour { }

    public class MeshRenderer : Behaviour { }
}
