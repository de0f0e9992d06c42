/*
 * Shared test helpers. The assembly attribute runs all tests one after another, since they change
 * shared state such as the thread culture, registry keys, environment variables and the clipboard.
 * Dienst launches a Python process on a free loopback port and returns only once that port accepts
 * connections. Its static Feld and Rufe reach private instance fields and methods by reflection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts one of the repository's stand-ins (or another Python module) on a free port of
    /// 127.0.0.1 and ends it when disposed.
    /// </summary>
    public class Dienst : IDisposable
    {
        /// <summary>
        /// The repository root, used as the working directory for started processes.
        /// </summary>
        public static readonly string Wurzel = SucheWurzel();
        public int Port { get; }
        private readonly Process prozess;

        public Dienst(string argumente)
        {
            // Port 0 lets the system pick a free port; the listener is stopped so the Python
            // process can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // Every "{port}" in the arguments is replaced with the chosen port.
            prozess = Process.Start(new ProcessStartInfo("/usr/bin/python3", argumente.Replace("{port}", Port.ToString()))
            {
                UseShellExecute = false,
                WorkingDirectory = Wurzel
            });
            // Up to 100 attempts 100 ms apart, about 10 seconds, before giving up.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    // A successful connection means the service is listening; the probe connection
                    // is closed at once.
                    using (new TcpClient("127.0.0.1", Port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("Dienst nicht erreichbar: " + argumente);
        }

        public void Dispose()
        {
            // The process is killed only if it is still running.
            if (!prozess.HasExited) prozess.Kill();
            prozess.Dispose();
        }

        private static string SucheWurzel()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs"))) dir = dir.Parent;
            return dir.FullName;
        }

        public static T Feld<T>(object objekt, string name) =>
            (T)objekt.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objekt);

        public static object Rufe(object objekt, string methode, params object[] argumente) =>
            objekt.GetType().GetMethod(methode, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(objekt, argumente);
    }
}
