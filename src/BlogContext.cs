/*
 * Finds the Writer registry entry whose stored homepage address matches the blog being published
 * to, and copies its post API address, blog id and user name into read-only fields that the
 * XML-RPC helpers read.
 */
using Microsoft.Win32;
using WindowsLive.Writer.Api;

namespace WordpressPlugin
{
    public class BlogContext
    {
        private const string WRITER_REGISTRY_KEY = @"Software\Microsoft\Windows Live\Writer\Weblogs";

        public readonly IPublishingContext PublishingContext;
        public readonly string PostApiUrl, Username, BlogId;

        public BlogContext(IPublishingContext publishingContext)
        {
            PublishingContext = publishingContext;
            using (RegistryKey root = Registry.CurrentUser.OpenSubKey(WRITER_REGISTRY_KEY))
            {
                string[] blogkeys = root.GetSubKeyNames();
                foreach (string id in blogkeys)
                {
                    using (RegistryKey r = Registry.CurrentUser.OpenSubKey(WRITER_REGISTRY_KEY + "\\" + id))
                    {
                        string url = r.GetValue("HomepageUrl") as string;
                        // Matching is exact, case-sensitive string equality. The loop keeps going
                        // after a match, so a later matching subkey overwrites earlier values.
                        // With no match, PostApiUrl, BlogId and Username all stay null.
                        if (url == PublishingContext.HomepageUrl)
                        {
                            PostApiUrl = r.GetValue("PostApiUrl") as string;
                            BlogId = r.GetValue("BlogId") as string;
                            using (RegistryKey kreg = r.OpenSubKey("Credentials"))
                            {
                                // Username comes from the Credentials subkey beneath the matched
                                // blog's key, not from the blog key itself.
                                Username = kreg.GetValue("Username") as string;
                            }
                        }
                    }
                }
            }
        }
    }
}
