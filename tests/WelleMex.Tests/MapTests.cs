/*
 * Exercises the map view on the UI thread: dragging the centre, wheel zoom and its limits, the
 * inverse of the lat-long to pixel mapping, degree formatting, known-point marks, the options
 * window toggle and copying the map to the clipboard. Pixel positions come from app.ToMap and
 * drawings from app.Drawn. Tests that change the zoom put it back to 1, because the program is
 * shared with the other tests.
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
        [Fact]
        public void Drag_MovesTheCentreByTheDraggedAmount()
        {
            EraseAll();
            Point moved = app.Ui(() =>
            {
                var box = (PictureBox)app.Field("MapPicturebox");
                app.Call("SetMapCenter", new PointF(10, 50));
                PointF before = app.Center;
                // Down at (300,300) and up at (340,270) drag the pointer by +40,-30; the two moves
                // pass through a midpoint the way a real drag does.
                app.Call("Picture_MouseDown", box, new MouseEventArgs(MouseButtons.Left, 1, 300, 300, 0));
                app.Call("Picture_MouseMove", box, new MouseEventArgs(MouseButtons.Left, 0, 320, 280, 0));
                app.Call("Picture_MouseMove", box, new MouseEventArgs(MouseButtons.Left, 0, 340, 270, 0));
                app.Call("Picture_MouseUp", box, new MouseEventArgs(MouseButtons.Left, 1, 340, 270, 0));
                Point p = app.ToMap(before);
                // This is the old centre's offset from the box's centre; it must follow the
                // pointer by about (40, -30), allowing one pixel for rounding.
                return new Point(p.X - box.Width / 2, p.Y - box.Height / 2);
            });
            Assert.InRange(moved.X, 39, 41);
            Assert.InRange(moved.Y, -31, -29);
        }

        [Fact]
        public void Wheel_ZoomsByATenthAndClampsTheZoom()
        {
            // Each case pairs a starting zoom with a wheel delta.
            var zooms = app.Ui(() => new[] { Tuple.Create(1f, 120), Tuple.Create(1f, -120), Tuple.Create(19.5f, 120), Tuple.Create(0.051f, -120) }.Select(c =>
            {
                app.Call("SetZoom", c.Item1);
                app.Call("MapPicturebox_MouseWheel", app.Field("MapPicturebox"), new MouseEventArgs(MouseButtons.None, 0, 0, 0, c.Item2));
                return (float)app.Field("map_window_zoom_factor");
            }).ToArray());
            app.Ui(() => app.Call("SetZoom", 1f));
            // From 1, one step up gives 1.1 and one step down gives 1/1.1; 19.5 × 1.1 = 21.45 is
            // held at 20, and 0.051 / 1.1 ≈ 0.0464 is held at 0.05.
            Assert.Equal(new[] { 1.1f, 1 / 1.1f, 20f, 0.05f }, zooms);
        }

        [Fact]
        public void Wheel_OverTheMapZoomsItOnceThePointerHasEntered()
        {
            var box = (PictureBox)app.Field("MapPicturebox");
            app.Ui(() =>
            {
                app.Call("SetZoom", 1f);
                // Parking the pointer in the screen's far corner first makes the next move a real
                // entry into the box.
                Cursor.Position = new Point(Screen.PrimaryScreen.Bounds.Right - 1, Screen.PrimaryScreen.Bounds.Bottom - 1);
                Cursor.Position = box.PointToScreen(new Point(box.Width * 3 / 4, box.Height * 3 / 4));
            });
            App.Wait(() => app.Ui(() => box.Focused), "the map to take the focus");
            // Mono hands a wheel turn to the window that holds the focus.
            var focus = (IntPtr)App.X11("FocusWindow");
            float zoom = app.Ui(() =>
            {
                // The message puts 120 in the high half of its first parameter, the same wheel
                // step as the +120 above, so one turn should give zoom 1.1.
                var wheel = Message.Create(focus, 0x20A, (IntPtr)(120 << 16), IntPtr.Zero);
                // WndProc of the control holding the focus is called through reflection because it
                // is protected.
                typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(Control.FromHandle(focus), new object[] { wheel });
                return (float)app.Field("map_window_zoom_factor");
            });
            app.Ui(() => app.Call("SetZoom", 1f));
            Assert.Equal(1.1f, zoom);
        }

        [Fact]
        public void MapToLatLong_InvertsLatLongToMapWithinAPixel()
        {
            var p = new PointF(10.502f, 47.601f);
            PointF back = app.Ui(() =>
            {
                app.Call("SetZoom", 1f);
                app.Call("SetMapCenter", new PointF(10.5f, 47.6f));
                return (PointF)app.Call("MapToLatLong", app.ToMap(p));
            });
            // The tolerance comes to about 5.5e-6 degrees.
            double pixel = 360.0 / 1000 / Math.Pow(2, 16);
            Assert.InRange(back.X - p.X, -pixel, pixel);
            Assert.InRange(back.Y - p.Y, -pixel, pixel);
        }

        [Fact]
        public void FormatDDMorDD_GivesDecimalOrDegreesMinutesWithTheLetterOfTheSign()
        {
            // Plain decimal output keeps five places.
            Assert.Equal("47.60620", app.Map.FormatDDMorDD(false, 47.6062, "S", "N"));
            // 0.6062 × 60 = 36.372 minutes, so 47.6062 becomes 4736.37, with N because the value
            // is positive.
            Assert.Equal("4736.37N", app.Map.FormatDDMorDD(true, 47.6062, "S", "N"));
            // A negative value takes the first letter and is written as its absolute value; the
            // extra " " separates degrees, minutes and letter.
            Assert.Equal("122 19.93 W", app.Map.FormatDDMorDD(true, -122.3321, "W", "E", " "));
        }

        [Fact]
        public void Decorations_UncheckingKnownPointsRemovesTheirMarks()
        {
            EraseAll();
            var dockA = new PointF(-122.3321f, 47.6062f);
            var marked = app.Ui(() => new[] { false, true }.Select(on =>
            {
                app.Options.DecorateKnownPointsCheckbox.Checked = on;
                app.Call("SetMapCenter", dockA);
                Bitmap map = app.Drawn();
                Point p = app.ToMap(dockA);
                // Known-point marks are looked for as white pixels 7 to 9 pixels up and left of
                // the point, along the diagonal.
                return new[] { 7, 8, 9 }.All(d => map.GetPixel(p.X - d, p.Y - d).ToArgb() == Color.White.ToArgb());
            }).ToArray());
            Assert.Equal(new[] { false, true }, marked);
        }

        [Fact]
        public void ShowOptionsWindow_HidesAndShowsTheOptionsWindow()
        {
            var visible = app.Ui(() => new[] { false, true }.Select(on =>
            {
                ((CheckBox)app.Field("ShowOptionsWindow")).Checked = on;
                return app.Options.Visible;
            }).ToArray());
            Assert.Equal(new[] { false, true }, visible);
        }

        [Fact]
        public void CopyToClipboard_MenuAndRightClickLeaveAUsableMapOnTheClipboard()
        {
            // Mono's clipboard keeps the image it is handed and reads it when another program asks for it.
            var clipboard = App.X11("Clipboard");
            var handed = app.Ui(() => new Action[]
            {
                () => app.Item("copyToClipboardToolStripMenuItem").PerformClick(),
                () => app.Call("Picture_MouseClick", app.Field("MapPicturebox"), new MouseEventArgs(MouseButtons.Right, 1, 10, 10, 0)),
            }.Select(copy =>
            {
                // The clipboard image is cleared first so each action is judged only by its own
                // copy.
                App.Set(clipboard, "image_source", null);
                copy();
                // App.Of reads the image Mono's clipboard keeps; it must be the size of the map
                // box.
                return ((Image)App.Of(clipboard, "image_source")).Size;
            }).ToArray());
            Size map = app.Ui(() => ((PictureBox)app.Field("MapPicturebox")).Size);
            Assert.Equal(new[] { map, map }, handed);
        }
    }
}
