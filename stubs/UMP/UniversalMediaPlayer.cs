// Stand-in for the Universal Media Player (UMP) plug-in: a player that shows and sounds nothing; its length is
// read from the MP4 header (mvhd) or WAV header of Path, and its clock runs with the frames. Not UMP.
using System;
using System.IO;
using UnityEngine;

namespace UMP
{
    public class UniversalMediaPlayer : MonoBehaviour
    {
        public string Path;
        public float Volume;
        // The position-changed event of the inspector: a method of the target, sent each frame while playing.
        public GameObject PositionChangedTarget;
        public string PositionChangedMethod;
        float seconds;

        public bool IsPlaying { get; private set; }
        public void Play() { IsPlaying = true; }
        public void Pause() { IsPlaying = false; }
        public void Stop() { IsPlaying = false; seconds = 0; }

        // Milliseconds, as UMP counts them.
        public long Time { get { return (long)(seconds * 1000); } set { seconds = value / 1000f; } }
        public float Position { get { return Length > 0 ? seconds / Length : 0; } set { seconds = value * Length; } }

        string lengthOf;
        float length;

        float Length
        {
            get
            {
                if (Path != lengthOf)
                {
                    lengthOf = Path;
                    length = ReadLength(Path);
                }
                return length;
            }
        }

        static float ReadLength(string path)
        {
            if (!File.Exists(path)) return 0;
            byte[] data = File.ReadAllBytes(path);
            for (int i = 4; i + 24 < data.Length; i++)
            {
                if (data[i] == 'm' && data[i + 1] == 'v' && data[i + 2] == 'h' && data[i + 3] == 'd' && data[i + 4] == 0)
                {
                    return Word(data, i + 20) / (float)Word(data, i + 16);
                }
            }
            return AudioClip.FromWav(path, data).length;
        }

        static uint Word(byte[] data, int at)
        {
            return (uint)(data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3]);
        }

        void Update()
        {
            if (!IsPlaying) return;
            if ((seconds += UnityEngine.Time.deltaTime) >= Length) Stop();
            if (PositionChangedTarget) PositionChangedTarget.SendMessage(PositionChangedMethod);
        }
    }
}
