namespace ixnoZa.DVR
{
    partial class ViewerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewerForm));
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.pictureBoxCapture = new System.Windows.Forms.PictureBox();
            System.Windows.Forms.MenuItem menuItemView;
            System.Windows.Forms.MenuItem menuItemChannel1To8;
            System.Windows.Forms.MenuItem menuItemChannel9To16;
            System.Windows.Forms.MenuItem menuItemQuad;
            System.Windows.Forms.MenuItem menuItemScreen;
            System.Windows.Forms.MenuItem menuItemQuality;
            System.Windows.Forms.MainMenu mainMenu;
            menuItemView = new System.Windows.Forms.MenuItem();
            menuItemChannel1To8 = new System.Windows.Forms.MenuItem();
            this.menuItemChannel1 = new System.Windows.Forms.MenuItem();
            this.menuItemChannel2 = new System.Windows.Forms.MenuItem();
            this.menuItemChannel3 = new System.Windows.Forms.MenuItem();
            this.menuItemChannel4 = new System.Windows.Forms.MenuItem();
            this.menuItemChannel5 = new System.Windows.Forms.MenuItem();
            this.menuItemChannel6 = new System.Windows.Forms.MenuItem();
            this.menuItemChannel7 = new System.Windows.Forms.MenuItem();
            this.menuItemChannel8 = new System.Windows.Forms.MenuItem();
            menuItemChannel9To16 = new System.Windows.Forms.MenuItem();
            this.menuItemChannel9 = new System.Windows.Forms.MenuItem();
            this.menuItemChannel10 = new System.Windows.Forms.MenuItem();
            this.menuItemChannel11 = new System.Windows.Forms.MenuItem();
            this.menuItemChannel12 = new System.Windows.Forms.MenuItem();
            this.menuItemChannel13 = new System.Windows.Forms.MenuItem();
            this.menuItemChannel14 = new System.Windows.Forms.MenuItem();
            this.menuItemChannel15 = new System.Windows.Forms.MenuItem();
            this.menuItemChannel16 = new System.Windows.Forms.MenuItem();
            menuItemQuad = new System.Windows.Forms.MenuItem();
            this.menuItemQuad1To4 = new System.Windows.Forms.MenuItem();
            this.menuItemQuad5To8 = new System.Windows.Forms.MenuItem();
            this.menuItemQuad9To12 = new System.Windows.Forms.MenuItem();
            this.menuItemQuad13To16 = new System.Windows.Forms.MenuItem();
            menuItemScreen = new System.Windows.Forms.MenuItem();
            this.menuItemScreenOriginal = new System.Windows.Forms.MenuItem();
            this.menuItemScreenStretch = new System.Windows.Forms.MenuItem();
            this.menuItemScreenFit = new System.Windows.Forms.MenuItem();
            menuItemQuality = new System.Windows.Forms.MenuItem();
            this.menuItemQualityHighest = new System.Windows.Forms.MenuItem();
            this.menuItemQualityHigh = new System.Windows.Forms.MenuItem();
            this.menuItemQualityMiddle = new System.Windows.Forms.MenuItem();
            this.menuItemQualityNormal = new System.Windows.Forms.MenuItem();
            this.menuItemQualityLow = new System.Windows.Forms.MenuItem();
            this.menuItemStatusBar = new System.Windows.Forms.MenuItem();
            this.menuItemAlarm = new System.Windows.Forms.MenuItem();
            mainMenu = new System.Windows.Forms.MainMenu();
            this.SuspendLayout();
            // 
            // menuItemView
            // 
            menuItemView.MenuItems.Add(menuItemChannel1To8);
            menuItemView.MenuItems.Add(menuItemChannel9To16);
            menuItemView.MenuItems.Add(menuItemQuad);
            menuItemView.MenuItems.Add(menuItemScreen);
            menuItemView.MenuItems.Add(menuItemQuality);
            menuItemView.MenuItems.Add(this.menuItemStatusBar);
            menuItemView.MenuItems.Add(this.menuItemAlarm);
            resources.ApplyResources(menuItemView, "menuItemView");
            // 
            // menuItemChannel1To8
            // 
            menuItemChannel1To8.MenuItems.Add(this.menuItemChannel1);
            menuItemChannel1To8.MenuItems.Add(this.menuItemChannel2);
            menuItemChannel1To8.MenuItems.Add(this.menuItemChannel3);
            menuItemChannel1To8.MenuItems.Add(this.menuItemChannel4);
            menuItemChannel1To8.MenuItems.Add(this.menuItemChannel5);
            menuItemChannel1To8.MenuItems.Add(this.menuItemChannel6);
            menuItemChannel1To8.MenuItems.Add(this.menuItemChannel7);
            menuItemChannel1To8.MenuItems.Add(this.menuItemChannel8);
            resources.ApplyResources(menuItemChannel1To8, "menuItemChannel1To8");
            // 
            // menuItemChannel1
            // 
            resources.ApplyResources(this.menuItemChannel1, "menuItemChannel1");
            this.menuItemChannel1.Click += new System.EventHandler(this.MenuItemChannel1Click);
            // 
            // menuItemChannel2
            // 
            resources.ApplyResources(this.menuItemChannel2, "menuItemChannel2");
            this.menuItemChannel2.Click += new System.EventHandler(this.MenuItemChannel2Click);
            // 
            // menuItemChannel3
            // 
            resources.ApplyResources(this.menuItemChannel3, "menuItemChannel3");
            this.menuItemChannel3.Click += new System.EventHandler(this.MenuItemChannel3Click);
            // 
            // menuItemChannel4
            // 
            resources.ApplyResources(this.menuItemChannel4, "menuItemChannel4");
            this.menuItemChannel4.Click += new System.EventHandler(this.MenuItemChannel4Click);
            // 
            // menuItemChannel5
            // 
            resources.ApplyResources(this.menuItemChannel5, "menuItemChannel5");
            this.menuItemChannel5.Click += new System.EventHandler(this.MenuItemChannel5Click);
            // 
            // menuItemChannel6
            // 
            resources.ApplyResources(this.menuItemChannel6, "menuItemChannel6");
            this.menuItemChannel6.Click += new System.EventHandler(this.MenuItemChannel6Click);
            // 
            // menuItemChannel7
            // 
            resources.ApplyResources(this.menuItemChannel7, "menuItemChannel7");
            this.menuItemChannel7.Click += new System.EventHandler(this.MenuItemChannel7Click);
            // 
            // menuItemChannel8
            // 
            resources.ApplyResources(this.menuItemChannel8, "menuItemChannel8");
            this.menuItemChannel8.Click += new System.EventHandler(this.MenuItemChannel8Click);
            // 
            // menuItemChannel9To16
            // 
            menuItemChannel9To16.MenuItems.Add(this.menuItemChannel9);
            menuItemChannel9To16.MenuItems.Add(this.menuItemChannel10);
            menuItemChannel9To16.MenuItems.Add(this.menuItemChannel11);
            menuItemChannel9To16.MenuItems.Add(this.menuItemChannel12);
            menuItemChannel9To16.MenuItems.Add(this.menuItemChannel13);
            menuItemChannel9To16.MenuItems.Add(this.menuItemChannel14);
            menuItemChannel9To16.MenuItems.Add(this.menuItemChannel15);
            menuItemChannel9To16.MenuItems.Add(this.menuItemChannel16);
            resources.ApplyResources(menuItemChannel9To16, "menuItemChannel9To16");
            // 
            // menuItemChannel9
            // 
            resources.ApplyResources(this.menuItemChannel9, "menuItemChannel9");
            this.menuItemChannel9.Click += new System.EventHandler(this.MenuItemChannel9Click);
            // 
            // menuItemChannel10
            // 
            resources.ApplyResources(this.menuItemChannel10, "menuItemChannel10");
            this.menuItemChannel10.Click += new System.EventHandler(this.MenuItemChannel10Click);
            // 
            // menuItemChannel11
            // 
            resources.ApplyResources(this.menuItemChannel11, "menuItemChannel11");
            this.menuItemChannel11.Click += new System.EventHandler(this.MenuItemChannel11Click);
            // 
            // menuItemChannel12
            // 
            resources.ApplyResources(this.menuItemChannel12, "menuItemChannel12");
            this.menuItemChannel12.Click += new System.EventHandler(this.MenuItemChannel12Click);
            // 
            // menuItemChannel13
            // 
            resources.ApplyResources(this.menuItemChannel13, "menuItemChannel13");
            this.menuItemChannel13.Click += new System.EventHandler(this.MenuItemChannel13Click);
            // 
            // menuItemChannel14
            // 
            resources.ApplyResources(this.menuItemChannel14, "menuItemChannel14");
            this.menuItemChannel14.Click += new System.EventHandler(this.MenuItemChannel14Click);
            // 
            // menuItemChannel15
            // 
            resources.ApplyResources(this.menuItemChannel15, "menuItemChannel15");
            this.menuItemChannel15.Click += new System.EventHandler(this.MenuItemChannel15Click);
            // 
            // menuItemChannel16
            // 
            resources.ApplyResources(this.menuItemChannel16, "menuItemChannel16");
            this.menuItemChannel16.Click += new System.EventHandler(this.MenuItemChannel16Click);
            // 
            // menuItemQuad
            // 
            menuItemQuad.MenuItems.Add(this.menuItemQuad1To4);
            menuItemQuad.MenuItems.Add(this.menuItemQuad5To8);
            menuItemQuad.MenuItems.Add(this.menuItemQuad9To12);
            menuItemQuad.MenuItems.Add(this.menuItemQuad13To16);
            resources.ApplyResources(menuItemQuad, "menuItemQuad");
            // 
            // menuItemQuad1To4
            // 
            resources.ApplyResources(this.menuItemQuad1To4, "menuItemQuad1To4");
            this.menuItemQuad1To4.Click += new System.EventHandler(this.MenuItemQuad1Click);
            // 
            // menuItemQuad5To8
            // 
            resources.ApplyResources(this.menuItemQuad5To8, "menuItemQuad5To8");
            this.menuItemQuad5To8.Click += new System.EventHandler(this.MenuItemQuad2Click);
            // 
            // menuItemQuad9To12
            // 
            resources.ApplyResources(this.menuItemQuad9To12, "menuItemQuad9To12");
            this.menuItemQuad9To12.Click += new System.EventHandler(this.MenuItemQuad3Click);
            // 
            // menuItemQuad13To16
            // 
            resources.ApplyResources(this.menuItemQuad13To16, "menuItemQuad13To16");
            this.menuItemQuad13To16.Click += new System.EventHandler(this.MenuItemQuad4Click);
            // 
            // menuItemScreen
            // 
            menuItemScreen.MenuItems.Add(this.menuItemScreenOriginal);
            menuItemScreen.MenuItems.Add(this.menuItemScreenStretch);
            menuItemScreen.MenuItems.Add(this.menuItemScreenFit);
            resources.ApplyResources(menuItemScreen, "menuItemScreen");
            // 
            // menuItemScreenOriginal
            // 
            resources.ApplyResources(this.menuItemScreenOriginal, "menuItemScreenOriginal");
            this.menuItemScreenOriginal.Click += new System.EventHandler(this.MenuItemScreenOriginal);
            // 
            // menuItemScreenStretch
            // 
            resources.ApplyResources(this.menuItemScreenStretch, "menuItemScreenStretch");
            this.menuItemScreenStretch.Click += new System.EventHandler(this.MenuItemScreenStretch);
            // 
            // menuItemScreenFit
            // 
            resources.ApplyResources(this.menuItemScreenFit, "menuItemScreenFit");
            this.menuItemScreenFit.Click += new System.EventHandler(this.MenuItemScreenFit);
            // 
            // menuItemQuality
            // 
            menuItemQuality.MenuItems.Add(this.menuItemQualityHighest);
            menuItemQuality.MenuItems.Add(this.menuItemQualityHigh);
            menuItemQuality.MenuItems.Add(this.menuItemQualityMiddle);
            menuItemQuality.MenuItems.Add(this.menuItemQualityNormal);
            menuItemQuality.MenuItems.Add(this.menuItemQualityLow);
            resources.ApplyResources(menuItemQuality, "menuItemQuality");
            // 
            // menuItemQualityHighest
            // 
            resources.ApplyResources(this.menuItemQualityHighest, "menuItemQualityHighest");
            this.menuItemQualityHighest.Click += new System.EventHandler(this.MenuItemQualityHighestClick);
            // 
            // menuItemQualityHigh
            // 
            resources.ApplyResources(this.menuItemQualityHigh, "menuItemQualityHigh");
            this.menuItemQualityHigh.Click += new System.EventHandler(this.MenuItemQualityHighClick);
            // 
            // menuItemQualityMiddle
            // 
            resources.ApplyResources(this.menuItemQualityMiddle, "menuItemQualityMiddle");
            this.menuItemQualityMiddle.Click += new System.EventHandler(this.MenuItemQualityMiddleClick);
            // 
            // menuItemQualityNormal
            // 
            resources.ApplyResources(this.menuItemQualityNormal, "menuItemQualityNormal");
            this.menuItemQualityNormal.Click += new System.EventHandler(this.MenuItemQualityNormalClick);
            // 
            // menuItemQualityLow
            // 
            resources.ApplyResources(this.menuItemQualityLow, "menuItemQualityLow");
            this.menuItemQualityLow.Click += new System.EventHandler(this.MenuItemQualityLowClick);
            // 
            // menuItemStatusBar
            // 
            resources.ApplyResources(this.menuItemStatusBar, "menuItemStatusBar");
            this.menuItemStatusBar.Click += new System.EventHandler(this.MenuItemStatusBarClick);
            // 
            // menuItemAlarm
            // 
            resources.ApplyResources(this.menuItemAlarm, "menuItemAlarm");
            this.menuItemAlarm.Click += new System.EventHandler(this.MenuItemAlarmClick);
            // 
            // mainMenu
            // 
            mainMenu.MenuItems.Add(this.menuItemExit);
            mainMenu.MenuItems.Add(menuItemView);
            // 
            // menuItemExit
            // 
            resources.ApplyResources(this.menuItemExit, "menuItemExit");
            this.menuItemExit.Click += new System.EventHandler(this.MenuItemExitClick);
            // 
            // pictureBoxCapture
            // 
            this.pictureBoxCapture.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.pictureBoxCapture, "pictureBoxCapture");
            this.pictureBoxCapture.Name = "pictureBoxCapture";
            // 
            // ViewerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.Controls.Add(this.pictureBoxCapture);
            this.Menu = mainMenu;
            this.Name = "ViewerForm";
            this.Load += new System.EventHandler(this.FormLoad);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormClosing);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBoxCapture;
        private System.Windows.Forms.MenuItem menuItemExit;
        private System.Windows.Forms.MenuItem menuItemQualityHighest;
        private System.Windows.Forms.MenuItem menuItemQualityHigh;
        private System.Windows.Forms.MenuItem menuItemQualityMiddle;
        private System.Windows.Forms.MenuItem menuItemQualityNormal;
        private System.Windows.Forms.MenuItem menuItemQualityLow;
        private System.Windows.Forms.MenuItem menuItemChannel1;
        private System.Windows.Forms.MenuItem menuItemChannel2;
        private System.Windows.Forms.MenuItem menuItemChannel3;
        private System.Windows.Forms.MenuItem menuItemChannel4;
        private System.Windows.Forms.MenuItem menuItemChannel5;
        private System.Windows.Forms.MenuItem menuItemChannel6;
        private System.Windows.Forms.MenuItem menuItemChannel7;
        private System.Windows.Forms.MenuItem menuItemChannel8;
        private System.Windows.Forms.MenuItem menuItemChannel9;
        private System.Windows.Forms.MenuItem menuItemChannel10;
        private System.Windows.Forms.MenuItem menuItemChannel11;
        private System.Windows.Forms.MenuItem menuItemChannel12;
        private System.Windows.Forms.MenuItem menuItemChannel13;
        private System.Windows.Forms.MenuItem menuItemChannel14;
        private System.Windows.Forms.MenuItem menuItemChannel15;
        private System.Windows.Forms.MenuItem menuItemChannel16;
        private System.Windows.Forms.MenuItem menuItemQuad1To4;
        private System.Windows.Forms.MenuItem menuItemQuad5To8;
        private System.Windows.Forms.MenuItem menuItemQuad9To12;
        private System.Windows.Forms.MenuItem menuItemQuad13To16;
        private System.Windows.Forms.MenuItem menuItemStatusBar;
        private System.Windows.Forms.MenuItem menuItemAlarm;
        private System.Windows.Forms.MenuItem menuItemScreenOriginal;
        private System.Windows.Forms.MenuItem menuItemScreenStretch;
        private System.Windows.Forms.MenuItem menuItemScreenFit;
    }
}
