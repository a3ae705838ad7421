/*
 * Guest-screen settings held as a plain data tree: a plugin switch, web view template, app
 * connection options and loyalty flags.
 */
using System.Collections.Generic;

namespace Plugin.App.Models.Config
{
    public class GuestScreenConfig
    {
        public bool PluginEnabled { get; set; }

        public WebViewSettings WebViewSettings { get; set; }

        public AppSettings AppSettings { get; set; }

        /// <summary>
        /// Only this nested object is created up front; WebViewSettings and AppSettings stay null
        /// on a fresh instance.
        /// </summary>
        public LoyaltySettings LoyaltySettings { get; set; } = new LoyaltySettings();
    }

    public class WebViewSettings
    {
        /// <summary>
        /// When this is null, GuestScreenViewModel falls back to the embedded guest-screen.html
        /// resource.
        /// </summary>
        public string HtmlTemplate { get; set; }

        public bool Enabled { get; set; }
    }

    public class AppSettings
    {
        public bool Enabled { get; set; }

        public int QRCodeExpirationTime { get; set; }

        public List<AppConnection> Connections { get; set; }
    }

    public class AppConnection
    {
    }

    public class LoyaltySettings
    {
        public bool LoyaltyEnabled { get; set; }

        public bool BonusSpendEnabled { get; set; }

        public bool BonusEarnEnabled { get; set; }
    }
}
