/*
 * Shows a pannable, zoomable map window that plots positions arriving as UDP text messages. It
 * overlays a lat/long grid, known points and polygons read from a desktop text file, and user
 * waypoints. An optional satellite background is either downloaded for the current view or
 * stitched together from tiles cached on disk. A background thread receives packets and posts each
 * one to the UI thread, where it is parsed into a Datum and appended to a trail kept per tag.
 * Every repaint goes through DrawMap, which rebuilds the background only while background_spoiled
 * is set (by pan, zoom, resize or an imagery option change) and then draws all overlays on a
 * transparent foreground bitmap. Window and option settings are saved to a key=value file and read
 * back, and that read needs the options window to exist already.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Net;         //for the Internet base cache, and the ethernet receive from DVLConsole
using System.Net.Sockets; //for the Internet base cache, and the ethernet receive from DVLConsole
using System.Drawing.Printing;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Net.NetworkInformation;

namespace WelleMex
{
    /// <summary>
    /// Holds all map state. The drawing helpers read the option window's controls, so DrawMap and
    /// everything it calls need option to be non-null, which holds only after DvlMap_Shown has run.
    /// </summary>
    public class WelleMex : Form
    {
        /// <summary>
        /// Fill for areas with no imagery: the whole no-imagery background, and the base under the
        /// stitched cache tiles.
        /// </summary>
        static Color mapBackgroundColor = Color.LightBlue;
        static Color gridLines = Color.White;
        static Color whitePolys = Color.White;
        static Color blackPolys = Color.LightGray;
        static Color bluePolys = Color.CornflowerBlue;
        static Color orangePolys = Color.Orange;
        /// <summary>
        /// DrawWaypoints uses this for waypoints whose name starts with "ROV"; all other waypoints
        /// use BoatColor.
        /// </summary>
        static Color ROVTrailColor = Color.Red;
        static Color ROVIconColor = Color.Magenta;
        static Color BoatColor = Color.Green;
        
        Pen gridlinePen = new Pen(gridLines, 1);
        Pen knownXes = new Pen(Color.White, 3);
        Pen ROVXes = new Pen(ROVTrailColor, 3);
        Pen BoatXes = new Pen(BoatColor, 3);
        /// <summary>
        /// Pen for the yellow rectangle that DrawCacheBoundary draws around the area a cache run
        /// would cover.
        /// </summary>
        Pen CacheOutline = new Pen(Color.Yellow, 1);
        SolidBrush gridLabelText = new SolidBrush(Color.Red);
        SolidBrush labelsText = new SolidBrush(Color.Red);
        Font labels_font = new Font(FontFamily.GenericSansSerif, 10);
        /// <summary>
        /// Overlay bitmap rebuilt on every DrawMap call and shown as the picture box Image above
        /// its BackgroundImage. DrawMap disposes the previous one before creating the next.
        /// </summary>
        Image ForegroundMapImage = null;
        /// <summary>
        /// MakeMapRequestThread multiplies this by cos(latitude) to get the meters around the
        /// circle of latitude at the map center.
        /// </summary>
        const float COE = 40074000.0f;
        /// <summary>
        /// Last pointer position during a left-button drag; each MouseMove pans by the offset from
        /// it and then replaces it.
        /// </summary>
        Point mouse_grab;
        /// <summary>
        /// Set in the constructor so static code can reach the single form instance.
        /// </summary>
        static private WelleMex me = null; // Have to have this for static context access to form controls.
        /// <summary>
        /// A named point read from the known-points file. Location.X is longitude and Location.Y is
        /// latitude, the same PointF order LatLongToMap expects.
        /// </summary>
        public class Feature
        {
            public PointF Location = new PointF();
            public string Text = "";
            public Feature(PointF loc, string text)
            {
                Location = loc; Text = text;
            }
        };
        /// <summary>
        /// Despite the wording, X holds longitude and Y holds latitude. Change it through
        /// SetMapCenter so the background is also marked for redraw.
        /// </summary>
        private PointF centerMap = new PointF(0, 0);  //this is the map center in Latitude and Longitude

        /// <summary>
        /// Scales the fixed pixels-per-degree factor; the mouse wheel keeps it between 0.05 and 20.
        /// </summary>
        private float map_window_zoom_factor = 1.0f;   //equal zoom factor in both horizontal and vertical directions
        /// <summary>
        /// Sent as the scale parameter by TileUrl and used in the tile pixel math. A 640-pixel
        /// request times this scale gives the 1280-pixel tile_pixels the tile code assumes.
        /// </summary>
        const int Google_map_scale = 2;               //2 = high quality scaling
        Thread EthernetListener = null;

        OptionsScreen option = null;
        /// <summary>
        /// Set when the form closes. ListeningThread checks it once per loop, so it stops within
        /// about one socket receive timeout.
        /// </summary>
        private bool kill_threads = false;
        private List<Feature> FeatureList = new List<Feature>();        
        /// <summary>
        /// Each polygon or line is a lat/long chain stored as (longitude, latitude). DrawPolygons
        /// draws each list only while its option checkbox is set.
        /// </summary>
        private List<List<PointF>> blackPolygons = new List<List<PointF>>();
        private List<List<PointF>> whitePolygons = new List<List<PointF>>();
        private List<List<PointF>> bluePolygons = new List<List<PointF>>();
        private List<List<PointF>> orangePolygons = new List<List<PointF>>();
        private bool mouse_is_grabbed = false;        
        /// <summary>
        /// Together with window_fixed_nominal_size this fixes the base screen scale: 1000 / 360 *
        /// 2^16 ≈ 182044 pixels per degree of longitude at zoom factor 1.
        /// </summary>
        const double window_fixed_zoom = 16.0;
        const double window_fixed_nominal_size = 1000.0;  //About how many horixontal pixels the window is.
        /// <summary>
        /// DvlMap_Paint skips redraws that come within 900 ms of this time, unless the background
        /// is spoiled.
        /// </summary>
        DateTime map_updated_time = DateTime.Now;        //so we only update the ForeGroundMap image at intervals
        /// <summary>
        /// Parallel to waypoint_names: entry i here is the position of the name at index i, so both
        /// lists are always added to and cleared together.
        /// </summary>
        private List<PointF> waypoint_lat_long = new List<PointF>();             
        private List<string> waypoint_names = new List<string>();
        /// <summary>
        /// Side length in pixels of every downloaded or cached tile; the tile coordinate math takes
        /// the tile center to be pixel (640, 640).
        /// </summary>
        const int tile_pixels = 1280;  //this should be fetched from the google API, but (apparently) it's the same everywhere.
        /// <summary>
        /// Pixels spanned by 360 degrees at tile zoom 0. Multiplied by Google_map_scale and 2^zoom,
        /// it gives tile pixels per degree of longitude.
        /// </summary>
        const int zoom0resolution = 256;
        private Thread map_request_thread = null;
        /// <summary>
        /// Written by the request thread. Null makes DrawFetched start a new fetch instead of
        /// drawing.
        /// </summary>
        private Image fetched_background_image = null;
        /// <summary>
        /// Map center and zoom used for the fetched image, kept so DrawFetched can find the view's
        /// pixels inside that image.
        /// </summary>
        private PointF map_image_request_center = new PointF();
        private int map_image_zoom_requested = 0;
        /// <summary>
        /// Set whenever the view moves, zooms or resizes, or the imagery source changes. The
        /// background drawers rebuild only while it is true and clear it once they succeed.
        /// </summary>
        private bool background_spoiled = true;
        /// <summary>
        /// Bitmap of cache tiles stitched for the current view, disposed and rebuilt on each
        /// spoiled redraw from the cache.
        /// </summary>
        private Image stitched = null;
        /// <summary>
        /// Keeps a second map request thread from starting while one is still running.
        /// </summary>
        private bool request_in_progress = false;
        private double map_image_meters_per_pixel = 1.0;

        IPEndPoint myDataEndpoint = null;
        Socket DataSocket = null;
        EndPoint dataRemoteEndpoint = null;      // to receive from
        /// <summary>
        /// Overwritten with the sender of the most recent non-empty packet by ReceiveEthernet.
        /// </summary>
        EndPoint dataRemoteTXEndpoint = null;    //to transmit to.
        /// <summary>
        /// Captured on the UI thread in the constructor. ListeningThread posts every packet through
        /// it, so AddDatum and Trails are only touched on the UI thread.
        /// </summary>
        readonly SynchronizationContext UIThreadSynchronizationContext;
        /// <summary>
        /// One position report taken from a MAP-UPDATE message. The constructor parses every field,
        /// so a heading that is not a number throws, while an unreadable location falls back to (0,
        /// -100).
        /// </summary>
        class Datum
        {//convenience class to record a colored point in the map view {point, color, heading} 
            /// <summary>
            /// ParseLocation builds this as (longitude, latitude), so X is longitude, as elsewhere
            /// in the form.
            /// </summary>
            public PointF Location;  // lat/long holding {latitude, longitude} 
            public float Heading;
            public string Tag;
            public Color Color;
            public Datum(string tag, string latitude, string longitude, string heading, string color)
            {
                Tag = tag;
                Color = ColorMap(color);
                Location = ParseLocation(latitude, longitude);
                Heading = float.Parse(heading);
            }
            /// <summary>
            /// Compares the upper-cased name, so "red" and "Red" both give red. Any name not
            /// listed, including the empty string, gives black.
            /// </summary>
            static Color ColorMap(string s)
            {
                s = s.ToUpper();
                if (s == "BLACK") return Color.Black;
                else if (s == "BROWN") return Color.Brown;
                else if (s == "RED") return Color.Red;
                else if (s == "ORANGE") return Color.Orange;
                else if (s == "YELLOW") return Color.Yellow;
                else if (s == "GREEN") return Color.Green;
                else if (s == "BLUE") return Color.Blue;
                else if (s == "VIOLET") return Color.Violet;
                else if (s == "GRAY") return Color.Gray;
                else if (s == "GREY") return Color.Gray;
                else if (s == "WHITE") return Color.White;
                else return Color.Black;
            }
            /// <summary>
            /// On any parse failure returns latitude -100. InsertDatum discards that point because
            /// its latitude is beyond 85, so it never joins a trail.
            /// </summary>
            PointF ParseLocation(string latitude, string longitude)
            {
                try
                {
                    return new PointF(ParseDDorDDM(longitude), ParseDDorDDM(latitude));
                }
                catch   //off sceen, so effectively not drawn.
                {
                    return new PointF(0, -100);
                }
            }
            /// <summary>
            /// Accepts signed decimal degrees such as "-12.5" (two parts after splitting) or
            /// DDMM.mmm,H such as "4807.038,N" (three parts). Anything else, including a whole
            /// number with no '.', ends in a FormatException.
            /// </summary>
            float ParseDDorDDM(string s)
            {
                try
                {
                    // Splitting on both ',' and '.' is what tells the formats apart: "4807.038,N"
                    // gives {"4807", "038", "N"}, while "-12.5" gives two parts.
                    string[] parsed = s.Split(new char[] { ',', '.' });
                    if (parsed.Count() == 2)  //decimal degrees format, no direction.
                    {
                        return float.Parse(s);  //done
                    }
                    if (parsed.Count() == 3) //degrees and minutes with direction at the end.
                    {
                        float sign = 0;
                        // Only N, S, E and W are accepted; any other suffix throws.
                        if (parsed[2] == "N") sign = 1;
                        else if (parsed[2] == "S") sign = -1;
                        else if (parsed[2] == "E") sign = 1;
                        else if (parsed[2] == "W") sign = -1;
                        else
                            throw new FormatException(s);

                        // For "4807.038,N": 4807 / 100 = 48 degrees, 4807 % 100 = 7 minutes, and
                        // (7 + 0.038) / 60 ≈ 0.1173, giving 48.1173.
                        int degree = int.Parse(parsed[0]) / 100; // truncate minutes.
                        int minutes = int.Parse(parsed[0]) % 100;
                        return (degree + (minutes + float.Parse("0." + parsed[1])) / 60.0f) * sign;
                    }
                    throw new FormatException(s);
                }
                catch (Exception ex)
                {
                    // Any failure, including the FormatExceptions thrown above, is caught here and
                    // replaced by one FormatException below, so callers see a single exception
                    // type.
                    ex.ToString();
                }
                throw new FormatException(s);
            }
        }
        /// <summary>
        /// Set by OptionsCheckboxChanged when the form is below its minimum size; DrawMap does
        /// nothing while it is true.
        /// </summary>
        private bool FormMinimized = false;
        /// <summary>
        /// One list per tag, each in arrival order. Every list is created holding one Datum, so
        /// trail[0] and Last() are always valid. InsertDatum keeps the ROV trail after the others
        /// so it draws on top.
        /// </summary>
        private List<List<Datum>> Trails = new List<List<Datum>>();

        /// <summary>
        /// Startup order matters: the features are loaded before the first draw, and the
        /// synchronization context is captured before the listener thread can post to it.
        /// </summary>
        public WelleMex()
        {
            InitializeComponent();
            me = this;
            TimeOfDayTimer.Start();
            MapPicturebox.MouseWheel += new MouseEventHandler(MapPicturebox_MouseWheel);
            string s = LoadFeatures();
            // LoadFeatures returns text starting with "Maps" only on success, so any error message
            // or missing-file notice is shown to the user here.
            if (!s.StartsWith("Map")) MessageBox.Show(s);
            SetMapCenter(new PointF(-0.0f, 0.0f));
            SetZoom(1.0f);
            // Read after InitializeComponent has created controls on this thread, so Post in
            // ListeningThread runs AddDatum on the UI thread.
            UIThreadSynchronizationContext = SynchronizationContext.Current;
            // Binding the socket here means that if the port is taken the process exits before the
            // listener thread starts.
            OpenEthernetListeningSocket();
            EthernetListener = new Thread(new ThreadStart(ListeningThread));
            EthernetListener.Start();
        }
        /// <summary>
        /// The options window is created here rather than in the constructor, and LoadPersistence
        /// must follow it because reading settings writes into the options controls.
        /// </summary>
        private void DvlMap_Shown(object sender, EventArgs e)
        {
            option = new OptionsScreen(this);
            // All three imagery radios share one handler that only marks the background spoiled,
            // so the next paint switches the source.
            option.noImageryRadio.CheckedChanged += noImageryRadio_CheckedChanged;
            option.fetchImageryRadio.CheckedChanged += noImageryRadio_CheckedChanged;
            option.useCacheRadio.CheckedChanged += noImageryRadio_CheckedChanged;
            option.Visible = true;
            ShowOptionsWindow.Visible = true;
            ShowOptionsWindow.BringToFront();
            

            //load arguments
            LoadPersistence(); 

            //sizing and relocating the option window is done here because it's annoying for the front window to fly up when
            //the window comes up with a visible state.  It doesn't cover the whole screen normally.
            if (ShowOptionsWindow.Checked)
            {
                option.Visible = true;
                option.BringToFront();
            }
            else
            {
                option.Visible = false;
            }
            // Until this is set SavePersistence does nothing, so size and location events fired
            // while settings load cannot overwrite the file with a half-loaded state.
            settingsloaded = true;
        }
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only signals the listener thread, which exits at its next loop check after the
            // current receive returns or times out.
            kill_threads = true;
        }
        /// <summary>
        /// In DDM mode, -122.5 with neg "W" gives "122" + separator + "30.00" + separator + "W".
        /// Degrees use three digits, or two when neg is "S". Zero takes the neg letter, because
        /// only values above zero take pos.
        /// </summary>
        public string FormatDDMorDD(bool DDM, double value, string neg, string pos, string separator = "")
        {  //Neg is typically either W or S for westward or southward.
            //Pos is typically either E or N for eastward of northward.
            //THe sign determines which one is used, the negative being the westward and southward outputs.
            if (DDM) 
                {
                // Latitude labels (neg "S") get two-digit degrees, longitude labels three, such as
                // "08" versus "008".
                string tic = "000";
                if (neg == "S") tic = "00";
                return (Math.Truncate(Math.Abs(value))).ToString(tic) +    // the number of degrees with leading zeros to three positions
                    separator +
                    ((Math.Abs(value) - Math.Floor(Math.Abs(value))) * 60.0).ToString("00.00") +  //this is the fractional degrees times 60.
                    separator +
                    (value > 0.0 ? pos : neg);   //sets N,S,E,W for us.
            }
            else
            {
                // Decimal-degree mode prints the signed value to five places and ignores neg, pos
                // and separator.
                return (value).ToString("0.00000");  //simple decimal degreeds
            }
        }
        
        /// <summary>
        /// Every view change must go through here or SetZoom, so the background is rebuilt on the
        /// next paint.
        /// </summary>
        private void SetMapCenter(PointF p)
        {
            centerMap = p;
            background_spoiled = true;
        }
        private void SetZoom(float z)
        {
            map_window_zoom_factor = z;
            background_spoiled = true;
        }

        /// <summary>
        /// Lays the text out centered in a box-by-box square at the origin, then translates that
        /// square so its center lands on p. With box 199 and p = (35, 100), the shift is (35 - 99,
        /// 100 - 99) = (-64, 1).
        /// </summary>
        private void CenterText(Graphics g, Font font, Brush brush, Point p, string S, float angle, int box = 199)
        {//draws the text string s in the brush style centered at point p and optionally rotated by angle degrees. (0, 90, -90).
            int dx = box;
            int dy = box;
            Rectangle rect = new Rectangle(0, 0, dx, dy);
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            g.RotateTransform(angle);

            if (angle == 90)
                g.TranslateTransform((p.X - dx / 2 + dx), (p.Y - dy / 2), System.Drawing.Drawing2D.MatrixOrder.Append);
            if (angle == -90)
                g.TranslateTransform((p.X - dx / 2), (p.Y - dy / 2 + dy), System.Drawing.Drawing2D.MatrixOrder.Append);
            else if (angle == 0)
                g.TranslateTransform((p.X - dx / 2), (p.Y - dy / 2), System.Drawing.Drawing2D.MatrixOrder.Append);
            else
                throw new Exception("Unimplemented angle in CenterText");
            g.DrawString(S, font, brush, rect, sf);
            // Resets the transform so later drawing on the same Graphics is not rotated or
            // shifted.
            g.ResetTransform();
        }
        /// <summary>
        /// The horizontal scale is 182044 * zoom pixels per degree of longitude. The vertical scale
        /// is that value divided by cos(center latitude), so at 60° latitude, 0.001° north of
        /// center lands about 364 px above the middle at zoom 1.
        /// </summary>
        private Point LatLongToMap(PointF pos)
        {//convert lat/long in degrees to screen (x,y) where center is the map center.
            double cycle_length = window_fixed_nominal_size / 360.0 * Math.Pow(2, window_fixed_zoom);
            double Clat = Math.Cos(centerMap.Y / 180.0 * Math.PI);
            double lat_pixels_per_degree = cycle_length * map_window_zoom_factor;
            double lon_pixels_per_degree = lat_pixels_per_degree / Clat;

            // The variable names swap the two scales: the latitude offset uses the larger,
            // cosine-divided scale, and the longitude offset uses the plain one.
            double dlat = (pos.Y - centerMap.Y) * lon_pixels_per_degree;
            double dlon = (pos.X - centerMap.X) * lat_pixels_per_degree;

            // Screen y grows downward, so a point north of center gets a smaller y.
            int sly = (int)(MapPicturebox.Height / 2.0 - dlat);
            int slx = (int)(MapPicturebox.Width / 2.0 + dlon);
            //return point (x, y)
            Point p = new Point(slx, sly);
            return p;
        }

        /// <summary>
        /// Exact inverse of LatLongToMap for the same centerMap, zoom and picture box size. A round
        /// trip can differ by up to a pixel because LatLongToMap truncates to int.
        /// </summary>
        private PointF MapToLatLong(Point pos)
        {//convert screen (x,y) to lat/long in degrees 
            double cycle_length = window_fixed_nominal_size / 360.0 * Math.Pow(2, window_fixed_zoom);
            double Clat = Math.Cos(centerMap.Y / 180.0 * Math.PI);
            double lat_pixels_per_degree = cycle_length * map_window_zoom_factor;
            double lon_pixels_per_degree = lat_pixels_per_degree / Clat;

            double dy = pos.Y - MapPicturebox.Height / 2.0;
            double dx = MapPicturebox.Width / 2.0 - pos.X;

            double dlat = dy / lon_pixels_per_degree;
            double dlon = dx / lat_pixels_per_degree;

            double lati = centerMap.Y - dlat;
            double longi = centerMap.X - dlon;
            PointF p = new PointF((float)longi, (float)lati);
            return p;
        }


        /// <summary>
        /// Same projection as LatLongToMap but at tile scale: at tile_zoom 10 there are 2 * 256 /
        /// 360 * 1024 ≈ 1456 pixels per degree of longitude. tile_center maps to pixel (tile_width
        /// / 2, tile_height / 2).
        /// </summary>
        private Point LatLongToTile(PointF pos, PointF tile_center, int tile_zoom, int tile_width, int tile_height)
        {
            //takes a lat,long position returns the (tile_width, tile_height) coordinates at the tile_zoom level and having
            //tile_width and tile_height dimensions.  Typically, the (tile_width, tile_height) pixel dimensions are
            //(1280, 1280) by a google design The tile_zoom level is (0, 20)
            //The tile_center, from this calculation, will be at screen tile_height/2, tile_width/2
            //We return the point in tile pixel coordinates corresponding to pos

            double Clat = Math.Cos(tile_center.Y / 180.0 * Math.PI);
            double dlat_dx = Google_map_scale * zoom0resolution / 360.0 * Math.Pow(2, tile_zoom);
            double dlon_dx = dlat_dx / Clat;

            double dlat = (pos.Y - tile_center.Y) * dlon_dx;
            double dlon = (pos.X - tile_center.X) * dlat_dx;

            int sly = (int)(tile_height / 2.0 - dlat);
            int slx = (int)(tile_width / 2.0 + dlon);
            //return point (x, y)
            Point p = new Point(slx, sly);
            return p;
        }
        /// <summary>
        /// Inverse of LatLongToTile for the same tile_center, zoom and size;
        /// DrawBackgroundFromCache uses it to place tile corners on screen.
        /// </summary>
        private PointF TileToLatLong(Point pos, PointF tile_center, int tile_zoom, int tile_width, int tile_height)
        {
            //takes a tile center in lat,long and the tile_zoom, tile_width, tile_height and returns the lat,long position
            //of the (x, y) tile coordinates
            double Clat = Math.Cos(tile_center.Y / 180.0 * Math.PI);
            double dlat_dx = Google_map_scale * zoom0resolution / 360.0 * Math.Pow(2, tile_zoom);
            double dlon_dx = dlat_dx / Clat;

            double dy = pos.Y - tile_height / 2.0;
            double dx = tile_width / 2.0 - pos.X;

            double dlat = dy / dlon_dx;
            double dlon = dx / dlat_dx;

            double lati = tile_center.Y - dlat;
            double longi = tile_center.X - dlon;
            PointF p = new PointF((float)longi, (float)lati);
            return p;
        }
        /// <summary>
        /// Picks a grid step, snaps to a grid line near the center, walks to the first line beyond
        /// the west and north edges, then draws lines and labels eastward and southward across the
        /// picture box.
        /// </summary>
        private void DrawGrid(Graphics g)
        {
            if (!option.DecorateLatLongGridCheckbox.Checked) return;
            //The decimal degree (not min.sec or min.000's) with maximum precision corresponds roughly to
            //8 digits above the number of decimal places.  Simple extensions of this for lack of precision are:
            float grid_scale1 = 100000000.0f;
            // Halves grid_scale1 (doubling the step) while one step west of center is under 200
            // px, then doubles it once on leaving. The result is the last step under 200 px, for
            // example 150 px: at 300 px the loop exits and returns to the 150 px step.
            while (true)
            {
                if (LatLongToMap(new PointF(centerMap.X - (1.0f / grid_scale1), centerMap.Y)).X > (MapPicturebox.Width / 2 - 200))
                {
                    grid_scale1 /= 2.0f;
                }
                else
                {
                    grid_scale1 *= 2.0f;
                    break;
                }
            }
            // Rounds the center toward zero onto a multiple of the step, so for negative
            // coordinates it moves east or north rather than west or south.
            float cLon = (float)(Math.Floor(Math.Abs(centerMap.X) * grid_scale1) / grid_scale1) * Math.Sign(centerMap.X);
            float cLat = (float)(Math.Floor(Math.Abs(centerMap.Y) * grid_scale1) / grid_scale1) * Math.Sign(centerMap.Y);
            //find the nearest gridline west
            float lon = cLon;
            // Steps west until one step past the left edge, so the first vertical line starts just
            // off screen.
            while (true)
            {
                lon -= (1.0f / grid_scale1);
                if (LatLongToMap(new PointF(lon, cLat)).X < 0)
                {
                    break;
                }
            }
            //find the nearest latitude north
            float lat = cLat;
            // Steps north until above the top edge; the horizontal lines are then drawn southward
            // from there.
            while (true)
            {
                lat += (1.0f / grid_scale1);
                if (LatLongToMap(new PointF(cLon, lat)).Y < 0)
                {
                    break;
                }
            }
            //paint the vertical lines
            for (float crawl = lon; ; crawl += (1.0f / grid_scale1))
            {
                // Only the X of this point is used; the line is drawn across the full picture box
                // height.
                Point p0 = LatLongToMap(new PointF(crawl, this.centerMap.Y)); //one point on the grid line gots an X coordinate

                if (p0.X > MapPicturebox.Width) break;  //off the screen, on the east side

                g.DrawLine(gridlinePen, p0.X, 0, p0.X, MapPicturebox.Height);
            }
            //paint the horizon lines
            for (float crawl = lat; ; crawl -= (1.0f / grid_scale1))
            {
                try
                {
                    Point p0 = LatLongToMap(new PointF(centerMap.X, crawl)); //one point on the grid line gots an X coordinate
                    if (p0.Y > MapPicturebox.Height) break; //off the screen, on the south side
                    g.DrawLine(gridlinePen, 0, p0.Y, MapPicturebox.Width, p0.Y);
                    // Latitude labels sit on each horizontal line, centered 35 px from the left
                    // edge.
                    CenterText(g, labels_font, gridLabelText, new Point(35, p0.Y),
                        FormatDDMorDD(option.UseDDMRadioButton.Checked, crawl, "S", "N"),
                        0.0f, 199);
                }
                catch
                {
                }
            }
            //paint the longitude labels along the northern edge.
            for (float crawl = lon; ; crawl += (1.0f / grid_scale1))
            {
                // Repeats the vertical-line walk to place the longitude labels centered 15 px
                // below the top edge.
                Point p0 = LatLongToMap(new PointF(crawl, this.centerMap.Y)); //one point on the grid line gots an X coordinate
                if (p0.X > MapPicturebox.Width) break;  //off the screen, on the east side

                CenterText(g, labels_font, gridLabelText, new Point(p0.X, 15),
                    FormatDDMorDD(option.UseDDMRadioButton.Checked, crawl, "W", "E"),0f, 199);
            }
            //Draw the Lower Right text
            float ns = 111316.664f;
            // Scales ns by cos(center latitude), so the east-west spacing shown in meters shrinks
            // away from the equator.
            float ew = (float)Math.Cos(centerMap.Y / 180 * Math.PI);
             // The time and grid spacing are centered at the bottom of the map; the box width is
             // the form width so the long line is not wrapped.
             CenterText(g, labels_font, gridLabelText, new Point(MapPicturebox.Width/2, MapPicturebox.Height-15),
            DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") +
            "    Grid Spacing: Lat=" + ((1.0f / grid_scale1) * ns).ToString("0") + "m, Long=" + ((1.0f / grid_scale1) * ew * ns).ToString("0") + "m"
            ,0f,this.Width);
        }
        /// <summary>
        /// A closed chain (first point equal to last) with more than three points is filled.
        /// Anything else, including a closed triangle of four points with a repeat, is drawn as
        /// 4-pixel line segments.
        /// </summary>
        private void DrawOnePolygon(Graphics g, List<PointF> chain, Color color)
        {
            // Five points ending where they began, such as A,B,C,D,A, are filled. A,B,C,A has only
            // four points and is drawn as three lines.
            if ((chain.Count() > 3) && (chain[0] == chain[chain.Count() - 1]))  //polygon if it's closed and has more than three points
            {
                List<Point> sched = new List<Point>();
                foreach (PointF p in chain)
                    sched.Add(LatLongToMap(p));
                // Alternate fill leaves holes where the chain crosses itself.
                g.FillPolygon(new SolidBrush(color), sched.ToArray(), System.Drawing.Drawing2D.FillMode.Alternate);
                
            }
            else    //it's a line.
            {
                for (int i = 0; i < chain.Count() - 1; i++)
                {
                    g.DrawLine(new Pen(color, 4), LatLongToMap(chain[i]), LatLongToMap(chain[i + 1]));
                }
            }
        }
        /// <summary>
        /// The colors are drawn black, white, blue, orange, so later colors cover earlier ones
        /// where they overlap.
        /// </summary>
        private void DrawPolygons(Graphics g)
        {
            if (option.DecorateBlackPolygonsCheckbox.Checked)
                for (int k = 0; k < blackPolygons.Count(); k++)
                    DrawOnePolygon(g, blackPolygons[k], blackPolys);
            if (option.DecorateWhitePolygonsCheckbox.Checked)
                for (int k = 0; k < whitePolygons.Count(); k++)
                    DrawOnePolygon(g, whitePolygons[k], whitePolys);
            if (option.DecorateBluePolygonsCheckbox.Checked)
                for (int k = 0; k < bluePolygons.Count(); k++)
                    DrawOnePolygon(g, bluePolygons[k], bluePolys);
            if (option.DecorateOrangePolygonsCheckbox.Checked)
                for (int k = 0; k < orangePolygons.Count(); k++)
                    DrawOnePolygon(g, orangePolygons[k], orangePolys);

        }

        /// <summary>
        /// Each known point is a 20 × 20 px white X with its text centered on the same point.
        /// </summary>
        private void DrawKnown(Graphics g)
        {
            if (!option.DecorateKnownPointsCheckbox.Checked) return;
            for (int i = 0; i < FeatureList.Count(); i++)
            {
                Feature f = FeatureList[i];
                Point screenP0 = LatLongToMap(f.Location);
                g.DrawLine(knownXes, screenP0.X-10, screenP0.Y-10, screenP0.X+10, screenP0.Y + 10);
                g.DrawLine(knownXes, screenP0.X - 10, screenP0.Y + 10, screenP0.X + 10, screenP0.Y - 10);
                CenterText(g, labels_font, labelsText, screenP0, f.Text,0.0f, 199);
            }
        }
        /// <summary>
        /// Waypoints are drawn like known points, but colored by name: names starting with "ROV"
        /// use the trail color, all others the boat color.
        /// </summary>
        private void DrawWaypoints(Graphics g)
        {
            if (!option.DecorateWaypointsCheckbox.Checked) return;
            for (int i = 0; i < waypoint_lat_long.Count(); i++)
            {   
                Color color;
                if (waypoint_names[i].StartsWith("ROV")) color = ROVTrailColor; else color = BoatColor;
                Point screenP0 = LatLongToMap(waypoint_lat_long[i]);
                g.DrawLine(new Pen(color, 3), screenP0.X - 10, screenP0.Y - 10, screenP0.X + 10, screenP0.Y + 10);
                g.DrawLine(new Pen(color, 3), screenP0.X - 10, screenP0.Y + 10, screenP0.X + 10, screenP0.Y - 10);
                CenterText(g, labels_font, labelsText, screenP0, waypoint_names[i], 0.0f, 199);
            }
        }
        /// <summary>
        /// Dot mode draws a 7 × 7 px circle at every report. Line mode joins consecutive reports,
        /// each segment colored by its newer point. No-trails mode draws nothing here, but
        /// DrawIcons still marks the latest position.
        /// </summary>
        private void DrawTrails(Graphics g)
        {//this trail is a list of data updates sorted by time into oldest to newest order.
            if (!option.NoTrailsRadioButton.Checked)
            {
                if (option.DotTrailsRadioButton.Checked)   //draws circles without connections between adjacent icons.
                {
                    foreach (var trail in Trails)
                    {
                        foreach (var icon in trail)
                        {
                            Point screenP0 = LatLongToMap(icon.Location);
                            Rectangle rect = new Rectangle(screenP0.X - 3, screenP0.Y - 3, 7, 7);
                            using (Pen pen = new Pen(icon.Color, 2)) g.DrawEllipse(pen, rect);
                        }
                    }
                }
                else   //draws line segments order of the data.
                {
                    foreach (var trail in Trails)
                    {
                        // Starts at 1 so each segment joins a report to the one before it; a trail
                        // with a single report draws no line.
                        for (int i = 1; i < trail.Count(); i++)
                        {
                            Point screenP0 = LatLongToMap(trail[i].Location);
                            Point screenP1 = LatLongToMap(trail[i - 1].Location);
                            using (Pen pen = new Pen(trail[i].Color, 1)) g.DrawLine(pen, screenP0, screenP1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the newest report of each trail gets an icon: ROV a rotated triangle, SEC a fixed
        /// square, any other tag a circle labelled with its tag.
        /// </summary>
        private void DrawIcons(Graphics g)
        {
            //icon for ROV is a triangle pointing in the direction it is heading.
            //For any nominally unknown tag, the icon is a circle with the tag label
            foreach (var trail in Trails)
            {
                if (trail[0].Tag == "ROV")
                {
                    PointF p = trail.Last().Location;
                    Point q = LatLongToMap(p);  //q is the pixel screen location of
                    Point[] pattern;
                    // A negative heading swaps the triangle for a diamond, which is still rotated
                    // by that heading.
                    if (trail.Last().Heading >= 0)  //triangle
                    {
                        pattern = new[]{
                            new Point(0, -22),
                            new Point(-12, 18),
                            new Point(12, 18),
                            new Point(0, -22),
                        };
                    }
                    else //star
                    {
                        pattern = new[]{
                            new Point(0, -18),
                            new Point(-18, 0),
                            new Point(0, 18),
                            new Point(+18, 0),
                            new Point(0,-18),
                        };
                    }
                    Point[] pointies = new Point[pattern.Count()];
                    // Rotates the pattern clockwise on screen by the heading. At 90°, the tip (0,
                    // -22) becomes (22, 0), pointing right (east).
                    double theta = trail.Last().Heading / 180.0 * Math.PI;
                    for (int i = 0; i < pattern.Count(); i++)
                    {
                        int x = q.X + (int)(pattern[i].X * Math.Cos(theta)  - pattern[i].Y * Math.Sin(theta));
                        int y = q.Y + (int)(pattern[i].X * Math.Sin(theta) + pattern[i].Y * Math.Cos(theta));
                        pointies[i] = new Point(x, y);
                    }
                    g.FillPolygon(new SolidBrush(trail.Last().Color), pointies);
                    // The black outline keeps the icon visible against a background of the same
                    // color.
                    g.DrawPolygon(Pens.Black, pointies);
                }
                else if (trail[0].Tag == "SEC") //square
                {
                    PointF p = trail.Last().Location;
                    Point q = LatLongToMap(p);  //q is the pixel screen location of
                    Point[] pattern =
                    {
                            new Point(-12, -12),
                            new Point(12, -12),
                            new Point(12, 12),
                            new Point(-12, 12),
                            new Point(-12, -12),
                    };
                    Point[] pointies = new Point[pattern.Count()];
                    // Squares are never rotated, so the rotation below leaves the pattern
                    // unchanged.
                    double theta = 0;
                    for (int i = 0; i < pattern.Count(); i++)
                    {
                        int x = q.X + (int)(pattern[i].X * Math.Cos(theta) - pattern[i].Y * Math.Sin(theta));
                        int y = q.Y + (int)(pattern[i].X * Math.Sin(theta) + pattern[i].Y * Math.Cos(theta));
                        pointies[i] = new Point(x, y);
                    }
                    g.FillPolygon(new SolidBrush(trail.Last().Color), pointies);
                    g.DrawPolygon(Pens.Black, pointies);
                }
                else
                {
                    Point q = LatLongToMap(trail.Last().Location);  //q is the pixel screen location of
                    Rectangle rect = new Rectangle(q.X-10, q.Y - 10, 20, 20);
                    // The circle's color comes from the trail's first report, while the label uses
                    // the latest report's color and tag.
                    g.DrawEllipse(new Pen(trail[0].Color, 5), rect);
                    g.DrawEllipse(new Pen(Color.Black, 1), rect);
                    CenterText(g,labels_font,new SolidBrush(trail.Last().Color), new Point(q.X, q.Y+20), trail.Last().Tag,0.0f, 199);
                }
            }
        }
        /// <summary>
        /// Chooses the imagery source from the option radios; each drawer returns at once unless
        /// background_spoiled is set.
        /// </summary>
        private void DrawBackground(Graphics g)   //caller resp for graphics and rectangular parameters
        {
            if (option.useCacheRadio.Checked)
            {
                DrawBackgroundFromCache();
            }
            else if (option.fetchImageryRadio.Checked)
            {
                DrawBackgroundFromFetched();
            }
            else
            {
                DrawNoImageBackground();
            }
        }
        /// <summary>
        /// Draws the rectangle that CacheTilesAtCurrentMapCenter would cover at the current center:
        /// HorTiles by VertTiles tiles whose span in degrees halves with each ZoomTiles step.
        /// </summary>
        private void DrawCacheBoundary(Graphics gMap)
        {
            double mpt = (163840.0 / 360.0) / Math.Pow(2, (float)option.ZoomTiles.Value) * 2.0;
            double Clat = mpt * Math.Cos(centerMap.Y / 180.0 * Math.PI);

            float vert_half_meters = (float)(Clat * (float)option.VertTiles.Value * 0.5);
            // Half extents in degrees: horizontally half of HorTiles tile spans, vertically half
            // of VertTiles spans scaled by cos(latitude).
            float horz_half_meters = (float)(mpt * (float)option.HorTiles.Value * 0.5);
            PointF LowerLeftLatLong = new PointF(centerMap.X - horz_half_meters,
                centerMap.Y + vert_half_meters);
            PointF UpperRightLatLong = new PointF(centerMap.X + horz_half_meters,
                centerMap.Y - vert_half_meters);

            Point LL = LatLongToMap(LowerLeftLatLong);
            Point UR = LatLongToMap(UpperRightLatLong);


            //draws an outline of the rectangle of the cached image view.
            gMap.DrawLine(CacheOutline, LL.X, LL.Y, UR.X, LL.Y);
            gMap.DrawLine(CacheOutline, LL.X, UR.Y, UR.X, UR.Y);
            gMap.DrawLine(CacheOutline, LL.X, LL.Y, LL.X, UR.Y);
            gMap.DrawLine(CacheOutline, UR.X, LL.Y, UR.X, UR.Y);
        }
        /// <summary>
        /// Recenters on the latest ROV report when it is more than 200 px outside the view.
        /// Otherwise it shifts the center just enough to keep the report 20 px inside any edge it
        /// comes near.
        /// </summary>
        private void KeepROVinFrame()
        {
            if (!option.AlwaysViewROVCheckbox.Checked) return;
            foreach (var trail in Trails)
            {
                if (trail[0].Tag == "ROV")
                {
                    Point q = LatLongToMap(trail.Last().Location);
                    // More than 200 px beyond any edge counts as lost, and the view jumps straight
                    // to the ROV.
                    if (!(q.X >= -200 && q.X < MapPicturebox.Width+200 && q.Y >= -200 && q.Y < MapPicturebox.Height+200))
                    {
                        SetMapCenter(trail.Last().Location);
                        return;
                    }
                    // If q.X is 5, the new center is the screen point W/2 - 15, which moves the
                    // map so the ROV lands at x = 20.
                    if (q.X < 20) SetMapCenter(MapToLatLong(new Point((MapPicturebox.Width / 2) + q.X - 20, MapPicturebox.Height / 2)));
                    if (q.X >= MapPicturebox.Width - 20) SetMapCenter(MapToLatLong(new Point((MapPicturebox.Width / 2) +
                        (q.X - MapPicturebox.Width) + 20, MapPicturebox.Height / 2)));
                    // Recomputed because a horizontal shift above changes centerMap, and the
                    // vertical test needs the new position.
                    q = LatLongToMap(trail.Last().Location);
                    if (q.Y < 20) SetMapCenter(MapToLatLong(new Point(MapPicturebox.Width / 2, MapPicturebox.Height / 2 + q.Y - 20)));
                    if (q.Y >= MapPicturebox.Height - 20) SetMapCenter(MapToLatLong(new Point(MapPicturebox.Width / 2,
                       (MapPicturebox.Height / 2) + (q.Y - MapPicturebox.Height) + 20)));
                }
            }
        }

        /// <summary>
        /// Builds a new transparent overlay each call. The sequence recenters for the ROV,
        /// refreshes the background if spoiled, then draws cache outline, polygons, grid, known
        /// points, waypoints, trails and icons, so later layers cover earlier ones.
        /// </summary>
        private void DrawMap()
        {//this is the heart of the map drawing.
            // A minimized form has near-zero size, and a bitmap of that size cannot be created.
            if (FormMinimized) return;
            if (ForegroundMapImage != null) ForegroundMapImage.Dispose();
            try
            {
                // Creating the bitmap throws when the picture box has zero width or height, in
                // which case the map is not drawn.
                ForegroundMapImage = new Bitmap(MapPicturebox.Width, MapPicturebox.Height);
            }
            catch(Exception ex)
            {
                ex.ToString();
                MessageBox.Show("Closing the window");
                return;
            }
            var g = Graphics.FromImage(ForegroundMapImage);
            // Recentering has to come before the background so any center change made here is
            // drawn in the same pass.
            KeepROVinFrame();
            DrawBackground(g);  
            DrawCacheBoundary(g);
            DrawPolygons(g);
            DrawGrid(g);
            DrawKnown(g);
            DrawWaypoints(g);
            DrawTrails(g);
            DrawIcons(g);
            MapPicturebox.Image = ForegroundMapImage;
            g.Dispose();
        }
        /// <summary>
        /// Reads "Known Points.txt" from the desktop. Lines are "#" comments, POLYGON lines,
        /// "lat,lon,name" or "latdeg,latmin,londeg,lonmin,name". Returns a message starting with
        /// "Maps" on success. On the first bad line it returns an error text, keeping whatever was
        /// loaded before it.
        /// </summary>
        public string LoadFeatures()
        {
            const string filename = "Known Points.txt";
            string path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\" + filename;
            StreamReader sr;
            try
            {
                sr = new StreamReader(path);
            }
            catch
            {
                return "Could not open maps known features file " + path + Environment.NewLine;
            }
            int counter = 0;
            while (true)
            {
                if (sr.EndOfStream) break;
                string text = sr.ReadLine();
                // Only spaces and tabs are trimmed, so a line holding other whitespace is not
                // treated as blank.
                text = text.Trim(new char[] { ' ', '\t' });
                if (text.Length == 0)
                {
                    continue;
                }
                if (text[0] == '#') continue;   //ignore comments
                if ((text.Length == 1) && (text[0] == ' ')) continue; //ignore the empty line.

                string[] S = text.Split(new char[] { ',' });
                // POLYGON,COLOR,lat,lon,lat,lon,... where COLOR is BLACK, WHITE, BLUE or ORANGE in
                // upper case.
                if (S[0] == "POLYGON")   //copy the entire polygon, which may have lots if you need.
                {
                    List<PointF> p = new List<PointF>();
                    int j;
                    // Pairs start at field 2. A trailing single field, or the first pair that
                    // fails to parse, ends the chain without an error.
                    for (j = 2; ; j += 2)
                    {
                        if (S.Count() == j) break;
                        if (S.Count() < j + 1) break;
                        try
                        {
                            float latitude = float.Parse(S[j]);
                            float longitude = float.Parse(S[j + 1]);
                            PointF k = new PointF(longitude, latitude);
                            p.Add(k);
                        }
                        catch
                        {
                            break;
                        }

                    }
                    // Chains with fewer than two points are dropped silently; an unknown color
                    // aborts the whole load.
                    if (p.Count() > 1)
                    {
                        if (S[1] == "BLACK") blackPolygons.Add(p);
                        else if (S[1] == "WHITE") whitePolygons.Add(p);
                        else if (S[1] == "BLUE") bluePolygons.Add(p);
                        else if (S[1] == "ORANGE") orangePolygons.Add(p);
                        else
                        {
                            sr.Close();
                            return "Error parsing maps known features file.\ntext = <" + text + ">";
                        }
                    }
                }
                else if (S.Length == 3)  //known location, sort of a waypoint.
                {
                    try
                    {
                        // The file gives latitude first, but Location stores longitude as X.
                        FeatureList.Add(new Feature(
                            new PointF(float.Parse(S[1]), float.Parse(S[0])), S[2]));
                        counter++;
                    }
                    catch
                    {
                        sr.Close();
                        return "Error parsing maps known features file.\ntext = <" + text + ">";
                    }
                }
                else if (S.Length == 5)
                {
                    try
                    {
                        // "-33,30,151,15,X" gives latitude -33 - 30/60 = -33.5 and longitude 151 +
                        // 15/60 = 151.25. Minutes push away from zero, so they follow the sign of
                        // the degrees.
                        float lon = float.Parse(S[2]);
                        float lon_min = (float.Parse(S[3]) / 60.0f);
                        float lat = float.Parse(S[0]);
                        float lat_min = (float.Parse(S[1]) / 60.0f);
                        if (lon < 0.0f) lon -= lon_min; else lon += lon_min;
                        if (lat < 0.0f) lat -= lat_min; else lat += lat_min;
                        FeatureList.Add(new Feature(
                           new PointF(lon, lat), S[4])
                           );
                        counter++;
                    }
                    catch
                    {
                        sr.Close();
                        return "Error parsing maps known features file.\ntext = <" + text + ">";
                    }
                }
                else
                {
                    sr.Close();
                    return "Error parsing maps known features file.\ntext = <" + text + ">";
                }
            }
            sr.Close();
            return "Maps known features successfully loaded = " + counter.ToString();
        }
        
        /// <summary>
        /// Each wheel notch scales the zoom by 1.1 in or 1/1.1 out, so three notches in from 1.0
        /// give 1.331. The result is clamped to 0.05–20 and redrawn at once.
        /// </summary>
        private void MapPicturebox_MouseWheel(object sender, MouseEventArgs e)
        {
            float f = 0.0f;
            if (e.Delta > 0)
                f = 1.1f;
            else
                f = 1 / 1.1f;
            map_window_zoom_factor *= f;
            if (map_window_zoom_factor < 0.05f) map_window_zoom_factor = 0.05f;
            if (map_window_zoom_factor > 20.0f) map_window_zoom_factor = 20.0f;
            this.Invalidate();

            background_spoiled = true;
            DrawMap();
        }

        /// <summary>
        /// Any size change invalidates the background, whose bitmaps match the picture box size.
        /// </summary>
        private void DvlMap_SizeChanged(object sender, EventArgs e)
        {
            background_spoiled = true;
            this.Invalidate();
        }

        private void Picture_MouseLeave(object sender, EventArgs e)
        {
            mouse_is_grabbed = false;
        }
        /// <summary>
        /// The right button is left to the click handler, which copies the map to the clipboard, so
        /// it neither ends a drag nor redraws.
        /// </summary>
        private void Picture_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right) return;
            mouse_is_grabbed = false;
            background_spoiled = true;
            this.Invalidate();
            DrawMap();
        }
        /// <summary>
        /// Dragging pans with the left or middle button; the right button is kept for copying.
        /// </summary>
        private void Picture_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right) return;
            mouse_is_grabbed = true;
            mouse_grab = e.Location;            
        }
        private void Picture_MouseMove(object sender, MouseEventArgs e)
        { 
            // Moves the center by the opposite of the pointer offset so the map follows the
            // pointer: dragging 10 px right makes the new center the point 10 px left of the
            // middle.
            if (!mouse_is_grabbed) return;
            Point Location = e.Location;
            if (mouse_grab == Location) return; //no change in pointer location.

            int dx0 = Location.X - mouse_grab.X;
            int dy0 = Location.Y - mouse_grab.Y;
            mouse_grab = e.Location;
      
            // that's how we get latlong from the screen delta xy.

            PointF newcenter = MapToLatLong(new Point(MapPicturebox.Width / 2 - dx0, MapPicturebox.Height / 2 - dy0));
            SetMapCenter(newcenter);
            background_spoiled = true;
            this.Invalidate();
            DrawMap();

        }
        private void Picture_MouseEnter(object sender, EventArgs e)
        {
            // Focus is needed for the picture box to receive MouseWheel events.
            MapPicturebox.Focus();
        }
        /// <summary>
        /// Captures the on-screen pixels of the picture box, so the form is brought to the front
        /// and pending paint messages are processed first. Any window still overlapping the map
        /// would appear in the copy.
        /// </summary>
        void copyToClipboard()
        {
            this.BringToFront();
            Application.DoEvents();

            using (Bitmap bitmap = new Bitmap(MapPicturebox.Width, MapPicturebox.Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.CopyFromScreen(this.PointToScreen(MapPicturebox.Location),
                    new Point(0, 0),
                    new Size(MapPicturebox.Width, MapPicturebox.Height),
                    CopyPixelOperation.SourceCopy);
                }
                // Copies the bitmap because the one from the using block is disposed when the
                // block ends.
                Clipboard.SetImage(new Bitmap(bitmap));
            }
        }
        private void Picture_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                copyToClipboard();
            }
        }
        /// <summary>
        /// The timer invalidates every second. When nothing has spoiled the background, a redraw
        /// within 900 ms of the last is skipped, which bounds the work per tick.
        /// </summary>
        private void DvlMap_Paint(object sender, PaintEventArgs e)
        {
            if (!background_spoiled) if ((DateTime.Now - map_updated_time).TotalMilliseconds < 900) return;
            DrawMap();
            map_updated_time = DateTime.Now;
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Replacing the list drops every trail; new packets then start fresh trails.
        /// </summary>
        private void eraseAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Trails = new List<List<Datum>>();
            this.Invalidate();
        }

        private void copyToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            copyToClipboard();
        }

        /// <summary>
        /// Both parallel lists are replaced together so their indices stay aligned.
        /// </summary>
        private void clearWaypointsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            waypoint_lat_long = new List<PointF>();
            waypoint_names = new List<string>();
            this.Invalidate();
        }

        /// <summary>
        /// Records the ROV's latest position with a timestamp name that DrawWaypoints colors with
        /// the ROV trail color.
        /// </summary>
        private void addROVWaypointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (var trail in Trails)
                if (trail[0].Tag == "ROV")
                {
                    waypoint_lat_long.Add(trail.Last().Location);
                    waypoint_names.Add("ROV-" + DateTime.Now.ToString("yy-MM-dd HH:mm:ss"));
                    this.Invalidate();
                }
        }

        /// <summary>
        /// The boat is the trail tagged "TOPSIDE". The waypoint name starts with "BOAT", so it is
        /// drawn in BoatColor.
        /// </summary>
        private void addBoatWaypointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (var trail in Trails)
                if (trail[0].Tag == "TOPSIDE")
                {
                    waypoint_lat_long.Add(trail.Last().Location);
                    waypoint_names.Add("BOAT-" + DateTime.Now.ToString("yy-MM-dd HH:mm:ss"));
                    this.Invalidate();
                }
        }

        /// <summary>
        /// Writes one "lat,lon,name" line per waypoint, the same three-field layout LoadFeatures
        /// reads as a known point.
        /// </summary>
        private void saveWaypointsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FileDialog fileDialog = new SaveFileDialog();
            fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            fileDialog.Title = "Save Waypoints";
            fileDialog.Filter = "Text files (*.txt)|*.txt|All Files (*.*)|*.*";
            string fname = "DVL_Waypoints_" + System.DateTime.Now.ToString("yy-MM-dd HH-mm-ss");
            fileDialog.AddExtension = true;
            fileDialog.FileName = fname;
            fileDialog.CheckFileExists = false;
            DialogResult dialogResult = fileDialog.ShowDialog();
            if (dialogResult != DialogResult.OK) return;
            try
            {
                string path = fileDialog.FileName;
                FileStream fs = new FileStream(path, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs);
                for (int i = 0; i < waypoint_names.Count(); i++)
                {
                    // Latitude (Y) is written before longitude (X), with eight decimals each.
                    sw.WriteLine(
                        waypoint_lat_long[i].Y.ToString("0.00000000") + "," +
                        waypoint_lat_long[i].X.ToString("0.00000000") + "," +
                        waypoint_names[i]);//lat, long, name
                }
                sw.Close();
            }
            catch(Exception ex)
            {
                MessageBox.Show("Failed writing waypoints, exception is:\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Invalidating every second keeps the clock in the bottom text current and picks up
        /// centers changed from the menus.
        /// </summary>
        private void TimeOfDayTimer_Tick(object sender, EventArgs e)
        {
            this.Invalidate();
            //this updates the time of day display.
        }
        /// <summary>
        /// Downloads a VertTiles × HorTiles grid of tiles around the current center into a desktop
        /// folder, which DrawBackgroundFromCache later stitches together.
        /// </summary>
        public void CacheTilesAtCurrentMapCenter()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\DVLMapImageCache";
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                string s = ex.ToString();
                MessageBox.Show("Error creating cache directory at" + Environment.NewLine + path + Environment.NewLine + Environment.NewLine + s);
            }
            //draw and save the Google images
            //calculate the lat, long, first-tile-center
            double half_scale = (163840.0 / 360.0) / Math.Pow(2, (float)option.ZoomTiles.Value) * 1.90;  //0.95*2
            double mpt = half_scale;
            double Clat = mpt * Math.Cos(centerMap.Y / 180.0 * Math.PI);
            double cropped_width = mpt;
            double cropped_height = Clat;
            // The first center is the north-west tile. Rows then step south by Clat and columns
            // step east by mpt.
            double FirstCenLat = centerMap.Y + 
                               (Clat * (float)option.VertTiles.Value)/ 2.0 - cropped_height/2.0;
            double FirstCenLon = centerMap.X - 
                                ((mpt * (float)option.HorTiles.Value)/2.0- cropped_width/2.0);
            for (int j = 0; j < (float)option.VertTiles.Value; j++)
            {
                for (int i = 0; i < (float)option.HorTiles.Value; i++)
                {
                    double CenLat = FirstCenLat - Clat * j;
                    double CenLon = FirstCenLon + mpt * i;
                    SaveCacheFile(CenLat, CenLon, (float)option.ZoomTiles.Value, path);
                }
            }
            background_spoiled = true;
        }
        /// <summary>
        /// The file name encodes the center in millionths of a degree with a sign, plus the zoom.
        /// Latitude -12.345678 at zoom 15 gives "tile~-12345678~...~15.PNG". A coordinate of
        /// exactly 0 gets "-" because only Sign == 1 gives "+".
        /// </summary>
        private void SaveCacheFile(double lat, double lon, double tile_zoom_level, string path)
        {
            string t = TileUrl(lat, lon, (int)tile_zoom_level);
            try
            {
                WebRequest r = WebRequest.Create(t);
                string count_fname = path + "\\tile~" +
                    (System.Math.Sign(lat) == 1 ? "+" : "-") +
                    ((int)(Math.Abs(lat) * 1000000)).ToString("00000000") + "~" +
                    (System.Math.Sign(lon) == 1 ? "+" : "-") +
                    ((int)(Math.Abs(lon) * 1000000)).ToString("00000000") + "~" +
                    tile_zoom_level.ToString("0") + ".PNG";
                using (WebClient client = new WebClient())
                {
                    // A download failure shows a message for that tile and the loop continues with
                    // the next.
                    client.DownloadFile(t, count_fname);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error caching the tile" + Environment.NewLine + t + Environment.NewLine + Environment.NewLine + ex.ToString());
            }
        }
        /// <summary>
        /// Draws every cached tile that overlaps the view into one bitmap at screen scale. The
        /// lower zoom levels are drawn first, so finer tiles cover coarser ones.
        /// </summary>
        private void DrawBackgroundFromCache()
        {
            if (!background_spoiled) return; //isn't necessary to paint the base image, since the relative size and position
            //hasn't changed.

            if (stitched != null) stitched.Dispose();
            stitched = new Bitmap(MapPicturebox.Width, MapPicturebox.Height);
            using (Graphics gMap = Graphics.FromImage(stitched))
            {
                gMap.Clear(mapBackgroundColor);
                try
                {
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\DVLMapImageCache";
                    string[] fileEntries = System.IO.Directory.GetFiles(path, "*.PNG");
                    // Sorted and reversed by file name. Within a zoom level this only decides
                    // which overlapping tile is drawn last.
                    System.Array.Sort(fileEntries);
                    System.Array.Reverse(fileEntries);

                    // One pass per zoom level from the control's minimum to its maximum, skipping
                    // files of other zooms, which gives the coarse-to-fine layering.
                    for (int zoom_level = (int)option.ZoomTiles.Minimum; zoom_level <= option.ZoomTiles.Maximum; zoom_level++)
                    {
                        foreach (string fname in fileEntries)
                        {
                            // "tile~+12345678~-09876543~15.PNG" splits into five parts; the signed
                            // numbers parse directly and are divided by 1,000,000 below.
                            string[] Parsed = Path.GetFileName(fname).Split(new char[] { '~', '.' });
                            if (Parsed.Count() != 5) continue;
                            float lat;
                            if (!float.TryParse(Parsed[1], out lat)) continue;
                            float lon;
                            if (!float.TryParse(Parsed[2], out lon)) continue;
                            int zoom;
                            if (!int.TryParse(Parsed[3], out zoom)) continue;
                            if (zoom != zoom_level) continue;
                            lat = lat / 1000000;
                            lon = lon / 1000000;
                            // BottomRight and TopLeft hold the lat/long of screen pixels (0, 0)
                            // and (width, height); they are used to test whether the view touches
                            // this tile.
                            PointF BottomRight = MapToLatLong(new Point(0, 0));
                            PointF TopLeft = MapToLatLong(new Point(MapPicturebox.Width, MapPicturebox.Height));

                            int overlap = 40;
                            Point BL0 = LatLongToTile(BottomRight, new PointF(lon, lat), zoom, tile_pixels, tile_pixels);
                            Point TR0 = LatLongToTile(TopLeft, new PointF(lon, lat), zoom, tile_pixels, tile_pixels);

                            // These four tests skip tiles lying wholly outside the view, before
                            // opening the image file.
                            if (BL0.X > tile_pixels) continue;  //if the origin is off to the right of the image, no image to load...
                            if (BL0.Y > tile_pixels) continue;
                            if (TR0.X < 0) continue;
                            if (TR0.Y < 0) continue;

                            Image i0 = Image.FromFile(fname.Replace('\\', Path.DirectorySeparatorChar));
                            // Screen positions of the tile's corners. The bottom 40 pixel rows
                            // (overlap) are left out of both the source and destination
                            // rectangles.
                            Point bl = LatLongToMap(TileToLatLong(new Point(0, 0), new PointF(lon, lat), zoom, tile_pixels, tile_pixels));
                            Point tr = LatLongToMap(TileToLatLong(new Point(tile_pixels - 1, tile_pixels - 1 - overlap), new PointF(lon, lat), zoom, tile_pixels, tile_pixels));
                            gMap.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            gMap.DrawImage(i0, new Rectangle(bl.X, bl.Y, tr.X - bl.X, tr.Y - bl.Y),
                                new Rectangle(0, 0, tile_pixels, tile_pixels - overlap), GraphicsUnit.Pixel);
                            i0.Dispose();
                        }
                    }
                    // The stitched bitmap stays owned by this class and is disposed at the start
                    // of the next rebuild. If anything above throws, background_spoiled stays set
                    // and the stitch is retried on the next paint.
                    MapPicturebox.BackgroundImage = stitched;
                    background_spoiled = false;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The first call with no image starts a fetch, and the picture box keeps its old
        /// background until the image arrives. Later calls crop the part of the fetched image that
        /// covers the view and stretch it to the picture box.
        /// </summary>
        private void DrawFetched()
        {
            if (fetched_background_image == null)
            {
                FetchNewMapBackgroundImage();
            }
            else
            {
                PointF BottomRight = MapToLatLong(new Point(0, 0));
                PointF TopLeft = MapToLatLong(new Point(MapPicturebox.Width, MapPicturebox.Height));
                // Pixel coordinates, in the fetched image, of the view's two corners; they give
                // the source rectangle for the stretch.
                Point BL0 = LatLongToTile(BottomRight, map_image_request_center, map_image_zoom_requested, tile_pixels, tile_pixels);
                Point TR0 = LatLongToTile(TopLeft, map_image_request_center, map_image_zoom_requested, tile_pixels, tile_pixels);
                Image ToDisplay = new Bitmap(MapPicturebox.Width, MapPicturebox.Height);
                using (Graphics g = Graphics.FromImage(ToDisplay))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.DrawImage(fetched_background_image, new Rectangle(0, 0, MapPicturebox.Width, MapPicturebox.Height),
                        new Rectangle(BL0.X, BL0.Y, TR0.X - BL0.X, TR0.Y - BL0.Y), GraphicsUnit.Pixel);
                    if (this.MapPicturebox.BackgroundImage != null) this.MapPicturebox.BackgroundImage.Dispose();
                    this.MapPicturebox.BackgroundImage = ToDisplay;
                    background_spoiled = false;
                }
                //It's the sole responsibility of DrawMap to dispose of the ForeGroundMapImage.
                if (BL0.X >= 0 && TR0.X <= tile_pixels && BL0.Y >= 0 && TR0.Y <= tile_pixels && (TR0.X - BL0.X >= 160) && (TR0.Y - BL0.Y) >= 160)
                {
                    // The image is kept while the view lies inside it and covers at least 160 ×
                    // 160 of its pixels. Otherwise it is dropped below, so the next paint fetches
                    // one at a better zoom.
                    return;  //return without requesting for more if it's sufficiently smaller than the tile size
                }
                fetched_background_image = null;
                background_spoiled = true;

            }
        }

        /// <summary>
        /// Returns without drawing unless the view has changed, which keeps paints driven by the
        /// timer from re-cropping the image.
        /// </summary>
        private void DrawBackgroundFromFetched()
        {
            if (!background_spoiled) return;
            DrawFetched();
        }

        /// <summary>
        /// Replaces the background with a plain fill, disposing the previous background bitmap
        /// first.
        /// </summary>
        private void DrawNoImageBackground()
        {
            if (!background_spoiled) return;
            Image ToDisplay = new Bitmap(MapPicturebox.Width, MapPicturebox.Height);
            using (Graphics g = Graphics.FromImage(ToDisplay))
            {
                g.Clear(mapBackgroundColor);
                if (this.MapPicturebox.BackgroundImage != null) this.MapPicturebox.BackgroundImage.Dispose();
                this.MapPicturebox.BackgroundImage = ToDisplay;
                background_spoiled = false;
            }
        }

        /// <summary>
        /// Builds the request from the configured server address: center with six decimals, a 640 ×
        /// 640 size, zoom, scale and satellite map type.
        /// </summary>
        private string TileUrl(double center_latitude, double center_longitude, int zoom)
        {
            string myURL = Properties.Settings.Default.MapServerUrl + "?center=" +
            center_latitude.ToString("0.000000") + "," + center_longitude.ToString("0.000000") +
                "&size=640x640&zoom=" + zoom.ToString() + "&scale=" + Google_map_scale.ToString() +"&maptype=satellite" +
                "&key=YOUR_API_KEY";
            return myURL;
        }

        /// <summary>
        /// Returns null on any failure. The decoded image is copied into a new Bitmap so it stays
        /// usable after the response stream is closed.
        /// </summary>
        private Image TileImage(string Tileurl)
        {
            try
            {
                WebRequest r = WebRequest.Create(Tileurl);
                using (WebResponse webResponse = r.GetResponse())
                {
                    using (Stream stream = webResponse.GetResponseStream())
                    {
                        using (Image image = Image.FromStream(stream))
                        {
                            return new Bitmap(image);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return null;
        }
        /// <summary>
        /// Starts at most one request thread at a time; the thread clears request_in_progress when
        /// it finishes.
        /// </summary>
        private void FetchNewMapBackgroundImage()
        {
            if (request_in_progress) return;
            request_in_progress = true;
            map_request_thread = new Thread(new ThreadStart(MakeMapRequestThread));
            map_request_thread.Start();
        }
        /// <summary>
        /// Picks the deepest tile zoom whose single image still spans the window, downloads it, and
        /// records its center and zoom for DrawFetched.
        /// </summary>
        private void MakeMapRequestThread()  //the background thread method so the main UI thread doesn't stall
        {//this is a reasonable algorithm for selecting the precision of mapping.

            float latitude_circle_meters = (float)(COE * Math.Cos(centerMap.Y / 180.0 * Math.PI));//meters around the circle of latitude
            PointF center = centerMap;
            int size = MapPicturebox.Width;
            // Uses the larger of the two picture box dimensions, so the tile covers the window in
            // both directions.
            if (MapPicturebox.Height > size) size = MapPicturebox.Height;   //! = if (pixel width > pixel height) size=pixel width else size = pixel height

            double cycle_length = window_fixed_nominal_size / 360.0 * Math.Pow(2, window_fixed_zoom);
            // Despite its name, this holds the number of degrees of longitude the window spans at
            // the current zoom.
            double lat_pixels_per_degree = size / (cycle_length * map_window_zoom_factor);
                 
            const int crop_size = 640;
            //This loop selects the tile zoom level as deep as possible while still covering the screen
            const double nominal_size = crop_size * Google_map_scale * zoom0resolution / 360.0;

            int tile_zoom_level;
            // Counts down from 20 and stops at the first level whose tile span in degrees exceeds
            // the window's span. A 1219 px window at zoom factor 1 spans about 0.0067°, and level
            // 17 (910.2 / 131072 ≈ 0.0069°) is the first to exceed it.
            for (tile_zoom_level = 20; tile_zoom_level > 0; tile_zoom_level--)
            {
                double nominal = nominal_size / Math.Pow(2, tile_zoom_level);
 
                if (nominal > lat_pixels_per_degree)
                {
                    break;
                }
            }
            //
            // Set up the urlref string to reference the google server for the tile_zoom_level and lat-long origin.
            //
            string tileUrl = TileUrl(center.Y, center.X, tile_zoom_level);

            if (tileUrl != "")
            {
                Image image = TileImage(tileUrl);
                if(image!= null)
                {
                    // Only a successful download updates the recorded center and zoom. A null
                    // image is still stored, so DrawFetched tries again on its next call.
                    map_image_meters_per_pixel = 0.5 * latitude_circle_meters / Math.Pow(2, tile_zoom_level);
                    map_image_request_center = center;
                    map_image_zoom_requested = tile_zoom_level;
                }
                fetched_background_image = image;
            }

            request_in_progress = false;
            return;
        }

        private void CacheButton_Click(object sender, EventArgs e)
        {
            CacheTilesAtCurrentMapCenter();
        }

        private void noImageryRadio_CheckedChanged(object sender, EventArgs e)
        {
            background_spoiled = true;
        }

        /// <summary>
        /// Listens for UDP datagrams on port 65001 on every interface. The one-second receive
        /// timeout lets the listener thread check kill_threads regularly. If binding fails the user
        /// is told and the process exits.
        /// </summary>
        private void OpenEthernetListeningSocket()
        {
            myDataEndpoint = new IPEndPoint(IPAddress.Any, 65001);										//listens at any IP, port 65001
            DataSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);	//Initiates the UDP socket
            dataRemoteEndpoint = new IPEndPoint(IPAddress.Any, 27000);
            try
            {
                DataSocket.Bind(myDataEndpoint);																			//Attaches the network interface to the UDP socket
                DataSocket.EnableBroadcast = true;                                                                          //Enables broadcast mode
                DataSocket.ReceiveBufferSize = 1024 * 1024;                                                                 //sets buffer size
                DataSocket.ReceiveTimeout = 1000;

            }
            catch(Exception ex)
            {
                MessageBox.Show(this,"Error binding to socket, is there another instance of MivevikTracker or DVLConsole running?");
                ex.ToString();
                Environment.Exit(1);
            }
        }

        private string ReceiveEthernet()
        {
            // Datagrams longer than 1472 bytes do not fit this buffer; ReceiveFrom throws, and
            // that packet is dropped as an empty result.
            byte[] data = new byte[1472];//1472 is a common udp ethernet packet payload (out of 1500)     
            try
            {
                int rx = DataSocket.ReceiveFrom(data, ref dataRemoteEndpoint);  
                if (rx != 0)
                {
                    // The sender of the last packet becomes the address recorded for sending back.
                    dataRemoteTXEndpoint = (IPEndPoint)dataRemoteEndpoint;  // this dvl transmitting computer is the new commander!
                    string thisReceivedDatum = Encoding.UTF8.GetString(data, 0, rx);
                    
                    return thisReceivedDatum;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
            return "";
        }
        /// <summary>
        /// Runs until kill_threads is set. Each received text is handed to the UI thread instead of
        /// being parsed here, so Trails is changed on one thread only.
        /// </summary>
        private void ListeningThread()  //listening thread.
        {
            while (true)  //while the program is still running.
            {
                if (kill_threads) return;  

                // Blocks for up to the one-second socket timeout; a timeout or error gives "".
                string received = ReceiveEthernet();      // This may hang waiting.
                if (received == "") continue;   //no packet received for a timeout number of milliseconds...
                try   //should be able to access the form main thread
                {
                    // received is declared inside the loop, so each posted delegate keeps its own
                    // packet text.
                    UIThreadSynchronizationContext.Post((o) => { AddDatum(received); }, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }
        }  //end listening thread
        /// <summary>
        /// Expects "MAP-UPDATE,tag,lat,lon,heading,color". Messages with another first field or
        /// fewer than six fields are ignored, and extra fields are ignored.
        /// </summary>
        private void AddDatum(string s)   //runs in the main form's thread but is invoked by the ethernet listening thread entirely.
        {
            string[] p = s.Split(new char[] { ',' });
            if (p.Length < 6 || p[0] != "MAP-UPDATE") return;  //UpdateMap statements are used to draw the trails from this event.
            float heading;
            // The heading is checked first because the Datum constructor would throw on a bad
            // heading.
            if (!float.TryParse(p[4], out heading)) return;
            Datum d = new Datum(p[1], p[2], p[3], p[4], p[5]);
            InsertDatum(d);
        }
        /// <summary>
        /// Appends the datum to the trail with the same tag, or starts a new trail. Points beyond
        /// 180° longitude or 85° latitude are dropped, which includes unparsable locations.
        /// </summary>
        private void InsertDatum(Datum d)  //run in the main form's thread
        {
            if (Math.Abs(d.Location.X) > 180 || Math.Abs(d.Location.Y) > 85) return;
            foreach (List<Datum> trail in Trails)
            {
                if (trail[0].Tag == d.Tag)
                {
                    trail.Add(d);
                    return;
                }
            }
            List<Datum> L = new List<Datum>();
            L.Add(d);
            // A new ROV trail goes at the end and any other at the front, so the ROV is drawn last
            // and stays on top.
            if (d.Tag == "ROV") Trails.Add(L);
            else Trails.Insert(0, L);
        }
        /// <summary>
        /// Both submenus are rebuilt whenever the Goto item paints, so they list the current known
        /// points and waypoints.
        /// </summary>
        private void gotoToolStripMenuItem_Paint(object sender, PaintEventArgs e)
        {//This writes a sub-menu each for known points and waypoints.
            KnownPointsMenuBuild();
            WaypointsMenuBuild();
        }
        /// <summary>
        /// Centers on the known point whose text matches the clicked item. With duplicate names the
        /// last match wins, and no match centers on (0, 0).
        /// </summary>
        private void knownPointsClick(object sender, EventArgs e)
        {
            PointF p = new PointF(0, 0);  //the (Origin) item, when there are no known points.
            foreach (Feature f in FeatureList)
                if (f.Text == ((ToolStripItem)sender).Text) p = f.Location;
            SetMapCenter(p);
        }

        /// <summary>
        /// Matches by name the same way as knownPointsClick; the "(Origin)" item matches nothing
        /// and centers on (0, 0).
        /// </summary>
        private void waypointGotoClick(object sender, EventArgs e)
        {
            PointF p = new PointF(0, 0);  //the (Origin) item, when there are no waypoints.
            for (int i = 0; i < waypoint_names.Count(); i++)
                if (waypoint_names[i] == ((ToolStripItem)sender).Text) p = waypoint_lat_long[i];
            SetMapCenter(p);
        }

        /// <summary>
        /// An empty list gets one "(Origin)" item so the submenu never appears empty.
        /// </summary>
        private void KnownPointsMenuBuild()
        {
            this.knownPointsToolStripMenuItem.DropDown.Items.Clear();
            if (FeatureList.Count() == 0)
            {
                ToolStripButton bb = new ToolStripButton();
                bb.Text = "(Origin)";
                bb.Click += new EventHandler(knownPointsClick);
                this.knownPointsToolStripMenuItem.DropDown.Items.Add(bb);
            }
            else
            {
                foreach (Feature f in FeatureList)
                {
                    ToolStripButton bb = new ToolStripButton();
                    bb.Text = f.Text;
                    bb.Click += new EventHandler(knownPointsClick);
                    this.knownPointsToolStripMenuItem.DropDown.Items.Add(bb);
                }
            }
        }

        private void WaypointsMenuBuild()
        {
            this.waypointsToolStripMenuItem.DropDown.Items.Clear();
            if(waypoint_lat_long.Count()==0)
            {
                ToolStripButton bb = new ToolStripButton();
                bb.Text = "(Origin)";
                bb.Click += new EventHandler(waypointGotoClick);
                this.waypointsToolStripMenuItem.DropDown.Items.Add(bb);
            }
            else
            {
                foreach (string s in waypoint_names)
                {
                    ToolStripButton bb = new ToolStripButton();
                    bb.Text = s;
                    bb.Click += new EventHandler(waypointGotoClick);
                    this.waypointsToolStripMenuItem.DropDown.Items.Add(bb);
                }
            }
        }

        /// <summary>
        /// Centers on the ROV's latest report. With no ROV trail yet, nothing changes.
        /// </summary>
        private void rOVPositionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (var trail in Trails)
                if (trail[0].Tag == "ROV")
                    SetMapCenter(trail.Last().Location);
        }

        private void boatPositionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (var trail in Trails)
                if (trail[0].Tag == "TOPSIDE")
                    SetMapCenter(trail.Last().Location);
        }

        /// <summary>
        /// Runs on picture box resize and on the show-options checkbox. A form below its 400 × 250
        /// minimum size counts as minimized, and its size and position are then not saved.
        /// </summary>
        private void OptionsCheckboxChanged(object sender, EventArgs e)
        {
            //is this window too small?  If so we don't save persistence since only one file across the whole application.
            //protects the opts window from shrinking the options box, since we can't afford to ever go off screen, and the computer
            //screen could be (is likely) different from the original screen that derived the hard-coded 400x250 limits.
            FormMinimized = (this.Width < this.MinimumSize.Width || this.Height < this.MinimumSize.Height) ? true : false;
            // Saves on every resize that is not a minimize, so the settings file follows the
            // window.
            if (!FormMinimized) SavePersistence();  //if it's not minimized save... just in case.
            // Resize events can fire before DvlMap_Shown creates the options window.
            if (option == null) return;  //the options window is created only once the form is shown.

            if (ShowOptionsWindow.Checked)
            {
                option.Visible = true;
                option.BringToFront();
            }
            else
            {
                option.Visible = false;
            }
        }

        private void ShowOptionsWindow_CheckedChanged(object sender, EventArgs e)
        {
            if (ShowOptionsWindow.Checked)
            {
                option.Visible = true;
            }
            else
            {
                option.Visible = false;
            }
            option.BringToFront();
        }

        /// <summary>
        /// Fires on every move and resize of the form. SavePersistence ignores these until settings
        /// have been loaded.
        /// </summary>
        private void MapWindowChanged(object sender, EventArgs e)
        {
            SavePersistence();
        }


        #region Designer Section

        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem closeToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem eraseAllToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem clearWaypointsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem copyToClipboardToolStripMenuItem;
        private ToolStripMenuItem waypointToolStripMenuItem;
        private ToolStripMenuItem addROVWaypointToolStripMenuItem;
        private ToolStripMenuItem addBoatWaypointToolStripMenuItem;
        private ToolStripMenuItem saveWaypointsToolStripMenuItem;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer TimeOfDayTimer;
        private PictureBox MapPicturebox;
        private ToolStripMenuItem gotoToolStripMenuItem;
        private ToolStripMenuItem rOVPositionToolStripMenuItem;
        private ToolStripMenuItem boatPositionToolStripMenuItem;
        private ToolStripMenuItem knownPointsToolStripMenuItem;
        private ToolStripMenuItem xToolStripMenuItem1;
        private ToolStripMenuItem waypointsToolStripMenuItem;
        private ToolStripMenuItem xToolStripMenuItem;
        private CheckBox ShowOptionsWindow;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Frees the designer components, which include TimeOfDayTimer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.MapPicturebox = new System.Windows.Forms.PictureBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.eraseAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.clearWaypointsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.waypointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addROVWaypointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addBoatWaypointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveWaypointsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gotoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rOVPositionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.boatPositionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.knownPointsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.waypointsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TimeOfDayTimer = new System.Windows.Forms.Timer(this.components);
            this.ShowOptionsWindow = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.MapPicturebox)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // MapPicturebox
            // 
            this.MapPicturebox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MapPicturebox.Location = new System.Drawing.Point(0, 24);
            this.MapPicturebox.Name = "MapPicturebox";
            this.MapPicturebox.Size = new System.Drawing.Size(1219, 695);
            this.MapPicturebox.TabIndex = 1;
            this.MapPicturebox.TabStop = false;
            this.MapPicturebox.SizeChanged += new System.EventHandler(this.DvlMap_SizeChanged);
            this.MapPicturebox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Picture_MouseClick);
            this.MapPicturebox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Picture_MouseDown);
            this.MapPicturebox.MouseEnter += new System.EventHandler(this.Picture_MouseEnter);
            this.MapPicturebox.MouseLeave += new System.EventHandler(this.Picture_MouseLeave);
            this.MapPicturebox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Picture_MouseMove);
            this.MapPicturebox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Picture_MouseUp);
            this.MapPicturebox.Resize += new System.EventHandler(this.OptionsCheckboxChanged);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.waypointToolStripMenuItem,
            this.gotoToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1219, 24);
            this.menuStrip1.TabIndex = 20;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator3,
            this.closeToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(100, 6);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.closeToolStripMenuItem.Text = "Close";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.eraseAllToolStripMenuItem,
            this.toolStripSeparator1,
            this.clearWaypointsToolStripMenuItem,
            this.toolStripSeparator2,
            this.copyToClipboardToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.editToolStripMenuItem.Text = "Edit";
            // 
            // eraseAllToolStripMenuItem
            // 
            this.eraseAllToolStripMenuItem.Name = "eraseAllToolStripMenuItem";
            this.eraseAllToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.eraseAllToolStripMenuItem.Text = "Erase All";
            this.eraseAllToolStripMenuItem.Click += new System.EventHandler(this.eraseAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(168, 6);
            // 
            // clearWaypointsToolStripMenuItem
            // 
            this.clearWaypointsToolStripMenuItem.Name = "clearWaypointsToolStripMenuItem";
            this.clearWaypointsToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.clearWaypointsToolStripMenuItem.Text = "Clear Waypoints";
            this.clearWaypointsToolStripMenuItem.Click += new System.EventHandler(this.clearWaypointsToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(168, 6);
            // 
            // copyToClipboardToolStripMenuItem
            // 
            this.copyToClipboardToolStripMenuItem.Name = "copyToClipboardToolStripMenuItem";
            this.copyToClipboardToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.copyToClipboardToolStripMenuItem.Text = "Copy to Clipboard";
            this.copyToClipboardToolStripMenuItem.Click += new System.EventHandler(this.copyToClipboardToolStripMenuItem_Click);
            // 
            // waypointToolStripMenuItem
            // 
            this.waypointToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addROVWaypointToolStripMenuItem,
            this.addBoatWaypointToolStripMenuItem,
            this.saveWaypointsToolStripMenuItem});
            this.waypointToolStripMenuItem.Name = "waypointToolStripMenuItem";
            this.waypointToolStripMenuItem.Size = new System.Drawing.Size(70, 20);
            this.waypointToolStripMenuItem.Text = "Waypoint";
            // 
            // addROVWaypointToolStripMenuItem
            // 
            this.addROVWaypointToolStripMenuItem.Name = "addROVWaypointToolStripMenuItem";
            this.addROVWaypointToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.addROVWaypointToolStripMenuItem.Text = "Add ROV Waypoint";
            this.addROVWaypointToolStripMenuItem.Click += new System.EventHandler(this.addROVWaypointToolStripMenuItem_Click);
            // 
            // addBoatWaypointToolStripMenuItem
            // 
            this.addBoatWaypointToolStripMenuItem.Name = "addBoatWaypointToolStripMenuItem";
            this.addBoatWaypointToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.addBoatWaypointToolStripMenuItem.Text = "Add Boat Waypoint";
            this.addBoatWaypointToolStripMenuItem.Click += new System.EventHandler(this.addBoatWaypointToolStripMenuItem_Click);
            // 
            // saveWaypointsToolStripMenuItem
            // 
            this.saveWaypointsToolStripMenuItem.Name = "saveWaypointsToolStripMenuItem";
            this.saveWaypointsToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.saveWaypointsToolStripMenuItem.Text = "Save Waypoints";
            this.saveWaypointsToolStripMenuItem.Click += new System.EventHandler(this.saveWaypointsToolStripMenuItem_Click);
            // 
            // gotoToolStripMenuItem
            // 
            this.gotoToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rOVPositionToolStripMenuItem,
            this.boatPositionToolStripMenuItem,
            this.knownPointsToolStripMenuItem,
            this.waypointsToolStripMenuItem});
            this.gotoToolStripMenuItem.Name = "gotoToolStripMenuItem";
            this.gotoToolStripMenuItem.Size = new System.Drawing.Size(45, 20);
            this.gotoToolStripMenuItem.Text = "Goto";
            this.gotoToolStripMenuItem.Paint += new System.Windows.Forms.PaintEventHandler(this.gotoToolStripMenuItem_Paint);
            // 
            // rOVPositionToolStripMenuItem
            // 
            this.rOVPositionToolStripMenuItem.Name = "rOVPositionToolStripMenuItem";
            this.rOVPositionToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.rOVPositionToolStripMenuItem.Text = "ROV Posirion";
            this.rOVPositionToolStripMenuItem.Click += new System.EventHandler(this.rOVPositionToolStripMenuItem_Click);
            // 
            // boatPositionToolStripMenuItem
            // 
            this.boatPositionToolStripMenuItem.Name = "boatPositionToolStripMenuItem";
            this.boatPositionToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.boatPositionToolStripMenuItem.Text = "Boat Position";
            this.boatPositionToolStripMenuItem.Click += new System.EventHandler(this.boatPositionToolStripMenuItem_Click);
            // 
            // knownPointsToolStripMenuItem
            // 
            this.knownPointsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.xToolStripMenuItem1});
            this.knownPointsToolStripMenuItem.Name = "knownPointsToolStripMenuItem";
            this.knownPointsToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.knownPointsToolStripMenuItem.Text = "Known Points";
            // 
            // xToolStripMenuItem1
            // 
            this.xToolStripMenuItem1.Name = "xToolStripMenuItem1";
            this.xToolStripMenuItem1.Size = new System.Drawing.Size(80, 22);
            this.xToolStripMenuItem1.Text = "x";
            // 
            // waypointsToolStripMenuItem
            // 
            this.waypointsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.xToolStripMenuItem});
            this.waypointsToolStripMenuItem.Name = "waypointsToolStripMenuItem";
            this.waypointsToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.waypointsToolStripMenuItem.Text = "Waypoints";
            // 
            // xToolStripMenuItem
            // 
            this.xToolStripMenuItem.Name = "xToolStripMenuItem";
            this.xToolStripMenuItem.Size = new System.Drawing.Size(80, 22);
            this.xToolStripMenuItem.Text = "x";
            // 
            // TimeOfDayTimer
            // 
            this.TimeOfDayTimer.Enabled = true;
            this.TimeOfDayTimer.Interval = 1000;
            this.TimeOfDayTimer.Tick += new System.EventHandler(this.TimeOfDayTimer_Tick);
            // 
            // ShowOptionsWindow
            // 
            this.ShowOptionsWindow.AutoSize = true;
            this.ShowOptionsWindow.Checked = true;
            this.ShowOptionsWindow.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ShowOptionsWindow.Location = new System.Drawing.Point(221, 4);
            this.ShowOptionsWindow.Name = "ShowOptionsWindow";
            this.ShowOptionsWindow.Size = new System.Drawing.Size(134, 17);
            this.ShowOptionsWindow.TabIndex = 21;
            this.ShowOptionsWindow.Text = "Show Options Window";
            this.ShowOptionsWindow.UseVisualStyleBackColor = true;
            this.ShowOptionsWindow.CheckedChanged += new System.EventHandler(this.OptionsCheckboxChanged);
            // 
            // WelleMex
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1219, 719);
            this.Controls.Add(this.ShowOptionsWindow);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.MapPicturebox);
            this.MinimumSize = new System.Drawing.Size(400, 250);
            this.Name = "WelleMex";
            this.Text = "WelleMex Display";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Shown += new System.EventHandler(this.DvlMap_Shown);
            this.LocationChanged += new System.EventHandler(this.MapWindowChanged);
            this.SizeChanged += new System.EventHandler(this.MapWindowChanged);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DvlMap_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.MapPicturebox)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }



        #endregion

        #endregion
        /// <summary>
        /// Settings are stored at LocalApplicationData + settingsdir + settingsfile; both parts
        /// start with a backslash because they are joined by plain concatenation.
        /// </summary>
        string settingsdir = "\\MivevikSonar";
        string settingsfile = "\\WelleMexSettings";
        /// <summary>
        /// Gates SavePersistence: it is set once settings are read in DvlMap_Shown, or at once when
        /// no settings file exists.
        /// </summary>
        bool settingsloaded = false;
        /// <summary>
        /// A missing or unopenable file leaves every control at its designer default and enables
        /// saving.
        /// </summary>
        private void LoadPersistence()
        {
            string s = "";
            s = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + settingsdir;
            FileStream fs;
            StreamReader stream = null;
            try
            {
                fs = new FileStream(s + settingsfile, FileMode.Open);
            }
            catch (Exception ex)
            {
                settingsloaded = true;  //file did not exist, so this is the defaults case.
                ex.ToString();
                return;  //no file, no prefs.
            }
            stream = new StreamReader(fs);
            ReadPersistencePrivate(stream);
            stream.Close();
        }

        /// <summary>
        /// Rewrites the whole file with FileMode.Create, creating the folder first. If the folder
        /// or file cannot be opened, nothing is saved and no error is shown.
        /// </summary>
        public void SavePersistence()
        {
            if (!settingsloaded) return;
            string s = "";
            s = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + settingsdir;
            FileStream fs;
            StreamWriter stream = null;
            try
            {
                System.IO.Directory.CreateDirectory(s);
                fs = new FileStream(s + settingsfile, FileMode.Create);
            }
            catch (Exception ex)
            {
                ex.ToString();
                return;  //can't write? maybe a write-protected file.
            }
            stream = new StreamWriter(fs);
            WritePersistencePrivate(stream);
            stream.Close();
        }

        private void no_op()
        {
        }

        /// <summary>
        /// Reads "Key=Value" lines, case-insensitively, into the form and option controls. Lines
        /// without exactly one '=' are skipped, and unknown keys are ignored.
        /// </summary>
        private void ReadPersistencePrivate(StreamReader s)
        {
            while (true)
            {
                try
                {
                    if (s.EndOfStream) return;
                    string line = s.ReadLine();
                    // An empty line makes line[0] throw. The catch below then ends the read, so
                    // settings after it keep their current values.
                    if (line[0] == '#') continue;
                    string[] tokens = line.Split(new char[] { '=' });
                    if (tokens.Length != 2) continue;
                    string tag = tokens[0].ToLower();
                    // Values are lower-cased, so "True" and "true" both check a box.
                    string value = tokens[1].ToLower();

                    if (tag == "mapxy")
                    {
                        try
                        {
                            string[] xy = value.Split(new char[] { ',' });
                            // The saved position is applied only if at least 10% of the form would
                            // land on a screen.
                            if(IsOnScreen(new Point(int.Parse(xy[0]), int.Parse(xy[1])),this.Size,0.1)) this.Location = new Point(int.Parse(xy[0]), int.Parse(xy[1]));
                        }
                        catch
                        {
                        }
                    }
                    else if (tag == "mapsize")
                    {
                        try
                        {
                            string[] xy = value.Split(new char[] { ',' });
                            this.Size = new Size(int.Parse(xy[0]), int.Parse(xy[1]));
                        }
                        catch
                        {
                        }
                    }
                    else if (tag == "optionwindowxy")
                    {
                        try
                        {
                            string[] xy = value.Split(new char[] { ',' });
                            // The options window position is checked against its own size, and
                            // option must already exist, which DvlMap_Shown ensures by creating it
                            // before this read.
                            if (IsOnScreen(new Point(int.Parse(xy[0]), int.Parse(xy[1])), option.Size, 0.1)) option.Location = new Point(int.Parse(xy[0]), int.Parse(xy[1]));
                        }
                        catch
                        {
                        }
                    }
                    else if (tag == "showoptionwindow")
                    {
                        ShowOptionsWindow.Checked = (value == "true");
                    }
                    else if (tag == "noimagery")
                    {
                        option.noImageryRadio.Checked = (value == "true");
                    }
                    else if (tag == "fetchimagery")
                    {
                        option.fetchImageryRadio.Checked = (value == "true");
                    }
                    else if (tag == "usecache")
                    {
                        option.useCacheRadio.Checked = (value == "true");
                    }
                    else if (tag == "linetrails")
                    {
                        option.LineTrailsRadioButton.Checked = (value == "true");
                    }
                    else if (tag == "dottrails")
                    {
                        option.DotTrailsRadioButton.Checked = (value == "true");
                    }
                    else if (tag == "notrails")
                    {
                        option.NoTrailsRadioButton.Checked = (value == "true");
                    }
                    else if (tag == "hortile")
                    {
                        try
                        {
                            option.HorTiles.Value = decimal.Parse(value);
                        }
                        catch
                        {
                        }
                    }
                    else if (tag == "verttile")
                    {
                        try
                        {
                            option.VertTiles.Value = decimal.Parse(value);
                        }
                        catch
                        {
                        }
                    }
                    else if (tag == "zoomtile")
                    {
                        try
                        {
                            option.ZoomTiles.Value = decimal.Parse(value);
                        }
                        catch
                        {
                        }
                    }
                    else if (tag == "decorateknownpoints")
                    {
                        option.DecorateKnownPointsCheckbox.Checked = (value == "true");
                    }
                    else if (tag == "decoratelatlong")
                    {
                        option.DecorateLatLongGridCheckbox.Checked = (value == "true");
                    }
                    else if (tag == "decoratewaypoints")
                    {
                        option.DecorateWaypointsCheckbox.Checked = (value == "true");
                    }
                    else if (tag == "decorateblackpolygons")
                    {
                        option.DecorateBlackPolygonsCheckbox.Checked = (value == "true");
                    }
                    else if (tag == "decoratewhitepolygons")
                    {
                        option.DecorateWhitePolygonsCheckbox.Checked = (value == "true");
                    }
                    else if (tag == "decoratebluepolygons")
                    {
                        option.DecorateBluePolygonsCheckbox.Checked = (value == "true");
                    }
                    else if (tag == "decorateorangepolygons")
                    {
                        option.DecorateOrangePolygonsCheckbox.Checked = (value == "true");
                    }
                    else if (tag == "useddformat")
                    {
                        option.UseDDRadioButton.Checked = (value == "true");
                    }
                    else if (tag == "useddmformat")
                    {
                        option.UseDDMRadioButton.Checked = (value == "true");
                    }
                    else if (tag == "alwaysviewrov")
                    {
                        option.AlwaysViewROVCheckbox.Checked = (value == "true");
                    }
                    else if (tag == "")
                        no_op();
                    else
                        no_op();
                }
                catch (Exception ex)
                {
                    // Any unexpected failure stops the whole read rather than skipping a line.
                    ex.ToString();
                    return;
                }
            }
        }
        /// <summary>
        /// Adds up the area of the rectangle lying inside each screen's working area and compares
        /// it with the fraction asked for. A 400 × 250 rectangle (100000 px²) at 0.1 needs at least
        /// 10000 px² visible.
        /// </summary>
        public bool IsOnScreen(Point RecLocation, Size RecSize, double MinPercentOnScreen = 0.1)
        {
            // get total area of form
            double FormArea = 0.0;
            System.Drawing.Rectangle FormRect = new System.Drawing.Rectangle(RecLocation, RecSize);

            // get total area of intersection(s) with screen(s)
            foreach (Screen WorkingScreen in Screen.AllScreens)
            {
                Rectangle OverlapRect = Rectangle.Intersect(FormRect, WorkingScreen.WorkingArea);
                if ((OverlapRect.Width != 0) & (OverlapRect.Height != 0))
                {
                    FormArea += (OverlapRect.Width * OverlapRect.Height);
                }
            }

            return (FormArea >= (FormRect.Width * FormRect.Height) * MinPercentOnScreen);
        }
        /// <summary>
        /// Writes the same keys ReadPersistencePrivate understands, with booleans written as "true"
        /// or "false". A write failure leaves a partial file with no message.
        /// </summary>
        private void WritePersistencePrivate(StreamWriter s)
        {
            try
            {
                s.WriteLine("MapSize=" + this.Size.Width.ToString() + "," + this.Size.Height.ToString());
                s.WriteLine("MapXY=" + this.Location.X.ToString() + "," + this.Location.Y.ToString());
                s.WriteLine("OptionWindowXY=" + option.Location.X.ToString() + "," + option.Location.Y.ToString());
                s.WriteLine("ShowOptionWindow="+(ShowOptionsWindow.Checked?"true":"false"));
                s.WriteLine("NoImagery=" + (option.noImageryRadio.Checked ? "true" : "false"));
                s.WriteLine("FetchImagery=" + (option.fetchImageryRadio.Checked ? "true" : "false"));
                s.WriteLine("UseCache=" + (option.useCacheRadio.Checked ? "true" : "false"));
                s.WriteLine("LineTrails=" + (option.LineTrailsRadioButton.Checked ? "true" : "false"));
                s.WriteLine("DotTrails=" + (option.DotTrailsRadioButton.Checked ? "true" : "false"));
                s.WriteLine("NoTrails=" + (option.NoTrailsRadioButton.Checked ? "true" : "false"));
                s.WriteLine("HorTile=" + option.HorTiles.Value.ToString());
                s.WriteLine("VertTile=" + option.VertTiles.Value.ToString());
                s.WriteLine("ZoomTile=" + option.ZoomTiles.Value.ToString());
                s.WriteLine("DecorateKnownPoints=" + (option.DecorateKnownPointsCheckbox.Checked ? "true" : "false"));
                s.WriteLine("DecorateLatLong=" + (option.DecorateLatLongGridCheckbox.Checked ? "true" : "false"));
                s.WriteLine("DecorateWaypoints=" + (option.DecorateWaypointsCheckbox.Checked ? "true" : "false"));
                s.WriteLine("DecorateBlackPolygons=" + (option.DecorateBlackPolygonsCheckbox.Checked ? "true" : "false"));
                s.WriteLine("DecorateBluePolygons=" + (option.DecorateBluePolygonsCheckbox.Checked ? "true" : "false"));
                s.WriteLine("DecorateWhitePolygons=" + (option.DecorateWhitePolygonsCheckbox.Checked ? "true" : "false"));
                s.WriteLine("DecorateOrangePolygons=" + (option.DecorateOrangePolygonsCheckbox.Checked ? "true" : "false"));
                s.WriteLine("UseDDFormat=" + (option.UseDDRadioButton.Checked ? "true" : "false"));
                s.WriteLine("UseDDMFormat=" + (option.UseDDMRadioButton.Checked ? "true" : "false"));
                s.WriteLine("AlwaysViewROV=" + (option.AlwaysViewROVCheckbox.Checked ? "true" : "false"));
            }
            catch { }
        }
    }
}
