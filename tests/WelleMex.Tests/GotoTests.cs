/*
 * Drives the map's go-to menus on the UI thread and checks where the map centre lands. MAP-UPDATE
 * datagrams carry latitude then longitude, but the centre is a PointF with longitude as X and
 * latitude as Y, so a datagram of 10.5,20.5 comes back as (20.5, 10.5). The known-point and
 * waypoint menus are rebuilt through their build methods before an entry is clicked by its text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WelleMex.Tests
{
    public partial class WelleMexTests
    {
        /// <summary>
        /// Casts the item to a menu and clicks the one drop-down entry with exactly that text;
        /// Single throws if the entry is missing or appears twice.
        /// </summary>
        private static void Click(ToolStripItem menu, string text) =>
            ((ToolStripMenuItem)menu).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == text).PerformClick();

        [Fact]
        public void GotoRovAndBoatPosition_CentreOnTheirLastPositions()
        {
            app.Send("MAP-UPDATE,ROV,10.5,20.5,0,RED", "MAP-UPDATE,TOPSIDE,12.5,22.5,0,GREEN", "MAP-UPDATE,ROV,11.5,21.5,0,RED");
            // Only the last ROV datagram counts: 11.5,21.5 overtakes the earlier 10.5,20.5, and
            // the TOPSIDE report sent between them feeds the boat entry instead.
            Assert.Equal(new PointF(21.5f, 11.5f), app.Ui(() => { app.Item("rOVPositionToolStripMenuItem").PerformClick(); return app.Center; }));
            Assert.Equal(new PointF(22.5f, 12.5f), app.Ui(() => { app.Item("boatPositionToolStripMenuItem").PerformClick(); return app.Center; }));
        }

        [Fact]
        public void GotoKnownPoint_CentresOnThePointNamed()
        {
            PointF centre = app.Ui(() =>
            {
                app.Call("KnownPointsMenuBuild");
                Click(app.Item("knownPointsToolStripMenuItem"), "Pier");
                return app.Center;
            });
            Assert.Equal(new PointF(-70.25f, -33.5f), centre);
        }

        [Fact]
        public void GotoWaypoint_CentresOnTheWaypointNamed()
        {
            app.Send("MAP-UPDATE,ROV,5.25,6.75,0,RED");
            PointF centre = app.Ui(() =>
            {
                app.Item("addROVWaypointToolStripMenuItem").PerformClick();
                string name = ((List<string>)app.Field("waypoint_names")).Last();
                // The centre is moved away first, since the waypoint lies on the last ROV position
                // and the map may already be showing it.
                app.Call("SetMapCenter", new PointF(0, 0));
                app.Call("WaypointsMenuBuild");
                Click(app.Item("waypointsToolStripMenuItem"), name);
                return app.Center;
            });
            Assert.Equal(new PointF(6.75f, 5.25f), centre);
        }

        [Fact]
        public void GotoOrigin_WhenThereAreNoKnownPointsOrWaypoints()
        {
            var centres = app.Ui(() =>
            {
                object features = app.Field("FeatureList");
                // An empty instance of FeatureList's own type stands in while both menus are
                // built, so each comes out with only its "(Origin)" entry; the real list is put
                // back once the menus exist.
                app.SetField("FeatureList", Activator.CreateInstance(features.GetType()));
                app.Item("clearWaypointsToolStripMenuItem").PerformClick();
                app.Call("KnownPointsMenuBuild");
                app.Call("WaypointsMenuBuild");
                app.SetField("FeatureList", features);
                // Each click starts from (5,5), so ending at PointF.Empty proves the click itself
                // moved the centre to 0,0.
                app.Call("SetMapCenter", new PointF(5, 5));
                Click(app.Item("knownPointsToolStripMenuItem"), "(Origin)");
                PointF known = app.Center;
                app.Call("SetMapCenter", new PointF(5, 5));
                Click(app.Item("waypointsToolStripMenuItem"), "(Origin)");
                return new[] { known, app.Center };
            });
            Assert.Equal(new[] { PointF.Empty, PointF.Empty }, centres);
        }
    }
}
