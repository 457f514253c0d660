using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Zenveza.WordAddIn
{
    /// <summary>
    /// Messages, user settings, the EULA, the system's browser and the validation helpers of the
    /// panels.
    /// </summary>
    internal static class MiscUtil
    {
        private const string Caption = "Zenveza Word Add-In";

        /// <summary>
        /// The simple query syntax: one name, optionally led by * (elements) or @ (attributes),
        /// optionally ending in an index [n] with n from 1.
        /// </summary>
        private static readonly Regex SimpleQuery = new Regex(@"^[*@]?[^/\\\[\]]*(\[0*[1-9][0-9]*\])?$");

        /// <summary>
        /// The settings file; ZENVEZA_SETTINGS_DIR replaces its folder (used by tests).
        /// </summary>
        private static string SettingsFile => Path.Combine(Environment.GetEnvironmentVariable("ZENVEZA_SETTINGS_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Zenveza"), "settings.xml");

        public static void ShowError(string message)
        {
            MessageBox.Show(message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowError(string format, params object[] args)
        {
            ShowError(string.Format(CultureInfo.CurrentCulture, format, args));
        }

        public static void ShowError(Exception ex)
        {
            ShowError(ex.Message);
        }

        public static void ShowMessage(MessageBoxIcon icon, string message)
        {
            MessageBox.Show(message, Caption, MessageBoxButtons.OK, icon);
        }

        /// <summary>
        /// Asks for the EULA once when asked to and not yet accepted, and remembers the answer.
        /// </summary>
        public static bool IsEULAAccepted(bool askIfNotAccepted)
        {
            if (LoadSetting("EULAAccepted", "0") == "1")
            {
                return true;
            }

            if (!askIfNotAccepted)
            {
                return false;
            }

            bool accepted = MessageBox.Show("Zenveza is provided under its end-user licence agreement (EULA). Do you accept the EULA?",
                Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            SaveSetting("EULAAccepted", accepted ? "1" : "0");
            return accepted;
        }

        public static string LoadSetting(string key, string defaultValue)
        {
            var setting = File.Exists(SettingsFile) ? XElement.Load(SettingsFile).Elements("setting").FirstOrDefault(s => (string)s.Attribute("key") == key) : null;
            return setting != null ? setting.Value : defaultValue;
        }

        public static void SaveSetting(string key, string value)
        {
            var settings = File.Exists(SettingsFile) ? XElement.Load(SettingsFile) : new XElement("settings");
            settings.Elements("setting").Where(s => (string)s.Attribute("key") == key).Remove();
            settings.Add(new XElement("setting", new XAttribute("key", key), value));
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            settings.Save(SettingsFile);
        }

        /// <summary>
        /// Opens an address or file with the system's handler (xdg-open on Unix); with wait, returns
        /// when the handler has exited.
        /// </summary>
        public static void OpenBrowser(string url, bool wait)
        {
            try
            {
                var info = Environment.OSVersion.Platform == PlatformID.Unix
                    ? new ProcessStartInfo("xdg-open", "\"" + url + "\"") { UseShellExecute = false }
                    : new ProcessStartInfo(url) { UseShellExecute = true };
                using (Process process = Process.Start(info))
                {
                    if (wait && process != null)
                    {
                        process.WaitForExit();
                    }
                }
            }
            catch (Exception ex)
            {
                ShowError("Failed to open {0}: {1}", url, ex.Message);
            }
        }

        public static void CleanControlError(ErrorProvider errorProvider, Control control)
        {
            errorProvider?.SetError(control, string.Empty);
        }

        /// <summary>
        /// Flags a blank control; returns true when it is blank.
        /// </summary>
        public static bool ValidateRequired(ErrorProvider errorProvider, Control control, string message)
        {
            bool hasError = string.IsNullOrWhiteSpace(control.Text);
            if (hasError)
            {
                errorProvider?.SetError(control, message);
            }

            return hasError;
        }

        /// <summary>
        /// Flags a query that is no valid XPath or, with simplePath, no valid simple name; the
        /// message format gets the reason as {0}. Returns true when the query is not valid.
        /// </summary>
        public static bool ValidateQuery(ErrorProvider errorProvider, Control control, string query, bool simplePath, string messageFormat)
        {
            string error = null;
            if (simplePath)
            {
                if (!SimpleQuery.IsMatch(query ?? string.Empty))
                {
                    error = "a simple query is a name, *name or @name, optionally followed by [n]";
                }
            }
            else
            {
                try
                {
                    XPathExpression.Compile(query);
                }
                catch (XPathException ex)
                {
                    error = ex.Message;
                }
            }

            if (error != null)
            {
                errorProvider?.SetError(control, string.Format(CultureInfo.CurrentCulture, messageFormat, error));
            }

            return error != null;
        }

        /// <summary>
        /// A failed check stays flagged by its error provider, and the Cancel it set holds the
        /// focus until it is put right; Escape still closes the editor.
        /// </summary>
        public static void RegisterValidatingResult(object sender, CancelEventArgs e)
        {
        }
    }
}
