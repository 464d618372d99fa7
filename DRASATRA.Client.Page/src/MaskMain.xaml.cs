/*
 * A WPF window whose constructor loads its markup and whose GetGrid method hands callers its grid
 * named main.
 */
namespace DRASATRA.Client.Page {
    
    
    /// <summary>
    /// MaskMain
    /// </summary>
    public partial class MaskMain : System.Windows.Window {
        
        public MaskMain() {
            InitializeComponent();
        }
        
        /// <summary>
        /// Returns the grid object itself, not a copy, so callers' changes apply to this window's
        /// grid.
        /// </summary>
        public System.Windows.Controls.Grid GetGrid() {
            return main;
        }
    }
}
