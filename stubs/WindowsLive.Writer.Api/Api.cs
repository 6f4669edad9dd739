// Stand-in for the Writer host's plug-in API (WindowsLive.Writer.Api): only the types and members
// that the plug-ins in src/ use, written from those callers.
using System;
using System.Windows.Forms;

namespace WindowsLive.Writer.Api
{
    /// <summary>Names a plug-in class to the host by id and display name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class WriterPluginAttribute : Attribute
    {
        public readonly string Id, Name;

        public WriterPluginAttribute(string id, string name)
        {
            Id = id;
            Name = name;
        }
    }

    /// <summary>Marks a content source that the host offers on its Insert menu.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class InsertableContentSourceAttribute : Attribute
    {
        public readonly string MenuText;

        public InsertableContentSourceAttribute(string menuText)
        {
            MenuText = menuText;
        }
    }

    /// <summary>A key-value store that the host keeps for a plug-in between runs.</summary>
    public interface IProperties
    {
        string GetString(string name, string defaultValue);
        void SetString(string name, string value);
        int GetInt(string name, int defaultValue);
        void SetInt(string name, int value);
        IProperties GetSubProperties(string name);
        string[] Names { get; }
    }

    /// <summary>Base of every plug-in: the host calls Initialize once, after creating it.</summary>
    public abstract class WriterPlugin
    {
        public IProperties Options { get; private set; }

        public virtual void Initialize(IProperties pluginOptions)
        {
            Options = pluginOptions;
        }
    }

    public interface IPostInfo
    {
        string Id { get; }
    }

    /// <summary>The blog and post being published.</summary>
    public interface IPublishingContext
    {
        string HomepageUrl { get; }
        string BlogName { get; }
        string AccountId { get; }
        IPostInfo PostInfo { get; }
    }

    public interface ISmartContent
    {
    }

    public interface ISmartContentEditorSite
    {
    }

    public class SmartContentEditor : UserControl
    {
    }

    /// <summary>A content source: the host calls CreateContent on insert, GeneratePublishHtml at publish.</summary>
    public abstract class SmartContentSource : WriterPlugin
    {
        public abstract SmartContentEditor CreateEditor(ISmartContentEditorSite editorSite);
        public abstract string GeneratePublishHtml(ISmartContent content, IPublishingContext publishingContext);
        public abstract DialogResult CreateContent(IWin32Window dialogOwner, ISmartContent newContent);
    }

    /// <summary>A hook that the host calls after a post is published.</summary>
    public abstract class PublishNotificationHook : WriterPlugin
    {
        public abstract void OnPostPublish(IWin32Window dialogOwner, IProperties properties, IPublishingContext publishingContext, bool publish);
    }
}
