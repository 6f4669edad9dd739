/*
 * Tab control with one page per comment status (hold, approve, spam), created in that order, which
 * maps a comment to the page for its status.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WordpressPlugin
{
    public class CommentTabControl : TabControl
    {
        private CommentTabPage newTabPage;
        public CommentTabPage NewTabPage
        {
            get
            {
                return newTabPage;
            }
        }

        private CommentTabPage approvedTabPage;
        public CommentTabPage ApprovedTabPage
        {
            get
            {
                return approvedTabPage;
            }
        }

        private CommentTabPage spamTabPage;
        public CommentTabPage SpamTabPage
        {
            get
            {
                return spamTabPage;
            }
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The three pages exist as soon as the constructor returns, because InitializeComponent
        /// creates them, and the properties hand out those same instances.
        /// </summary>
        public CommentTabControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Get tab page associated with the Status.
        /// </summary>
        public CommentTabPage GetAssociatedTabPage(Comment comment)
        {
            // Pages are found by a linear scan in tab order. Pages that are not CommentTabPage are
            // skipped and the first match wins. A status with no page among those created here,
            // such as delete, yields null, so callers must check the result.
            foreach(TabPage page in this.TabPages)
            {
                CommentTabPage p = page as CommentTabPage;
                if(p!=null && p.Status==comment.Status)
                    return p;
            }
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.newTabPage = new CommentTabPage(CommentStatus.hold);
            this.approvedTabPage = new CommentTabPage(CommentStatus.approve);
            this.spamTabPage = new CommentTabPage(CommentStatus.spam);
            this.SuspendLayout();
            // 
            // newTabPage
            // 
            this.newTabPage.Location = new System.Drawing.Point(4, 27);
            this.newTabPage.Name = "newTabPage";
            this.newTabPage.Size = new System.Drawing.Size(192, 69);
            this.newTabPage.TabIndex = 0;
            this.newTabPage.Text = "New";
            this.newTabPage.UseVisualStyleBackColor = true;
            // 
            // approvedTabPage
            // 
            this.approvedTabPage.Location = new System.Drawing.Point(4, 22);
            this.approvedTabPage.Name = "approvedTabPage";
            this.approvedTabPage.Size = new System.Drawing.Size(192, 74);
            this.approvedTabPage.TabIndex = 1;
            this.approvedTabPage.Text = "Approved";
            this.approvedTabPage.UseVisualStyleBackColor = true;
            // 
            // spamTabPage
            // 
            this.spamTabPage.Location = new System.Drawing.Point(4, 22);
            this.spamTabPage.Name = "spamTabPage";
            this.spamTabPage.Size = new System.Drawing.Size(192, 74);
            this.spamTabPage.TabIndex = 2;
            this.spamTabPage.Text = "Spam";
            this.spamTabPage.UseVisualStyleBackColor = true;
            // 
            // CommentTabControl
            // 
            this.Controls.Add(this.newTabPage);
            this.Controls.Add(this.approvedTabPage);
            this.Controls.Add(this.spamTabPage);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Font = new System.Drawing.Font("Georgia", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SelectedIndex = 0;
            this.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
