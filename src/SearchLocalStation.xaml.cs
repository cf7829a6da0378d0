using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Radio2MP3Project
{
    /// <summary>
    /// Finds a station by a part of its name, within one category or in all of them.
    /// </summary>
    public partial class SearchLocalStation : Window
    {
        public StreamList resultElement = null;

        private List<StreamList> _stations;
        /// <summary>
        /// The stations shown in listStation, in the same order, so a list index is an index here.
        /// </summary>
        private List<StreamList> _found = new List<StreamList>();

        /// <summary>
        /// Create and initialize the SearchLocalStation class.
        /// </summary>
        /// <param name="categorylist"></param>
        /// <param name="stations"></param>
        public SearchLocalStation(string[] categorylist, List<StreamList> stations)
        {
            _stations = stations;
            InitializeComponent();
            comboCategory.ItemsSource = categorylist;
            RefreshList();
        }

        /// <summary>
        /// Fills the list with the stations whose name holds the text, ignoring case, in the chosen
        /// category, or in every category while none is chosen.
        /// </summary>
        private void RefreshList()
        {
            listStation.Items.Clear();
            _found.Clear();
            foreach (StreamList station in _stations)
            {
                if (station.Name.IndexOf(textSearch.Text, StringComparison.OrdinalIgnoreCase) >= 0 &&
                    (comboCategory.SelectedIndex == -1 || station.Category == (string)comboCategory.SelectedItem))
                {
                    listStation.Items.Add(station.ToString());
                    _found.Add(station);
                }
            }
        }

        private void textSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            RefreshList();
        }

        private void comboCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshList();
        }

        /// <summary>
        /// Fires when Ok is pressed. Keeps the selected station, if any, and closes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (listStation.SelectedIndex >= 0)
            {
                resultElement = _found[listStation.SelectedIndex];
            }
            this.Close();
        }

        /// <summary>
        /// Fires when Cancel is pressed. Closes the SearchLocalStation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
