using System;
using System.Threading;
using WindowsLive.Writer.Api;

namespace WordpressPlugin
{
    /// <summary>
    /// Possible comment statuses. 
    /// </summary>
    public enum CommentStatus
    {
        approve,
        hold,
        spam,
        delete
    }

    /// <summary>
    /// A class to model a Wordpress Comment
    /// </summary>
    public class Comment
    {
        public string Date;

        public string PostTitle;

        /// <summary>
        /// The link of the published comment, or false if not published.  
        /// </summary>
        public string Link;

        public string Content;

        public string CommentId;

        /// <summary>
        /// The author of the comment
        /// </summary>
        public string Author;

        /// <summary>
        /// The author's url
        /// </summary>
        public string AuthorUrl;

        /// <summary>
        /// The author's email
        /// </summary>
        public string AuthorEmail;

        /// <summary>
        /// The comment's status
        /// </summary>
        public CommentStatus Status;

        /// <summary>
        /// Returns false without contacting the server when the comment already has the requested
        /// status; otherwise returns true at once, before the server has answered.
        /// </summary>
        public static bool ChangeCommentStatus(BlogContext blogContext, Comment c, CommentStatus status)
        {
            // c.Status is never updated here, so callers that rely on it must set it themselves.
            if (c.Status == status)
                return false;

            // The XML-RPC call runs on a separate thread so the dialog stays responsive; there is
            // no completion callback, and errors other than cancellation are not caught here.
            Thread thread = new Thread(delegate()
                                           {
                                               try
                                                   {
                                                       XmlRpcHelper.WpEditComment(blogContext, c, status);
                                                   }
                                               catch (OperationCanceledException)
                                                   {
                                               }
                                           });
            thread.Start();
            return true;
        }
    }
}
