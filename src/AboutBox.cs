using System.Windows.Forms;

namespace DownloadRates
{
    /// <summary>
    /// Help > About: the program's title, product, version and copyright.
    /// </summary>
    public partial class AboutBox : Form
    {
        public AboutBox()
        {
            InitializeComponent();
            Text = "About " + Helper.AssemblyTitle;
            lblProductName.Text = Helper.AssemblyProduct;
            lblVersion.Text = "Version " + Helper.AssemblyVersion;
            lblCopyright.Text = Helper.AssemblyCopyright;
        }
    }
}
