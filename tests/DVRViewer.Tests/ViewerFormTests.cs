using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ixnoZa.DVR.Stubs;
using Xunit;
using static ixnoZa.DVR.Tests.FormHelper;

namespace ixnoZa.DVR.Tests
{
    public class ViewerFormTests
    {
        /// <summary>
        /// Shows the viewer as DVRViewerApp runs it; its FormLoad opens the login dialog, where the
        /// recorder's account is selected and Login clicked.
        /// </summary>
        static ViewerForm OpenViewer(bool stopOnDispose = true)
        {
            WriteBook(Recorder.Account());
            ViewerForm viewer = new ViewerForm();
            // This must be registered before Show, because showing the viewer runs FormLoad, which
            // opens the login dialog.
            WhenShown<LoginForm>(LoginToFirstAccount);
            viewer.Show();
            // Stops the polling loop however the test ends.
            if (stopOnDispose) viewer.Disposed += delegate { Field<DVRClient>(viewer, "m_dvrClient").DVRCommandDisconnect(); };
            return viewer;
        }

        static Bitmap Picture(ViewerForm viewer)
        {
            return (Bitmap)Field<PictureBox>(viewer, "pictureBoxCapture").Image;
        }

        [Fact]
        public void LoginOpensTheLiveViewWithTheFpsInTheTitle()
        {
            using (new Recorder())
            using (ViewerForm viewer = OpenViewer())
            {
                Assert.True(viewer.Visible);
                Bitmap first = Picture(viewer);
                Assert.NotNull(first);
                // The picture is compared by reference, so this waits until a new bitmap has
                // replaced the first one and the title has switched to the FPS format.
                Assert.True(PumpUntil(() => Picture(viewer) != first && viewer.Text.StartsWith("DVR - FPS ")));
                // The number is parsed with the current culture, so the title is expected to use
                // the local decimal separator.
                Assert.True(double.Parse(viewer.Text.Substring("DVR - FPS ".Length), CultureInfo.CurrentCulture) > 0);
            }
        }

        [Fact]
        public void TheLiveViewResumesWhenTheRecorderIsBackAfterADropOut()
        {
            ViewerForm viewer;
            using (new Recorder())
            {
                viewer = OpenViewer();
            }
            using (viewer)
            {
                // The condition is never true, so this pumps messages for the whole two seconds.
                PumpUntil(() => false, 2000); // the recorder is away for two seconds
                using (Recorder recorder = new Recorder())
                {
                    Assert.True(PumpUntil(() => recorder.Lines.Length >= 3));
                }
            }
        }

        [Fact]
        public void AChannelItemShowsThatChannelAndMovesTheCheck()
        {
            using (Recorder recorder = new Recorder())
            using (ViewerForm viewer = OpenViewer())
            {
                // menuItemChannel12 maps to ch 11, so channels are counted from zero. The pixel
                // (160,120) is the centre of the 320x240 frame.
                Click(viewer, "menuItemChannel12");
                Assert.True(PumpUntil(() => Near(RecorderStandIn.ChannelColor(11), Picture(viewer).GetPixel(160, 120))));
                Assert.True(recorder.Saw("port 9000 ch 11 credentials ok"));
                Assert.True(Field<MenuItem>(viewer, "menuItemChannel12").Checked);
                Assert.False(Field<MenuItem>(viewer, "menuItemChannel1").Checked);
            }
        }

        [Fact]
        public void AQuadItemShowsTheFourChannelsOfThatQuad()
        {
            using (Recorder recorder = new Recorder())
            using (ViewerForm viewer = OpenViewer())
            {
                Click(viewer, "menuItemQuad5To8");
                // The quad request is expected on port 80 rather than the command port. (80,60) is
                // the centre of the top-left quarter and should show index 4. (240,180) is the
                // centre of the bottom-right quarter and should show index 7.
                Assert.True(PumpUntil(() => recorder.Saw("port 80 ch 17 credentials ok")
                    && Near(RecorderStandIn.ChannelColor(4), Picture(viewer).GetPixel(80, 60))
                    && Near(RecorderStandIn.ChannelColor(7), Picture(viewer).GetPixel(240, 180))));
                Assert.False(Field<MenuItem>(viewer, "menuItemChannel1").Checked);
            }
        }

        [Fact]
        public void AQualityItemMovesTheCheckAndSendsTheCommand()
        {
            using (Recorder recorder = new Recorder())
            using (ViewerForm viewer = OpenViewer())
            {
                // Highest quality is checked from the start, so this also checks that the click
                // moves the check away from it.
                Assert.True(Field<MenuItem>(viewer, "menuItemQualityHighest").Checked);
                Click(viewer, "menuItemQualityLow");
                Assert.True(Field<MenuItem>(viewer, "menuItemQualityLow").Checked);
                Assert.False(Field<MenuItem>(viewer, "menuItemQualityHighest").Checked);
                Assert.True(PumpUntil(() => recorder.Saw("port 9000 ch 0 quality 00 credentials ok")));
            }
        }

