/*
 * Runs a live viewer for a DVR once a modal login succeeds: a single GetImage request is kept in
 * the client's command queue, and each completion is marshalled to the UI thread, which queues the
 * next request, counts the frame, refreshes a strip of per-channel status icons and draws the
 * image in the chosen screen mode. Menu handlers write quality or channel mode onto the client,
 * queue the matching set command and redraw their check marks from the client's values. A
 * one-second timer turns the frame count into a rate shown in the title. FormLoad must allocate
 * the status array and run Relayout before any status or image refresh, because those read the
 * boxes it creates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ixnoZa.DVR
{
    public partial class ViewerForm : Form
    {
        /// <summary>
        /// Parameterless delegate used with Invoke so a GetImage completion runs
        /// InvokeGetImageCompleted on the form's thread.
        /// </summary>
        delegate void DVRCommandCompletedInvokeDelegate();
        #region Variable
        /// <summary>
        /// One icon per channel, loaded from numbered JPG files beside the program; entry c is
        /// shown for channel c+1 while its status is Default.
        /// </summary>
        private Bitmap[] m_imageChannels;
        /// <summary>
        /// The A, M and V bitmaps replace a channel's own icon while its status is StatusA, StatusM
        /// or StatusV.
        /// </summary>
        private Bitmap m_imageA;
        private Bitmap m_imageM;
        private Bitmap m_imageV;

        /// <summary>
        /// Null until login succeeds in FormLoad; FormClosing checks for null, while the menu and
        /// refresh methods read it directly.
        /// </summary>
        private DVRClient m_dvrClient;

        /// <summary>
        /// Start of the current frame-rate window; it moves forward on every fourth timer tick.
        /// </summary>
        DateTime m_time = DateTime.Now;
        /// <summary>
        /// Allocated in FormLoad and filled by Relayout, one box per channel along the bottom
        /// strip.
        /// </summary>
        private PictureBox[] m_pictureBoxStatus;
        /// <summary>
        /// When false, the status boxes are hidden and their icons are not refreshed.
        /// </summary>
        private bool m_statusBarVisable = true;

        private Timer m_resetFpsTimer;
        /// <summary>
        /// Frames shown since login, incremented once per completed GetImage.
        /// </summary>
        private int m_imageCount;
        /// <summary>
        /// Value of m_imageCount when the current frame-rate window began.
        /// </summary>
        private int m_imageCountRecent;
        /// <summary>
        /// Tick counter used only to restart the frame-rate window every fourth tick.
        /// </summary>
        private int m_timerCount;

        /// <summary>
        /// Created once in the constructor and reused for every Invoke.
        /// </summary>
        private DVRCommandCompletedInvokeDelegate m_delegateInvokeGetImageCompleted;

        /// <summary>
        /// Starts in Stretch; ShowImage switches on this value.
        /// </summary>
        private ScreenModes m_screenMode = ScreenModes.Stretch;
        /// <summary>
        /// Off by default; PlayAlarmSound returns at once while this is false.
        /// </summary>
        private bool m_hasAlarm;
        #endregion Variable

        /// <summary>
        /// Loads every bitmap before InitializeComponent runs, so a missing image file makes the
        /// Bitmap constructor throw and the form is never built.
        /// </summary>
        public ViewerForm()
        {
            this.m_delegateInvokeGetImageCompleted = new DVRCommandCompletedInvokeDelegate(InvokeGetImageCompleted);
            // Directory of the assembly's first module, which is where the icon and sound files
            // are looked up.
            String pathName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);

            this.m_imageChannels = new Bitmap[DVRClient.MaxChannels];
            for (int index = 0; index < DVRClient.MaxChannels; ++index)
            {
                // Index 0 loads "1.JPG" and index 15 would load "16.JPG".
                this.m_imageChannels[index] = new Bitmap(Path.Combine(pathName, (index + 1).ToString() + ".JPG"));
            }
            this.m_imageA = new Bitmap(Path.Combine(pathName, "a.bmp"));
            this.m_imageM = new Bitmap(Path.Combine(pathName, "m.bmp"));
            this.m_imageV = new Bitmap(Path.Combine(pathName, "v.bmp"));

            this.InitializeComponent();
        }

        /// <summary>
        /// Sets visibility on every box first, so turning the bar off hides it even though the
        /// method then returns before touching icons. Otherwise each channel's icon is picked from
        /// the client's Status entry; a status outside the four handled values leaves that icon as
        /// it was.
        /// </summary>
        private void UpdateDVRStatus()
        {
            for (int index = 0; index < this.m_pictureBoxStatus.Length; ++index)
            {
                this.m_pictureBoxStatus[index].Visible = this.m_statusBarVisable;
            }

            if (!this.m_statusBarVisable)
            {
                return;
            }

            // Status is indexed up to MaxChannels - 1, so the client's array must have at least
            // that many entries.
            for (int c = 0; c < DVRClient.MaxChannels; ++c)
            {
                switch (this.m_dvrClient.Status[c])
                {
                    case DVRStatus.Default:
                        if (this.m_statusBarVisable)
                        {
                            this.m_pictureBoxStatus[c].Image = this.m_imageChannels[c];
                        }
                        break;
                    // StatusM and StatusA also ask for the alarm sound, once per channel in those
                    // states on each refresh.
                    case DVRStatus.StatusM:
                        this.PlayAlarmSound();

                        if (this.m_statusBarVisable)
                        {
                            this.m_pictureBoxStatus[c].Image = this.m_imageM;
                        }
                        break;
                    case DVRStatus.StatusA:
                        this.PlayAlarmSound();
                        if (this.m_statusBarVisable)
                        {
                            this.m_pictureBoxStatus[c].Image = this.m_imageA;
                        }
                        break;
                    // StatusV swaps the icon but plays no sound.
                    case DVRStatus.StatusV:
                        if (this.m_statusBarVisable)
                        {
                            this.m_pictureBoxStatus[c].Image = this.m_imageV;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Shows the login dialog modally; any result other than Yes ends the form. Close is posted
        /// with BeginInvoke so it runs after Load has returned rather than inside it.
        /// </summary>
        private void FormLoad(Object sender, EventArgs e)
        {
            LoginForm loginForm = new LoginForm();
            loginForm.ShowDialog();
            if (loginForm.DialogResult != DialogResult.Yes)
            {
                this.BeginInvoke(new MethodInvoker(this.Close));
                return;
            }

            // Ticks every 1000 ms to recompute the frame rate in the title.
            this.m_resetFpsTimer = new Timer();
            this.m_resetFpsTimer.Interval = 1000;
            this.m_resetFpsTimer.Tick += new EventHandler(this.ResetFpsTimerTickEventHandler);
            this.m_resetFpsTimer.Enabled = true;

            // The client comes from the login form; both events are hooked before the first
            // command is queued so no completion or error is missed.
            this.m_dvrClient = loginForm.DVRClient;
            this.m_dvrClient.DVRCommandCompleted += new DVRClient.DVRCommandCompletedEventHandler(this.DVRCommandCompletedEventHandler);
            this.m_dvrClient.DVRError += new DVRClient.DVRErrorEventHandler(this.DVRErrorEventHandler);


            // The array must exist before Relayout fills it, and both must happen before
            // UpdateDVRStatus, which dereferences every entry.
            this.m_pictureBoxStatus = new PictureBox[DVRClient.MaxChannels];

            this.Relayout();

            // Draws whatever image the client already holds and sets every menu check mark from
            // the client's and form's current state.
            this.ShowImage();
            this.UpdateDVRStatus();
            this.UpdateMenuItemQuality();
            this.UpdateMenuItemChannel();
            this.UpdateAlarmState();
            this.UpdateMenuItemStatusBarState();
            this.UpdateMenuItemScreenModeState();

            // Starts the request loop; InvokeGetImageCompleted and DVRErrorEventHandler each queue
            // the following GetImage.
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandGetImage);

            this.Activate();
        }

        /// <summary>
        /// The client is null when login was refused, so there is nothing to disconnect in that
        /// case.
        /// </summary>
        private void FormClosing(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.m_dvrClient == null)
            {
                return;
            }

            this.m_dvrClient.DVRCommandDisconnect();
        }

        /// <summary>
        /// Rate is frames since the window start divided by elapsed milliseconds, times 1000.
        /// Example: 30 frames over 2500 ms gives 30 / 2500 * 1000 = 12.00. The integer frame
        /// difference is divided by a double, so no integer truncation happens.
        /// </summary>
        private void ResetFpsTimerTickEventHandler(Object sender, System.EventArgs e)
        {
            DateTime timeNew = DateTime.Now;
            int imageCount = this.m_imageCount;

            double fps = 0;
            // A zero elapsed time leaves the rate at 0 instead of dividing by zero.
            if ((timeNew - this.m_time).TotalMilliseconds != 0)
            {
                fps = ((imageCount - this.m_imageCountRecent) / (timeNew - this.m_time).TotalMilliseconds) * 1000;
            }
            ++this.m_timerCount;
            // The window restarts on ticks 4, 8, 12 and so on, after the rate for that tick is
            // computed, so tick 4 averages about four seconds and tick 5 about one.
            if (this.m_timerCount % 4 == 0)
            {
                this.m_time = timeNew;
                this.m_imageCountRecent = imageCount;
            }
            
            // F2 keeps two decimals, giving for example "DVR - FPS 12.00".
            this.Text = "DVR - FPS " + string.Format("{0:F2}", fps);
        }

        /// <summary>
        /// Only GetImage completions are acted on; every other command passes through silently.
        /// Invoke blocks the caller until the UI thread has run the handler.
        /// </summary>
        private void DVRCommandCompletedEventHandler(Object sender, DVRCommandArgs e)
        {
            switch (e.Command)
            {
                case DVRCommands.GetImage:
                    {
                        this.Invoke(this.m_delegateInvokeGetImageCompleted);
                    }
                    break;
            }
        }

        /// <summary>
        /// Restarts the client's queue and queues a fresh GetImage so the image loop continues
        /// after an error; this handler is not marshalled to the UI thread.
        /// </summary>
        private void DVRErrorEventHandler(Object sender, DVRErrorArgs e)
        {
            this.m_dvrClient.StartCommandQueue();
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandGetImage);
        }

        /// <summary>
        /// Queues the next request before counting and drawing the current frame, then refreshes
        /// status icons and the picture.
        /// </summary>
        private void InvokeGetImageCompleted()
        {
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandGetImage);
            this.m_imageCount++;
            this.UpdateDVRStatus();
            this.ShowImage();
        }

        /// <summary>
        /// Original centres the client's bitmap at its own size and Stretch scales it to the box;
        /// both hand the client's bitmap to the picture box directly. Fit builds a scaled copy and
        /// returns with no change while the client has no image.
        /// </summary>
        private void ShowImage()
        {
            switch (this.m_screenMode)
            {
                case ScreenModes.Original:
                    {
                        this.pictureBoxCapture.SizeMode = PictureBoxSizeMode.CenterImage;
                        this.pictureBoxCapture.Image = this.m_dvrClient.Image;
                    }
                    break;
                case ScreenModes.Stretch:
                    {
                        this.pictureBoxCapture.SizeMode = PictureBoxSizeMode.StretchImage;
                        this.pictureBoxCapture.Image = this.m_dvrClient.Image;
                    }
                    break;
                case ScreenModes.Fit:
                    {
                        Bitmap original = this.m_dvrClient.Image;
                        if (original == null)
                        {
                            return;
                        }

                        // Width over height as float, e.g. 352 by 288 gives about 1.222.
                        float srcAspectRatio = (float)original.Width / original.Height;

                        int imageWidthFix = 0;
                        int imageHeightFix = 0;
                        // client windows size fix
                        if (pictureBoxCapture.Width > pictureBoxCapture.Height * srcAspectRatio)
                        {
                            // Box wider than the image's shape: height is kept and width derived.
                            // Example: box 320 by 200 with ratio 1.222 gives 244 by 200.
                            imageWidthFix = (int)(pictureBoxCapture.Height * srcAspectRatio);
                            imageHeightFix = pictureBoxCapture.Height;
                        }
                        else
                        {
                            // Otherwise width is kept. Example: box 240 by 300 with ratio 1.222
                            // gives 240 by 196.
                            imageWidthFix = pictureBoxCapture.Width;
                            imageHeightFix = (int)(pictureBoxCapture.Width / srcAspectRatio);
                        }

                        // A new bitmap is made for every frame in Fit mode and stays in the
                        // picture box until the next frame replaces and disposes it. The client's
                        // current bitmap is never disposed here.
                        Bitmap target = new Bitmap(imageWidthFix, imageHeightFix);
                        using (Graphics graphics = Graphics.FromImage(target))
                        {
                            // The whole source rectangle is scaled into the target, so the aspect
                            // ratio is kept and the unused part of the box stays the box's black
                            // background.
                            graphics.DrawImage(original, new Rectangle(0, 0, imageWidthFix, imageHeightFix), new Rectangle(0, 0, original.Width, original.Height), GraphicsUnit.Pixel);
                        }

                        // Held so the previous Fit bitmap can be released once the new one is in
                        // place.
                        Image previous = this.pictureBoxCapture.Image;
                        this.pictureBoxCapture.SizeMode = PictureBoxSizeMode.CenterImage;
                        this.pictureBoxCapture.Image = target;
                        if (previous != null && previous != original)
                        {
                            previous.Dispose();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirrors the alarm flag onto its menu check mark.
        /// </summary>
        private void UpdateAlarmState()
        {
            this.menuItemAlarm.Checked = this.m_hasAlarm;
        }

        /// <summary>
        /// Mirrors the status-bar flag onto its menu check mark.
        /// </summary>
        private void UpdateMenuItemStatusBarState()
        {
            this.menuItemStatusBar.Checked = this.m_statusBarVisable;
        }

        /// <summary>
        /// Exactly one of the three screen items is checked, matching m_screenMode.
        /// </summary>
        private void UpdateMenuItemScreenModeState()
        {
            this.menuItemScreenOriginal.Checked = (this.m_screenMode == ScreenModes.Original);
            this.menuItemScreenStretch.Checked = (this.m_screenMode == ScreenModes.Stretch);
            this.menuItemScreenFit.Checked = (this.m_screenMode == ScreenModes.Fit);
        }

        /// <summary>
        /// Plays rooster.wav from the program directory when alarms are on; any exception from the
        /// native call is swallowed so a failed sound never interrupts the status refresh.
        /// </summary>
        private void PlayAlarmSound()
        {
            if (!this.m_hasAlarm)
            {
                return;
            }

            String pathName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            String fileName = Path.Combine(pathName, "rooster.wav");

            try
            {
                WCE_PlaySound(fileName, IntPtr.Zero, 0x0001 | 0x00020000);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Binds the PlaySound entry point of CoreDll; the caller ignores the returned value.
        /// </summary>
        [DllImport("CoreDll.dll", EntryPoint = "PlaySound", SetLastError = true)]
        private static extern int WCE_PlaySound(string szSound, IntPtr hMod, int flags);

        /// <summary>
        /// Clears all five items, then checks the one matching the client's quality; a value
        /// outside the five leaves none checked.
        /// </summary>
        private void UpdateMenuItemQuality()
        {
            this.menuItemQualityHighest.Checked = false;
            this.menuItemQualityHigh.Checked = false;
            this.menuItemQualityMiddle.Checked = false;
            this.menuItemQualityNormal.Checked = false;
            this.menuItemQualityLow.Checked = false;

            switch (this.m_dvrClient.Quality)
            {
                case DVRQualityModes.Highest:
                    this.menuItemQualityHighest.Checked = true;
                    break;
                case DVRQualityModes.High:
                    this.menuItemQualityHigh.Checked = true;
                    break;
                case DVRQualityModes.Middle:
                    this.menuItemQualityMiddle.Checked = true;
                    break;
                case DVRQualityModes.Normal:
                    this.menuItemQualityNormal.Checked = true;
                    break;
                case DVRQualityModes.Low:
                    this.menuItemQualityLow.Checked = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each quality handler sets the client's Quality before queueing SetQuality, then redraws
        /// the check marks from the client's value rather than from the clicked item.
        /// </summary>
        private void MenuItemQualityHighestClick(Object sender, EventArgs e)
        {
            this.m_dvrClient.Quality = DVRQualityModes.Highest;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetQuality);
            this.UpdateMenuItemQuality();
        }

        private void MenuItemQualityHighClick(Object sender, EventArgs e)
        {
            this.m_dvrClient.Quality = DVRQualityModes.High;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetQuality);
            this.UpdateMenuItemQuality();
        }

        private void MenuItemQualityMiddleClick(Object sender, EventArgs e)
        {
            this.m_dvrClient.Quality = DVRQualityModes.Middle;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetQuality);
            this.UpdateMenuItemQuality();
        }

        private void MenuItemQualityNormalClick(Object sender, EventArgs e)
        {
            this.m_dvrClient.Quality = DVRQualityModes.Normal;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetQuality);
            this.UpdateMenuItemQuality();
        }

        private void MenuItemQualityLowClick(Object sender, EventArgs e)
        {
            this.m_dvrClient.Quality = DVRQualityModes.Low;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetQuality);
            this.UpdateMenuItemQuality();
        }

        /// <summary>
        /// Every item is cleared first, so that at most one single-channel item is checked. Quad
        /// modes leave all sixteen unchecked.
        /// </summary>
        private void UpdateMenuItemChannel()
        {
            this.menuItemChannel1.Checked = false;
            this.menuItemChannel2.Checked = false;
            this.menuItemChannel3.Checked = false;
            this.menuItemChannel4.Checked = false;
            this.menuItemChannel5.Checked = false;
            this.menuItemChannel6.Checked = false;
            this.menuItemChannel7.Checked = false;
            this.menuItemChannel8.Checked = false;
            this.menuItemChannel9.Checked = false;
            this.menuItemChannel10.Checked = false;
            this.menuItemChannel11.Checked = false;
            this.menuItemChannel12.Checked = false;
            this.menuItemChannel13.Checked = false;
            this.menuItemChannel14.Checked = false;
            this.menuItemChannel15.Checked = false;
            this.menuItemChannel16.Checked = false;

            switch (this.m_dvrClient.ChannelMode)
            {
                case DVRChannelModes.Channel1:
                    this.menuItemChannel1.Checked = true;
                    break;
                case DVRChannelModes.Channel2:
                    this.menuItemChannel2.Checked = true;
                    break;
                case DVRChannelModes.Channel3:
                    this.menuItemChannel3.Checked = true;
                    break;
                case DVRChannelModes.Channel4:
                    this.menuItemChannel4.Checked = true;
                    break;
                case DVRChannelModes.Channel5:
                    this.menuItemChannel5.Checked = true;
                    break;
                case DVRChannelModes.Channel6:
                    this.menuItemChannel6.Checked = true;
                    break;
                case DVRChannelModes.Channel7:
                    this.menuItemChannel7.Checked = true;
                    break;
                case DVRChannelModes.Channel8:
                    this.menuItemChannel8.Checked = true;
                    break;
                case DVRChannelModes.Channel9:
                    this.menuItemChannel9.Checked = true;
                    break;
                case DVRChannelModes.Channel10:
                    this.menuItemChannel10.Checked = true;
                    break;
                case DVRChannelModes.Channel11:
                    this.menuItemChannel11.Checked = true;
                    break;
                case DVRChannelModes.Channel12:
                    this.menuItemChannel12.Checked = true;
                    break;
                case DVRChannelModes.Channel13:
                    this.menuItemChannel13.Checked = true;
                    break;
                case DVRChannelModes.Channel14:
                    this.menuItemChannel14.Checked = true;
                    break;
                case DVRChannelModes.Channel15:
                    this.menuItemChannel15.Checked = true;
                    break;
                case DVRChannelModes.Channel16:
                    this.menuItemChannel16.Checked = true;
                    break;
                case DVRChannelModes.Channel1To4:
                case DVRChannelModes.Channel5To8:
                case DVRChannelModes.Channel9To12:
                case DVRChannelModes.Channel13To16:
                    break;
            }
        }

        /// <summary>
        /// Each channel handler follows the quality pattern: set ChannelMode, queue SetChannelMode,
        /// then redraw the channel check marks.
        /// </summary>
        private void MenuItemChannel1Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel1;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        private void MenuItemChannel2Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel2;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        private void MenuItemChannel3Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel3;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        private void MenuItemChannel4Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel4;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();

        }

        private void MenuItemChannel5Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel5;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        private void MenuItemChannel6Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel6;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        private void MenuItemChannel7Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel7;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        private void MenuItemChannel8Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel8;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        private void MenuItemChannel9Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel9;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        private void MenuItemChannel10Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel10;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();

        }

        private void MenuItemChannel11Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel11;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        private void MenuItemChannel12Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel12;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        private void MenuItemChannel13Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel13;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        private void MenuItemChannel14Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel14;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        private void MenuItemChannel15Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel15;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        private void MenuItemChannel16Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel16;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        /// <summary>
        /// The quad items select four-channel modes; UpdateMenuItemChannel leaves every
        /// single-channel item unchecked for these.
        /// </summary>
        private void MenuItemQuad1Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel1To4;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        private void MenuItemQuad2Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel5To8;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        private void MenuItemQuad3Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel9To12;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        private void MenuItemQuad4Click(Object sender, EventArgs e)
        {
            this.m_dvrClient.ChannelMode = DVRChannelModes.Channel13To16;
            this.m_dvrClient.AddToCommandQueue(this.m_dvrClient.DVRCommandSetChannelMode);
            this.UpdateMenuItemChannel();
        }

        /// <summary>
        /// Flips the flag, then UpdateDVRStatus shows or hides the strip and, when shown, redraws
        /// its icons at once.
        /// </summary>
        private void MenuItemStatusBarClick(Object sender, EventArgs e)
        {
            this.m_statusBarVisable = !this.m_statusBarVisable;
            this.UpdateMenuItemStatusBarState();
            this.UpdateDVRStatus();
        }

        /// <summary>
        /// Only changes whether later status refreshes play a sound; nothing is played here.
        /// </summary>
        private void MenuItemAlarmClick(Object sender, EventArgs e)
        {
            this.m_hasAlarm = !this.m_hasAlarm;
            this.UpdateAlarmState();
        }

        /// <summary>
        /// Each screen-mode handler redraws immediately with the client's current image instead of
        /// waiting for the next frame.
        /// </summary>
        private void MenuItemScreenOriginal(Object sender, EventArgs e)
        {
            this.m_screenMode = ScreenModes.Original;
            this.UpdateMenuItemScreenModeState();
            this.ShowImage();
        }

        private void MenuItemScreenStretch(Object sender, EventArgs e)
        {
            this.m_screenMode = ScreenModes.Stretch;
            this.UpdateMenuItemScreenModeState();
            this.ShowImage();
        }

        private void MenuItemScreenFit(Object sender, EventArgs e)
        {
            this.m_screenMode = ScreenModes.Fit;
            this.UpdateMenuItemScreenModeState();
            this.ShowImage();
        }

        /// <summary>
        /// Close raises Closing, so FormClosing disconnects the client.
        /// </summary>
        private void MenuItemExitClick(Object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The capture box fills the client area except a 15-pixel strip at the bottom, where one
        /// 14 by 15 box per channel is laid left to right, e.g. index 3 at left 42. Each call
        /// creates and parents a fresh set of boxes; it is called only from FormLoad.
        /// </summary>
        private void Relayout()
        {
            this.pictureBoxCapture.Left = 0;
            this.pictureBoxCapture.Top = 0;
            this.pictureBoxCapture.Width = this.ClientSize.Width;
            this.pictureBoxCapture.Height = this.ClientSize.Height - 15;

            int left = 0;
            int top = this.pictureBoxCapture.Height;
            for (int index = 0; index < DVRClient.MaxChannels; ++index)
            {
                PictureBox pictureBox = new PictureBox();
                pictureBox.Left = left;
                pictureBox.Top = top;
                pictureBox.Width = 14;
                pictureBox.Height = 15;
                pictureBox.Parent = this;
                this.m_pictureBoxStatus[index] = pictureBox;

                left = left + 14;
            }
        }

        private void ViewerForm_KeyDown(Object sender, KeyEventArgs e)
        {
        }

    }
}
