using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WelleMex.Tests
{
    [TestCaseOrderer("WelleMex.Tests.CloseLast", "WelleMex.Tests")]
    public partial class WelleMexTests : IClassFixture<App>
    {
        private readonly App app;

        public WelleMexTests(App app)
        {
            this.app = app;
        }

        [Fact]
        public void Start_OpensMapAndOptionsWindowsAndLoadsKnownPoints()
        {
            Assert.Equal("WelleMex Display", app.Ui(() => app.Map.Text));
            Assert.True(app.Ui(() => app.Map.Visible && app.Options.Visible));
            var features = app.Ui(() => ((System.Collections.IEnumerable)app.Field("FeatureList")).Cast<object>()
                .Select(f => (string)App.Of(f, "Text")).ToList());
            Assert.Equal(new[] { "Dock A", "Pier" }, features);
        }
    }
}
