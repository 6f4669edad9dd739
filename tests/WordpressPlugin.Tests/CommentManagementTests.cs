/*
 * Opens the plug-in's comment manager for the test post and checks its tabs and per-comment
 * actions against the blog, which is queried directly with wp.getComments. Each test waits in
 * OpenComments until the New tab has loaded and reads controls through On, so they are touched on
 * the UI thread. Changes the plug-in makes in the background are awaited with Eventually. The link
 * test puts its own xdg-open first on PATH, so the host's browser call is written to a file.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using WordpressPlugin;
using Xunit;

public class CommentManagementTests : Driver
{
    CommentTabControl OpenComments()
    {
        Publish("Comment Management");
        // Waits for a comment form whose New tab is no longer loading, then returns its tab
        // control. Only that tab is filled when the form opens.
        return Find<CommentTabControl>(WaitFor<CommentForm>(f => !Find<CommentTabControl>(f, "commentTabControl").NewTabPage.Loading), "commentTabControl");
    }

    static CommentControl[] Comments(CommentTabPage tab)
    {
        // Searching with true also finds comment controls nested inside the tab's layout panel,
        // not only its direct children.
        return On(tab, () => tab.Controls.Find("CommentControl", true).Cast<CommentControl>().ToArray());
    }

    static string[] Authors(CommentTabPage tab)
    {
        return Comments(tab).Select(c => c.Comment.Author).OrderBy(a => a).ToArray();
    }

    /// <summary>The authors of the test post's comments that the blog holds with that status.</summary>
    static string[] BlogAuthors(string status)
    {
        // Both the status and the post id go into the filter struct, so a query for trash or hold
        // lists only this post's comments.
        XmlDocument reply = Blog("wp.getComments", "1", "<struct><member><name>status</name><value>" + status + "</value></member><member><name>post_id</name><value>100</value></member></struct>");
        return reply.SelectNodes("//member[name='author']/value").Cast<XmlNode>().Select(n => n.InnerText).OrderBy(a => a).ToArray();
    }

    [Fact]
    public void ListsCommentsByStatusEachTabLoadingWhenOpened()
    {
        CommentTabControl tabs = OpenComments();
        Assert.Equal(new[] { "Alice", "Bob" }, Authors(tabs.NewTabPage));
        // The Spam tab stays empty until it is selected. Selecting it starts its load, which
        // Eventually waits out.
        Assert.Empty(Authors(tabs.SpamTabPage));

        On(tabs, () => tabs.SelectedTab = tabs.SpamTabPage);
        Eventually(() => Authors(tabs.SpamTabPage).SequenceEqual(new[] { "Spammer" }));
        On(tabs, () => tabs.SelectedTab = tabs.ApprovedTabPage);
        Eventually(() => Authors(tabs.ApprovedTabPage).Contains("Carol"));
        Assert.DoesNotContain("Alice", Authors(tabs.ApprovedTabPage));
    }

    [Fact]
    public void ApprovesAComment()
    {
        ChangeAlice("linkLabelApprove", "approve");
    }

    [Fact]
    public void MarksACommentAsSpam()
    {
        ChangeAlice("linkLabelSpam", "spam");
    }

    [Fact]
    public void DeletesAComment()
    {
        ChangeAlice("linkLabelDelete", "trash");
    }

    void ChangeAlice(string linkName, string status)
    {
        CommentTabControl tabs = OpenComments();
        CommentControl alice = Comments(tabs.NewTabPage).Single(c => c.Comment.Author == "Alice");
        LinkLabel link = Find<LinkLabel>(alice, linkName);
        // The click goes through the LinkLabel's protected handler with its first link, as a real
        // click would.
        Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));

        // The comment leaves the New tab at once, while the blog's change has to be awaited. The
        // delete link is expected to arrive on the blog as the trash status.
        Assert.Equal(new[] { "Bob" }, Authors(tabs.NewTabPage));
        Eventually(() => BlogAuthors(status).Contains("Alice"));
        Assert.Equal(new[] { "Bob" }, BlogAuthors("hold"));
    }

    [Fact]
    public void OpensACommentsLinkFromItsHeadingForHttpAndHttpsOnly()
    {
        // The host's browser: an xdg-open on the PATH that writes down the link it is handed.
        string folder = Path.Combine(Path.GetTempPath(), "browser-" + Guid.NewGuid());
        string opened = Path.Combine(folder, "opened");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "xdg-open"), "#!/bin/sh\necho \"$1\" >> " + opened + "\n");
        System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(folder, "xdg-open")).WaitForExit();
        Environment.SetEnvironmentVariable("PATH", folder + ":" + Environment.GetEnvironmentVariable("PATH"));

        CommentTabControl tabs = OpenComments();
        CommentControl alice = Comments(tabs.NewTabPage).Single(c => c.Comment.Author == "Alice");
        Raise(Find<LinkLabel>(alice, "labelHeading"), "OnClick", EventArgs.Empty);
        Eventually(() => File.Exists(opened));
        Assert.Equal(alice.Comment.Link, File.ReadAllText(opened).Trim());
        Assert.StartsWith("http://127.0.0.1:8080/", alice.Comment.Link);

        File.Delete(opened);
        foreach (string link in new[] { "file:///etc/passwd", "mailto:a@example.com", "/relative" })
            OnUi(() => Raise(Find<LinkLabel>(new CommentControl(new Comment { Link = link, Status = CommentStatus.hold }), "labelHeading"), "OnClick", EventArgs.Empty));
        // An absence cannot be awaited, so a fixed pause gives any stray launch time to write the
        // file.
        System.Threading.Thread.Sleep(1000);
        Assert.False(File.Exists(opened));
    }
}
