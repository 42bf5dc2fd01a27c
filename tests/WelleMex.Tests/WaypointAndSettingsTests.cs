/*
 * Checks waypoints added from the last ROV and boat positions, saving them through the save
 * dialog, the settings file written on every option change and read back by LoadPersistence, and
 * File → Close. Settings are kept as tag=value lines in a text file. Tests that change options set
 * them back afterwards because the program is shared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WelleMex.Tests
{
    public partial class WelleMexTests
    {
        /// <summary>
        /// Yields every control under c, depth first, each one before its own children.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control c) =>
            c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(Descendants(k)));

        [Fact]
        public void Waypoints_AddAtTheLastRovAndBoatPositionsThenClear()
        {
            app.Send("MAP-UPDATE,ROV,1.5,2.5,0,RED", "MAP-UPDATE,TOPSIDE,3.5,4.5,0,GREEN");
            var added = app.Ui(() =>
            {
                app.Item("clearWaypointsToolStripMenuItem").PerformClick();
                app.Item("addROVWaypointToolStripMenuItem").PerformClick();
                app.Item("addBoatWaypointToolStripMenuItem").PerformClick();
                // Copies are taken so the later clear cannot empty the lists being checked.
                return Tuple.Create(((List<string>)app.Field("waypoint_names")).ToList(), ((List<PointF>)app.Field("waypoint_lat_long")).ToList());
            });
            Assert.StartsWith("ROV-", added.Item1[0]);
            Assert.StartsWith("BOAT-", added.Item1[1]);
            // Each waypoint holds its position as (longitude, latitude).
            Assert.Equal(new[] { new PointF(2.5f, 1.5f), new PointF(4.5f, 3.5f) }, added.Item2);
            int left = app.Ui(() =>
            {
                app.Item("clearWaypointsToolStripMenuItem").PerformClick();
                return ((List<string>)app.Field("waypoint_names")).Count + ((List<PointF>)app.Field("waypoint_lat_long")).Count;
            });
            Assert.Equal(0, left);
        }

        [Fact]
        public void SaveWaypoints_WritesALatLonNameLineEach()
        {
            app.Send("MAP-UPDATE,ROV,1.25,2.75,0,RED");
            string name = app.Ui(() =>
            {
                app.Item("clearWaypointsToolStripMenuItem").PerformClick();
                app.Item("addROVWaypointToolStripMenuItem").PerformClick();
                return ((List<string>)app.Field("waypoint_names"))[0];
            });
            string path = Path.Combine(App.Root, "waypoints.txt");
            // BeginInvoke is used rather than a waiting UI call, because the save dialog is modal
            // and would block until it closes.
            app.Map.BeginInvoke((Action)(() => app.Item("saveWaypointsToolStripMenuItem").PerformClick()));
            Form dialog = null;
            // The dialog is found by its title among the open forms.
            App.Wait(() => (dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Save Waypoints")) != null, "the save dialog");
            app.Ui(() =>
            {
                // The file-name box is the combo box holding the default name that starts with
                // DVL_Waypoints_; the full path replaces that name.
                Descendants(dialog).OfType<ComboBox>().Single(c => c.Text.StartsWith("DVL_Waypoints_")).Text = path;
                Descendants(dialog).OfType<Button>().Single(b => b.Text == "Save").PerformClick();
            });
            // Waits for both the file and the dialog's closing, so the write has finished before
            // the file is read.
            App.Wait(() => File.Exists(path) && app.Ui(() => !dialog.Visible), "the saved file");
            // One line per waypoint: latitude and longitude to eight decimals, then the name.
            Assert.Equal(new[] { "1.25000000,2.75000000," + name }, File.ReadAllLines(path));
        }

        private static readonly string SettingsFile = Path.Combine(App.Data, "MivevikSonar", "WelleMexSettings");

        [Fact]
        public void Settings_AnOptionChangeIsSavedUnderItsTag()
        {
            string saved = app.Ui(() =>
            {
                app.Options.DotTrailsRadioButton.Checked = true;
                // The file is read right after the change, which shows it is saved at once.
                return File.ReadAllText(SettingsFile);
            });
            app.Ui(() => app.Options.LineTrailsRadioButton.Checked = true);
            Assert.Contains("DotTrails=true", saved);
            // Both radios of the trail group are written, the unchecked one as false.
            Assert.Contains("LineTrails=false", saved);
        }

        [Fact]
        public void Settings_LoadSetsTheControlsAndIgnoresAnOffScreenWindowPosition()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            // A comment line, three control tags, a zoom tile of 15 and a window position far off
            // screen.
            File.WriteAllText(SettingsFile, "# changed\nLineTrails=false\nNoTrails=true\nDecorateBlackPolygons=false\nZoomTile=15\nMapXY=-9000,-9000\n");
            var loaded = app.Ui(() =>
            {
                Point before = app.Map.Location;
                app.Call("LoadPersistence");
                var o = app.Options;
                // ZoomTiles.Value is a decimal, so 15 comes back as 15m; the off-screen position
                // must leave the window where it was.
                var state = Tuple.Create(o.NoTrailsRadioButton.Checked, o.DecorateBlackPolygonsCheckbox.Checked, o.ZoomTiles.Value, app.Map.Location == before);
                // The controls go back to line trails, black polygons on and zoom 18 for later
                // tests.
                o.LineTrailsRadioButton.Checked = o.DecorateBlackPolygonsCheckbox.Checked = true;
                o.ZoomTiles.Value = 18;
                return state;
            });
            Assert.Equal(Tuple.Create(true, false, 15m, true), loaded);
        }

        [Fact]
        public void FileClose_ClosesTheFormAndEndsTheListeningThread()
        {
            var listener = app.Ui(() => (Thread)app.Field("EthernetListener"));
            app.Ui(() => app.Item("closeToolStripMenuItem").PerformClick());
            // The UI thread must end within 10 seconds and the listening thread within 5.
            Assert.True(app.UiThread.Join(10000));
            Assert.True(listener.Join(5000));
            Assert.True(app.Map.IsDisposed);
        }
    }
}
