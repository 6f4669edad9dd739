/*
 * Adds a Writer insertable content source that, on publish, shows a modal tagline dialog built
 * from the publishing blog's context and this plugin's Options. It then adds nothing to the post.
 */
using System.Windows.Forms;
using WindowsLive.Writer.Api;

namespace WordpressPlugin
{
    /// <summary>
    /// The plugin for configuring the blog title
    /// </summary>
    [WriterPlugin("5D630D2A-56CF-48ba-85D2-AAF30C5CE5A4", "Change Blog Title")]
    [InsertableContentSource("Change Blog Title")]
    public class BlogTitlePlugin : SmartContentSource
    {
        public override SmartContentEditor CreateEditor(ISmartContentEditorSite editorSite)
        {
            return null;
        }

        public override string GeneratePublishHtml(ISmartContent content, IPublishingContext publishingContext)
        {
            BlogContext blogContext = new BlogContext(publishingContext);
            using (TaglineDialog dialog = new TaglineDialog(blogContext, Options))
            {
                dialog.ShowDialog();
            }
            // The empty string means publishing inserts no markup; showing the dialog is the only
            // effect.
            return "";
        }

        public override DialogResult CreateContent(IWin32Window dialogOwner, ISmartContent newContent)
        {
            return DialogResult.OK;
        }
    }
}
