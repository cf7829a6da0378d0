/*
 * Tips window whose checkbox stores a Tips value in the registry through RegistryTools: 0 when
 * checked, 1 when unchecked.
 */
using System.Windows;
using System.Windows.Controls;



namespace Radio2MP3Project
{
    /// <summary>
    /// Interaction logic for Tips.xaml
    /// </summary>
    public partial class Tips : Window
    {
        RegistryTools reg = new RegistryTools();
        public Tips()
        {
            InitializeComponent();
        }

        private void ckShowTips_Checked(object sender, RoutedEventArgs e)
        {
            // RegistryTools upper-cases the value name, so it is stored as TIPS.
            reg.Write("Tips", 0); 
        }

        private void ckShowTips_Unchecked(object sender, RoutedEventArgs e)
        {
            reg.Write("Tips", 1);
        }
    }
}
