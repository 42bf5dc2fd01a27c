/*
 * Relays option changes to the owning WelleMex form: each option control and the window's move
 * event call SavePersistence, and the cache button requests tile caching at the current map
 * center.
 */
namespace WelleMex
{
    using System.Windows.Forms;

    public partial class OptionsScreen : Form
    {
        private WelleMex MainForm;

        public OptionsScreen(WelleMex parent)
        {
            InitializeComponent();
            MainForm = parent;
        }

        private void CacheButton_Click(object sender, System.EventArgs e)
        {
            MainForm.CacheTilesAtCurrentMapCenter();
        }

        private void OptionChange(object sender, System.EventArgs e)
        {
            // A radio switch raises this twice, once for the button unchecked and once for the one
            // checked.
            MainForm.SavePersistence();
        }
    }
}
