/*
 * Declares the test class with its shared fixture and checks startup and a second start. One App
 * instance serves every test in the class, so each test leaves the program's trails, zoom, options
 * and files the way later tests expect them. The second-start test holds the data port with a
 * socket of its own and expects a new WelleMex process to quit once its message is answered.
 */
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WelleMex.Tests
{
    [TestCaseOrderer("WelleMex.Tests.CloseLast", "WelleMex.Tests")]
    public partial class WelleMexTests : IClassFixture<App>
    {
        /// <summary>
        /// The running program under test, shared by every test through IClassFixture.
        /// </summary>
        private readonly App app;

        public WelleMexTests(App app)
        {
            this.app = app;
        }

        [Fact]
        public void Start_OpensMapAndOptionsWindowsAndLoadsKnownPoints()
        {
            // Startup opens both windows and loads the two known points in file order.
            Assert.Equal("WelleMex Display", app.Ui(() => app.Map.Text));
            Assert.True(app.Ui(() => app.Map.Visible && app.Options.Visible));
            var features = app.Ui(() => ((System.Collections.IEnumerable)app.Field("FeatureList")).Cast<object>()
                .Select(f => (string)App.Of(f, "Text")).ToList());
            Assert.Equal(new[] { "Dock A", "Pier" }, features);
        }

        /// <summary>Once File → Close has ended the test's program and its socket is closed, a socket that does not
        /// share the port holds it, and a second WelleMex is started: after its message is answered it must end.</summary>
        [Fact]
        public void AfterClose_StartWithThePortHeldElsewhereEndsAfterItsMessage()
        {
            ((Socket)app.Field("DataSocket")).Close();
            using (var holder = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                // With ReuseAddress off, the holder takes port 65001 alone, so the new program
                // cannot bind it.
                holder.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, false);
                holder.Bind(new IPEndPoint(IPAddress.Any, 65001));
                // The second program runs the same assembly under mono as a separate process.
                var second = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(global::WelleMex.WelleMex).Assembly.Location + "\"") { UseShellExecute = false });
                try
                {
                    // Up to 40 rounds of half a second, about 20 seconds in all, pressing Return
                    // each time to answer any message box that is up.
                    for (int i = 0; i < 40 && !second.HasExited; i++)
                    {
                        Thread.Sleep(500);
                        Process.Start(new ProcessStartInfo("xdotool", "key Return") { UseShellExecute = false }).WaitForExit();
                    }
                    Assert.True(second.HasExited);
                }
                finally
                {
                    // A program still running after the wait is killed so it does not outlive the
                    // test.
                    if (!second.HasExited) second.Kill();
                }
            }
        }
    }
}
