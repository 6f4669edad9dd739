/*
 * Covers how the plug-in gets the blog password and how a failed call is reported. The tests set,
 * read and unprotect the saved registry value directly. ForgetPassword clears that value through
 * XmlRpcHelper, so a test can start with no password saved.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using WordpressPlugin;
using WriterHost;
using Xunit;

public class PasswordAndFailureTests : Driver
{
    const string SavedPassword = @"Software\Microsoft\WordpressPlugin\" + Account;

    static void ForgetPassword()
    {
        XmlRpcHelper.ClearSavedPassword(new BlogContext(new PublishingContext(Account, "100")));
    }

    TaglineDialog OpenTitle(bool answerPassword)
    {
        Publish("Change Blog Title");
        return TitleDialog(answerPassword);
    }

    /// <summary>The saved password, read as DPAPI protects it for this user alone.</summary>
    static string UnprotectForThisUser()
    {
        string saved = Registry.CurrentUser.GetValue(SavedPassword) as string;
        // Decodes the Base64 value and unprotects it with CurrentUser scope, returning the UTF-8
        // text.
        return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(saved), new byte[6], DataProtectionScope.CurrentUser));
    }

    void Cancel(Form form)
    {
        Click(form, "buttonCancel");
        Finished();
    }

    [Fact]
    public void AsksForThePasswordOnceSavesItProtectedForTheNextRunAndForgetsItOnA403()
    {
        ForgetPassword();
        Publish("Change Blog Title");
        AnswerPassword("password", true);
        Cancel(TitleDialog(false));
        // The second opening uses the remembered password, so no prompt is answered.
        Cancel(OpenTitle(false));
        string saved = Registry.CurrentUser.GetValue(SavedPassword) as string;
        Assert.NotNull(saved);
        // The stored text must not show the password in plain form.
        Assert.DoesNotContain("password", saved);
        Assert.Equal("password", UnprotectForThisUser());

        NewRun();
        Cancel(OpenTitle(false));

        // One saved when it was protected for the whole machine is still used, and saved again for this user alone.
        Registry.CurrentUser.SetValue(SavedPassword, Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes("password"), new byte[6], DataProtectionScope.LocalMachine)));
        NewRun();
        Cancel(OpenTitle(false));
        Assert.Equal("password", UnprotectForThisUser());

        // A wrong password leads to a failed call, which is reported as an error message, and the
        // saved value is then removed.
        ForgetPassword();
        Publish("Change Blog Title");
        AnswerPassword("wrong", true);
        Assert.Equal("Error while contacting blog service", AnswerMessageBox());
        Finished();
        Assert.Null(Registry.CurrentUser.GetValue(SavedPassword));
    }

    [Fact]
    public void AnUnreadableSavedPasswordIsAskedForAgain()
    {
        // A value that is not Base64 protected data cannot be read back, so the next run asks for
        // the password again.
        Registry.CurrentUser.SetValue(SavedPassword, "not a protected password");
        NewRun();
        Publish("Change Blog Title");
        AnswerPassword("password", false);
        Cancel(TitleDialog(false));
    }

    [Fact]
    public void AFailureIsShownAndTheActionCancelled()
    {
        // An account found by its own home page, whose API address answers nothing.
        Host.SaveAccount("unreachable-blog", "http://unreachable.example/", "http://127.0.0.1:9/xmlrpc.php", "1", "admin", "Unreachable Blog");
        // The API address is the one saved with the account, not one derived from its home page.
        Assert.Equal("http://127.0.0.1:9/xmlrpc.php", new BlogContext(new PublishingContext("unreachable-blog", "100")).PostApiUrl);
        Assert.Equal("http://127.0.0.1:8080/xmlrpc.php", new BlogContext(new PublishingContext(Account, "100")).PostApiUrl);
        Publish("Change Blog Title", "100", "unreachable-blog");
        Assert.Equal("Error while contacting blog service", AnswerMessageBox());
        Finished();

        // A fault reply: the blog has no such post, and no fields dialog opens.
        Publish("Custom Fields", "99999");
        Assert.Equal("Error while contacting blog service", AnswerMessageBox());
        Finished();
        // After the failure the action is cancelled and no form stays open.
        Assert.Empty(Application.OpenForms);
    }
}
