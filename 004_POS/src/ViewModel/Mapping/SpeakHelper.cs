/*
 * Speaks text asynchronously through System.Speech: once, repeatedly until stopped, or a fixed
 * number of times followed by a callback. All state is static under one lock. Start stops the
 * previous speech, queues a prompt and records it in current. The SpeakCompleted handler acts only
 * when the finished prompt is still current: it either queues the same text again or clears
 * current and runs the callback outside the lock.
 */
using System;
using System.Speech.Synthesis;

namespace POS.ViewModel.Mapping
{
    /// <summary>
    /// 语音播报文本：一次、循环到 Stop，或指定次数后回调；新的播报替换正在进行的
    /// </summary>
    public class SpeakHelper
    {
        private static readonly object sync = new object();
        private static SpeechSynthesizer synthesizer;
        private static Prompt current;
        private static string text;
        /// <summary>
        /// 还要播的次数，-1 为一直循环
        /// </summary>
        private static int remaining;
        private static Action callBack;

        /// <summary>
        /// 停止播报
        /// </summary>
        public static void Stop()
        {
            SpeechSynthesizer speech;
            lock (sync)
            {
                // Clearing current and callBack first makes the cancelled prompt's completion
                // event a no-op, so no callback fires after Stop.
                current = null;
                callBack = null;
                speech = synthesizer;
            }
            // Called after the lock is released, so the lock is not held while the synthesizer
            // cancels its queue.
            speech?.SpeakAsyncCancelAll();
        }

        /// <summary>
        /// 播报一次
        /// </summary>
        public static void PlayAsync(string text)
        {
            Start(text, 1, null);
        }

        /// <summary>
        /// 循环播报，直到 Stop 或新的播报
        /// </summary>
        public static void PlayLoop(string text)
        {
            Start(text, -1, null);
        }

        /// <summary>
        /// 播报 count 次，播完后调用 callBack
        /// </summary>
        public static void PlayLoop(string text, int count, Action callBack)
        {
            Start(text, count, callBack);
        }

        private static void Start(string speakText, int count, Action done)
        {
            // Stop runs before taking the lock. The old prompt's completion is then ignored,
            // because current no longer matches it.
            Stop();
            lock (sync)
            {
                if (synthesizer == null)
                {
                    // Created once and reused, so the Completed handler is attached exactly once.
                    synthesizer = new SpeechSynthesizer();
                    synthesizer.SpeakCompleted += Completed;
                }
                text = speakText;
                remaining = count;
                callBack = done;
                current = synthesizer.SpeakAsync(speakText);
            }
        }

        private static void Completed(object sender, SpeakCompletedEventArgs e)
        {
            Action done;
            lock (sync)
            {
                // 已被 Stop 或新的播报替换
                if (e.Prompt != current)
                {
                    return;
                }
                // Trace for count 3: after each completion remaining goes 2, 1, 0, so the text is
                // spoken three times and then the callback runs. A count of 0 speaks once, then
                // calls back.
                if (remaining > 0)
                {
                    remaining--;
                }
                // -1 is never decremented, so it never reaches 0 and the text repeats until Stop
                // or new speech.
                if (remaining != 0)
                {
                    current = synthesizer.SpeakAsync(text);
                    return;
                }
                current = null;
                done = callBack;
                callBack = null;
            }
            // Invoked after the lock is released, so a callback that starts new speech or blocks
            // does not run while holding it.
            done?.Invoke();
        }
    }
}
