/*
 * Turns a server password and a passphrase into an encrypted value wrapped as ENC[...], which the
 * caller reads from EncryptedValue after the dialog closes with OK. The Encrypt button checks that
 * both fields have a value, calls CryptoUtil.Encrypt and shows the wrapped result. OK needs that
 * result first and then asks whether to store it. Yes sets EncryptedValue, No closes with OK but
 * leaves EncryptedValue unset, and Cancel keeps the dialog open. The constructor fills in the
 * password it is given and hooks up border painting for the inner panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DM.Upload.Module.Configuration;
using DM.Upload.Module.Properties;

namespace DM.Upload.Module.UI
{
    public class EncryptionHelperDialog: Form
    {
        public string EncryptedValue { get; private set; }

        internal EncryptionHelperDialog(string password)
        {
            InitializeComponent();
            textBox_password.Text = password;

            CancelButton = button_cancel;
            // Draws a light grey border around the panel each time it paints.
            panel1.Paint += (sender, args) =>
            {
                ControlPaint.DrawBorder(
                    args.Graphics, 
                    panel1.ClientRectangle, 
                    Color.FromArgb(231, 231, 231), 
                    ButtonBorderStyle.Solid
                );
            };

            // Invalidating on resize makes the border repaint at the new size instead of leaving
            // old edges drawn.
            panel1.Resize += (sender, args) =>
            {
                panel1.Invalidate();
            };

            // The icon comes from an embedded resource, and if that resource is absent the form
            // keeps its default icon.
            using (var manifestResourceStream = GetType().Assembly.GetManifestResourceStream("DM.Upload.Module.Resources.AF-Upload.ico"))
                if (manifestResourceStream != null)
                    Icon = new Icon(manifestResourceStream);
        }

        private void button_encrypt_Click(object sender, EventArgs e)
        {
            if (!ValidateValues())
                return;

            // Changing a field after encrypting does not clear this box, so OK accepts whatever
            // value was last encrypted.
            textBox_encryptedValue.Text = "ENC[" + CryptoUtil.Encrypt(textBox_password.Text, textBox_passphrase.Text) + "]";
        }

        private bool ValidateValues()
        {
            // Stops at the first empty field, so at most one message box appears per click.
            if (!ValidationUtil.HasValue(textBox_password.Text, "the server password"))
                return false;
            if (!ValidationUtil.HasValue(textBox_passphrase.Text, "the encryption passphrase"))
                return false;

            return true;
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(textBox_encryptedValue.Text))
            {
                MessageBox.Show("Please use the encrypt button first", "Validation error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            var result = MessageBox.Show("Do you want to store the encrypted value in the build?", "Store encrypted value?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            switch (result)
            {
                case DialogResult.Yes:
                    EncryptedValue = textBox_encryptedValue.Text;
                    break;
                case DialogResult.Cancel:
                    return;
            }

            // Reached for both Yes and No; with No, EncryptedValue stays unset although the result
            // is OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        #region Form designer stuff

        private System.ComponentModel.IContainer components;

        private Label label3;
        private Label label4;

        private TextBox textBox_password;
        private TextBox textBox_passphrase;
        private Label label_passphraseNote;
        private Button button_ok;
        private RichTextBox richTextBox1;
        private Panel panel1;
        private Panel panel2;
        private Button button_cancel;
        private Label label1;
        private Button button_encrypt;
        private TextBox textBox_encryptedValue;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EncryptionHelperDialog));
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.textBox_password = new System.Windows.Forms.TextBox();
            this.textBox_passphrase = new System.Windows.Forms.TextBox();
            this.label_passphraseNote = new System.Windows.Forms.Label();
            this.button_ok = new System.Windows.Forms.Button();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.button_encrypt = new System.Windows.Forms.Button();
            this.textBox_encryptedValue = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button_cancel = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(23, 189);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(127, 20);
            this.label3.TabIndex = 2;
            this.label3.Text = "Server password";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(23, 247);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(171, 20);
            this.label4.TabIndex = 3;
            this.label4.Text = "Encryption passphrase";
            // 
            // textBox_password
            // 
            this.textBox_password.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.textBox_password.Location = new System.Drawing.Point(230, 189);
            this.textBox_password.Name = "textBox_password";
            this.textBox_password.Size = new System.Drawing.Size(462, 26);
            this.textBox_password.TabIndex = 5;
            this.textBox_password.UseSystemPasswordChar = true;
            // 
            // textBox_passphrase
            // 
            this.textBox_passphrase.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.textBox_passphrase.Location = new System.Drawing.Point(230, 247);
            this.textBox_passphrase.Name = "textBox_passphrase";
            this.textBox_passphrase.Size = new System.Drawing.Size(462, 26);
            this.textBox_passphrase.TabIndex = 6;
            this.textBox_passphrase.UseSystemPasswordChar = true;
            // 
            // label_passphraseNote
            // 
            this.label_passphraseNote.AutoSize = true;
            this.label_passphraseNote.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_passphraseNote.Location = new System.Drawing.Point(226, 288);
            this.label_passphraseNote.Name = "label_passphraseNote";
            this.label_passphraseNote.Size = new System.Drawing.Size(321, 20);
            this.label_passphraseNote.TabIndex = 11;
            this.label_passphraseNote.Text = "You must store this value in the environment";
            // 
            // button_ok
            // 
            this.button_ok.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.button_ok.Location = new System.Drawing.Point(470, 455);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(108, 33);
            this.button_ok.TabIndex = 13;
            this.button_ok.Text = "&Ok";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.richTextBox1.Location = new System.Drawing.Point(20, 20);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(675, 107);
            this.richTextBox1.TabIndex = 15;
            this.richTextBox1.Text = resources.GetString("richTextBox1.Text");
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.panel1.Controls.Add(this.button_encrypt);
            this.panel1.Controls.Add(this.textBox_encryptedValue);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.button_cancel);
            this.panel1.Controls.Add(this.richTextBox1);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.button_ok);
            this.panel1.Controls.Add(this.textBox_password);
            this.panel1.Controls.Add(this.label_passphraseNote);
            this.panel1.Controls.Add(this.textBox_passphrase);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(10, 10);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(20);
            this.panel1.Size = new System.Drawing.Size(715, 511);
            this.panel1.TabIndex = 16;
            // 
            // button_encrypt
            // 
            this.button_encrypt.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.button_encrypt.Location = new System.Drawing.Point(584, 318);
            this.button_encrypt.Name = "button_encrypt";
            this.button_encrypt.Size = new System.Drawing.Size(108, 33);
            this.button_encrypt.TabIndex = 19;
            this.button_encrypt.Text = "&Encrypt";
            this.button_encrypt.UseVisualStyleBackColor = true;
            this.button_encrypt.Click += new System.EventHandler(this.button_encrypt_Click);
            // 
            // textBox_encryptedValue
            // 
            this.textBox_encryptedValue.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.textBox_encryptedValue.Location = new System.Drawing.Point(230, 386);
            this.textBox_encryptedValue.Name = "textBox_encryptedValue";
            this.textBox_encryptedValue.ReadOnly = true;
            this.textBox_encryptedValue.Size = new System.Drawing.Size(462, 26);
            this.textBox_encryptedValue.TabIndex = 18;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 389);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(153, 20);
            this.label1.TabIndex = 17;
            this.label1.Text = "Encrypted password";
            // 
            // button_cancel
            // 
            this.button_cancel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.button_cancel.Location = new System.Drawing.Point(584, 455);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(108, 33);
            this.button_cancel.TabIndex = 16;
            this.button_cancel.Text = "&Cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(10);
            this.panel2.Size = new System.Drawing.Size(735, 531);
            this.panel2.TabIndex = 17;
            // 
            // EncryptionHelperDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(735, 531);
            this.Controls.Add(this.panel2);
            this.Name = "EncryptionHelperDialog";
            this.Text = "Password encryption";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
