// Stand-in for the old Twitter timeline service, not the real one: an HTTP proxy on 127.0.0.1 that
// answers only GET http://twitter.com/statuses/user_timeline/NAME.xml, from FOLDER/NAME.txt (one
// status a line, newest first), and 404 for a user with no file.
// Usage: mono twitter.exe PORT FOLDER; point clients at it with http_proxy=http://127.0.0.1:PORT
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;

static class TwitterProxy
{
    static void Main(string[] args)
    {
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        while (true)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string requestLine = reader.ReadLine() ?? "";
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                Match match = Regex.Match(requestLine, @"^GET http://twitter\.com/statuses/user_timeline/(\w+)\.xml ");
                string file = match.Success ? Path.Combine(args[1], match.Groups[1].Value + ".txt") : null;
                string status = "404 Not Found";
                var body = new StringBuilder();
                if (file != null && File.Exists(file))
                {
                    status = "200 OK";
                    body.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<statuses>\n");
                    foreach (string text in File.ReadAllLines(file))
                        body.Append("<status><text>").Append(SecurityElement.Escape(text)).Append("</text></status>\n");
                    body.Append("</statuses>\n");
                }
                byte[] content = Encoding.UTF8.GetBytes(body.ToString());
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/xml; charset=utf-8\r\nContent-Length: "
                    + content.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(content, 0, content.Length);
            }
        }
    }
}
