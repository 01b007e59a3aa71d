/*
 * Describes one speech playback request: the text, an optional wav, a play count and a callback.
 * Every constructor with arguments chains into the four-argument one. The shorter forms default to
 * one play, an empty wav and a null callback.
 */
using System;

namespace POS.Model.Models
{
    /// <summary>
    /// 播放语音报价实体类
    /// </summary>
    public class SpeakModel
    {
        public string Text { get; set; }
        public string Wav { get; set; }
        /// <summary>
        /// The default of 1 only matters for the parameterless constructor, because the others
        /// overwrite it.
        /// </summary>
        public int PlayCount { get; set; } = 1;

        public Action CallBack { get; set; }

        public SpeakModel() { }

        public SpeakModel(string text) : this(text, 1) { }
        public SpeakModel(string text, int playCount) : this(text, playCount, string.Empty, null) { }
        public SpeakModel(string text, int playCount, Action callBack) : this(text, playCount, string.Empty, callBack) { }
        public SpeakModel(string text, int playCount,string wav, Action callBack)
        {
            this.Text = text;
            this.PlayCount = playCount;
            this.Wav = wav;
            this.CallBack= callBack;
        }
    }
}
