// Stand-in for the Writer host program, not the real one. It keeps blog accounts where the host
// keeps them in the registry, keeps each plug-in's options there between runs, loads a plug-in
// assembly, finds a plug-in by its [WriterPlugin] name and does what the host does at publish.
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using WindowsLive.Writer.Api;

namespace WriterHost
{
    public static class Host
    {
        public const string WeblogsKey = @"Software\Microsoft\Windows Live\Writer\Weblogs";
        public const string OptionsKey = @"Software\Microsoft\Windows Live\Writer\PluginOptions";

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length == 7 && args[0] == "account")
                SaveAccount(args[1], args[2], args[3], args[4], args[5], args[6]);
            else if (args.Length == 4)
                Publish(Load(args[0], args[3]), args[1], args[2]);
            else
            {
                Console.Error.WriteLine("usage: WriterHost.exe account ACCOUNT_ID HOMEPAGE_URL POST_API_URL BLOG_ID USERNAME BLOG_NAME");
                Console.Error.WriteLine("       WriterHost.exe PLUGIN.dll ACCOUNT_ID POST_ID PLUGIN_NAME");
                return 2;
            }
            return 0;
        }

        /// <summary>Adds or updates a blog account, as the host does when a blog is set up.</summary>
        public static void SaveAccount(string accountId, string homepageUrl, string postApiUrl, string blogId, string username, string blogName)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(WeblogsKey + "\\" + accountId))
            {
                key.SetValue("HomepageUrl", homepageUrl);
                key.SetValue("PostApiUrl", postApiUrl);
                key.SetValue("BlogId", blogId);
                key.SetValue("BlogName", blogName);
                using (RegistryKey credentials = key.CreateSubKey("Credentials"))
                    credentials.SetValue("Username", username);
            }
        }

        /// <summary>Creates the plug-in whose [WriterPlugin] name is given and initializes it with its options.</summary>
        public static WriterPlugin Load(string assemblyPath, string name)
        {
            // The plug-in's own dependencies are found beside it, whatever version it asks for.
            string folder = Path.GetDirectoryName(Path.GetFullPath(assemblyPath));
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string path = Path.Combine(folder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(path) ? Assembly.LoadFrom(path) : null;
            };
            foreach (Type type in Assembly.LoadFrom(assemblyPath).GetTypes())
            {
                var attribute = (WriterPluginAttribute)Attribute.GetCustomAttribute(type, typeof(WriterPluginAttribute));
                if (attribute == null || attribute.Name != name)
                    continue;
                var plugin = (WriterPlugin)Activator.CreateInstance(type);
                plugin.Initialize(new RegistryProperties(Registry.CurrentUser.CreateSubKey(OptionsKey + "\\" + attribute.Id)));
                return plugin;
            }
            throw new ArgumentException("No plug-in named " + name + " in " + assemblyPath);
        }

        /// <summary>Publishes the account's post: a content source is inserted, then asked for its HTML; a hook is told afterwards.</summary>
        public static void Publish(WriterPlugin plugin, string accountId, string postId)
        {
            var context = new PublishingContext(accountId, postId);
            var source = plugin as SmartContentSource;
            if (source == null)
                ((PublishNotificationHook)plugin).OnPostPublish(null, plugin.Options, context, true);
            else if (source.CreateContent(null, null) == DialogResult.OK)
                source.GeneratePublishHtml(null, context);
        }
    }

    public class PublishingContext : IPublishingContext, IPostInfo
    {
        public PublishingContext(string accountId, string postId)
        {
            AccountId = accountId;
            Id = postId;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Host.WeblogsKey + "\\" + accountId))
            {
                HomepageUrl = key.GetValue("HomepageUrl") as string;
                BlogName = key.GetValue("BlogName") as string;
            }
        }

        public string HomepageUrl { get; private set; }
        public string BlogName { get; private set; }
        public string AccountId { get; private set; }
        public string Id { get; private set; }
        public IPostInfo PostInfo { get { return this; } }
    }

    /// <summary>A plug-in's options as values of a registry key; sub-properties are its subkeys.</summary>
    class RegistryProperties : IProperties
    {
        private readonly RegistryKey key;

        public RegistryProperties(RegistryKey key)
        {
            this.key = key;
        }

        public string GetString(string name, string defaultValue) { return key.GetValue(name, defaultValue) as string; }
        public void SetString(string name, string value) { key.SetValue(name, value); key.Flush(); }
        public int GetInt(string name, int defaultValue) { return (int)key.GetValue(name, defaultValue); }
        public void SetInt(string name, int value) { key.SetValue(name, value); key.Flush(); }
        public IProperties GetSubProperties(string name) { return new RegistryProperties(key.CreateSubKey(name)); }
        public string[] Names { get { return key.GetValueNames(); } }
    }
}
