/*
 * Builds the module's configuration page in code and loads it from a server and a document
 * configuration. The fields are validated in a fixed order and written back through the settings
 * serialisers. The page works on its own copy of the key list. Adding a key opens a dialog that
 * receives server key suggestions asynchronously. The connection test and the suggestions use a
 * configuration built from the fields as they are now, unsaved edits included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using DM.API;
using DM.Upload.Module.Configuration;
using DM.Upload.Module.Logic;
using QuaviLix.LaserNet;

namespace DM.Upload.Module.UI
{
    /// <summary>
    /// The module's configuration page: the server settings, the document keys, a password
    /// encryption helper and a connection test.
    /// </summary>
    internal class ModuleConfigurationControl : UserControl
    {
        /// <summary>
        /// One provider serves every Add click, so suggestion requests reuse it.
        /// </summary>
        private readonly KeySuggestionProvider _keySuggestionProvider = new KeySuggestionProvider();
        /// <summary>
        /// Keys are edited in this list and reach a configuration only in ApplyChanges.
        /// </summary>
        private readonly List<string> _keys;

        private readonly TextBox textBox_baseUrl = new TextBox();
        private readonly TextBox textBox_username = new TextBox();
        private readonly TextBox textBox_password = new TextBox { UseSystemPasswordChar = true, Width = 300 };
        private readonly TextBox textBox_retryDelay = new TextBox();
        private readonly TextBox textBox_retryCount = new TextBox();
        private readonly CheckBox checkBox_useProxy = new CheckBox();
        private readonly TextBox textBox_proxyHost = new TextBox();
        private readonly TextBox textBox_proxyPort = new TextBox();
        private readonly ListBox listBox_keys = new ListBox { Height = 120 };
        private readonly Label label_connectionStatus = new Label { AutoSize = true };

        internal ModuleConfigurationControl(ServerConfiguration serverConfiguration, DocumentConfiguration documentConfiguration)
        {
            // ToList copies the keys, so adding or removing here leaves the passed configuration
            // untouched.
            _keys = documentConfiguration.Keys.ToList();
            InitializeComponent();

            textBox_baseUrl.Text = serverConfiguration.BaseUrl;
            textBox_username.Text = serverConfiguration.Username;
            textBox_password.Text = serverConfiguration.Password;
            textBox_retryDelay.Text = serverConfiguration.RetryDelayMs.ToString();
            textBox_retryCount.Text = serverConfiguration.RetryCount.ToString();
            // Setting Checked raises CheckedChanged only when the value changes. With UseProxy
            // false nothing fires, which is why ShowProxyFields is called below.
            checkBox_useProxy.Checked = serverConfiguration.UseProxy;
            textBox_proxyHost.Text = serverConfiguration.ProxyHost;
            // A null port leaves the box empty.
            textBox_proxyPort.Text = serverConfiguration.ProxyPort?.ToString();
            ShowProxyFields();
            ShowKeys();
        }

        /// <summary>
        /// Checks every field in order; only the first failure is shown.
        /// </summary>
        internal bool ValidateChanges()
        {
            // The value is shared by the three integer checks. Each use overwrites it before
            // InRange reads it.
            int value;
            if (!ValidationUtil.HasValue(textBox_baseUrl.Text, Config.BaseUrl.Text))
                return false;
            if (!ValidationUtil.HasValue(textBox_username.Text, Config.Username.Text))
                return false;
            // The || stops at the first failure. Text such as "abc" fails IsInt, and the range
            // check is never reached, so only one message is shown.
            if (!ValidationUtil.IsInt(textBox_retryDelay.Text, Config.RetryDelay.Text, out value) || !ValidationUtil.InRange(value, Config.RetryDelay.Text, 0, 60000))
                return false;
            if (!ValidationUtil.IsInt(textBox_retryCount.Text, Config.RetryCount.Text, out value) || !ValidationUtil.InRange(value, Config.RetryCount.Text, 0, 20))
                return false;
            // Without a proxy, the host and port are not checked, and whatever they hold is still
            // saved by ApplyChanges.
            if (!checkBox_useProxy.Checked)
                return true;
            if (!ValidationUtil.HasValue(textBox_proxyHost.Text, Config.ProxyHost.Text))
                return false;
            // The password is never checked. Empty is accepted.
            return ValidationUtil.IsInt(textBox_proxyPort.Text, Config.ProxyPort.Text, out value) && ValidationUtil.InRange(value, Config.ProxyPort.Text, 1, 65535);
        }

        internal void ApplyChanges(ConfigurationObject moduleConfiguration)
        {
            ServerSettingsSerialiser.Serialise(CurrentServerConfiguration(), moduleConfiguration);
            // A second copy of the list goes out, so later edits on this page do not change the
            // saved configuration object.
            DocumentSettingsSerialiser.Serialise(new DocumentConfiguration { Keys = _keys.ToList() }, moduleConfiguration);
        }

        private ServerConfiguration CurrentServerConfiguration()
        {
            // Where ToNullableInt gives null, the retry fields fall back to the serialiser's
            // defaults, and ProxyPort stays null.
            return new ServerConfiguration
            {
                BaseUrl = textBox_baseUrl.Text,
                Username = textBox_username.Text,
                Password = textBox_password.Text,
                RetryDelayMs = textBox_retryDelay.Text.ToNullableInt() ?? ServerSettingsSerialiser.DefaultRetryDelayMs,
                RetryCount = textBox_retryCount.Text.ToNullableInt() ?? ServerSettingsSerialiser.DefaultRetryCount,
                UseProxy = checkBox_useProxy.Checked,
                ProxyHost = textBox_proxyHost.Text,
                ProxyPort = textBox_proxyPort.Text.ToNullableInt()
            };
        }

        private void ShowProxyFields()
        {
            textBox_proxyHost.Enabled = checkBox_useProxy.Checked;
            textBox_proxyPort.Enabled = checkBox_useProxy.Checked;
        }

        private void ShowKeys()
        {
            // A List<T> raises no change events, and setting the same list again would not
            // refresh. Clearing DataSource first makes the ListBox re-read it.
            listBox_keys.DataSource = null;
            listBox_keys.DataSource = _keys;
        }

        private void button_addKey_Click(object sender, EventArgs e)
        {
            // The dialog is disposed when this block ends, even when suggestions are still on
            // their way.
            using (var dialog = new KeyDialog(_keys))
            {
                try
                {
                    // Reify can throw ConfigurationException for the fields as they stand. The
                    // dialog then opens with an empty suggestion list.
                    _keySuggestionProvider.ProvideSuggestions(ConfigurationContextualisation.Reify(CurrentServerConfiguration()), result =>
                    {
                        // The callback gets the suggestions back from the async delegate's
                        // EndInvoke, which needs the delegate recovered from the AsyncResult.
                        var suggestions = ((KeySuggestionProvider.GetSuggestionsDelegate)((AsyncResult)result).AsyncDelegate).EndInvoke(result);
                        // The callback can run off the UI thread, so the dialog is touched only
                        // through the control's BeginInvoke.
                        BeginInvoke((Action)(() =>
                        {
                            // Suggestions can arrive after the dialog was closed and disposed.
                            // They are dropped then.
                            if (!dialog.IsDisposed)
                                dialog.AddSuggestions(suggestions);
                        }));
                    }, null);
                }
                catch (ConfigurationException)
                {
                    dialog.AddSuggestions(new List<string>());
                }

                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // Cancelling adds nothing. On OK, the new name is appended and the list is shown
                // again.
                _keys.Add(dialog.KeyName);
                ShowKeys();
            }
        }

        private void button_removeKey_Click(object sender, EventArgs e)
        {
            if (listBox_keys.SelectedItem == null)
                return;
            // List.Remove takes out only the first equal string, so with duplicates one copy
            // remains.
            _keys.Remove((string)listBox_keys.SelectedItem);
            ShowKeys();
        }

        private void button_encrypt_Click(object sender, EventArgs e)
        {
            using (var dialog = new EncryptionHelperDialog(textBox_password.Text))
            {
                // The password box changes only on OK with a value. Cancelling keeps the old text.
                if (dialog.ShowDialog(this) == DialogResult.OK && dialog.EncryptedValue != null)
                    textBox_password.Text = dialog.EncryptedValue;
            }
        }

        private void button_testConnection_Click(object sender, EventArgs e)
        {
            try
            {
                // An unsaved configuration is tested. A ConfigurationException from reifying it
                // shows its message in the status label instead.
                label_connectionStatus.Text = "Connection: " + ConnectionTester.Test(ConfigurationContextualisation.Reify(CurrentServerConfiguration()));
            }
            catch (ConfigurationException ex)
            {
                label_connectionStatus.Text = ex.Message;
            }
        }

        /// <summary>
        /// Lays the page out as a two-column table, label on the left and field on the right, in
        /// the order the rows are added. The &amp; in button texts marks access keys.
        /// </summary>
        private void InitializeComponent()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true, Padding = new Padding(10) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            AddRow(table, Config.BaseUrl.Text, textBox_baseUrl);
            AddRow(table, Config.Username.Text, textBox_username);
            AddRow(table, Config.Password.Text, Row(textBox_password, Button("&Encrypt...", button_encrypt_Click)));
            AddRow(table, Config.RetryDelay.Text, textBox_retryDelay);
            AddRow(table, Config.RetryCount.Text, textBox_retryCount);
            AddRow(table, Config.UseProxy.Text, checkBox_useProxy);
            AddRow(table, Config.ProxyHost.Text, textBox_proxyHost);
            AddRow(table, Config.ProxyPort.Text, textBox_proxyPort);
            AddRow(table, Config.DocumentKeys.Text, listBox_keys);
            AddRow(table, "", Row(Button("&Add...", button_addKey_Click), Button("&Remove", button_removeKey_Click)));
            AddRow(table, "", Row(Button("&Test connection", button_testConnection_Click), label_connectionStatus));

            checkBox_useProxy.CheckedChanged += (sender, args) => ShowProxyFields();
            Controls.Add(table);
            Name = "ModuleConfigurationControl";
            Size = new System.Drawing.Size(600, 460);
        }

        private static void AddRow(TableLayoutPanel table, string label, Control field)
        {
            field.Dock = DockStyle.Fill;
            // The table fills its cells in sequence. Adding the label before the field puts each
            // pair on one row.
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(field);
        }

        private static Control Row(params Control[] controls)
        {
            // WrapContents false keeps a row's controls on one line next to each other.
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            row.Controls.AddRange(controls);
            return row;
        }

        private static Button Button(string text, EventHandler click)
        {
            var button = new Button { Text = text, AutoSize = true };
            // The handler is attached here, so each button's click goes straight to the method
            // passed in.
            button.Click += click;
            return button;
        }
    }
}
