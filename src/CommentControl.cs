/*
 * Shows one comment as a column of captions beside its post title, author, action links and
 * wrapping body text. Clicks on Approve, Spam and Delete are raised as events, so the owner
 * decides what each one does; the control never changes the comment itself. Clicking the post
 * title opens the comment's link in a browser. The control's height follows the body text whenever
 * that text or the control's width changes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace WordpressPlugin
{
    /// <summary>
    /// A control for displaying comment information.
    /// </summary>
    public class CommentControl : UserControl
    {
        private Label labelComment;
        private FlowLayoutPanel flowLayoutPanelActions;
        private LinkLabel linkLabelApprove;
        private LinkLabel linkLabelSpam;
        private LinkLabel linkLabelDelete;
        private Label labelSubheading;
        private LinkLabel labelHeading;
        private Label labelPostLabel;
        private Label labelAuthorLabel;
        private Label labelActionsLabel;
        private Label labelCommentLabel;
        private IContainer components = null;

        /// <summary>
        /// The underlying comment.
        /// </summary>
        public readonly Comment Comment;

        public CommentControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent must run first so the labels exist. Setting labelComment.Text raises
        /// TextChanged, which sizes the control to fit the body. The link for the current status is
        /// hidden, so an approved comment offers only Spam and Delete, while a held comment shows
        /// all three.
        /// </summary>
        public CommentControl(Comment comment)
        {
            components = null;
            InitializeComponent();
            Comment = comment;
            labelComment.Text = comment.Content;
            labelHeading.Text = comment.PostTitle;
            labelSubheading.Text = comment.Author + "  (" + comment.AuthorEmail + ")";
            // The handler reads comment.Link when clicked, and OpenLink ignores it unless it is an
            // absolute http or https URL.
            labelHeading.Click += delegate { OpenLink(comment.Link); };

            if (comment.Status == CommentStatus.spam)
                linkLabelSpam.Visible = false;
            if (comment.Status == CommentStatus.approve)
                linkLabelApprove.Visible = false;
        }

        /// <summary>
        /// Uri.TryCreate rejects relative or malformed text, and the scheme check keeps
        /// Process.Start from launching files or other protocol handlers. Where the runtime cannot
        /// open a URL itself (Mono), the desktop's xdg-open is handed the link.
        /// </summary>
        private static void OpenLink(string link)
        {
            Uri uri;
            if (Uri.TryCreate(link, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                try
                {
                    Process.Start(uri.AbsoluteUri);
                }
                catch (Win32Exception)
                {
                    Process.Start("xdg-open", "\"" + uri.AbsoluteUri + "\"");
                }
            }
        }

        /// <summary>
        /// Occurs when the delete link is clicked.
        /// </summary>
        public event EventHandler DeleteClicked;
        void FireDeleteClicked()
        {
            if (DeleteClicked != null)
                DeleteClicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when the spam link is clicked.
        /// </summary>
        public event EventHandler SpamClicked;

        void FireSpamClicked()
        {
            if (SpamClicked != null)
                SpamClicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when the approve link is clicked.
        /// </summary>
        public event EventHandler ApproveClicked;
        void FireApproveClicked()
        {
            if (ApproveClicked != null)
                ApproveClicked(this, EventArgs.Empty);
        }

        private void linkLabelApprove_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            FireApproveClicked();
        }

        private void linkLabelSpam_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            FireSpamClicked();
        }

        private void linkLabelDelete_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            FireDeleteClicked();
        }

        private void CommentControl_Resize(object sender, EventArgs e)
        {
            ResizeToFitComment();
        }

        private void labelComment_TextChanged(object sender, EventArgs e)
        {
            ResizeToFitComment();
        }

        /// <summary>
        /// Measures the body with word wrap at the label's current width and no height limit, then
        /// ends the control 10 pixels below the label. For example, text measuring 48 pixels high
        /// at y=85 gives a control height of 85+48+10 = 143.
        /// </summary>
        private void ResizeToFitComment()
        {
            Size size = TextRenderer.MeasureText(labelComment.Text, labelComment.Font, new Size(labelComment.Width, int.MaxValue), TextFormatFlags.WordBreak);
            labelComment.Height = size.Height;
            this.Height = labelComment.Bottom + 10;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Captions sit in a 75-pixel column at x=10, and the values sit at x=95, rows y=10, 35, 60
        /// and 85. The body label and the action panel anchor left and right, so widening the
        /// control changes the width ResizeToFitComment wraps against.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelHeading = new LinkLabel();
            this.labelComment = new Label();
            this.flowLayoutPanelActions = new FlowLayoutPanel();
            this.linkLabelApprove = new LinkLabel();
            this.linkLabelSpam = new LinkLabel();
            this.linkLabelDelete = new LinkLabel();
            this.labelSubheading = new Label();
            this.labelPostLabel = new Label();
            this.labelAuthorLabel = new Label();
            this.labelActionsLabel = new Label();
            this.labelCommentLabel = new Label();
            this.flowLayoutPanelActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelHeading
            // 
            this.labelHeading.ActiveLinkColor = Color.FromArgb(188, 11, 11);
            this.labelHeading.AutoEllipsis = true;
            this.labelHeading.LinkBehavior = LinkBehavior.HoverUnderline;
            this.labelHeading.LinkColor = Color.FromArgb(33, 117, 155);
            this.labelHeading.Location = new Point(95, 10);
            this.labelHeading.Name = "labelHeading";
            this.labelHeading.Size = new Size(345, 20);
            this.labelHeading.TabIndex = 0;
            this.labelHeading.TabStop = true;
            this.labelHeading.Text = "label1";
            // 
            // labelComment
            // 
            this.labelComment.Anchor = (AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.labelComment.ForeColor = SystemColors.ControlText;
            this.labelComment.Location = new Point(95, 85);
            this.labelComment.Name = "labelComment";
            this.labelComment.Size = new Size(345, 20);
            this.labelComment.TabIndex = 2;
            this.labelComment.Text = "label2";
            this.labelComment.TextChanged += this.labelComment_TextChanged;
            // 
            // flowLayoutPanelActions
            // 
            this.flowLayoutPanelActions.Anchor = (AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right;
            this.flowLayoutPanelActions.Controls.Add(this.linkLabelApprove);
            this.flowLayoutPanelActions.Controls.Add(this.linkLabelSpam);
            this.flowLayoutPanelActions.Controls.Add(this.linkLabelDelete);
            this.flowLayoutPanelActions.Location = new Point(95, 60);
            this.flowLayoutPanelActions.Name = "flowLayoutPanelActions";
            this.flowLayoutPanelActions.Size = new Size(345, 20);
            this.flowLayoutPanelActions.TabIndex = 3;
            // 
            // linkLabelApprove
            // 
            this.linkLabelApprove.ActiveLinkColor = Color.FromArgb(188, 11, 11);
            this.linkLabelApprove.AutoSize = true;
            this.linkLabelApprove.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabelApprove.LinkColor = Color.FromArgb(0, 101, 5);
            this.linkLabelApprove.Location = new Point(0, 0);
            this.linkLabelApprove.Margin = new Padding(0, 0, 10, 0);
            this.linkLabelApprove.Name = "linkLabelApprove";
            this.linkLabelApprove.Size = new Size(62, 16);
            this.linkLabelApprove.TabIndex = 2;
            this.linkLabelApprove.TabStop = true;
            this.linkLabelApprove.Text = "Approve";
            this.linkLabelApprove.VisitedLinkColor = Color.FromArgb(0, 101, 5);
            this.linkLabelApprove.LinkClicked += this.linkLabelApprove_LinkClicked;
            // 
            // linkLabelSpam
            // 
            this.linkLabelSpam.ActiveLinkColor = Color.FromArgb(188, 11, 11);
            this.linkLabelSpam.AutoSize = true;
            this.linkLabelSpam.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabelSpam.LinkColor = Color.FromArgb(33, 117, 155);
            this.linkLabelSpam.Location = new Point(72, 0);
            this.linkLabelSpam.Margin = new Padding(0, 0, 10, 0);
            this.linkLabelSpam.Name = "linkLabelSpam";
            this.linkLabelSpam.Size = new Size(44, 16);
            this.linkLabelSpam.TabIndex = 3;
            this.linkLabelSpam.TabStop = true;
            this.linkLabelSpam.Text = "Spam";
            this.linkLabelSpam.LinkClicked += this.linkLabelSpam_LinkClicked;
            // 
            // linkLabelDelete
            // 
            this.linkLabelDelete.ActiveLinkColor = Color.FromArgb(188, 11, 11);
            this.linkLabelDelete.AutoSize = true;
            this.linkLabelDelete.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabelDelete.LinkColor = Color.Red;
            this.linkLabelDelete.Location = new Point(126, 0);
            this.linkLabelDelete.Margin = new Padding(0, 0, 10, 0);
            this.linkLabelDelete.Name = "linkLabelDelete";
            this.linkLabelDelete.Size = new Size(50, 16);
            this.linkLabelDelete.TabIndex = 4;
            this.linkLabelDelete.TabStop = true;
            this.linkLabelDelete.Text = "Delete";
            this.linkLabelDelete.LinkClicked += this.linkLabelDelete_LinkClicked;
            // 
            // labelSubheading
            // 
            this.labelSubheading.AutoEllipsis = true;
            this.labelSubheading.Font = new Font("Verdana", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelSubheading.ForeColor = SystemColors.ControlText;
            this.labelSubheading.Location = new Point(95, 35);
            this.labelSubheading.Name = "labelSubheading";
            this.labelSubheading.Size = new Size(345, 20);
            this.labelSubheading.TabIndex = 4;
            this.labelSubheading.Text = "label1";
            // 
            // labelPostLabel
            // 
            this.labelPostLabel.AutoEllipsis = true;
            this.labelPostLabel.Font = new Font("Verdana", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelPostLabel.ForeColor = SystemColors.ControlText;
            this.labelPostLabel.Location = new Point(10, 10);
            this.labelPostLabel.Name = "labelPostLabel";
            this.labelPostLabel.Size = new Size(75, 20);
            this.labelPostLabel.TabIndex = 5;
            this.labelPostLabel.Text = "Post:";
            // 
            // labelAuthorLabel
            // 
            this.labelAuthorLabel.AutoEllipsis = true;
            this.labelAuthorLabel.Font = new Font("Verdana", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelAuthorLabel.ForeColor = SystemColors.ControlText;
            this.labelAuthorLabel.Location = new Point(10, 35);
            this.labelAuthorLabel.Name = "labelAuthorLabel";
            this.labelAuthorLabel.Size = new Size(75, 20);
            this.labelAuthorLabel.TabIndex = 6;
            this.labelAuthorLabel.Text = "Author:";
            // 
            // labelActionsLabel
            // 
            this.labelActionsLabel.AutoEllipsis = true;
            this.labelActionsLabel.Font = new Font("Verdana", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelActionsLabel.ForeColor = SystemColors.ControlText;
            this.labelActionsLabel.Location = new Point(10, 60);
            this.labelActionsLabel.Name = "labelActionsLabel";
            this.labelActionsLabel.Size = new Size(75, 20);
            this.labelActionsLabel.TabIndex = 7;
            this.labelActionsLabel.Text = "Actions:";
            // 
            // labelCommentLabel
            // 
            this.labelCommentLabel.AutoEllipsis = true;
            this.labelCommentLabel.Font = new Font("Verdana", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelCommentLabel.ForeColor = SystemColors.ControlText;
            this.labelCommentLabel.Location = new Point(10, 85);
            this.labelCommentLabel.Name = "labelCommentLabel";
            this.labelCommentLabel.Size = new Size(75, 20);
            this.labelCommentLabel.TabIndex = 8;
            this.labelCommentLabel.Text = "Comment:";
            // 
            // CommentControl
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = SystemColors.Control;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.labelCommentLabel);
            this.Controls.Add(this.labelActionsLabel);
            this.Controls.Add(this.labelAuthorLabel);
            this.Controls.Add(this.labelPostLabel);
            this.Controls.Add(this.labelSubheading);
            this.Controls.Add(this.flowLayoutPanelActions);
            this.Controls.Add(this.labelComment);
            this.Controls.Add(this.labelHeading);
            this.Font = new Font("Verdana", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new Padding(10, 10, 10, 0);
            this.Name = "CommentControl";
            this.Size = new Size(450, 115);
            this.Resize += this.CommentControl_Resize;
            this.flowLayoutPanelActions.ResumeLayout(false);
            this.flowLayoutPanelActions.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
