/*
 * Provides the HTTP endpoints the upload tests talk to. DmServerFixture starts a DmServer on a
 * loopback port, using fixed credentials and the definitions read from definitions.json in the
 * output folder. ScriptedServer replies to successive requests with a given list of status codes.
 * Both pick their port through FreePort. Test parallelization is disabled for the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DM.API;
using DMServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DmUpload.Tests
{
    /// <summary>The DM stand-in on a free loopback port, with the definitions it ships.</summary>
    public sealed class DmServerFixture : IDisposable
    {
        public const string User = "admin";
        public const string Password = "secret";
        public readonly string BaseUrl = "http://127.0.0.1:" + FreePort() + "/dm/";
        public readonly DmServer Server;

        public DmServerFixture()
        {
            var definitions = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "definitions.json"));
            Server = new DmServer(BaseUrl, User, Password, definitions);
            Server.Start();
        }

        /// <summary>
        /// The default password is the one the server was started with, and any other value gives
        /// credentials that differ from the server's. Retries are limited to one, with a 10 ms
        /// delay.
        /// </summary>
        public ServerConfiguration Configuration(string password = Password)
        {
            return new ServerConfiguration { BaseUrl = BaseUrl, Username = User, Password = password, RetryCount = 1, RetryDelayMs = 10 };
        }

        public void Dispose()
        {
            Server.Dispose();
        }

        public static int FreePort()
        {
            // Port 0 lets the OS choose an unused port, which is read from the bound endpoint
            // before the listener is released.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>A server that answers each request with the next status of its script.</summary>
    public sealed class ScriptedServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public readonly string BaseUrl = "http://127.0.0.1:" + DmServerFixture.FreePort() + "/";
        public int Requests;

        public ScriptedServer(params int[] statuses)
        {
            var script = new Queue<int>(statuses);
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            // The background thread answers exactly as many requests as there are statuses, in
            // order, then exits; for example, statuses 500, 200 fail the first call and succeed
            // the second.
            new Thread(() =>
            {
                while (script.Count > 0)
                {
                    var context = _listener.GetContext();
                    // Requests is incremented with Interlocked because tests read it from their
                    // own thread.
                    Interlocked.Increment(ref Requests);
                    context.Response.StatusCode = script.Dequeue();
                    context.Response.ContentType = "application/json";
                    // Every reply carries the same JSON body, whatever the status code.
                    var body = System.Text.Encoding.UTF8.GetBytes("{\"version\":\"3.1.0\"}");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
