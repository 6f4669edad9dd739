using System;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using WordpressPlugin;
using WriterHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the plug-ins as a user would, against the blog that scripts/blog.sh started: the host
/// stand-in publishes on a UI thread of its own, and the test finds the dialogs among the
/// application's open forms and answers them.
/// </summary>
public abstract class Driver : IDisposable
{
    protected const string Account = "test-blog";
    const string Api = "http://127.0.0.1:8080/xmlrpc.php";
    static readonly Control Ui = StartUi();
    readonly ManualResetEvent finished = new ManualResetEvent(true);
    Exception error;

    /// <summary>The host's UI thread: one for the whole run, as a host has.</summary>
    static Control StartUi()
    {
        Control ui = null;
        var ready = new ManualResetEvent(false);
        var thread = new Thread(() =>
        {
            ui = new Control();
            ui.CreateControl();
            ready.Set();
            Application.Run();
        }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        ready.WaitOne();
        return ui;
    }

    protected Driver()
    {
        // Every control is made on the UI thread, so that the first one does not tie Windows Forms' synchronization context to a test's thread.
        Assert.NotNull(Ui);
        Host.SaveAccount(Account, "http://127.0.0.1:8080/", Api, "1", "admin", "Plug-in Test Blog");
        Process.Start("php", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../scripts/seed.php") + " reset").WaitForExit();
    }

    protected void Publish(string plugin, string postId = "100", string account = Account)
    {
        var p = Host.Load(typeof(BlogContext).Assembly.Location, plugin);
        finished.Reset();
        Ui.BeginInvoke((Action)(() =>
        {
            try { Host.Publish(p, account, postId); }
            catch (Exception e) { error = e; }
            finally { finished.Set(); }
        }));
    }

    /// <summary>Waits until the host's publish call has returned.</summary>
    protected void Finished()
    {
        Assert.True(finished.WaitOne(20000), "the plug-in did not return");
        Assert.Null(error);
    }

    /// <summary>Waits for a form that matches; a password prompt met meanwhile is answered, or fails the test.</summary>
    protected static Form WaitFor(Func<Form, bool> match, bool answerPassword = true)
    {
        for (DateTime until = DateTime.Now.AddSeconds(30); DateTime.Now < until; Thread.Sleep(100))
        {
            Form[] forms = Application.OpenForms.Cast<Form>().Where(f => f.IsHandleCreated && f.Visible).ToArray();
            Form form = forms.FirstOrDefault(f => On(f, () => match(f)));
            if (form != null)
                return form;
            if (forms.OfType<WeblogPasswordForm>().Any())
            {
                Assert.True(answerPassword, "the password was asked for");
                AnswerPassword("password", false);
            }
        }
        throw new TimeoutException("no such form opened: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + "/" + f.Visible + "/" + f.Text)));
    }

    protected static T WaitFor<T>(Func<T, bool> ready = null, bool answerPassword = true) where T : Form
    {
        return (T)WaitFor(f => f is T && (ready == null || ready((T)f)), answerPassword);
    }

    protected static void AnswerPassword(string password, bool save)
    {
        var prompt = WaitFor<WeblogPasswordForm>(null, false);
        On(prompt, () =>
        {
            Find<TextBox>(prompt, "textBoxPassword").Text = password;
            Find<CheckBox>(prompt, "checkBoxPassword").Checked = save;
            Find<Button>(prompt, "buttonSave").PerformClick();
        });
        Gone(prompt);
    }

    /// <summary>Waits for Change Blog Title's dialog to show what it loaded from the blog.</summary>
    protected static TaglineDialog TitleDialog(bool answerPassword = true)
    {
        return WaitFor<TaglineDialog>(d => Find<TextBox>(d, "textBoxBlogName").Text != "", answerPassword);
    }

    protected static void Click(Form form, string button)
    {
        On(form, () => Find<Button>(form, button).PerformClick());
    }

    /// <summary>Closes the message box that opens, and returns its caption.</summary>
    protected static string AnswerMessageBox()
    {
        Form box = WaitFor(f => f.GetType().Name == "MessageBoxForm");
        string caption = On(box, () => box.Text);
        On(box, box.Close);
        return caption;
    }

    protected static void Gone(Form form)
    {
        Eventually(() => !Application.OpenForms.Cast<Form>().Contains(form));
    }

    protected static void Eventually(Func<bool> condition)
    {
        for (DateTime until = DateTime.Now.AddSeconds(20); !condition(); Thread.Sleep(100))
            Assert.True(DateTime.Now < until, "timed out");
    }

    protected static void OnUi(Action a) { On(Ui, a); }
    protected static T On<T>(Control control, Func<T> f) { return control.InvokeRequired ? (T)control.Invoke(f) : f(); }
    protected static void On(Control control, Action a) { On(control, () => { a(); return 0; }); }
    protected static T Find<T>(Control parent, string name) where T : Control { return (T)parent.Controls.Find(name, true).Single(); }
    protected static string Text(Control parent, string name) { return On(parent, () => Find<Control>(parent, name).Text); }

    /// <summary>Calls a control's protected event raiser, as the control does on a click.</summary>
    protected static void Raise(Control control, string method, EventArgs e)
    {
        On(control, () => control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e }));
    }

    /// <summary>A new run of the host: nothing is remembered but what was saved.</summary>
    protected static void NewRun()
    {
        ((System.Collections.IDictionary)typeof(XmlRpcHelper).GetField("_memoryPassword", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
    }

    /// <summary>Calls the blog's XML-RPC API as the admin, apart from the plug-ins.</summary>
    protected static XmlDocument Blog(string method, string id, params string[] values)
    {
        string xml = "<methodCall><methodName>" + method + "</methodName><params>"
            + string.Concat(new[] { "<string>" + id + "</string>", "<string>admin</string>", "<string>password</string>" }.Concat(values).Select(v => "<param><value>" + v + "</value></param>"))
            + "</params></methodCall>";
        var doc = new XmlDocument();
        using (var client = new WebClient())
            doc.LoadXml(client.UploadString(Api, xml));
        return doc;
    }

    public void Dispose()
    {
        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            On(form, form.Close);
        finished.WaitOne(5000);
    }
}
