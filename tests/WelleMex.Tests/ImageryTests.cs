/*
 * Checks the map's background imagery: fetched imagery, tiles saved by the options window's cache
 * button, and tiles drawn back from that cache. Background checks share one helper, which arms the
 * radio from a no-imagery state and then polls a pixel of the picture box's BackgroundImage until
 * the program's own repaint shows the expected colour. Cache tiles are PNG files named with '~'
 * between a sign-prefixed latitude times a million, a longitude in the same form, and the zoom.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WelleMex.Tests
{
    public partial class WelleMexTests
    {
        private static readonly string CacheFolder = Path.Combine(App.Desktop, "DVLMapImageCache");

        /// <summary>Draws the map at the centre with no imagery, checks the radio, and waits for the program's own repaint
        /// to show the colour at a quarter of the map's width and height in its background.</summary>
        private void ChooseBackgroundAndWaitFor(RadioButton radio, PointF centre, Color colour)
        {
            // Trails left by earlier tests are cleared so nothing drawn over the map hides the
            // sampled pixel.
            EraseAll();
            app.Ui(() =>
            {
                // Passing through no imagery first makes checking the wanted radio a real change
                // of state, even if that radio was already chosen.
                app.Options.noImageryRadio.Checked = true;
                app.Call("SetZoom", 1f);
                app.Call("SetMapCenter", centre);
                app.Drawn();
                radio.Checked = true;
            });
            var box = app.Ui(() => (PictureBox)app.Field("MapPicturebox"));
            try
            {
                // The sampled pixel sits at a quarter of the box's width and height, away from the
                // centre.
                App.Wait(() => app.Ui(() => ((Bitmap)box.BackgroundImage).GetPixel(box.Width / 4, box.Height / 4).ToArgb() == colour.ToArgb()), "the background");
            }
            finally
            {
                // No imagery is restored even when the wait fails, so later tests draw without a
                // background.
                app.Ui(() => app.Options.noImageryRadio.Checked = true);
            }
        }

        [Fact]
        public void FetchSatellite_ShowsTheServedImageOnceTheRadioIsChosen()
        {
            ChooseBackgroundAndWaitFor(app.Options.fetchImageryRadio, new PointF(-122.3321f, 47.6062f), Color.DarkOliveGreen);
        }

        [Fact]
        public void CacheAtCurrentView_SavesATileFileForEachTileWithTheNameItsCentreGives()
        {
            app.Ui(() =>
            {
                app.Options.HorTiles.Value = 2;
                app.Options.VertTiles.Value = 1;
                app.Options.ZoomTiles.Value = 18;
                app.Call("SetMapCenter", new PointF(-122.3321f, 47.6062f));
                ((Button)App.Of(app.Options, "CacheButton")).PerformClick();
                // HorTiles goes back to 1 after the click so later tests see the option at 1.
                app.Options.HorTiles.Value = 1;
            });
            // Splitting on '~' gives "tile", the latitude, the longitude and "18.PNG"; the pattern
            // keeps only zoom-18 tiles near longitude -122.
            var tiles = Directory.GetFiles(CacheFolder, "tile~*~-122*~18.PNG").Select(f => Path.GetFileName(f).Split('~')).ToList();
            Assert.Equal(2, tiles.Count);
            // Both tiles share the centre latitude of 47.6062, written as +4760620 followed by one
            // more digit.
            Assert.All(tiles, t => Assert.Matches(@"^\+4760620\d$", t[1]));
            // This comes to about 0.00165 degrees at zoom 18; the two tile centres are expected
            // that far west and east of the map centre.
            double halfTile = 163840.0 / 360.0 / (1 << 18) * 1.9 / 2;
            var longitudes = tiles.Select(t => double.Parse(t[2]) / 1e6).OrderBy(x => x).ToList();
            Assert.InRange(longitudes[0] - (-122.3321 - halfTile), -2e-6, 2e-6);
            Assert.InRange(longitudes[1] - (-122.3321 + halfTile), -2e-6, 2e-6);
            // Every cached tile must be 1280 by 1280 pixels.
            Assert.All(tiles.Select(t => Path.Combine(CacheFolder, string.Join("~", t))), f => Assert.Equal(new Size(1280, 1280), Image.FromFile(f).Size));
        }

        [Fact]
        public void UseCache_DrawsTheBackgroundFromTheCachedTiles()
        {
            Directory.CreateDirectory(CacheFolder);
            using (var tile = new Bitmap(1280, 1280))
            {
                using (Graphics g = Graphics.FromImage(tile)) g.Clear(Color.Purple);
                // The name gives latitude 10.5, longitude 20.5 and zoom 17, so the tile is centred
                // on the point the helper centres the map on.
                tile.Save(Path.Combine(CacheFolder, "tile~+10500000~+20500000~17.PNG"), ImageFormat.Png);
            }
            ChooseBackgroundAndWaitFor(app.Options.useCacheRadio, new PointF(20.5f, 10.5f), Color.Purple);
        }
    }
}
