/*
 * Modal prompt for a blog password. The context constructor puts the blog name into the title and
 * label, Save and Cancel set DialogResult and close the form, and the caller then reads Password
 * and SavePassword.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WordpressPlugin
{
    public class WeblogPasswordForm : Form
    {
        private System.Windows.Forms.Label labelPrompt;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.CheckBox checkBoxPassword;

        private System.ComponentModel.IContainer components = null;

        public WeblogPasswordForm()
        {
            InitializeComponent();
        }

        public WeblogPasswordForm(BlogContext context)
        {
            InitializeComponent();

            // The title and the label share the same text. The parameterless constructor leaves
            // the designer's placeholder text in both.
            Text = labelPrompt.Text = "Enter password for " + context.PublishingContext.BlogName;
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Returns the text box contents unchanged. The '*' mask applies only to what is shown on
        /// screen.
        /// </summary>
        public string Password
        {
            get 
            { 
                return textBoxPassword.Text;
            }
        }

        /// <summary>
        /// Reports whether the user asked for the password to be stored. Acting on it is left to
        /// the caller.
        /// </summary>
        public bool SavePassword 
        {
            get 
            { 
                return checkBoxPassword.Checked; }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WeblogPasswordForm));
            this.labelPrompt = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.checkBoxPassword = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // labelPrompt
            // 
            this.labelPrompt.AutoSize = true;
            this.labelPrompt.Location = new System.Drawing.Point(12, 9);
            this.labelPrompt.Name = "labelPrompt";
            this.labelPrompt.Size = new System.Drawing.Size(52, 21);
            this.labelPrompt.TabIndex = 0;
            this.labelPrompt.Text = "label1";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(16, 34);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(412, 29);
            this.textBoxPassword.TabIndex = 1;
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(271, 70);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(75, 37);
            this.buttonSave.TabIndex = 2;
            this.buttonSave.Text = "Save";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(352, 70);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 37);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // checkBoxPassword
            // 
            this.checkBoxPassword.AutoSize = true;
            this.checkBoxPassword.Location = new System.Drawing.Point(16, 77);
            this.checkBoxPassword.Name = "checkBoxPassword";
            this.checkBoxPassword.Size = new System.Drawing.Size(133, 25);
            this.checkBoxPassword.TabIndex = 4;
            this.checkBoxPassword.Text = "Save Password";
            this.checkBoxPassword.UseVisualStyleBackColor = true;
            // 
            // WeblogPasswordForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(440, 119);
            this.Controls.Add(this.checkBoxPassword);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.labelPrompt);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "WeblogPasswordForm";
            this.Text = "WeblogPasswordForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
