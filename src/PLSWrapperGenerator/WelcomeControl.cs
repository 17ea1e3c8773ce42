/*
 * Hosts a docked WebBrowser that shows a fixed version-information page and loads it as soon as
 * the control is built. GoVersionInfo reloads that page on demand, and Dispose releases the
 * designer component container.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PLSWrapperGenerator
{
    public class WelcomeControl : UserControl
    {
        private const string URL = "http://www.versioninfo.example/plsautomator/versinfo/110.html";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.WebBrowser webBrowser;

        public WelcomeControl()
        {
            InitializeComponent();
            // Navigation can start only after InitializeComponent has created webBrowser.
            webBrowser.Navigate(URL);
        }

        public void GoVersionInfo()
        {
            // Setting Url already starts navigation, so the Navigate call that follows requests
            // the same page again.
            webBrowser.Url = new Uri(URL);
            webBrowser.Navigate(URL);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.AllowWebBrowserDrop = false;
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(594, 369);
            this.webBrowser.TabIndex = 0;
            this.webBrowser.Url = new System.Uri("", System.UriKind.Relative);
            // 
            // WelcomeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser);
            this.Name = "WelcomeControl";
            this.Size = new System.Drawing.Size(594, 369);
            this.ResumeLayout(false);
        }
    }
}