        [Fact]
        public void ScreenModesCentreStretchOrFitThePicture()
        {
            using (new Recorder())
            using (ViewerForm viewer = OpenViewer())
            {
                PictureBox box = Field<PictureBox>(viewer, "pictureBoxCapture");
                Assert.Equal(PictureBoxSizeMode.StretchImage, box.SizeMode);

                // Worked through: the 320-pixel width scales by 1.1 to 352, so the height becomes
                // 264, which is under 288.
                Click(viewer, "menuItemScreenFit");
                // 320x240 kept at 4:3 within the 352x288 box.
                Assert.Equal(new Size(352, 264), box.Image.Size);
                Assert.Equal(PictureBoxSizeMode.CenterImage, box.SizeMode);
                Assert.True(Field<MenuItem>(viewer, "menuItemScreenFit").Checked);
                Image fitted = box.Image;
                Assert.True(PumpUntil(() => box.Image != fitted));
                Assert.Throws<ArgumentException>(() => fitted.Width); // the next frame disposed it

                // Original mode gives the frame at its own 320x240 size, still centred, and clears
                // the Fit check.
                Click(viewer, "menuItemScreenOriginal");
                Assert.Equal(new Size(320, 240), box.Image.Size);
                Assert.Equal(PictureBoxSizeMode.CenterImage, box.SizeMode);
                Assert.False(Field<MenuItem>(viewer, "menuItemScreenFit").Checked);
            }
        }

        [Fact]
        public void TheStatusBarShowsEachChannelsIconAndHides()
        {
            using (new Recorder("0120400000000000"))
            using (ViewerForm viewer = OpenViewer())
            {
                PictureBox[] boxes = Field<PictureBox[]>(viewer, "m_pictureBoxStatus");
                Bitmap[] channels = Field<Bitmap[]>(viewer, "m_imageChannels");
                Assert.Equal(16, boxes.Length);
                // Each status digit selects a channel's icon. 0 keeps the channel's own bitmap, 1
                // at index 1 gives m_imageM, 2 at index 2 gives m_imageA, and 4 at index 4 gives
                // m_imageV.
                Assert.Equal(new Image[] { channels[0], Field<Bitmap>(viewer, "m_imageM"), Field<Bitmap>(viewer, "m_imageA"), channels[3], Field<Bitmap>(viewer, "m_imageV"), channels[15] },
                    new[] { boxes[0].Image, boxes[1].Image, boxes[2].Image, boxes[3].Image, boxes[4].Image, boxes[15].Image });

                // The item toggles: the first click hides all sixteen boxes and the second shows
                // them again.
                Click(viewer, "menuItemStatusBar");
                Assert.False(Field<MenuItem>(viewer, "menuItemStatusBar").Checked);
                Assert.All(boxes, box => Assert.False(box.Visible));
                Click(viewer, "menuItemStatusBar");
                Assert.All(boxes, box => Assert.True(box.Visible));
            }
        }

        /// <summary>
        /// These libc calls let the test redirect file descriptor 2 itself, which native writes use
        /// instead of Console.Error.
        /// </summary>
        [DllImport("libc")] static extern int dup(int fd);
        [DllImport("libc")] static extern int dup2(int fd, int fd2);

        /// <summary>
        /// The lines that native code (the PlaySound stand-in) writes to standard error meanwhile.
        /// </summary>
        static string[] NativeErrorLines(Action action)
        {
            string file = Path.GetTempFileName();
            // The original stderr descriptor is saved first. The finally block restores it even if
            // the action throws, and the file is only read after the stream has closed.
            int saved = dup(2);
            using (FileStream stream = new FileStream(file, FileMode.Create))
            {
                dup2((int)stream.SafeFileHandle.DangerousGetHandle(), 2);
                try { action(); }
                finally { dup2(saved, 2); }
            }
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            return lines;
        }

        [Fact]
        public void WithTheAlarmOnAStatusPassPlaysTheRoosterForEachChannelInMOrA()
        {
            using (new Recorder("0120400000000000"))
            using (ViewerForm viewer = OpenViewer())
            {
                // UpdateDVRStatus is called directly, once with the alarm off and once with it on,
                // so no timer is awaited.
                string[] off = NativeErrorLines(() => Call(viewer, "UpdateDVRStatus"));
                Click(viewer, "menuItemAlarm");
                Assert.True(Field<MenuItem>(viewer, "menuItemAlarm").Checked);
                string[] on = NativeErrorLines(() => Call(viewer, "UpdateDVRStatus"));

                Assert.DoesNotContain(off, line => line.StartsWith("PlaySound"));
                // Exactly two channels are in M or A (indices 1 and 2), so exactly two rooster
                // plays are expected.
                Assert.Equal(2, on.Count(line => line.StartsWith("PlaySound ") && line.EndsWith("rooster.wav flags 0x20001")));
            }
        }

        [Fact]
        public void ExitClosesTheViewerAndStopsTheClient()
        {
            using (new Recorder())
            {
                // Auto-disconnect is turned off so that only Exit can be what stops the client.
                ViewerForm viewer = OpenViewer(false);
                DVRClient client = Field<DVRClient>(viewer, "m_dvrClient");
                Click(viewer, "menuItemExit");

                Assert.True(viewer.IsDisposed);
                // Join returns true only if the command thread ends within five seconds.
                Assert.True(Field<Thread>(client, "m_commandThread").Join(5000));
            }
        }
    }
}
