/*
 * Hosts the options tab. Initialize runs TrayIconPanel's setup and then FnSettingPanel's, in that
 * order.
 */
using System.Windows.Controls;

namespace CommMain.Options
{
    /// <summary>
    /// OptionsTab.xaml の相互作用ロジック
    /// </summary>
    public partial class OptionsTab : UserControl
    {
        public OptionsTab()
        {
            InitializeComponent();
        }

        public void Initialize()
        {
            TrayIconPanel.Initialize();
            FnSettingPanel.Initialize();
        }
    }
}
