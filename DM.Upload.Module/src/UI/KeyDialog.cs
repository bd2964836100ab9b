/*
 * Asks for a key name in an editable combo box whose suggestions can arrive later through
 * AddSuggestions. Typed characters are filtered against SystemName rules, and text holding an
 * illegal character is cleared with an error. Saving, by the Ok button or the Return key, needs
 * the name to be non-empty, not already among the existing keys, and valid by SystemName.IsValid.
 * Only then does the dialog close with OK, and the caller reads the result from KeyName.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DM.API.Model;

namespace DM.Upload.Module.UI
{
    public class KeyDialog : Form
    {
        private readonly IList<string> _existingKeys;

        public KeyDialog(IList<string> existingKeys)
        {
            _existingKeys = existingKeys;
            InitializeComponent();
            
            CancelButton = button_cancel;
            comboBox_keyName.KeyDown += (sender, args) =>
            {
                if (args.KeyCode == Keys.Return)
                    HandleSave();
            };

            AddKeyNameValidation();

            using (var manifestResourceStream = GetType().Assembly.GetManifestResourceStream("DM.Upload.Module.Resources.AF-Upload.ico"))
                if (manifestResourceStream != null)
                    Icon = new Icon(manifestResourceStream);
        }

        private void AddKeyNameValidation()
        {
            comboBox_keyName.KeyPress += (sender, e) =>
            {
                // Backspace is let through together with the characters SystemName accepts; any
                // other key is swallowed by setting Handled, so it never reaches the box.
                if (SystemName.ContainsValidCharacters(e.KeyChar.ToString()) || e.KeyChar == (char)Keys.Back)
                    return;

                e.Handled = true;
            };

            comboBox_keyName.TextChanged += (sender, e) =>
            {
                var text = ((ComboBox)sender).Text;
                // Catches text that did not pass through KeyPress, such as pasted text; clearing
                // the text raises TextChanged again.
                if (SystemName.ContainsValidCharacters(text))
                    return;

                MessageBox.Show("Can't enter illegal character", "Validation error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ((ComboBox) sender).Text = "";
            };
        }

        public void AddSuggestions(IList<string> suggestions)
        {
            // Setting DataSource can replace the combo box text, so a name the user already typed
            // is saved here and put back afterwards; an empty name is not restored.
            var keyName = KeyName;
            // Suggestions already used as keys are dropped, so suggestions [a, b, c] with existing
            // keys [b] become [a, c].
            comboBox_keyName.DataSource = suggestions.Except(_existingKeys).ToList();
            if (keyName != "")
                KeyName = keyName;

            // Hides the loading image once the suggestions have been filled in.
            pictureBox_pendingKeys.Hide();
        }

        public string KeyName
        {
            get { return comboBox_keyName.Text; }
            set { comboBox_keyName.Text = value; }
        }

        private void button_save_Click(object sender, EventArgs e)
        {
            HandleSave();
        }

        private void HandleSave()
        {
            if (!ValidationUtil.HasValue(KeyName, "the key name"))
                return;
            if (ValidationUtil.IllegalValue(_existingKeys.Contains, KeyName, "Key name already in list"))
                return;
            if (ValidationUtil.IllegalValue(name => !SystemName.IsValid(name), KeyName, "Key name does not meet required structure"))
                return;

            DialogResult = DialogResult.OK;
            Close();
        }

        #region Form designer stuff

        private System.ComponentModel.IContainer components;
        private Label label1;
        private Label label2;
        private Button button_cancel;
        private Button button_save;
        private ComboBox comboBox_keyName;
        private PictureBox pictureBox_pendingKeys;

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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_save = new System.Windows.Forms.Button();
            this.comboBox_keyName = new System.Windows.Forms.ComboBox();
            this.pictureBox_pendingKeys = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_pendingKeys)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(413, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Please supply a bound key name as per DM configuration";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(167, 79);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(79, 20);
            this.label2.TabIndex = 1;
            this.label2.Text = "Key name";
            // 
            // button_cancel
            // 
            this.button_cancel.Location = new System.Drawing.Point(328, 131);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(108, 33);
            this.button_cancel.TabIndex = 3;
            this.button_cancel.Text = "&Cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            // 
            // button_save
            // 
            this.button_save.Location = new System.Drawing.Point(198, 131);
            this.button_save.Name = "button_save";
            this.button_save.Size = new System.Drawing.Size(108, 33);
            this.button_save.TabIndex = 4;
            this.button_save.Text = "&Ok";
            this.button_save.UseVisualStyleBackColor = true;
            this.button_save.Click += new System.EventHandler(this.button_save_Click);
            // 
            // comboBox_keyName
            // 
            this.comboBox_keyName.FormattingEnabled = true;
            this.comboBox_keyName.Location = new System.Drawing.Point(267, 75);
            this.comboBox_keyName.Name = "comboBox_keyName";
            this.comboBox_keyName.Size = new System.Drawing.Size(169, 28);
            this.comboBox_keyName.TabIndex = 5;
            // 
            // pictureBox_pendingKeys
            // 
            this.pictureBox_pendingKeys.Image = global::DM.Upload.Module.Properties.Resources.loading;
            this.pictureBox_pendingKeys.Location = new System.Drawing.Point(442, 80);
            this.pictureBox_pendingKeys.Name = "pictureBox_pendingKeys";
            this.pictureBox_pendingKeys.Size = new System.Drawing.Size(35, 24);
            this.pictureBox_pendingKeys.TabIndex = 6;
            this.pictureBox_pendingKeys.TabStop = false;
            // 
            // KeyDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(499, 198);
            this.Controls.Add(this.pictureBox_pendingKeys);
            this.Controls.Add(this.comboBox_keyName);
            this.Controls.Add(this.button_save);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "KeyDialog";
            this.Text = "Key name configuration";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_pendingKeys)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
