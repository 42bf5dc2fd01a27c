/*
 * Fixes en-US culture for the main thread and any threads made later, so number and date
 * formatting ignore the machine locale, then runs the WelleMex form's message loop.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace WelleMex
{
    internal static class Program
    {

        [STAThread]
        private static void Main()
        {
            var cultureInfo = new CultureInfo("en-US");

            CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;

            Application.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentCulture = cultureInfo;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Application.Run(new WelleMex());
        }
    }
}
