using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit.Abstractions;
using Xunit.Sdk;
using MapForm = global::WelleMex.WelleMex;

namespace WelleMex.Tests
{
    /// <summary>
    /// The one running WelleMex, started through Program.Main as a user starts it, with the Desktop
    /// and data folders pointed at a temporary folder that holds the tests' Known Points.txt, and
    /// MapServerUrl pointed at the static-map stand-in, started here on 127.0.0.1.
    /// </summary>
    public sealed class App
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "WelleMexTests-" + Guid.NewGuid().ToString("N"));
        public static readonly string Desktop = Path.Combine(Root, "Desktop");
        public static readonly string Data = Path.Combine(Root, "Data");
        public static readonly string KnownPointsFile = Path.Combine(Desktop, "Known Points.txt");
        public const string KnownPoints =
            "# test points\n" +
            "47.6062,-122.3321,Dock A\n" +
            "-33,30,-70,15,Pier\n" +
            "POLYGON,BLACK,10,10,10,11,11,11,10,10\n" +
            "POLYGON,WHITE,20,20,20,21\n" +
            "POLYGON,BLUE,30,30,30,31,31,31\n" +
            "POLYGON,ORANGE,-40,-40,-40,-41\n";

        public readonly MapForm Map;
        public readonly OptionsScreen Options;
        public readonly Thread UiThread;

        public App()
        {
            Directory.CreateDirectory(Desktop);
            Directory.CreateDirectory(Data);
            File.WriteAllText(KnownPointsFile, KnownPoints);
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Desktop);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Data);
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string port = ((IPEndPoint)free.LocalEndpoint).Port.ToString();
            free.Stop();
            new Thread(() => Assembly.Load("StaticMapServer").EntryPoint.Invoke(null, new object[] { new[] { port } })) { IsBackground = true }.Start();
            var settings = (ApplicationSettingsBase)typeof(MapForm).Assembly.GetType("WelleMex.Properties.Settings").GetProperty("Default").GetValue(null);
            settings["MapServerUrl"] = "http://127.0.0.1:" + port + "/staticmap";
            UiThread = new Thread(() => typeof(MapForm).Assembly.EntryPoint.Invoke(null, null));
            UiThread.SetApartmentState(ApartmentState.STA);
            UiThread.IsBackground = true;
            UiThread.Start();
            Wait(() => Application.OpenForms.OfType<OptionsScreen>().Any(f => f.Visible), "the options window");
            Map = Application.OpenForms.OfType<MapForm>().Single();
            Options = Application.OpenForms.OfType<OptionsScreen>().Single();
        }

        public static void Wait(Func<bool> done, string what)
        {
            DateTime until = DateTime.Now.AddSeconds(20);
            while (!done())
            {
                if (DateTime.Now > until) throw new TimeoutException("waited for " + what);
                Thread.Sleep(50);
            }
        }

        public void Ui(Action action) => Map.Invoke(action);

        public T Ui<T>(Func<T> func) => (T)Map.Invoke(func);

        public object Field(string name) => Of(Map, name);

        public void SetField(string name, object value) => Set(Map, name, value);

        /// <summary>Calls a private method of the map form; the caller is on the UI thread.</summary>
        public object Call(string name, params object[] args) =>
            typeof(MapForm).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(Map, args);

        public ToolStripItem Item(string name) => (ToolStripItem)Field(name);

        public PointF Center => (PointF)Field("centerMap");

        public Point ToMap(PointF latLong) => (Point)Call("LatLongToMap", latLong);

        public Bitmap Drawn()
        {
            Call("DrawMap");
            return (Bitmap)((PictureBox)Field("MapPicturebox")).Image;
        }

        public static object Of(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        public static void Set(object o, string name, object value) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);

        /// <summary>A private static field of Mono's X11 driver, such as its Clipboard or FocusWindow.</summary>
        public static object X11(string name) =>
            typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

        /// <summary>Each trail as (tag, its data); a datum is read with Of(datum, "Location") and the like.</summary>
        public List<KeyValuePair<string, List<object>>> Trails() => Ui(() =>
            ((IEnumerable)Field("Trails")).Cast<IEnumerable>()
                .Select(t => t.Cast<object>().ToList())
                .Select(t => new KeyValuePair<string, List<object>>((string)Of(t[0], "Tag"), t)).ToList());

        /// <summary>Sends the datagrams to the program's port, then a last one of its own tag, and waits until that one is in.</summary>
        public void Send(params string[] datagrams)
        {
            string sentinel = "END" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (var udp = new UdpClient())
            {
                foreach (string d in datagrams.Concat(new[] { "MAP-UPDATE," + sentinel + ",1.0,1.0,0,RED" }))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(d);
                    udp.Send(bytes, bytes.Length, "127.0.0.1", 65001);
                }
            }
            Wait(() => Trails().Any(t => t.Key == sentinel), "the datagrams");
        }
    }

    /// <summary>Runs File → Close last, since it ends the one running program, and only then the tests named AfterClose.</summary>
    public sealed class CloseLast : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase =>
            testCases.OrderBy(t => t.TestMethod.Method.Name.StartsWith("FileClose") ? 1 : t.TestMethod.Method.Name.StartsWith("AfterClose") ? 2 : 0);
    }
}
