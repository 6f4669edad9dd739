namespace WordpressPlugin
{
  partial class TaglineDialog
  {
    private System.ComponentModel.IContainer components = null;

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaglineDialog));
      this.textBoxBlogName = new System.Windows.Forms.TextBox();
      this.textBoxTagline = new System.Windows.Forms.TextBox();
      this.buttonSave = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonImport = new System.Windows.Forms.Button();
      this.textBoxTwitterName = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // textBoxBlogName
      // 
      this.textBoxBlogName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textBoxBlogName.Location = new System.Drawing.Point(12, 12);
      this.textBoxBlogName.Name = "textBoxBlogName";
      this.textBoxBlogName.Size = new System.Drawing.Size(524, 29);
      this.textBoxBlogName.TabIndex = 0;
      // 
      // textBoxTagline
      // 
      this.textBoxTagline.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textBoxTagline.Location = new System.Drawing.Point(12, 47);
      this.textBoxTagline.Name = "textBoxTagline";
      this.textBoxTagline.Size = new System.Drawing.Size(524, 29);
      this.textBoxTagline.TabIndex = 1;
      // 
      // buttonSave
      // 
      this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonSave.Location = new System.Drawing.Point(380, 196);
      this.buttonSave.Name = "buttonSave";
      this.buttonSave.Size = new System.Drawing.Size(75, 32);
      this.buttonSave.TabIndex = 2;
      this.buttonSave.Text = "Save";
      this.buttonSave.UseVisualStyleBackColor = true;
      this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
      // 
      // buttonCancel
      // 
      this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonCancel.Location = new System.Drawing.Point(461, 195);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 33);
      this.buttonCancel.TabIndex = 3;
      this.buttonCancel.Text = "Cancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      // 
      // buttonImport
      // 
      this.buttonImport.Location = new System.Drawing.Point(12, 106);
      this.buttonImport.Name = "buttonImport";
      this.buttonImport.Size = new System.Drawing.Size(198, 29);
      this.buttonImport.TabIndex = 4;
      this.buttonImport.Text = "Import From Twitter";
      this.buttonImport.UseVisualStyleBackColor = true;
      this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
      // 
      // textBoxTwitterName
      // 
      this.textBoxTwitterName.Location = new System.Drawing.Point(12, 141);
      this.textBoxTwitterName.Name = "textBoxTwitterName";
      this.textBoxTwitterName.Size = new System.Drawing.Size(198, 29);
      this.textBoxTwitterName.TabIndex = 5;
      this.textBoxTwitterName.TextChanged += new System.EventHandler(this.textBoxTwitterName_TextChanged);
      // 
      // TaglineDialog
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.ClientSize = new System.Drawing.Size(548, 240);
      this.Controls.Add(this.textBoxTwitterName);
      this.Controls.Add(this.buttonImport);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonSave);
      this.Controls.Add(this.textBoxTagline);
      this.Controls.Add(this.textBoxBlogName);
      this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "TaglineDialog";
      this.Text = "Edit blog title and tagline for ";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.TextBox textBoxBlogName;
    private System.Windows.Forms.TextBox textBoxTagline;
    private System.Windows.Forms.Button buttonSave;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Button buttonImport;
    private System.Windows.Forms.TextBox textBoxTwitterName;
  }
}
