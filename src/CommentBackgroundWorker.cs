/*
 * Fetches one status's comments from the blog away from the UI thread and fills a comment tab with
 * one control per comment. The constructor marks the tab as loading and wires both handlers.
 * DoWork sends the request. The completed handler turns each returned struct into a Comment and
 * wraps it in a CommentControl whose delete, approve and spam buttons change that comment on the
 * blog. It then clears the loading flag.
 */
using System.ComponentModel;
using System.Xml;
using System.Web;

namespace WordpressPlugin
{
  public class CommentBackgroundWorker : BackgroundWorker
  {
    private CommentTabPage commentTabPage;
    private BlogContext blogContext;

    public CommentBackgroundWorker(CommentTabPage commentTabPage, BlogContext blogContext)
    {
      this.commentTabPage = commentTabPage;
      // This is set before RunWorkerAsync, so CommentForm.UpdateComments sees the tab as busy and
      // won't start a second worker for it.
      this.commentTabPage.Loading = true;
      this.blogContext = blogContext;

      this.DoWork += new DoWorkEventHandler(DoWorkHandler);
      this.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunWorkerCompletedHandler);
    }

    private void DoWorkHandler(object sender, DoWorkEventArgs e)
    {
      // The XmlDocument reaches the completed handler through e.Result.
      e.Result = XmlRpcHelper.WpGetComments(blogContext, commentTabPage.Status.ToString());
    }

    /// <summary>
    /// BackgroundWorker raises this on the starting thread when that thread has a WinForms
    /// synchronization context, so controls can be added here.
    /// </summary>
    private void RunWorkerCompletedHandler(object sender, RunWorkerCompletedEventArgs e)
    {
      if (e.Error == null && e.Cancelled == false)
      {
        XmlDocument xmldoc = e.Result as XmlDocument;

        XmlNode dataNode = xmldoc.SelectSingleNode("//methodResponse/params/param/value/array/data");
        foreach (XmlNode n in dataNode.ChildNodes)
        {
          var c = new Comment();
          XmlNodeList members = n.SelectNodes("./struct/member");

          foreach (XmlNode k in members)
          {
            string name = XmlRpcHelper.GetInnerTextSafe(k.SelectSingleNode("./name"));
            string value = XmlRpcHelper.GetInnerTextSafe(k.SelectSingleNode("./value"));

            // Members are matched by name, so their order doesn't matter. Unknown names are
            // ignored, and an absent name leaves that property unset.
            switch (name)
            {
              case "date_created_gmt":
                c.Date = value;
                break;
              case "comment_id":
                c.CommentId = value;
                break;
              case "content":
                c.Content = value;
                break;
              case "link":
                c.Link = value;
                break;
              case "post_title":
                // Only the post title is HTML-decoded, so "A &amp; B" becomes "A & B" here and
                // nowhere else.
                c.PostTitle = HttpUtility.HtmlDecode(value);
                break;
              case "author":
                c.Author = value;
                break;
              case "author_url":
                c.AuthorUrl = value;
                break;
              case "author_email":
                c.AuthorEmail = value;
                break;
              default:
                break;
            }
          }

          // The status comes from the tab, not from the response.
          c.Status = commentTabPage.Status;
          var control = new CommentControl(c);
          // c and control are fresh each iteration, so each handler acts on its own comment. The
          // control is removed only when ChangeCommentStatus returns true.
          control.DeleteClicked += (s, ev) =>
          {
            if (Comment.ChangeCommentStatus(blogContext, c, CommentStatus.delete))
              commentTabPage.RemoveComment(control);
          };
          control.ApproveClicked += (s, ev) =>
          {
            if (Comment.ChangeCommentStatus(blogContext, c, CommentStatus.approve))
              commentTabPage.RemoveComment(control);
          };
          control.SpamClicked += (s, ev) =>
          {
            if (Comment.ChangeCommentStatus(blogContext, c, CommentStatus.spam))
              commentTabPage.RemoveComment(control);
          };

          commentTabPage.AddComment(control);
        }

      }
      // This runs after errors and cancellation too, so a later selection can fetch again.
      commentTabPage.Loading = false;
    }
  }
}
