using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;

namespace Radio2MP3Project
{
    /// <summary>
    /// Interaction logic for Promo.xaml
    /// </summary>
    public partial class Promo : Window
    {
        /// <summary>
        /// Create and initialize the Promo class.
        /// </summary>
        public Promo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts the TrialPay website with a Pro promo.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgProF_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Process.Start hands the address to the default browser, and the window then closes
            // so the promo does not stay open behind the page.
            Process.Start("http://www.trialpay.com/productpage/?c=MERCHANT_ID&tid=PRODUCT_ID_1");
            this.Close();
        }

        /// <summary>
        /// Starts the TrialPay website with a Pro promo.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgProB_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("https://www.trialpay.com/cart/brains2/?c=MERCHANT_ID&tid=PRODUCT_ID_2");
            this.Close();
        }

        /// <summary>
        /// Closes the Promo window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgFree_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Picking the free option only dismisses the window and opens no page.
            this.Close();
        }

        /// <summary>
        /// Changes the mouse cursor to a hand if hovering over an image, otehrwise change it to a Help cursor.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            // Any of the three images counts as clickable and gets the hand cursor. Every other
            // spot on the window shows the Help cursor.
            if(this.imgFree.IsMouseOver == true || this.imgProB.IsMouseOver == true || this.imgProF.IsMouseOver == true)
            {
                this.Cursor = Cursors.Hand;
            }
            else
            {
                this.Cursor = Cursors.Help;
            }
        }

        private void moreInfo_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the image handlers, this opens the page but leaves the window open.
            Process.Start("http://www.recorder-vendor.example/features.html");
        }
    }
}
