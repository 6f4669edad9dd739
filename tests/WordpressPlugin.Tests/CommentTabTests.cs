/*
 * Checks CommentTabControl and CommentTabPage on their own. They are built inside OnUi, so every
 * control is created and read on the UI thread.
 */
using System.Linq;
using System.Windows.Forms;
using WordpressPlugin;
using Xunit;

public class CommentTabTests : Driver
{
    [Fact]
    public void GivesTheTabForAStatus()
    {
        OnUi(() =>
        {
        var tabs = new CommentTabControl();
        Assert.Same(tabs.NewTabPage, tabs.GetAssociatedTabPage(new Comment { Status = CommentStatus.hold }));
        Assert.Same(tabs.ApprovedTabPage, tabs.GetAssociatedTabPage(new Comment { Status = CommentStatus.approve }));
        Assert.Same(tabs.SpamTabPage, tabs.GetAssociatedTabPage(new Comment { Status = CommentStatus.spam }));
        // A deleted comment belongs to no tab, so null comes back.
        Assert.Null(tabs.GetAssociatedTabPage(new Comment { Status = CommentStatus.delete }));
        });
    }

    [Fact]
    public void ATabShowsLoadingThenNoCommentsOrItsComments()
    {
        OnUi(() =>
        {
        var tab = new CommentTabPage(CommentStatus.spam);
        tab.Loading = true;
        Assert.Equal(new[] { "Loading..." }, tab.Controls.Cast<Control>().Select(c => c.Text));
        tab.Loading = false;
        Assert.Equal(new[] { "No comments to show." }, tab.Controls.Cast<Control>().Select(c => c.Text));

        var comment = new CommentControl(new Comment { Author = "Eve", Status = CommentStatus.spam });
        tab.AddComment(comment);
        // Adding a comment swaps the placeholder label for a single layout panel that holds the
        // comment controls.
        Assert.IsType<TableLayoutPanel>(tab.Controls.Cast<Control>().Single());
        // A comment already marked spam hides its own Spam link.
        Assert.False(comment.Controls.Find("linkLabelSpam", true).Single().Visible);
        tab.RemoveComment(comment);
        // Removing the last comment brings back the empty placeholder.
        Assert.Equal(new[] { "No comments to show." }, tab.Controls.Cast<Control>().Select(c => c.Text));
        });
    }
}
