/*
 * A dialog that edits the blog title and tagline, with an option to fill the tagline from a
 * Twitter user's timeline. OnLoad reads both values from the blog options and restores the last
 * Twitter name from the plugin properties. Save sends both fields back HTML-encoded. Import stores
 * the name, downloads the timeline and takes the first status text with no mention or link.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using WindowsLive.Writer.Api;
using System.Runtime.InteropServices;
using System.Net;

namespace WordpressPlugin
{
  public partial class TaglineDialog : Form
  {
    public TaglineDialog()
    {
      InitializeComponent();
    }

    [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
    static extern int SendMessage(IntPtr hWnd, int msg, int wParam, [MarshalAs(UnmanagedType.LPWStr)]string lParam);


    private const int EM_SETCUEBANNER = 0x1501;
    private readonly BlogContext BlogContext;
    /// <summary>
    /// These are the plugin's stored settings. They keep twitter_name between sessions.
    /// </summary>
    private IProperties properties;
    public TaglineDialog(BlogContext context, IProperties properties)
    {
      InitializeComponent();
      this.BlogContext = context;
      this.properties = properties;
      // Sets the grey placeholder text on the Win32 edit control; using Handle here creates the
      // window if it does not exist yet. Where user32 has no SendMessage (Mono), there is no banner.
      try
      {
        SendMessage(this.textBoxTwitterName.Handle, EM_SETCUEBANNER, 0, "Enter Twitter Name");
      }
      catch (EntryPointNotFoundException)
      {
      }
      this.Text = "Edit blog title and tagline for " + context.PublishingContext.BlogName;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      XmlDocument xmldoc = null;
      try
      {
        xmldoc = XmlRpcHelper.WpGetOptions(this.BlogContext);
      }
      catch (OperationCanceledException)
      {
        // If the options request is cancelled, the dialog closes with Cancel before showing any
        // values.
        this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.Close();
        return;
      }

      XmlNodeList members = xmldoc.SelectNodes("//methodResponse/params/param/value/struct/member");

      foreach (XmlNode member in members)
      {
        // blog_tagline and blog_title each hold a struct, and only its member named "value"
        // supplies the text.
        if (XmlRpcHelper.GetInnerTextSafe(member.SelectSingleNode("./name")) == "blog_tagline")
        {

          XmlNode locNode = member.SelectSingleNode("./value/struct");
          foreach (XmlNode item in locNode.ChildNodes)
          {
            if (XmlRpcHelper.GetInnerTextSafe(item.SelectSingleNode("./name")) == "value")
            {
              // The text is decoded for editing and encoded again on Save, so "A &amp; B" shows as
              // "A & B" and is sent as "A &amp; B".
              this.textBoxTagline.Text = HttpUtility.HtmlDecode(XmlRpcHelper.GetInnerTextSafe(item.SelectSingleNode("./value")));
            }
          }
        }

        if (XmlRpcHelper.GetInnerTextSafe(member.SelectSingleNode("./name")) == "blog_title")
        {
          XmlNode locNode = member.SelectSingleNode("./value/struct");
          foreach (XmlNode item in locNode.ChildNodes)
          {
            if (XmlRpcHelper.GetInnerTextSafe(item.SelectSingleNode("./name")) == "value")
            {
              this.textBoxBlogName.Text = HttpUtility.HtmlDecode(XmlRpcHelper.GetInnerTextSafe(item.SelectSingleNode("./value")));
            }
          }
        }
      }
      
      var tname = properties.GetString("twitter_name", null);
      // An empty stored name also leaves the box as it is.
      if(!string.IsNullOrEmpty(tname))
        this.textBoxTwitterName.Text = tname;
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
      // Closes without sending anything.
      this.Close();
    }

    private void buttonSave_Click(object sender, EventArgs e)
    {
      try
      {
        // If the call is cancelled, the dialog stays open so the user can retry or cancel.
        XmlRpcHelper.WpSetOptions(this.BlogContext, HttpUtility.HtmlEncode(this.textBoxBlogName.Text), HttpUtility.HtmlEncode(this.textBoxTagline.Text));
        this.Close();
      }
      catch (OperationCanceledException)
      {

      }
    }

    private void buttonImport_Click(object sender, EventArgs e)
    {
      // The name is stored before the download, so it is kept even when the download fails.
      properties.SetString("twitter_name", this.textBoxTwitterName.Text);
      WebClient client = new WebClient();
      var url = string.Format("http://twitter.com/statuses/user_timeline/{0}.xml", this.textBoxTwitterName.Text);
      string document = "";
      try
      {
        document = client.DownloadString(url);
      }
      catch (Exception)
      {
        // Any download failure leaves the tagline unchanged.
        return;
      }
      XmlDocument xmldoc = new XmlDocument();
      // With no resolver, the parser fetches no external DTDs or entities named in the downloaded
      // text.
      xmldoc.XmlResolver = null;
      try
      {
        xmldoc.LoadXml(document);
      }
      catch (XmlException)
      {
        // A reply that is not XML, such as an error page, leaves the tagline unchanged.
        return;
      }
      XmlNodeList entries = xmldoc.SelectNodes("//statuses/status/text");
      foreach (XmlNode item in entries)
      {
        var parsed = XmlRpcHelper.GetInnerTextSafe(item);
        if (parsed.Contains("@") || parsed.ToLower().Contains("http:"))
        {
          continue;
        }
        else
        {
          this.textBoxTagline.Text = parsed;
          return;
        }
      }
    }

    private void textBoxTwitterName_TextChanged(object sender, EventArgs e)
    {
      // Import is enabled only while the name box has text.
      this.buttonImport.Enabled = !string.IsNullOrEmpty(this.textBoxTwitterName.Text);      
    }


    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


  }
}
