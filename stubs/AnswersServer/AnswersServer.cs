// Stand-in for the answers server that the free-response screen (FreeResponseManager) sends its form
// to: addAnswers.php took the player's name, student ID, email, level and three questions and answers.
// This small replacement serves POST /addAnswers.php on 127.0.0.1 with the framework's HttpListener,
// appends each submission as one line of JSON to a file and answers with what it stored; any other
// path gets 404.
// Start it with a port and a file, then point the manager's serverURL at it:
//   dotnet run --project stubs/AnswersServer -- 8888 answers.jsonl
//   serverURL = http://127.0.0.1:8888/addAnswers.php
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public sealed class AnswersServer : IDisposable
{
    /// <summary>The form fields the manager sends, in the order they are stored.</summary>
    public static readonly string[] Fields = { "name", "stid", "email", "levelid", "quest1", "quest2", "quest3", "answer1", "answer2", "answer3" };

    private readonly HttpListener listener = new HttpListener();
    private readonly string file;
    // Held while a request is answered, so Stop lets the one in hand finish.
    private readonly object handling = new object();
    private readonly Task serving;

    private AnswersServer(int port, string file)
    {
        this.file = file;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        serving = Task.Run(Serve);
    }

    /// <summary>Serves on 127.0.0.1 at the port, storing submissions in the file, until stopped.</summary>
    public static AnswersServer Start(int port, string file)
    {
        return new AnswersServer(port, file);
    }

    public void Stop()
    {
        lock (handling)
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
        }
        serving.Wait();
        listener.Close();
    }

    public void Dispose()
    {
        Stop();
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return;
            }
            lock (handling)
            {
                try
                {
                    Handle(context);
                }
                catch (Exception e) when (e is IOException || e is HttpListenerException)
                {
                    Console.Error.WriteLine("Answers server: " + e.Message);
                }
            }
        }
    }

    private void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        int status = 200;
        string reply;
        if (request.Url.AbsolutePath != "/addAnswers.php")
        {
            status = 404;
            reply = "Not found: " + request.Url.AbsolutePath;
        }
        else
        {
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding))
            {
                body = reader.ReadToEnd();
            }
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            Dictionary<string, string> submission = new Dictionary<string, string>();
            foreach (string field in Fields)
            {
                submission[field] = form[field] ?? "";
            }
            File.AppendAllText(file, JsonSerializer.Serialize(submission) + "\n");
            reply = "Stored the answers of " + submission["name"] + " (" + submission["stid"] + ", " + submission["email"] + ") for level " + submission["levelid"];
        }
        byte[] bytes = Encoding.UTF8.GetBytes(reply);
        context.Response.StatusCode = status;
        context.Response.ContentType = "text/plain; charset=utf-8";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    public static int Main(string[] args)
    {
        int port;
        if (args.Length != 2 || !int.TryParse(args[0], out port))
        {
            Console.Error.WriteLine("usage: AnswersServer <port> <file>");
            return 2;
        }
        using (ManualResetEventSlim stopping = new ManualResetEventSlim())
        using (AnswersServer server = Start(port, args[1]))
        {
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopping.Set();
            };
            Console.WriteLine("Answers server on http://127.0.0.1:" + port + "/addAnswers.php, storing to " + Path.GetFullPath(args[1]) + " (Ctrl+C stops it)");
            stopping.Wait();
        }
        return 0;
    }
}
