using System.Windows;

namespace Radio2MP3Project
{
    /// <summary>
    /// Asks for a station's name, URL and category, to add a station or to edit one.
    /// </summary>
    public partial class AddStream : Window
    {
        public bool needToAdd = false;
        public StreamList _streamList;

        /// <summary>
        /// Create and initialize the AddStream class for a new station.
        /// </summary>
        /// <param name="categorylist"></param>
        public AddStream(string[] categorylist)
        {
            InitializeComponent();
            comboCategory.ItemsSource = categorylist;
            comboCategory.SelectedIndex = 0;
        }

        /// <summary>
        /// Create and initialize the AddStream class with the fields of a station to edit.
        /// </summary>
        /// <param name="categorylist"></param>
        /// <param name="streamList"></param>
        public AddStream(string[] categorylist, StreamList streamList) : this(categorylist)
        {
            textName.Text = streamList.Name;
            textUrl.Text = streamList.Url;
            comboCategory.SelectedItem = streamList.Category;
        }

        /// <summary>
        /// Fires when Ok is pressed. Keeps the station from the fields and closes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            _streamList = new StreamList((string)comboCategory.SelectedItem, textName.Text, textUrl.Text);
            needToAdd = true;
            this.Close();
        }

        /// <summary>
        /// Fires when Cancel is pressed. Closes the AddStream.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
