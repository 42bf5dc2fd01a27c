/*
 * Sends MAP-UPDATE datagrams to the running program and checks the trails it keeps for each tag. A
 * datagram holds the header, tag, latitude, longitude, heading and colour name; each stored point
 * keeps longitude as X and latitude as Y, along with the heading and colour. Some tests also draw
 * the map to see how the trail style and keep-ROV-in-view change the picture.
 */
using System.Drawing;
using System.Linq;
using Xunit;

namespace WelleMex.Tests
{
    public partial class WelleMexTests
    {
        /// <summary>
        /// Clears every trail through the Erase All menu so a test starts from an empty map.
        /// </summary>
        private void EraseAll() => app.Ui(() => app.Item("eraseAllToolStripMenuItem").PerformClick());

        [Fact]
        public void Udp_EachTagGetsOneTrailWithTheRovKeptLast()
        {
            EraseAll();
            // TOPSIDE is sent first and SEC last, yet the ROV trail must still come last in the
            // list.
            app.Send("MAP-UPDATE,TOPSIDE,3.0,4.0,0,GREEN", "MAP-UPDATE,ROV,1.0,2.0,45,RED", "MAP-UPDATE,ROV,1.5,2.5,90,RED", "MAP-UPDATE,SEC,5.0,6.0,0,BLUE");
            var trails = app.Trails();
            // No tag may own more than one trail.
            Assert.Equal(trails.Count, trails.Select(t => t.Key).Distinct().Count());
            Assert.Contains(trails, t => t.Key == "SEC");
            Assert.Single(trails.Single(t => t.Key == "TOPSIDE").Value);
            Assert.Equal("ROV", trails.Last().Key);
            var rov = trails.Last().Value;
            Assert.Equal(2, rov.Count);
            // The second ROV point holds 1.5,2.5 as (2.5, 1.5), with its heading of 90.
            Assert.Equal(new PointF(2.5f, 1.5f), App.Of(rov[1], "Location"));
            Assert.Equal(90f, App.Of(rov[1], "Heading"));
        }

        /// <summary>
        /// Each of these is rejected: a wrong header, only five fields, a non-numeric heading,
        /// latitude 85.5 and longitude -180.5.
        /// </summary>
        [Theory]
        [InlineData("MAP-UPDATX,BAD,1.0,2.0,0,RED")]
        [InlineData("MAP-UPDATE,BAD,1.0,2.0,0")]
        [InlineData("MAP-UPDATE,BAD,1.0,2.0,north,RED")]
        [InlineData("MAP-UPDATE,BAD,85.5,2.0,0,RED")]
        [InlineData("MAP-UPDATE,BAD,1.0,-180.5,0,RED")]
        public void Udp_MalformedOrOutOfRangeDatagramIsIgnored(string datagram)
        {
            app.Send(datagram);
            Assert.DoesNotContain(app.Trails(), t => t.Key == "BAD");
        }

        [Fact]
        public void Udp_DegreeMinutePositionGivesSignedDegrees()
        {
            // 4730.000.N is 47 degrees plus 30/60, giving 47.5; W and S make the value negative,
            // so 12215.000.W gives -122.25 and 3345.000.S gives -33.75.
            app.Send("MAP-UPDATE,DDM,4730.000.N,12215.000.W,0,RED", "MAP-UPDATE,DDM,3345.000.S,15145.000.E,0,RED");
            var ddm = app.Trails().Single(t => t.Key == "DDM").Value;
            // The first of the two points sent is next to last in the trail.
            Assert.Equal(new PointF(-122.25f, 47.5f), App.Of(ddm[ddm.Count - 2], "Location"));
            Assert.Equal(new PointF(151.75f, -33.75f), App.Of(ddm.Last(), "Location"));
        }

        [Fact]
        public void Udp_ColourNameMapsThroughColorMap()
        {
            app.Send("MAP-UPDATE,C1,1.0,1.0,0,blue", "MAP-UPDATE,C2,1.0,1.0,0,GREY", "MAP-UPDATE,C3,1.0,1.0,0,PLAID");
            var trails = app.Trails();
            // Lower-case "blue" still maps to Blue, GREY maps to Gray, and an unknown name falls
            // back to Black.
            Assert.Equal(new[] { Color.Blue, Color.Gray, Color.Black },
                new[] { "C1", "C2", "C3" }.Select(tag => (Color)App.Of(trails.Single(t => t.Key == tag).Value.Last(), "Color")));
        }

        [Fact]
        public void TrailStyle_LineDotOrNoneChangesWhatIsDrawn()
        {
            EraseAll();
            // Two points 0.002 degrees of longitude apart at latitude 20; the centre is set
            // between them below.
            app.Send("MAP-UPDATE,TRL,20.0,30.0,0,VIOLET", "MAP-UPDATE,TRL,20.0,30.002,0,VIOLET");
            int violet = Color.Violet.ToArgb();
            var drawn = app.Ui(() => new[] { app.Options.LineTrailsRadioButton, app.Options.DotTrailsRadioButton, app.Options.NoTrailsRadioButton }.Select(style =>
            {
                style.Checked = true;
                app.Call("SetMapCenter", new PointF(30.001f, 20));
                Bitmap map = app.Drawn();
                Point p0 = app.ToMap(new PointF(30, 20)), p1 = app.ToMap(new PointF(30.002f, 20));
                // The line is looked for along the row through both points, leaving out 20 pixels
                // at each end so a dot cannot count.
                bool line = Enumerable.Range(p0.X + 20, p1.X - p0.X - 40).Any(x => map.GetPixel(x, p0.Y).ToArgb() == violet);
                // A dot is looked for 3 pixels above the first point, across 7 columns.
                bool dot = Enumerable.Range(-3, 7).Any(d => map.GetPixel(p0.X + d, p0.Y - 3).ToArgb() == violet);
                return line + "/" + dot;
            }).ToArray());
            // Line trails are restored for later tests.
            app.Ui(() => app.Options.LineTrailsRadioButton.Checked = true);
            Assert.Equal(new[] { "True/False", "False/True", "False/False" }, drawn);
        }

        [Fact]
        public void KeepRovInView_MovesTheCentreToAFarRovOnlyWhenOn()
        {
            app.Send("MAP-UPDATE,ROV,-30.5,60.5,0,RED");
            var centres = app.Ui(() => new[] { false, true }.Select(on =>
            {
                // Drawing moves the centre to the far ROV only when the option is on; with it off,
                // the centre stays at 0,0.
                app.Options.AlwaysViewROVCheckbox.Checked = on;
                app.Call("SetMapCenter", new PointF(0, 0));
                app.Drawn();
                return app.Center;
            }).ToArray());
            Assert.Equal(new[] { PointF.Empty, new PointF(60.5f, -30.5f) }, centres);
        }

        [Fact]
        public void EraseAll_RemovesEveryTrail()
        {
            app.Send("MAP-UPDATE,ROV,1.0,2.0,0,RED");
            EraseAll();
            Assert.Empty(app.Trails());
        }
    }
}
