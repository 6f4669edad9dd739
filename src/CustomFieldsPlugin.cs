/*
 * After a post is published, lets the user edit the post's custom fields and writes them back.
 * OnPostPublish fetches the post, reads its custom_fields array into a bound list and shows
 * CustomFieldsForm on it. It then rewrites the custom_fields member inside the same response
 * document and sends that param back. Keys sent are stamped in the static RecentCustomFields map.
 * Initialize loads that map from the plugin options under recent_custom_fields, and each send
 * saves it there.
 */
using System;
using System.Windows.Forms;
using WindowsLive.Writer.Api;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.ComponentModel;
using System.Security;

namespace WordpressPlugin
{
  [WriterPlugin(
  "385FDF11-76DE-4a94-957B-E42E2BD82F11",
  "Custom Fields")]
  public class CustomFieldsPlugin : PublishNotificationHook
  {
    /// <summary>
    /// Shared by all instances, keyed by field name and kept sorted. Values are coarse time stamps.
    /// </summary>
    internal static readonly SortedDictionary<string, int> RecentCustomFields = new SortedDictionary<string, int>();
    public override void OnPostPublish(IWin32Window dialogOwner, IProperties properties, IPublishingContext publishingContext, bool publish)
    {

      BlogContext blogContext = new BlogContext(publishingContext);

      XmlNode customFieldsNode = null;

      BindingList<CustomField> customFields = new BindingList<CustomField>();

      XmlDocument xmldoc = null;
      try
      {
        // A cancelled fetch ends the hook before the form is shown.
        xmldoc = XmlRpcHelper.MetaWeblogGetPost(blogContext);
      }
      catch (OperationCanceledException)
      {
        return;
      }

      XmlNodeList members = xmldoc.SelectNodes("//methodResponse/params/param/value/struct/member");
      foreach (XmlNode member in members)
      {
        if (XmlRpcHelper.GetInnerTextSafe(member.SelectSingleNode("./name")) == "custom_fields")
        {
          // The member node is kept so its value can be replaced in place; when the post has no
          // custom_fields member, one is added before sending.
          customFieldsNode = member;
          XmlNodeList custom_fields = member.SelectNodes("./value/array/data/value/struct");
          foreach (XmlNode cfv in custom_fields)
          {
            CustomField cf = new CustomField();
            foreach (XmlNode n in cfv.ChildNodes)
            {
              var name = XmlRpcHelper.GetInnerTextSafe(n.SelectSingleNode("./name"));
              var value = XmlRpcHelper.GetInnerTextSafe(n.SelectSingleNode("./value"));
              switch (name)
              {
                case "id":
                  cf.Id = value;
                  break;
                case "key":
                  cf.Key = value;
                  break;
                case "value":
                  cf.Value = value;
                  break;
              }
            }
            // Keys starting with "_" are never shown in the form.
            if (!cf.Key.StartsWith("_"))
              customFields.Add(cf);
          }

        }

      }
      using (CustomFieldsForm form = new CustomFieldsForm(customFields))
      {
        // Edits live in the bound list, so they outlive the disposed form. Cancel leaves the post
        // untouched.
        if(form.ShowDialog() == DialogResult.Cancel)
          return;
      }
      var outCustomFields = new List<CustomField>();
      for (int i = 0; i < customFields.Count; i++)
      {
        // Rows with a null or empty key are dropped.
        if(customFields[i] == null || string.IsNullOrEmpty(customFields[i].Key))
          continue;
        outCustomFields.Add(customFields[i]);
      }

      foreach (var field in outCustomFields)
      {
        // For example, 634,000,000,000,000,000 ticks / 100,000,000,000,000 = 6,340. Reusing a key
        // overwrites its stamp.
        RecentCustomFields[field.Key] = (int)(DateTime.Now.Ticks / 100000000000000);
      }

      // With no field left, nothing is saved or sent, so the post keeps its fields on the server.
      if(outCustomFields.Count == 0)
        return;

      SaveRecentCustomFieldsToProperties();

      StringBuilder cfBuilder = new StringBuilder();
      // This becomes the member's inner XML: its name, then an array holding one struct per field.
      cfBuilder.Append("<name>custom_fields</name><value><array><data>");
      foreach (var field in outCustomFields)
      {
        cfBuilder.Append("<value><struct>");
        // The id is written only when the field has one. SecurityElement.Escape turns &, <, >, "
        // and ' into entities so the text can't break the markup.
        if (!string.IsNullOrEmpty(field.Id)) cfBuilder.AppendFormat("<member><name>id</name><value><string>{0}</string></value></member>", SecurityElement.Escape(field.Id));
        cfBuilder.AppendFormat("<member><name>key</name><value><string>{0}</string></value></member>", SecurityElement.Escape(field.Key));
        cfBuilder.AppendFormat("<member><name>value</name><value><string>{0}</string></value></member>", SecurityElement.Escape(field.Value));
        cfBuilder.Append("</struct></value>");
      }
      cfBuilder.Append("</data></array></value>");
      // If the post had no custom_fields member, a new one is appended to the response's top-level
      // struct.
      if (customFieldsNode == null)
        customFieldsNode = xmldoc.SelectSingleNode("//methodResponse/params/param/value/struct").AppendChild(xmldoc.CreateElement("member"));
      customFieldsNode.InnerXml = cfBuilder.ToString();
      // The edited param element of the getPost response is what goes to MetaWeblogEditPost.
      string outerXml = xmldoc.SelectSingleNode("//methodResponse/params/param").OuterXml;
      try
      {
        // A cancelled send is swallowed. The recent fields were already saved.
        XmlRpcHelper.MetaWeblogEditPost(blogContext, outerXml);
      } catch (OperationCanceledException)
      {
      }
    }

    /// <summary>
    /// Called after the plugin is created.
    /// The plugin can store the options parameter for later use, 
    /// or use it immediately to configure its state
    /// </summary>
    /// <param name="pluginOptions">Key-value store for persisting plugin settings</param>
    public override void Initialize(IProperties pluginOptions)
    {
      base.Initialize(pluginOptions);
      LoadRecentCustomFieldsFromProperties();
    }

    public void LoadRecentCustomFieldsFromProperties()
    {
      // The guard keeps a second call from repeating keys, which Add rejects with an exception.
      if (RecentCustomFields.Count == 0)
      {
        var recent = this.Options.GetSubProperties("recent_custom_fields");
        foreach (var name in recent.Names)
        {
          RecentCustomFields.Add(name, recent.GetInt(name, 0));
        }
      }
    }
    public void SaveRecentCustomFieldsToProperties()
    {
      // This writes every entry in the map, not just this publish's fields. Entries are
      // overwritten, and none are removed.
      var recent = this.Options.GetSubProperties("recent_custom_fields");
      foreach (var value in RecentCustomFields)
      {
        recent.SetInt(value.Key, value.Value);
      }
    }
  }
  /// <summary>
  /// Id is filled only for fields read from the post.
  /// </summary>
  public class CustomField
  {
    public string Id { get; set; }
    public string Key { get; set; }
    public string Value { get; set; }
  }
}
