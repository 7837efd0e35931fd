using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Vintasoft.Imaging.Media;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The camera jobs of Vintasoft.Imaging.Media against the DirectShow stand-in (stubs/DirectShow),
    /// whose servers are registered for each test as COM registration would.
    /// </summary>
    public class DirectShowCameraTests : IDisposable
    {
        public DirectShowCameraTests()
        {
            // xUnit builds a new instance per test, so registration and Dispose bracket every
            // single test.
            DirectShow.Server.Register();
        }

        public void Dispose()
        {
            DirectShow.Server.Unregister();
        }

        static DirectShowCamera OpenCamera()
        {
            DirectShowCameraCollection cameras = new DirectShowCameraCollection();
            // Exactly one device is expected from the registered servers.
            Assert.Single(cameras);
            return cameras[0];
        }

        [Fact]
        public void DeviceListHoldsTheCameraWithItsFormats()
        {
            DirectShowCamera camera = OpenCamera();

            Assert.Equal(new[] { "640x480x24", "320x240x24", "160x120x24" },
                camera.SupportedFormats.Select(f => f.Width + "x" + f.Height + "x" + f.BitsPerPixel));
        }

        [Fact]
        public void CameraControlPropertyIsSetAndReadBack()
        {
            DirectShowCamera camera = OpenCamera();
            int min, max, step, defaultValue;
            camera.CameraControl.GetSupportedZoomValues(out min, out max, out step, out defaultValue);

            // max - step stays inside the range and on the step grid.
            camera.CameraControl.Zoom = new DirectShowCameraControlPropertyValue(max - step, false);

            DirectShowCameraControlPropertyValue zoom = camera.CameraControl.Zoom;
            Assert.Equal(max - step, zoom.Value);
            Assert.False(zoom.Auto);
        }

        [Fact]
        public void PropertyOutOfRangeGivesCameraError()
        {
            DirectShowCamera camera = OpenCamera();
            int min, max, step, defaultValue;
            camera.ImageQuality.GetSupportedBrightnessValues(out min, out max, out step, out defaultValue);

            // An out-of-range value must throw and leave brightness at its default.
            Assert.Throws<DirectShowCameraException>(() => camera.ImageQuality.Brightness = new DirectShowImageQualityPropertyValue(max + 1, false));
            Assert.Equal(defaultValue, camera.ImageQuality.Brightness.Value);
        }

        [Fact]
        public void UnsupportedPropertyGivesCameraError()
        {
            DirectShowCamera camera = OpenCamera();

            // Reading Pan must throw because the camera does not support it.
            Assert.Throws<DirectShowCameraException>(() => camera.CameraControl.Pan);
        }

        [Fact]
        public void StartedCaptureDeliversFrameOfChosenSize()
        {
            DirectShowCamera camera = OpenCamera();
            camera.DesiredFormat = camera.SupportedFormats.First(f => f.Width == 320);
            ImageCaptureSource source = new ImageCaptureSource(camera);
            Bitmap image = null;
            ManualResetEvent captured = new ManualResetEvent(false);
            source.CaptureCompleted += (sender, e) => { image = e.GetImage(); captured.Set(); };

            source.Start();
            source.CaptureAsync();
            // The 10-second wait turns a lost frame into a failed test instead of a hang.
            bool completed = captured.WaitOne(10000);
            // Stop is called before the assertions so that CaptureState is Stopped.
            source.Stop();

            Assert.True(completed);
            Assert.Equal(ImageCaptureState.Stopped, camera.CaptureState);
            Assert.Equal(new Size(320, 240), image.Size);
            // the camera's frame is bottom-up with green growing downwards: the image must be upright
            Assert.True(image.GetPixel(10, 0).G < image.GetPixel(10, 239).G);
        }

        [Fact]
        public void NextFrameAskedForInCaptureCompletedIsALaterFrame()
        {
            DirectShowCamera camera = OpenCamera();
            camera.DesiredFormat = camera.SupportedFormats.First(f => f.Width == 160);
            ImageCaptureSource source = new ImageCaptureSource(camera);
            List<Bitmap> images = new List<Bitmap>();
            ManualResetEvent captured = new ManualResetEvent(false);
            source.CaptureCompleted += (sender, e) =>
            {
                images.Add(e.GetImage());
                // A new request from inside the handler must yield the next frame, not the same
                // one.
                if (images.Count < 2)
                    source.CaptureAsync();
                else
                    captured.Set();
            };

            source.Start();
            source.CaptureAsync();
            bool completed = captured.WaitOne(10000);
            source.Stop();

            Assert.True(completed);
            // the camera's frames change from one to the next
            Func<Bitmap, int[]> row = image => Enumerable.Range(0, 160).Select(x => image.GetPixel(x, 60).ToArgb()).ToArray();
            Assert.NotEqual(row(images[0]), row(images[1]));
        }

        [Fact]
        public void StopFailsRequestsStillWaiting()
        {
            DirectShowCamera camera = OpenCamera();
            ImageCaptureSource source = new ImageCaptureSource(camera);
            Exception error = null;
            source.CaptureFailed += (sender, e) => error = e.GetException();

            // CaptureAsync without Start leaves the request pending. Stop must raise CaptureFailed
            // before it returns, because error is checked immediately afterwards.
            source.CaptureAsync();
            source.Stop();

            Assert.IsType<InvalidOperationException>(error);
        }
    }
}
