/*
 * Drives the plug-in's blog title dialog through the host and checks the result against the blog's
 * own options, which are read back over XML-RPC. Each test opens the dialog with OpenTitle and
 * edits it inside On. It then waits on Finished before reading the blog, so the check sees what
 * the action sent.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using WordpressPlugin;
using Xunit;

public class BlogTitleTests : Driver
{
    TaglineDialog OpenTitle()
    {
        Publish("Change Blog Title");
        return TitleDialog();
    }

    /// <summary>
    /// Reads both options in one wp.getOptions call and returns them in a fixed order, title then
    /// tagline, which is the order the assertions expect. A missing option makes SelectSingleNode
    /// return null, and reading InnerText then throws.
    /// </summary>
    static string[] BlogTitleAndTagline()
    {
        XmlDocument reply = Blog("wp.getOptions", "1");
        return new[] { "blog_title", "blog_tagline" }.Select(n => reply.SelectSingleNode("//member[name='" + n + "']//member[name='value']/value").InnerText).ToArray();
    }

    [Fact]
    public void ChangesTheBlogsTitleAndTaglineAndCancelSavesNothing()
    {
        TaglineDialog dialog = OpenTitle();
        Assert.Equal("Plug-in Test Blog", Text(dialog, "textBoxBlogName"));
        Assert.Equal("Just another test blog", Text(dialog, "textBoxTagline"));
        On(dialog, () =>
        {
            Find<TextBox>(dialog, "textBoxBlogName").Text = "Renamed Blog";
            Find<TextBox>(dialog, "textBoxTagline").Text = "A new tagline";
            Find<Button>(dialog, "buttonSave").PerformClick();
        });
        Finished();
        Assert.Equal(new[] { "Renamed Blog", "A new tagline" }, BlogTitleAndTagline());

        // The reopened dialog starts from the saved values. The edit below is then cancelled, and
        // the blog must still hold those values.
        dialog = OpenTitle();
        Assert.Equal("A new tagline", Text(dialog, "textBoxTagline"));
        On(dialog, () =>
        {
            Find<TextBox>(dialog, "textBoxTagline").Text = "Not saved";
            Find<Button>(dialog, "buttonCancel").PerformClick();
        });
        Finished();
        Assert.Equal(new[] { "Renamed Blog", "A new tagline" }, BlogTitleAndTagline());
    }

    [Fact]
    public void ImportsTheNewestPlainStatusFromATwitterNameThatIsKeptForNextTime()
    {
        // Statuses for a name are the lines of a file named after it in the TWITTER_STATUSES
        // folder. The first line is a reply and the second carries a link, so the plain third line
        // is the one expected in the tagline.
        File.WriteAllLines(Path.Combine(Environment.GetEnvironmentVariable("TWITTER_STATUSES"), "janedoe.txt"),
            new[] { "@bob thanks for the link", "Reading http://example.com/ today", "Plain words from Jane", "An older status" });
        TaglineDialog dialog = OpenTitle();
        Import(dialog, "nobody");
        Assert.Equal("Just another test blog", Text(dialog, "textBoxTagline"));
        Import(dialog, "janedoe");
        Assert.Equal("Plain words from Jane", Text(dialog, "textBoxTagline"));
        Click(dialog, "buttonCancel");
        Finished();

        // The name typed before Cancel is offered again, so it is kept even though nothing was
        // saved.
        dialog = OpenTitle();
        Assert.Equal("janedoe", Text(dialog, "textBoxTwitterName"));
    }

    static void Import(TaglineDialog dialog, string name)
    {
        On(dialog, () =>
        {
            Find<TextBox>(dialog, "textBoxTwitterName").Text = name;
            Find<Button>(dialog, "buttonImport").PerformClick();
        });
    }
}
