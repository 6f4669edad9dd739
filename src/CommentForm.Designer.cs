namespace WordpressPlugin
{
  partial class CommentForm
  {
    private System.ComponentModel.IContainer components = null;

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommentForm));
      this.commentTabControl = new CommentTabControl();
      this.commentTabControl.SuspendLayout();
      this.SuspendLayout();
      // 
      // commentTabControl
      // 
      this.commentTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.commentTabControl.Font = new System.Drawing.Font("Georgia", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.commentTabControl.Location = new System.Drawing.Point(0, 0);
      this.commentTabControl.Name = "commentTabControl";
      this.commentTabControl.Padding = new System.Drawing.Point(5, 5);
      this.commentTabControl.SelectedIndex = 0;
      this.commentTabControl.Size = new System.Drawing.Size(500, 500);
      this.commentTabControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
      this.commentTabControl.TabIndex = 0;
      this.commentTabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.commentTabControl_Selected);
      // 
      // CommentForm
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.ClientSize = new System.Drawing.Size(510, 500);
      this.Controls.Add(this.commentTabControl);
      this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.ForeColor = System.Drawing.SystemColors.GrayText;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "CommentForm";
      this.Text = "CommentForm";
      this.commentTabControl.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private CommentTabControl commentTabControl;
  }
}
