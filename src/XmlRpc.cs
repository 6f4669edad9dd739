/*
 * Sends XML-RPC calls to the blog's post API and manages the password they need. Each wrapper
 * fills a request template with the blog or post id, the XML-escaped user name and password, and
 * its own arguments, then SendRequest posts it, parses the reply and turns a fault into an
 * XmlRpcException. GetPassword looks first in an in-memory cache, then in a DPAPI-protected
 * registry value, and otherwise asks the user. A 403 fault clears both stores, so the next call
 * prompts again. Any failure is shown in a message box and surfaced as OperationCanceledException.
 */
using System;
using System.Net;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using WindowsLive.Writer.Api;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using System.Collections.Generic;

namespace WordpressPlugin
{
    public static class XmlRpcHelper
    {
        public static XmlDocument SendRequest(string xml, BlogContext context)
        {
            try
            {
                WebRequest request = WebRequest.Create(context.PostApiUrl);
                request.Method = "POST";
                // The writer must be disposed before GetResponse, because disposing it flushes the
                // buffered text into the request stream.
                using (Stream st = request.GetRequestStream())
                using (StreamWriter sw = new StreamWriter(st))
                {
                    sw.Write(xml);
                }
                string str = String.Empty;
                using (WebResponse wresp = request.GetResponse())
                using (Stream st = wresp.GetResponseStream())
                using (StreamReader sr2 = new StreamReader(st))
                {
                    str = sr2.ReadToEnd();
                }
                XmlDocument ret = new XmlDocument();
                // With no resolver, the parser does not fetch external resources referenced by the
                // reply.
                ret.XmlResolver = null;
                ret.LoadXml(str);
                // Each member of the fault struct becomes an entry in the exception's Data, keyed
                // by its name, for example faultCode and faultString. Inner text flattens typed
                // values, so <value><int>403</int></value> yields "403".
                XmlNodeList faults = ret.SelectNodes("//methodResponse/fault/value/struct/member");
                if (faults.Count > 0)
                {
                    XmlRpcException ex = new XmlRpcException();
                    foreach (XmlNode node in faults)
                    {
                        string name = GetInnerTextSafe(node.SelectSingleNode("./name"));
                        ex.Data[name] = GetInnerTextSafe(node.SelectSingleNode("./value"));
                    }

                    if (ex.ErrorCode == "403")  // Invalid password
                    {
                        // Clearing the stored password forces GetPassword to prompt the user again
                        // on the next call.
                        ClearSavedPassword(context);
                    }

                    throw ex;
                }
                return ret;
            }
            catch (Exception ex)
            {
                // This also catches the XmlRpcException thrown above, so callers only ever see
                // OperationCanceledException, with the original as InnerException, after the user
                // has seen the message.
                MessageBox.Show(ex.Message, "Error while contacting blog service");
                throw new OperationCanceledException(ex.Message, ex);
            }
        }

        public static XmlDocument WpSetOptions(BlogContext context, string title, string tagline)
        {
            // Arguments fill the template's numbered placeholders in order, so tagline goes into
            // {3} and title into {4}. Escaping keeps characters such as < and & from breaking the
            // XML.
            string xml = string.Format(XmlRequests.WpSetOptions, context.BlogId, SecurityElement.Escape(context.Username), SecurityElement.Escape(GetPassword(context)), SecurityElement.Escape(tagline), SecurityElement.Escape(title));
            return SendRequest(xml, context);
        }

        /// <summary>
        /// Gets site options: title, description
        /// </summary>
        public static XmlDocument WpGetOptions(BlogContext context)
        {
            string xml = string.Format(XmlRequests.WpGetOptions, context.BlogId, SecurityElement.Escape(context.Username), SecurityElement.Escape(GetPassword(context)));
            return SendRequest(xml, context);
        }

        public static XmlDocument WpEditComment(BlogContext context, Comment c, CommentStatus status)
        {
            // One template serves both calls. Delete selects wp.deleteComment and an empty last
            // parameter. Any other status selects wp.editComment, with a parameter formatted from
            // the enum name, for example approve.
            string xml = string.Format(XmlRequests.WpEditComment, 
                status != CommentStatus.delete ? "wp.editComment" : "wp.deleteComment",
                context.BlogId, 
                SecurityElement.Escape(context.Username), 
                SecurityElement.Escape(GetPassword(context)), 
                c.CommentId, 
                status != CommentStatus.delete ? string.Format(XmlRequests.WpEditCommentParam, status) : "");
            return SendRequest(xml, context);
        }

        public static XmlDocument WpGetComments(BlogContext context, string status)
        {
            string xml = string.Format(XmlRequests.WpGetComments, context.BlogId, SecurityElement.Escape(context.Username), SecurityElement.Escape(GetPassword(context)), status);
            return SendRequest(xml, context);
        }

        public static XmlDocument MetaWeblogGetPost(BlogContext context)
        {
            // MetaWeblog calls are addressed by the current post's id rather than by the blog id.
            string xml = string.Format(XmlRequests.MetaWeblogGetPost,
                context.PublishingContext.PostInfo.Id,
                SecurityElement.Escape(context.Username), 
                SecurityElement.Escape(GetPassword(context)));
            return SendRequest(xml, context);
        }

