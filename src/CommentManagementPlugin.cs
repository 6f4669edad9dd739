/*
 * When published, opens the modal comment management form for the publishing blog, waits for it to
 * close, and then inserts nothing into the post. CreateContent returns OK without touching the new
 * content, and CreateEditor supplies no editor.
 */
using System.Windows.Forms;
using WindowsLive.Writer.Api;

namespace WordpressPlugin
{

    /// <summary>
    /// Plugin to manage comments 
    /// </summary>
    [WriterPlugin("887EC618-8FBE-49a5-A908-2339AF2EC721", "Comment Management")]
    [InsertableContentSource("Comment Management")]
    public class CommentManagementPlugin : SmartContentSource
    {
        public override SmartContentEditor CreateEditor(ISmartContentEditorSite editorSite)
        {
            return null;
        }

        public override string GeneratePublishHtml(ISmartContent content, IPublishingContext publishingContext)
        {
            BlogContext blogContext = new BlogContext(publishingContext);
            // The using block disposes the form once ShowDialog returns.
            using (CommentForm dialog = new CommentForm(blogContext))
            {
                dialog.ShowDialog();
            }
            return "";
        }

        public override DialogResult CreateContent(IWin32Window dialogOwner, ISmartContent newContent)
        {
            return DialogResult.OK;
        }
    }
}
