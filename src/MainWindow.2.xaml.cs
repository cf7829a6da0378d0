/*
 * Main window logic of a stream recorder: it keeps named stream URLs, records or plays the
 * selected one through two runner objects, and persists settings and the list between runs. Names
 * and URLs live in parallel lists mirrored by the list view and combo box, so every add or delete
 * must touch all of them at the same index. The constructor loads stored settings, then the two
 * list files, then fills the combo box, and sets up a one-second timer that counts recording
 * seconds and can end a timed recording.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using System.Windows.Input;

using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Documents;
using System.Windows.Threading;

namespace Radio2MP3Project
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {

        /// <summary>
        /// Runs the recording process; its Running flag decides whether the record button starts or
        /// stops a recording.
        /// </summary>
        private RecorderRunner _recorderRunner = new RecorderRunner();
        /// <summary>
        /// A separate runner for playback, so listening does not depend on the recorder's state.
        /// </summary>
        private PlayerRunner _playRunner = new PlayerRunner();
        /// <summary>
        /// Settings storage; LoadSettings treats a null Read result as absent, and GetMyAppData
        /// gives the folder for the list and help files.
        /// </summary>
        private RegistryTools reg = new RegistryTools();

        private static string default_path = "util\\MPlayer.exe";
        /// <summary>
        /// Recording arguments with {url} and {out} placeholders; the URL and output path travel
        /// beside them in RecordInfo.
        /// </summary>
        private static string default_args =
            "{url}" +
            "-cache 2048 " +
            "-dumpstream " +
            "-dumpfile {out}";

        // args per far partire la radio!
        // vedi http://www.mplayerhq.hu/DOCS/man/en/mplayer.1.html
        private static string default_args_play =
            "{url}";


        /// <summary>
        /// Seconds elapsed in the current recording, advanced by the timer and reset to 0 when
        /// recording stops.
        /// </summary>
        private int _recordingtime = 0;

        /// <summary>
        /// Kept index-aligned with mydataUrl, mydata, the list view and the combo box; item i of
        /// each describes the same station.
        /// </summary>
        private List<string> mydataName = new List<string>();
        private List<string> mydataUrl = new List<string>();
        


        /// <summary>
        /// Ticks once a second while recording; started in StartRecording, stopped when recording
        /// stops or the window closes.
        /// </summary>
        private DispatcherTimer timercountdown = new System.Windows.Threading.DispatcherTimer();
                                                              
        public MainWindow()
        {
            InitializeComponent();                  

            LoadSettings();
            
            // The list files must load before LoadComboItems, which fills the combo box from
            // mydataName.
            LoadUrlList();

            LoadComboItems();

            timercountdown.Tick += new EventHandler(timercountdown_Tick);

            //1 sec
            timercountdown.Interval = new TimeSpan(0, 0, 1);

            //carico la guida nella richTextBox
            LoadFile(reg.GetMyAppData() + "\\help.rtf", richTextHelp);
            
        }

        /// <summary>
        /// Replaces the whole rich text content with RTF read from filename; an empty name or a
        /// missing file throws instead.
        /// </summary>
        private static void LoadFile(string filename,
        System.Windows.Controls.RichTextBox richTextBox)
        {
            if (String.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException();
            }

            if (!File.Exists(filename))
            {
                throw new FileNotFoundException();
            }

            using (FileStream stream = File.OpenRead(filename))
            {
                System.Windows.Documents.TextRange range = new System.Windows.Documents.TextRange(richTextBox.Document.ContentStart,
                    richTextBox.Document.ContentEnd);
                string dataFormat = System.Windows.DataFormats.Rtf;

                range.Load(stream, dataFormat);
            }
        }

        
        //countdown del timercountdown

        private void timercountdown_Tick(object sender, EventArgs e)
        {

            if (checkBoxAllStream.IsChecked == false)
            {
                // Timed mode counts up until the counter equals the limit: with Time 60, sixty
                // ticks reach 60 and the sixty-first tick stops the recording.
                if (_recordingtime != Convert.ToInt32(textBoxTime.Text))
                {
                    _recordingtime++;
                    textBoxRecordTime.Text = _recordingtime.ToString();
                }
                else
                {

                    // Raising Click reuses btnRec_Click, whose stop branch resets the counter,
                    // image, timer and controls while the runner reports Running.
                    btnRec.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));

                    if (checkBoxClose.IsChecked == true)
                    {
                        Close();
                    }
                }
            }
            else
            {
                // Record-all mode has no limit, so the counter only shows elapsed seconds.
                _recordingtime++;
                textBoxRecordTime.Text = _recordingtime.ToString();
            }

        }

        /// <summary>
        /// Adds names in list order so combo index i matches mydataUrl index i.
        /// </summary>
        private void LoadComboItems()
        {
            foreach (string xs in mydataName)
            {
                comboStreamList.Items.Add(xs);
            }
            comboStreamList.SelectedIndex = 0;
        }

        private void btnBrowseDir_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
            // The chosen folder is shown and created if missing; a creation failure is only
            // written to the console.
            if (folderDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textBoxDir.Text = folderDlg.SelectedPath;

                try
                {
                    if (!Directory.Exists(folderDlg.SelectedPath))
                    {
                        Directory.CreateDirectory(folderDlg.SelectedPath);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("The process failed: {0}", ex.ToString());
                }


            }
        }
                      
        private void btnRec_Click(object sender, RoutedEventArgs e)
        {

            // With nothing selected there is no URL to record, so the window switches to tab index
            // 2 instead.
            if (comboStreamList.SelectedIndex == -1)
            {
                tabControl1.SelectedIndex = 2;
                return;
            }
            //se e' in esecuzione lo stoppo
            if (_recorderRunner.Running)
            {
                _recorderRunner.StopProcess();
                imgRec.Source = new PngBitmapDecoder(new Uri(@"pack://application:,,,/JukeREC;component/Images/start.png"), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
                timercountdown.Stop();
                _recordingtime = 0;
                textBoxRecordTime.Text = _recordingtime.ToString();
                EnableControls(true);
            }
            //se e' stoppato compongo la riga di comando
            else
            {
                StartRecording();
                imgRec.Source = new PngBitmapDecoder(new Uri(@"pack://application:,,,/JukeREC;component/Images/stop.png"), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
                // Locks directory, name, mode and list controls while a recording runs.
                EnableControls(false);
            }

        }

        /// <summary>
        /// The time box and close option are toggled only in timed mode, because in record-all mode
        /// the Checked handler keeps them disabled and re-enabling them would undo that.
        /// </summary>
        private void EnableControls(bool val)
        {
            textBoxDir.IsEnabled = val;
            btnBrowseDir.IsEnabled = val;
            textBoxName.IsEnabled = val;
            checkBoxAllStream.IsEnabled = val;
            if (checkBoxAllStream.IsChecked == false)
            {
                checkBoxClose.IsEnabled = val;
                textBoxTime.IsEnabled = val;
            }
            comboStreamList.IsEnabled = val;
            btnAddStream.IsEnabled = val;
            btnDeleteStream.IsEnabled = val;
        }

        private void StartRecording()
        {
            
            // The timer runs in both modes: it ends timed recordings and only counts in record-all
            // mode.
            timercountdown.Start();
            // Both branches pass the same RecordInfo and differ only in KeepProcessAlive: false
            // for record-all, true for timed mode.
            if (checkBoxAllStream.IsChecked == true)
            {
                _recorderRunner.KeepProcessAlive = false;
                _recorderRunner.RunProcess(GetRecordInfo());
            }
            else
            {
                _recorderRunner.KeepProcessAlive = true;
                _recorderRunner.RunProcess(GetRecordInfo());
                
            }
           
        }

        /// <summary>
        /// Callers must ensure the combo has a selection, since ElementAt throws for index -1.
        /// </summary>
        private RecordInfo GetRecordInfo()
        {
            string path = default_path;
            string args = default_args;
            // An empty name falls back to "media", so directory Rec with no name gives the path
            // Rec\media.
            string output = System.IO.Path.Combine(textBoxDir.Text, (textBoxName.Text.Length > 0 ? textBoxName.Text : "media") );
            return new RecordInfo(path, args, mydataUrl.ElementAt(comboStreamList.SelectedIndex), output);
        }
                                                     
        private void Window_Closed(object sender, EventArgs e)
        {
            // URLs and names go to the same files LoadUrlList reads, so the aligned lists survive
            // a restart.
            SaveSettings();
            SaveFile(mydataUrl, "streamlist.txt");
            SaveFile(mydataName, "streamname.txt");

            // Stops whichever runner is still active; the timer is stopped with the recorder so it
            // cannot tick afterwards.
            if (_playRunner.Running)
            {
                _playRunner.StopProcess();
            }
            
            if (_recorderRunner.Running)
            {
                _recorderRunner.StopProcess();
                timercountdown.Stop();
                
            }
        }

        /// <summary>
        /// Defaults for absent keys are the documents folder, "media", "60" seconds and record-all
        /// on.
        /// </summary>
        private void LoadSettings()
        {
            string xs = string.Empty;

            xs = reg.Read("Path") != null ? reg.Read("Path").ToString() : reg.GetMyDocs();
            textBoxDir.Text = xs;

            try
            {
                if (!Directory.Exists(xs))
                {
                    Directory.CreateDirectory(xs);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("The process failed: {0}", ex.ToString());
            }


            xs = reg.Read("FileName") != null ? reg.Read("FileName").ToString() : "media";
            textBoxName.Text = xs;

            xs = reg.Read("Time") != null ? reg.Read("Time").ToString() : "60";
            textBoxTime.Text = xs;

            // The stored flag is parsed from its text form with Convert.ToBoolean.
            checkBoxAllStream.IsChecked = reg.Read("RecordAll") != null ? Convert.ToBoolean(reg.Read("RecordAll").ToString()) : true;
        }

        private void SaveSettings()
        {
            reg.Write("Path", textBoxDir.Text);
            reg.Write("FileName", textBoxName.Text);
            reg.Write("Time", textBoxTime.Text);
            reg.Write("RecordAll", checkBoxAllStream.IsChecked);

        }

        /// <summary>
        /// Only when the dialog sets needToAdd is the entry appended to all five collections,
        /// keeping them aligned.
        /// </summary>
        private void btnAddStream_Click(object sender, RoutedEventArgs e)
        {
            AddStream aggiungi = new AddStream();
            aggiungi.ShowDialog();
            if (aggiungi.needToAdd == true)
            {
                listViewStream.Items.Add(aggiungi._streamList.ToString());
                mydata.Add(aggiungi._streamList);
                mydataName.Add(aggiungi._streamList.Name);
                mydataUrl.Add(aggiungi._streamList.Url);
                comboStreamList.Items.Add(aggiungi._streamList.Name);
                
                aggiungi = null;
            }
            else
            {
                aggiungi = null;
            }
            
        }

        private void btnDeleteStream_Click(object sender, RoutedEventArgs e)
        {
            if (listViewStream.SelectedIndex >= 0)
            {
                // These removals read listViewStream.SelectedIndex, so the list view item is
                // removed last; removing it first would change that index.
                mydataUrl.RemoveAt(listViewStream.SelectedIndex);
                mydataName.RemoveAt(listViewStream.SelectedIndex);
                
                mydata.RemoveAt(listViewStream.SelectedIndex);
                comboStreamList.Items.RemoveAt(listViewStream.SelectedIndex);
                listViewStream.Items.RemoveAt(listViewStream.Items.IndexOf(listViewStream.SelectedItem));
                comboStreamList.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Read a file
        /// </summary>
        /// <param name="name">file to be read</param>
        public List<string> ReadFile(string name)
        {
            // Returns one entry per line; on any read error the message goes to the console and
            // the lines read so far are returned, so a missing file yields an empty list.
            List<string> result = new List<string>();
            try
            {
                TextReader tr = new StreamReader(reg.GetMyAppData() + "\\" + name);
                string line = String.Empty;
                while ((line = tr.ReadLine()) != null)
                {
                    result.Add(line);
                }
                tr.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Save a file
        /// </summary>
        /// <param name="data">data to save</param>
        /// <param name="name">file to be written</param>
        public void SaveFile(List<string> data, string name)
        {
            try
            {
                // StreamWriter overwrites the whole file. Errors are shown in a message box.
                TextWriter tw = new StreamWriter(reg.GetMyAppData() + "\\" + name);
                tw.Write("");
                // One entry per line, the format ReadFile reads back.
                foreach (string line in data)
                {
                    tw.WriteLine(line);
                }
                tw.Close();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Save Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void LoadUrlList()
        {
            mydataUrl = ReadFile("streamlist.txt");
            mydataName = ReadFile("streamname.txt");
            // A partial save can leave the files of unequal length. Lines past the shorter file
            // are dropped, so the parallel lists keep one length.
            int count = Math.Min(mydataUrl.Count, mydataName.Count);
            // Example: 5 URLs and 4 names give count 4, so RemoveRange(4, 1) drops the last URL
            // and RemoveRange(4, 0) leaves the names as they are.
            mydataUrl.RemoveRange(count, mydataUrl.Count - count);
            mydataName.RemoveRange(count, mydataName.Count - count);

            // Pairs lines by index.
            for (int i = 0; i < mydataUrl.Count; i++)
            {
                mydata.Add(new StreamList(mydataName.ElementAt(i), mydataUrl.ElementAt(i)));

            }
                      

            foreach (StreamList xs in mydata)
            {
                listViewStream.Items.Add(xs.ToString());
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this list exists when the
        /// constructor calls LoadUrlList.
        /// </summary>
        List<StreamList> mydata = new List<StreamList>();


        /// <summary>
        /// Record-all mode has no time limit, so the time box and close-after option are disabled.
        /// </summary>
        private void checkBoxAllStream_Checked(object sender, RoutedEventArgs e)
        {
            textBoxTime.IsEnabled = false;
            checkBoxClose.IsEnabled = false;
        }

        private void checkBoxAllStream_Unchecked(object sender, RoutedEventArgs e)
        {
            textBoxTime.IsEnabled = true;
            checkBoxClose.IsEnabled = true;
        }

        private void textBoxTime_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }
        private static bool IsTextAllowed(string text)
        {
            // Matches any run of non-digits, so "12" passes while "1a" or "-" is rejected.
            Regex regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            return !regex.IsMatch(text);
        }

        /// <summary>
        /// Empty, non-numeric, overflowing or below-1 text all become "60"; for example "0" becomes
        /// "60".
        /// </summary>
        private void textBoxTime_LostFocus(object sender, RoutedEventArgs e)
        {
            if (textBoxTime.Text.Length > 0)
            {
                try
                {
                    if (Convert.ToInt32(textBoxTime.Text) < 1)
                    {
                        textBoxTime.Text = "60";
                    }
                }
                catch (Exception)
                {
                    // Convert.ToInt32 throws for unparsable text or values beyond Int32, such as
                    // "99999999999".
                    textBoxTime.Text = "60";
                }
            }
            else
            {
                textBoxTime.Text = "60";
            }

        }

        private void HomeSite_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If starting the address with the default handler throws, the catch starts a
                // browser executable by name with the same address.
                Process.Start("http://www.radio-recorder.example");
            }
            catch (Exception)
            {
                Process.Start(new ProcessStartInfo("iexplore", "http://www.radio-recorder.example"));
            }
        }

        /// <summary>
        /// Playback has no output file, so only the path, play arguments and selected URL are
        /// passed.
        /// </summary>
        private PlayInfo GetPlayInfo()
        {
            string path = default_path;
            string args = default_args_play;
            return new PlayInfo(path, args, mydataUrl.ElementAt(comboStreamList.SelectedIndex));
        }

        /// <summary>
        /// Toggles playback like btnRec_Click toggles recording, but without the timer or locking
        /// controls.
        /// </summary>
        private void btn_PlayRadio_Click(object sender, RoutedEventArgs e)
        {

            if (comboStreamList.SelectedIndex == -1)
            {
                tabControl1.SelectedIndex = 2;
                return;
            }
            //se e' in esecuzione lo stoppo
            if (_playRunner.Running)
            {
                _playRunner.StopProcess();
                imgPlay.Source = new PngBitmapDecoder(new Uri(@"pack://application:,,,/JukeREC;component/Images/start.png"), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
            }
            //se e' stoppato compongo la riga di comando
            else
            {
                _playRunner.KeepProcessAlive = false;
                _playRunner.RunProcess(GetPlayInfo());
                imgPlay.Source = new PngBitmapDecoder(new Uri(@"pack://application:,,,/JukeREC;component/Images/stop.png"), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
            }

        }


    }    
}
