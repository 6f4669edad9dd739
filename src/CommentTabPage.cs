/*
 * A tab page for one comment status that shows one of three views: a centred loading label, a
 * scrolling one-column table of comment controls, or a centred label saying there are no comments.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WordpressPlugin
{
    public class CommentTabPage : TabPage
    {
        private Label loadingLabel = new Label {Dock = DockStyle.Fill, Text = "Loading...", TextAlign = ContentAlignment.MiddleCenter};

        private Label noCommentsToShowLabel = new Label{Dock=DockStyle.Fill, Text="No comments to show.", TextAlign = ContentAlignment.MiddleCenter};
        private bool loading;
        private TableLayoutPanel tableLayoutPanel;
        public bool Loading
        {
            get
            {
                lock(syncObject)
                    return loading;
            }
            // Setting true clears both the page and the table, then shows the loading label.
            // Setting false shows the empty label only while the loading label is still the page's
            // sole control, so comments added during loading stay visible.
            set
            {
                lock(syncObject)
                {
                    loading = value;
                    if(loading)
                    {
                        Controls.Clear();
                        tableLayoutPanel.Controls.Clear();
                        Controls.Add(loadingLabel);
                    }
                    else if(!loading && Controls.Count == 1 && Controls.Contains(loadingLabel))
                    {
                        Controls.Remove(loadingLabel);
                        Controls.Add(noCommentsToShowLabel);
                    }
                }
            }
        }

        public CommentStatus Status { get; private set; }

        public CommentTabPage(CommentStatus status)
        {
            InitializeComponent();
            Status = status;
        }


        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            loadingLabel.Size = Size;
            noCommentsToShowLabel.Size = Size;
            tableLayoutPanel.Size = Size;
        }

        /// <summary>
        /// Removes whichever placeholder is showing and puts the table back if needed, so comments
        /// can arrive before or after Loading is set false.
        /// </summary>
        public void AddComment(CommentControl commentControl)
        {
            Controls.Remove(loadingLabel);
            Controls.Remove(noCommentsToShowLabel);
            if (!Controls.Contains(tableLayoutPanel))
                Controls.Add(tableLayoutPanel);
            tableLayoutPanel.Controls.Add(commentControl);
        }

        /// <summary>
        /// Removing the last comment replaces the table with the empty label.
        /// </summary>
        public void RemoveComment(CommentControl commentControl)
        {
            tableLayoutPanel.Controls.Remove(commentControl);
            if(tableLayoutPanel.Controls.Count == 0)
            {
                Controls.Remove(tableLayoutPanel);
                Controls.Add(noCommentsToShowLabel);
            }
        }
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new TableLayoutPanel();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoScroll = true;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.Location = new Point(0, 0);
            this.tableLayoutPanel.Margin = new Padding(0, 0, 0, 10);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 1;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.Size = new Size(470, 100);
            this.tableLayoutPanel.TabIndex = 0;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Static, so all tab pages share one lock. Only the Loading property takes it.
        /// </summary>
        private static object syncObject = new object();
    }
}
