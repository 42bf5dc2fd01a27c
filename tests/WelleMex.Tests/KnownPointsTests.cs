/*
 * Checks that the known features file fills the map's named points and its four coloured polygon
 * lists, and what LoadFeatures reports for a bad line, a comment-only file and a missing file. The
 * helper moves the real file aside, loads a one-line file in its place on the UI thread, and
 * restores the original whatever happens.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace WelleMex.Tests
{
    public partial class WelleMexTests
    {
        [Fact]
        public void KnownPoints_FileFillsThePointAndPolygonLists()
        {
            // Maps each feature's Text to its Location, with longitude as X.
            var points = app.Ui(() => ((IEnumerable)app.Field("FeatureList")).Cast<object>()
                .ToDictionary(f => (string)App.Of(f, "Text"), f => (PointF)App.Of(f, "Location")));
            var polygons = app.Ui(() => new[] { "blackPolygons", "whitePolygons", "bluePolygons", "orangePolygons" }
                .Select(n => (List<List<PointF>>)app.Field(n)).ToList());
            Assert.Equal(new PointF(-122.3321f, 47.6062f), points["Dock A"]);
            Assert.Equal(new PointF(-70.25f, -33.5f), points["Pier"]);
            Assert.Equal(new[] { 1, 1, 1, 1 }, polygons.Select(p => p.Count));
            // The black polygon closes by repeating its first point.
            Assert.Equal(new[] { new PointF(10, 10), new PointF(11, 10), new PointF(11, 11), new PointF(10, 10) }, polygons[0][0]);
            Assert.Equal(new[] { new PointF(-40, -40), new PointF(-41, -40) }, polygons[3][0]);
        }

        /// <summary>Loads a Known Points.txt of the given text (none where null) through LoadFeatures.</summary>
        private string LoadFeatures(string text)
        {
            // The fixture's own file is moved aside rather than overwritten, so the finally block
            // can bring it back intact.
            File.Move(App.KnownPointsFile, App.KnownPointsFile + ".kept");
            try
            {
                // With null no file is written, which gives the open error; File.Delete below does
                // not throw when the file is absent.
                if (text != null) File.WriteAllText(App.KnownPointsFile, text + "\n");
                return app.Ui(() => app.Map.LoadFeatures());
            }
            finally
            {
                File.Delete(App.KnownPointsFile);
                File.Move(App.KnownPointsFile + ".kept", App.KnownPointsFile);
            }
        }

        /// <summary>
        /// A point line with a fourth field, a POLYGON line and a non-numeric longitude each make
        /// the whole load fail.
        /// </summary>
        [Theory]
        [InlineData("47.1,-122.2,Name,Extra")]
        [InlineData("POLYGON,GREEN,1,1,2,2")]
        [InlineData("47.1,west,Name")]
        public void KnownPoints_BadLineGivesTheParsingError(string line)
        {
            Assert.StartsWith("Error parsing maps known features file.", LoadFeatures(line));
        }

        [Fact]
        public void KnownPoints_IndentedCommentIsSkipped()
        {
            // Whitespace before the hash still marks a comment, so zero features are loaded.
            Assert.Equal("Maps known features successfully loaded = 0", LoadFeatures(" \t# an indented comment"));
        }

        [Fact]
        public void KnownPoints_MissingFileGivesTheOpenError()
        {
            Assert.StartsWith("Could not open maps known features file", LoadFeatures(null));
        }
    }
}