        public static XmlDocument MetaWeblogEditPost(BlogContext context, string postXml)
        {
            // postXml is inserted unescaped, so it must already be well-formed value markup for
            // the template.
            string xml = string.Format(XmlRequests.MetaWeblogEditPost,
                context.PublishingContext.PostInfo.Id, 
                SecurityElement.Escape(context.Username),
                SecurityElement.Escape(GetPassword(context)),
                postXml);
            return SendRequest(xml, context);
        }

        /// <summary>
        /// If the user enters an empty password and clicks OK, it is returned and cached, but
        /// GetSavedPassword treats an empty entry as missing, so the next call prompts again.
        /// Cancelling or closing the dialog throws OperationCanceledException.
        /// </summary>
        public static string GetPassword(BlogContext context)
        {
            // Grab this from saved storage if we have it.
            string pw = GetSavedPassword(context);
            if (!string.IsNullOrEmpty(pw))
                return pw;

            // Otherwise promt the user.
            using (WeblogPasswordForm f = new WeblogPasswordForm(context))
            {
                if (f.ShowDialog() == DialogResult.OK)
                {
                    if (f.SavePassword)
                    {
                        SavePassword(context, f.Password);
                    }
                    // The cache is keyed by account id, so it serves later calls for this account
                    // for as long as the process runs.
                    InMemoryPassword[context.PublishingContext.AccountId] = f.Password;
                    return f.Password;
                }
            }
            throw new OperationCanceledException();
        }

        /// <summary>
        /// A single static cache shared by every BlogContext.
        /// </summary>
        private static Dictionary<string, string> _memoryPassword = new Dictionary<string, string>();
        private static Dictionary<string, string> InMemoryPassword
        {
            get
            {
                return _memoryPassword;
            }
            set
            {
                _memoryPassword = value;
            }
        }

        private static readonly string PLUGIN_REG_PATH = @"Software\Microsoft\WordpressPlugin\";
        private static readonly byte[] CryptKey = new byte[] {0,0,0,0,0,0};

        private static void SavePassword(BlogContext context, string password)
        {
            Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\WordpressPlugin").Close();
            // The stored form is base64 of UTF-8 bytes that DPAPI protects for the current user
            // alone. GetSavedPassword undoes these steps in reverse order.
            password = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(password), CryptKey, DataProtectionScope.CurrentUser));
            // Saving, clearing and reading all use the same value name, built from PLUGIN_REG_PATH
            // plus the account id.
            Registry.CurrentUser.SetValue(PLUGIN_REG_PATH + context.PublishingContext.AccountId, password);
        }

        public static void ClearSavedPassword(BlogContext context)
        {
            InMemoryPassword.Remove(context.PublishingContext.AccountId);
            // Passing false means an account with nothing saved raises no error.
            Registry.CurrentUser.DeleteValue(PLUGIN_REG_PATH + context.PublishingContext.AccountId, false);
        }

        /// <summary>
        /// Get password from local storage.
        /// </summary>
        /// <returns>
        /// null if no saved password exists or if saved password 
        /// is corrupt.
        /// </returns>
        public static string GetSavedPassword(BlogContext context)
        {
            string savedPassword;
            // An empty cached entry is treated as absent, so lookup falls through to the registry.
            if (InMemoryPassword.TryGetValue(context.PublishingContext.AccountId, out savedPassword) && !string.IsNullOrEmpty(savedPassword))
                return savedPassword;

            savedPassword = Registry.CurrentUser.GetValue(PLUGIN_REG_PATH + context.PublishingContext.AccountId, null) as string;
            if (string.IsNullOrEmpty(savedPassword))
                return null;
            try
            {
                // Malformed base64 throws here and ends in the outer catch, which returns null.
                byte[] stored = Convert.FromBase64String(savedPassword);
                byte[] passwordBytes;
                try
                {
                    // If both scopes fail, the second CryptographicException reaches the outer
                    // catch and null is returned, which sends GetPassword to the prompt.
                    passwordBytes = ProtectedData.Unprotect(stored, CryptKey, DataProtectionScope.CurrentUser);
                }
                catch (CryptographicException)
                {
                    // A password saved when it was protected for the whole machine is still read,
                    // and saved again for the current user alone.
                    passwordBytes = ProtectedData.Unprotect(stored, CryptKey, DataProtectionScope.LocalMachine);
                    SavePassword(context, Encoding.UTF8.GetString(passwordBytes));
                }
                return Encoding.UTF8.GetString(passwordBytes);
            }
            catch (Exception)
            {
                // Source for decryption is hostile, don't trust input source
                return null;
            }
        }

        /// <summary>
        /// A missing node gives an empty string. A fault member without a name is therefore stored
        /// under the key "".
        /// </summary>
        public static string GetInnerTextSafe(XmlNode node)
        {
            return (node == null) ? string.Empty : node.InnerText;
        }
    }

    /// <summary>
    /// Holds and delivers xml rpc errors.
    /// </summary>
    public class XmlRpcException : Exception
    {
        /// <summary>
        /// Message and ErrorCode read the Data entries that SendRequest fills. A missing key or a
        /// non-string value yields null.
        /// </summary>
        public override string Message
        {
            get
            {
                return Data["faultString"] as string;
            }
        }

        public string ErrorCode
        {
            get
            {
                return Data["faultCode"] as string;
            }
        }
    }
}
