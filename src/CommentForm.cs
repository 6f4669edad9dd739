/*
 * Shows a blog's comments in tabs and loads a tab each time it is selected. The context
 * constructor loads NewTabPage at once. UpdateComments starts a CommentBackgroundWorker unless
 * that tab is already loading.
 */
using System.Web;
using System.Windows.Forms;

namespace WordpressPlugin
{
  public partial class CommentForm : Form
  {
    private readonly BlogContext BlogContext;
    public CommentForm()
    {
      InitializeComponent();
    }

    public CommentForm(BlogContext context)
    {
      InitializeComponent();
      this.BlogContext = context;
      this.Text = "Comment management for " + context.PublishingContext.BlogName;
      UpdateComments(commentTabControl.NewTabPage);
    }
    
    private void UpdateComments(CommentTabPage commentTabPage)
    {
      // The worker clears Loading when it completes, so reselecting a loaded tab fetches it again.
      if (commentTabPage.Loading)
        return;

      var w = new CommentBackgroundWorker(commentTabPage, this.BlogContext);
      w.RunWorkerAsync();
    }
    private void commentTabControl_Selected(object sender, TabControlEventArgs e)
    {
      CommentTabPage commentTabPage = e.TabPage as CommentTabPage;
      if (commentTabPage != null)
        UpdateComments(commentTabPage);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
