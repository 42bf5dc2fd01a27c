// Stand-in for the static-map imagery service that WelleMex fetches its satellite tiles from, which
// can't be reached here; no renderer is rebuilt. It answers GET ...?center=lat,lon&size=WxH&zoom=Z&scale=S
// on 127.0.0.1 at the port given as its argument with a PNG of (W*S)x(H*S) pixels drawn from the
// request: a plain fill, a mark at the centre, and the centre and zoom as text, so that each tile
// shows where it was asked for.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;

namespace StaticMapServer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    var query = context.Request.QueryString;
                    string[] size = query["size"].Split('x');
                    int scale = int.Parse(query["scale"] ?? "1");
                    int width = int.Parse(size[0]) * scale;
                    int height = int.Parse(size[1]) * scale;
                    using (var image = new Bitmap(width, height))
                    using (Graphics g = Graphics.FromImage(image))
                    using (var png = new MemoryStream())
                    {
                        g.Clear(Color.DarkOliveGreen);
                        g.FillEllipse(Brushes.Yellow, width / 2 - 10, height / 2 - 10, 20, 20);
                        g.DrawString(query["center"] + " zoom " + query["zoom"], SystemFonts.DefaultFont, Brushes.White, width / 2 + 12, height / 2 + 12);
                        image.Save(png, ImageFormat.Png);
                        context.Response.ContentType = "image/png";
                        context.Response.OutputStream.Write(png.ToArray(), 0, (int)png.Length);
                    }
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 400;
                }
                context.Response.Close();
            }
        }
    }
}
