// Stand-in for AForge.NET's camera classes (AForge.Controls.VideoSourcePlayer and
// AForge.Video.DirectShow's device list and capture device). A device: this plain stand-in is a
// machine with no camera. The device list is empty, so no capture device is ever made, and the
// player never runs and has no frame.
using System;
using System.Drawing;

namespace AForge.Video
{
    public interface IVideoSource
    {
        bool IsRunning { get; }
    }
}

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        public string Name { get; }
        public string MonikerString { get; }
    }

    public class FilterInfoCollection : System.Collections.ObjectModel.ReadOnlyCollection<FilterInfo>
    {
        /// <summary>No camera is attached: the list of devices of any category is empty.</summary>
        public FilterInfoCollection(Guid category) : base(new FilterInfo[0])
        {
        }
    }

    public class VideoCapabilities
    {
        public Size FrameSize { get; }
    }

    public class VideoCaptureDevice : IVideoSource
    {
        public VideoCapabilities[] VideoCapabilities { get; } = new VideoCapabilities[0];
        public VideoCapabilities VideoResolution { get; set; }
        public bool IsRunning => false;

        public VideoCaptureDevice(string deviceMoniker)
        {
        }
    }
}

namespace AForge.Controls
{
    using AForge.Video;

    public class VideoSourcePlayer
    {
        public IVideoSource VideoSource { get; set; }

        public bool IsRunning => VideoSource != null && VideoSource.IsRunning;

        public void Start()
        {
        }

        public void SignalToStop()
        {
        }

        public void WaitForStop()
        {
        }

        /// <summary>No camera: there is no frame.</summary>
        public Bitmap GetCurrentVideoFrame()
        {
            return null;
        }
    }
}
