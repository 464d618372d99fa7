/*
 * Modal dialog that collects a tax code, an old tax code and a version. The constructor pre-fills
 * the boxes and focuses the tax code; the OK handler trims all three, copies them into public
 * fields, requires a tax code, then sets DialogResult to true, which closes a window shown with
 * ShowDialog.
 */
using DRASATRA.Toolkit;
using System.Windows;
using System.Windows.Controls;

namespace LoginInformation
{
    /// <summary>
    /// SetTaxCodeForTest.xaml 的交互逻辑
    /// </summary>
    public partial class SetTaxCodeForTest : Window
    {
        /// <summary>
        /// Read by the caller after the dialog returns true; these change only when OK is clicked.
        /// </summary>
        public string taxCode = string.Empty;
        public string oldTaxCode = string.Empty;
        public string version = string.Empty;
        public SetTaxCodeForTest(string taxNo, string oldTaxCode, string version)
        {
            InitializeComponent();
            txtTaxCode.Text = taxNo;
            txtOldTaxCode.Text = oldTaxCode;
            txtVersion.Text = version;
            txtTaxCode.Focus();
            txtTaxCode.SelectAll();
        }

        private void btnEnter_Click(object sender, RoutedEventArgs e)
        {
            // The trimmed text is written back into the boxes, so what is shown matches what the
            // fields receive.
            txtTaxCode.Text = txtTaxCode.Text.Trim();
            txtOldTaxCode.Text = txtOldTaxCode.Text.Trim();
            txtVersion.Text = txtVersion.Text.Trim();

            taxCode = txtTaxCode.Text;
            oldTaxCode = txtOldTaxCode.Text;
            version = txtVersion.Text;

            // Only the tax code is required; the old tax code and version may be left empty.
            if (string.IsNullOrEmpty(taxCode))
            {
                MessageBox.Show("请输入企业税号");
                txtTaxCode.Focus();
                txtTaxCode.SelectAll();
                return;
            }

            // Not reached when the tax code is empty, so the dialog stays open for correction.
            this.DialogResult = true;
        }
    }
}
