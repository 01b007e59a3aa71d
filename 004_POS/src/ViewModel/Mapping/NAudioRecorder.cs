/*
 * Plays a .wav file from the application base directory through NAudio, either once or on a loop,
 * with at most one sound at a time. All state is static and guarded by one lock. Start closes the
 * current sound before opening the new one. Each output's PlaybackStopped handler first checks
 * that its output is still the current one, then either rewinds for another loop or closes.
 */
using NAudio.Wave;
using System;
using System.IO;

namespace POS.ViewModel.Mapping
{
    /// <summary>
    /// 播放程序目录下的提示音 .wav，一次或循环；同一时刻只放一个
    /// </summary>
    public class NAudioRecorder
    {
        private static readonly object sync = new object();
        private static WaveOutEvent output;
        private static WaveFileReader reader;
        private static bool looping;

        /// <summary>
        /// 正在播放提示音
        /// </summary>
        public static bool PlayState { get; private set; }

        /// <summary>
        /// 播放一次
        /// </summary>
        public static void Play(string fileName)
        {
            Start(fileName, false);
        }

        /// <summary>
        /// 循环播放，直到 Stop 或播放别的提示音
        /// </summary>
        public static void PlayLooping(string fileName)
        {
            Start(fileName, true);
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        public static void Stop()
        {
            lock (sync)
            {
                Close();
            }
        }

        private static void Start(string fileName, bool loop)
        {
            lock (sync)
            {
                // Closing first means the previous sound stops even when the new file cannot be
                // opened.
                Close();
                try
                {
                    reader = new WaveFileReader(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName));
                    WaveOutEvent current = new WaveOutEvent();
                    output = current;
                    current.Init(reader);
                    // The lambda captures this instance, not the field, so Stopped can compare it
                    // with whatever output is current when the event arrives.
                    current.PlaybackStopped += (sender, e) => Stopped(current);
                    looping = loop;
                    current.Play();
                    PlayState = true;
                }
                catch (Exception ex)
                {
                    Log.WriteErrorLog(ex.Message, ex);
                    // On failure, for example a missing file, the fields end up null and PlayState
                    // ends up false.
                    Close();
                }
            }
        }

        private static void Stopped(WaveOutEvent source)
        {
            lock (sync)
            {
                // 已被 Stop 或新的提示音替换
                if (source != output)
                {
                    return;
                }
                if (looping)
                {
                    // Rewinding the shared reader and replaying the same output restarts the file.
                    // When that playback ends, this handler runs again, so the loop continues
                    // until Close clears looping or replaces output.
                    reader.Position = 0;
                    output.Play();
                    return;
                }
                Close();
            }
        }

        /// <summary>
        /// Callers hold sync. The fields are nulled before disposal, so a disposed output or reader
        /// is never left as current.
        /// </summary>
        private static void Close()
        {
            looping = false;
            PlayState = false;
            WaveOutEvent oldOutput = output;
            WaveFileReader oldReader = reader;
            output = null;
            reader = null;
            oldOutput?.Dispose();
            oldReader?.Dispose();
        }
    }
}
