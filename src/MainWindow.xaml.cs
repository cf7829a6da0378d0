 /*
  * Main window of a stream recording and playback tool. It keeps a station list as three parallel
  * text files (URLs, names and categories) in the app data folder, and lets the user add, edit,
  * delete, search and favorite stations. It starts an external player executable either to play
  * the selected stream or to dump it to a file. Settings live in the registry through
  * RegistryTools; they are loaded during construction and written when they change or when the
  * window closes. Recording and playback run through RecorderRunner and PlayerRunner, whose output
  * and completion events are subscribed for each run and passed to the UI thread for the two log
  * boxes. A one-second DispatcherTimer counts recording time and, in timed mode, stops the
  * recording by raising a click on the record button.
  */
 using System;
using System.Windows;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using Microsoft.Win32;
using System.Threading;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using System.Net;
using System.Text.RegularExpressions;


namespace Radio2MP3Project
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Attributes       
        /// <summary>
        /// Relative path of the executable handed to both RecordInfo and PlayInfo, so recording and
        /// playback launch the same program.
        /// </summary>
        private static string default_path = "util\\MPlayer.exe";
        /// <summary>
        /// Argument template for recording; {url} and {out} are bracketed placeholders, and
        /// RecordInfo receives this template together with the selected stream URL and the output
        /// path built in GetRecordInfo.
        /// </summary>
        private static string default_args = "{url}-cache 2048 -dumpstream -dumpfile {out}";
        /// <summary>
        /// The playback template holds only the {url} placeholder, taken from the same
        /// selected-station URL that recording uses.
        /// </summary>
        private static string default_args_play = "{url}";
        
        /// <summary>
        /// There is one runner per activity, and each is checked and toggled on its own, so a
        /// recording and a playback can be running at the same time.
        /// </summary>
        private RecorderRunner _recorderRunner = new RecorderRunner();
        private PlayerRunner _playRunner = new PlayerRunner();
        private RegistryTools reg = new RegistryTools();
        /// <summary>
        /// mydataName, mydataUrl and mydataCategory are parallel lists: index i of each describes
        /// the same station, and mydata holds the same stations as StreamList objects in the same
        /// order. Every edit below changes all four lists at the same index to keep this true.
        /// </summary>
        private List<string> mydataName = new List<string>();
        private List<string> mydataUrl = new List<string>();
        private List<string> mydataCategory = new List<string>();
        /// <summary>
        /// Holds the URLs of only the stations shown in comboStreamList, in combo order, so
        /// comboStreamList.SelectedIndex indexes this list directly in GetRecordInfo and
        /// GetPlayInfo.
        /// </summary>
        private List<string> mydataTempUrl = new List<string>();
        private DispatcherTimer timercountdown = new DispatcherTimer();
        private List<StreamList> mydata = new List<StreamList>();
        /// <summary>
        /// Seconds counted by the timer for the current recording; it is reset to 0 when the
        /// recorder process completes.
        /// </summary>
        private int _recordingtime;
        private Promo _promo;
        /// <summary>
        /// Parameterless delegate used to call the log writers again on the UI thread.
        /// </summary>
        private delegate void myDelegate();
        /// <summary>
        /// Category names in display order. comboCategory is filled from this array in the same
        /// order, so its SelectedIndex indexes the array. The last entry serves as the favorites
        /// category in btnToFavorite_Click.
        /// </summary>
        private string[] _categorylist = 
                                        {
                                            "Adult Contemporary",
                                            "Bluegrass",
                                            "Blues",
                                            "Bollywood Music",
                                            "Celtic",
                                            "Childrens Radio",
                                            "Christian Music",
                                            "Christmas Music",
                                            "Classical Music",
                                            "College Station",
                                            "Country Music",
                                            "Easy Listening",
                                            "Electronic",
                                            "Folk",
                                            "Heavy Metal",
                                            "Hip Hop",
                                            "Jazz",
                                            "New Age Music",
                                            "Oldies",
                                            "Pop Music", 
                                            "R & B",
                                            "Reggae",
                                            "Retro Music",
                                            "Rock Music",
                                            "Soul Music",
                                            "Soundtracks",
                                            "Sports News",
                                            "Talk Radio",
                                            "Top 40",
                                            "Variety Radio",
                                            "World Music",
                                            "Favorite"
                                        };
        /// <summary>
        /// Each field holds the latest timestamped line, one from the player and one from the
        /// recorder. Each is set in the runner's callback and then read by AddLogoInfo or
        /// AddLogoRecorder on the UI thread.
        /// </summary>
        string outputLogo = string.Empty;
        string outputLogoRecord = string.Empty;
        /// <summary>
        /// The tray icon, disposed in Window_Closed so that it leaves the tray with the program.
        /// </summary>
        private System.Windows.Forms.NotifyIcon ni;
        #endregion

        // Constructor
        #region Constructor
        public MainWindow()
        {
            //check for update
            try
            {
                // Starts the external updater through the shell with five quoted arguments,
                // including the current version. Any failure to start it is swallowed, so the
                // window still opens.
                Process proc = new Process();
                proc.StartInfo.UseShellExecute = true;
                proc.StartInfo.FileName = "UpdateApp.exe";
                string arg = "\"JukeREC\" "
                + "\"" + "1" + "\" "
                + "\"" + GlobalClass.AppVersion + "\" "
                + "\"" + "streamrecorder.example" + "\" "
                + "\"" + "false" + "\" ";
                proc.StartInfo.Arguments = arg;
                Console.WriteLine(arg);
                proc.Start();
            }
            catch(Exception)
            {

            }            

            // Must come before every control access below, because it creates the named XAML
            // elements.
            InitializeComponent();

            if (GlobalClass.isTrial)
            {
                // Trial builds show the promo dialog modally, so construction pauses until it is
                // closed.
                _promo = new Promo();
                _promo.ShowDialog();
            }

            //tips
            int isShowTips = reg.Read("Tips") != null ? Convert.ToInt16(reg.Read("Tips").ToString()) : 1;
            // A missing Tips value counts as 1, so tips show on first run; checkTips_Unchecked
            // writes 0 to turn them off.
            if (isShowTips == 1)
            {
                Tips tips = new Tips();
                tips.ShowDialog();
            }

            //Load settings
            LoadSettings();

            //Load streamlist
            LoadStreamList();
            // Must run after LoadStreamList, because building the station combo reads the parallel
            // lists that LoadStreamList fills.
            LoadComboItems();

            //timer countdown
            timercountdown.Tick += new EventHandler(timercountdown_Tick);
            // The one-second interval makes _recordingtime a count of seconds. The timer is
            // started only in StartRecording.
            timercountdown.Interval = new TimeSpan(0, 0, 1);

            
            //read help file
            ReadHelp(reg.GetMyAppData()+"\\help.rtf",richTextHelp);

            //notifyicon
            ni = new System.Windows.Forms.NotifyIcon();
            // Loads the tray icon from the embedded resource. Double-clicking it shows and
            // restores the window that Window_StateChanged hides on minimize.
            System.IO.Stream iconStream = Application.GetResourceStream(new Uri("pack://application:,,,/JukeREC;component/Images/main.ico")).Stream;
            ni.Icon = new System.Drawing.Icon(iconStream);
            ni.Visible = true;
            ni.DoubleClick +=
                delegate(object sender, EventArgs args)
                {                    
                    this.Show();
                    this.WindowState = WindowState.Normal;
                };
            // Right-clicking opens the context menu resource; see ni_MouseDown.
            ni.MouseDown += new System.Windows.Forms.MouseEventHandler(ni_MouseDown);

            //trial mode
            if (!GlobalClass.isTrial)
            {
                // Full builds hide the promo web view and shrink the window, moving the tabs up
                // into the freed space.
                this.Title = "JukeRec";
                webPromo.Visibility = System.Windows.Visibility.Hidden;
                tabControl1.Margin = new Thickness(5, 10, 5, 0);
                this.Height = 350;
                
            }

            //check for update
            if (checkForUpdate.IsChecked == true)
            {
                // Relies on LoadSettings having filled checkForUpdate and textDayUpdate. With no
                // saved LastUpdate, the date becomes now minus the interval minus one day, so
                // after the interval is added back it lies a day in the past. A check then runs
                // whenever LastUpdate plus the interval falls before GlobalClass.today.
                DateTime lastupdate = reg.Read("LastUpdate") != null ? Convert.ToDateTime(reg.Read("LastUpdate").ToString()) : DateTime.Now.AddDays(-Convert.ToDouble(textDayUpdate.Text) - 1);
                lastupdate = lastupdate.AddDays(Convert.ToDouble(textDayUpdate.Text));
                if (lastupdate.CompareTo(GlobalClass.today) < 0)
                    NeedUpdate();
            }
            
        }
        #endregion Constructor

        #region Private Methods
        /// <summary>
        /// Only the right button opens the menu; double-clicks are handled by the DoubleClick
        /// delegate set in the constructor.
        /// </summary>
        private void ni_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            //open menu when right click
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                ContextMenu menu = (ContextMenu)this.FindResource("NotifierContextMenu");
                menu.IsOpen = true;
            }
        }

        /// <summary>
        /// Tray menu entry: shows the window again after Window_StateChanged hid it, and restores
        /// it from minimized.
        /// </summary>
        private void Menu_Open(object sender, RoutedEventArgs e)
        {            
            this.Show();
            this.WindowState = WindowState.Normal;
        }

        /// <summary>
        /// Closes the window outright, unlike minimizing, which only hides it to the tray.
        /// </summary>
        private void Menu_Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // recorderrunner event for logger
        void _recorderRunner_OutputReceived(string obj)
        {

            // Drops empty lines and banner lines that contain the version text. It then prefixes
            // the time as H:M:S without zero padding, so 09:05:03 becomes "9:5:3 -> ".
            if (obj != null &&
                obj.Length > 0 &&
                !obj.Contains("MPlayer SVN"))
            {
                DateTime date1 = DateTime.Now;                
                string logtime = date1.Hour.ToString() + ":" + date1.Minute.ToString() + ":" + date1.Second.ToString() + " -> ";

                // This runs on the runner's thread: the line is stored in the field, and
                // AddLogoRecorder moves the write onto the UI thread.
                outputLogoRecord = logtime + obj + "\n";
                this.AddLogoRecorder();
            }
        }

        // playerrunner event for logger
        void _playRunner_OutputReceived(string obj)
        {
            // Uses the same filtering and timestamp format as the recorder log, but writes to the
            // player log box.
            if (obj != null &&
                obj.Length > 0 &&
                !obj.Contains("MPlayer SVN"))
            {
                DateTime date1 = DateTime.Now;
                string logtime = date1.Hour.ToString() + ":" + date1.Minute.ToString() + ":" + date1.Second.ToString() + " -> ";

                outputLogo = logtime + obj + "\n";
                this.AddLogoInfo();
            }
        }

        /// <summary>
        /// event while recorderrunner closed
        /// </summary>
        /// <param name="obj">object</param>
        void _recorderRunner_ProcessCompleted(List<string> obj)
        {
            // Unsubscribing here lets btnRec_Click subscribe again on the next start without the
            // handlers firing twice.
            _recorderRunner.ProcessCompleted -= _recorderRunner_ProcessCompleted;
            _recorderRunner.OutputReceived -= _recorderRunner_OutputReceived;
            imgRec.Source = new PngBitmapDecoder(new Uri("pack://application:,,,/JukeREC;component/Images/start.png", UriKind.RelativeOrAbsolute), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
            // Stops counting and resets the elapsed display to 0, then re-enables the controls
            // that btnRec_Click disabled.
            timercountdown.Stop();
            _recordingtime = 0;
            textBoxRecordTime.Text = _recordingtime.ToString();
            EnableControls(true);
        }

        /// <summary>
        /// even while playerrunner closed
        /// </summary>
        void _playRunner_ProcessCompleted()
        {
             // Unsubscribes for the same reason as the recorder. If btn_PlayRadio_Click has
             // already removed these handlers, removing them again does nothing.
             _playRunner.OutputReceived -= _playRunner_OutputReceived;
            _playRunner.ProcessCompleted -= _playRunner_ProcessCompleted;
            imgPlay.Source = new PngBitmapDecoder(new Uri("pack://application:,,,/JukeREC;component/Images/start.png", UriKind.RelativeOrAbsolute), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
        }

        /// <summary>
        /// write logo to richtextbox in thread
        /// </summary>
        private void AddLogoRecorder()
        {
            // Off the UI thread, the method calls itself again through Dispatcher.Invoke, which
            // waits while the UI thread runs the append. On the UI thread it appends directly.
            if (richTextBoxLogoRecord.Dispatcher.Thread != Thread.CurrentThread)
            {
                myDelegate del = new myDelegate(AddLogoRecorder);
                richTextBoxLogoRecord.Dispatcher.Invoke(del);
                return;
            }
            richTextBoxLogoRecord.AppendText(this.outputLogoRecord);
        }

        private void AddLogoInfo()
        {
            // Passes the call to the UI thread the same way as AddLogoRecorder, for the player
            // log.
            if (richTextBoxLogo.Dispatcher.Thread != Thread.CurrentThread)
            {
                myDelegate del = new myDelegate(AddLogoInfo);
                richTextBoxLogo.Dispatcher.Invoke(del);
                return;
            }
            richTextBoxLogo.AppendText(this.outputLogo);
        }

        /// <summary>
        /// check for update link from internet
        /// </summary>
        private void NeedUpdate()
        {
            //check update
            WebClient wc = new WebClient();
            string versionOnline;
            try
            {
                // The whole response body is taken as the online version string.
                versionOnline = wc.DownloadString(GlobalClass.getVersionLink);
            }
            catch (WebException)
            {
                // No check took place, so LastUpdate is left for the next start to try again.
                MessageBox.Show("Cannot check for updates! Please try again!", "Check Update Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // string.CompareTo compares the text, not the numbers; for example, "1.3" against
            // "1.2" is positive and offers the upgrade.
            if (versionOnline.CompareTo(GlobalClass.AppVersion) > 0)
            {
                //need update
                UpgradeApplication upgrade = new UpgradeApplication();
                // The dialog is modal; its isOk flag tells whether the user accepted.
                upgrade.ShowDialog();
                if (upgrade.isOk == true)
                {
                    //run setup.exe
                    try
                    {
                        ProcessStartInfo psi;
                        // Full and trial builds launch different setup locations taken from
                        // GlobalClass.
                        if (!GlobalClass.isTrial)
                            psi = new ProcessStartInfo(GlobalClass.updateLocationPro);
                        else
                            psi = new ProcessStartInfo(GlobalClass.updateLocationTrial);
                        Process.Start(psi);
                       
                        upgrade = null;
                        // Closes the main window once setup has been started.
                        Close();
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Cannot run application setup! Please try again!", "Run Setup Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    
                }

            }
            //save last update
            reg.Write("LastUpdate", DateTime.Now);
        }

        // refresh list of stream because changed the category
        private void RefreshListStream()
        {
            // Rebuilds the station combo for the selected category and keeps mydataTempUrl in step
            // with it item by item, so combo index i maps to mydataTempUrl[i]. For example, if
            // stations 0 and 3 are Jazz, Jazz shows two items whose URLs come from mydataUrl[0]
            // and mydataUrl[3].
            comboStreamList.Items.Clear();
            mydataTempUrl.Clear();

            for (int i = 0; i < mydataName.Count; i++)
            {
                if (mydataCategory.ElementAt(i) == _categorylist[comboCategory.SelectedIndex])
                {
                    comboStreamList.Items.Add(mydataName.ElementAt(i));
                    mydataTempUrl.Add(mydataUrl.ElementAt(i));
                }
            }
            // Selects the first matching station after each rebuild.
            comboStreamList.SelectedIndex = 0;
        }

        /// <summary>
        /// read and load the stream list from file
        /// </summary>
        /// <param name="name">filename</param>
        /// <returns></returns>
        public List<string> ReadFile(string name)
        {
            // Reads one entry per line from the app data folder. Any error, such as a missing
            // file, is written to the console and the method returns whatever lines were read so
            // far, so a first run with no files starts with empty lists.
            List<string> templist = new List<string>();
            try
            {
                TextReader tr = new StreamReader(reg.GetMyAppData()+ "\\" + name);
                string line = string.Empty;
                while ((line = tr.ReadLine()) != null)
                {
                    templist.Add(line);
                }
                tr.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return templist;
        }

        /// <summary>
        /// save the stream list to file
        /// </summary>
        /// <param name="data">stream list</param>
        /// <param name="name">filename</param>
        public void SaveFile(List<string> data, string name)
        {
            try
            {
                // StreamWriter opened on a path replaces any existing file, so each save rewrites
                // the whole list, one item per line. Errors are shown in a message box rather than
                // thrown.
                TextWriter tw = new StreamWriter(reg.GetMyAppData()+ "\\" + name);
                tw.Write("");
                foreach (var listItem in data)
                {
                    tw.WriteLine(listItem);
                }
                tw.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Save Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // crystalise the controls while recording
        private void EnableControls(bool val)
        {
            // Disables or re-enables the inputs that would change the recording settings or the
            // station list while a recording runs.
            textBoxDir.IsEnabled = val;
            btnBrowseDir.IsEnabled = val;
            textBoxName.IsEnabled = val;
            checkBoxAllStream.IsEnabled = val;
            btnCheckUpdate.IsEnabled = val;
            // In all-stream mode, time and close-on-finish stay disabled whatever val is, because
            // checkBoxAllStream_Checked disabled them.
            if (checkBoxAllStream.IsChecked == false)
            {
                checkBoxClose.IsEnabled = val;
                textBoxTime.IsEnabled = val;
            }
            comboStreamList.IsEnabled = val;
            btnAddStream.IsEnabled = val;
            btnDeleteStream.IsEnabled = val;
        }

        /// <summary>
        /// start recording
        /// </summary>
        private void StartRecording()
        {
            //start countdown
            timercountdown.Start();
            
            //all stream
            if (checkBoxAllStream.IsChecked == true)
            {
                // All-stream mode and timed mode differ only in the KeepProcessAlive flag given to
                // the runner; timed mode is stopped from timercountdown_Tick.
                _recorderRunner.KeepProcessAlive = false;
                _recorderRunner.RunProcess(GetRecordInfo());
            }
            //timed recording
            else
            {
                _recorderRunner.KeepProcessAlive = true;
                _recorderRunner.RunProcess(GetRecordInfo());
            }
        }

        private RecordInfo GetRecordInfo()
        {

            // The file name falls back to "media" when the box is empty; for example, folder
            // C:\Rec with an empty name gives C:\Rec\media, and no extension is added here.
            string output = Path.Combine(textBoxDir.Text, textBoxName.Text.Length > 0 ? textBoxName.Text : "media");

            // The URL comes from mydataTempUrl at the station combo's index, which is why
            // btnRec_Click first checks that the index is not -1.
            return new RecordInfo(default_path, default_args, mydataTempUrl.ElementAt(comboStreamList.SelectedIndex), output);
        }
        private PlayInfo GetPlayInfo()
        {
            // Playback uses the same station index as recording, with only the URL placeholder to
            // fill.
            return new PlayInfo(default_path, default_args_play, mydataTempUrl.ElementAt(comboStreamList.SelectedIndex));
        }

        /// <summary>
        /// load helpfile
        /// </summary>
        private static void ReadHelp(string filename, RichTextBox richTextBox)
        {
            // The path must be set and the file must exist, or ReadHelp throws; the constructor
            // that calls it does not catch the exception.
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException();
            }
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException();
            }
            using (FileStream stream = File.OpenRead(filename))
            {
                // Loading into a range that spans the whole document replaces any existing content
                // with the RTF.
                TextRange range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                range.Load(stream, DataFormats.Rtf);
            }
        }

        /// <summary>
        /// load settings
        /// </summary>
        private void LoadSettings()
        {
            //load setting
            //save path
            // With no saved path, the folder from reg.GetMyDocs() is used, and it is created if
            // missing.
            string path = reg.Read("Path") != null ? reg.Read("Path").ToString() : reg.GetMyDocs();
            // The path is shown even if creating the folder below fails; that failure is only
            // written to the console.
            textBoxDir.Text = path;
            try
            {
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
            }
            catch (Exception e)
            {

                Console.WriteLine("The process failed: {0}", e.ToString());
            }
            //file name
            path = reg.Read("FileName") != null ? reg.Read("FileName").ToString() : "media";
            // Each setting falls back to a default when its registry value is missing: the file
            // name "media", a 60-second time limit and a 1-day update interval.
            textBoxName.Text = path;
            //time
            path = reg.Read("Time") != null ? reg.Read("Time").ToString() : "60";
            textBoxTime.Text = path;
            //day update
            path = reg.Read("DayUpdate") != null ? reg.Read("DayUpdate").ToString() : "1";
            textDayUpdate.Text = path;
            
            //all stream
            checkBoxAllStream.IsChecked = reg.Read("RecordAll") != null ? Convert.ToBoolean(reg.Read("RecordAll").ToString()) : true;
            
            //check for update
            checkForUpdate.IsChecked = reg.Read("CheckUpdate") != null ? Convert.ToBoolean(reg.Read("CheckUpdate").ToString()) : true;
            
            //tips
            int isShowTips = reg.Read("Tips") != null ? Convert.ToInt16(reg.Read("Tips").ToString()) : 1;
            // Follows the same Tips rule as the constructor, so the checkbox matches whether tips
            // were just shown.
            if (isShowTips == 1)
            {
                checkTips.IsChecked = true;
            }
        }

        /// <summary>
        /// save settings
        /// </summary>
        private void SaveSettings()
        {
            // Key names, including the spellings SecletedCategory and SecletedRadio, must match
            // the names read in LoadSettings and LoadComboItems.
            reg.Write("Path", textBoxDir.Text);
            reg.Write("FileName", textBoxName.Text);
            reg.Write("Time", textBoxTime.Text);
            reg.Write("DayUpdate", textDayUpdate.Text);

            reg.Write("SecletedCategory", comboCategory.SelectedIndex);
            reg.Write("SecletedRadio", comboStreamList.SelectedIndex);
        }

        /// <summary>
        /// load categories
        /// </summary>
        private void LoadComboItems()
        {

            //load stream list category
            foreach (string cat in _categorylist)
            {
                // Categories are added in array order, which keeps the combo index equal to the
                // _categorylist index.
                comboCategory.Items.Add(cat);
            }
            comboCategory.SelectedIndex = 0;

            // Emptied first, so the loop below does not add the handler's stations a second time.
            comboStreamList.Items.Clear();
            mydataTempUrl.Clear();
            for (int i = 0; i < mydataName.Count; i++)
            {
                if (mydataCategory.ElementAt(i) == _categorylist[comboCategory.SelectedIndex])
                {
                    comboStreamList.Items.Add(mydataName.ElementAt(i));
                    mydataTempUrl.Add(mydataUrl.ElementAt(i));
                }
            }
            comboStreamList.SelectedIndex = 0;

            // Restores the saved category and then the station. The category change rebuilds the
            // station combo first, so the saved station index refers to the restored category's
            // stations.
            int selCat = reg.Read("SecletedCategory") != null ? Convert.ToInt16(reg.Read("SecletedCategory").ToString()) : 0;
            comboCategory.SelectedIndex = selCat;
            int selRadio = reg.Read("SecletedRadio") != null ? Convert.ToInt16(reg.Read("SecletedRadio").ToString()) : 0;
            comboStreamList.SelectedIndex = selRadio;
        }

        /// <summary>
        /// load stream list
        /// </summary>
        private void LoadStreamList()
        {
            //load streamlist files
            mydataUrl = ReadFile("streamlist.txt");
            // The three files are read as parallel lists, paired line by line.
            mydataName = ReadFile("streamname.txt");
            mydataCategory = ReadFile("streamgen.txt");
            // A partial save can leave the files of unequal length. Lines past the shortest file
            // are dropped, so the parallel lists keep one length.
            int count = new[] { mydataUrl.Count, mydataName.Count, mydataCategory.Count }.Min();
            mydataUrl.RemoveRange(count, mydataUrl.Count - count);
            mydataName.RemoveRange(count, mydataName.Count - count);
            mydataCategory.RemoveRange(count, mydataCategory.Count - count);

            //merge file to listview
            for (int i = 0; i < mydataUrl.Count; i++)
            {
                // mydata is built from the trimmed lists, so it has the same length and order as
                // they do.
                mydata.Add(new StreamList(mydataCategory.ElementAt(i), mydataName.ElementAt(i), mydataUrl.ElementAt(i)));
            }

            //set itemsource for list
            listViewStream.ItemsSource = mydata;
        }

        #endregion Private Methods

        #region BtnRec_Events
        /// <summary>
        /// countdown time to stop recording
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void timercountdown_Tick(object sender, EventArgs e)
        {                      
            //timed recording
            if (checkBoxAllStream.IsChecked == false)
            {
                // Timed mode counts up until the count equals the Time value and then stops. For
                // example, with Time 60 the count reaches 60 after 60 ticks, and the 61st tick
                // clicks the record button. The Time box is disabled while recording, so the
                // target cannot change during a run.
                if (_recordingtime != Convert.ToInt32(textBoxTime.Text))
                {
                    _recordingtime += 1;
                    textBoxRecordTime.Text = _recordingtime.ToString();
                }
                else
                {
                    // Raising Click reuses the stop path of btnRec_Click; the counter is reset in
                    // _recorderRunner_ProcessCompleted, not here.
                    this.btnRec.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                    // When close-on-finish is checked, the window closes right after the stop is
                    // requested.
                    if (checkBoxClose.IsChecked == true)
                    {
                        this.Close();
                    }
                }
            }
            //all stream
            else
            {
                // All-stream mode has no limit and only shows the elapsed seconds.
                _recordingtime += 1;
                textBoxRecordTime.Text = _recordingtime.ToString();
            }
        }

        /// <summary>
        /// search button
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void btnSearchRadio_Click(object sender, RoutedEventArgs e)
        {
            // The dialog receives the category names and the full station list and reports its
            // choice through resultElement; a null result leaves the selection unchanged.
            SearchLocalStation search = new SearchLocalStation(_categorylist, mydata);
            search.ShowDialog();

            if (search.resultElement != null)
            {
                for (int i = 0; i < mydata.Count; i++)
                {
                    // Matches on both name and category, since a name may repeat across
                    // categories. The first match is selected, and its index is valid in the list
                    // view because mydata is the view's ItemsSource.
                    if (mydata.ElementAt(i).Name == search.resultElement.Name &&
                        mydata.ElementAt(i).Category == search.resultElement.Category)
                    {
                        listViewStream.SelectedIndex = i;
                        listViewStream.ScrollIntoView(mydata.ElementAt(i));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// check update button for manual check
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void btnCheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            NeedUpdate();
        }

        /// <summary>
        /// add current radio to local station
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void btnToFavorite_Click(object sender, RoutedEventArgs e)
        {
            // Finds the station by the selected combo name and the current category. It replaces
            // that station at the same index in mydata and the three parallel lists with a copy
            // whose category is the last entry of _categorylist.
            if (comboStreamList.SelectedIndex >= 0)
            {
                for (int i = 0; i < mydata.Count; i++)
                {
                    if (mydata.ElementAt(i).Name == comboStreamList.SelectedItem.ToString() &&
                        mydata.ElementAt(i).Category == comboCategory.SelectedItem.ToString())
                    {
                        StreamList tStream = new StreamList(_categorylist[_categorylist.Length - 1],
                            mydata.ElementAt(i).Name, mydata.ElementAt(i).Url);
                        mydata.RemoveAt(i);
                        mydata.Insert(i, tStream);

                        mydataName.RemoveAt(i);
                        mydataName.Insert(i, tStream.Name);
                        mydataUrl.RemoveAt(i);
                        mydataUrl.Insert(i, tStream.Url);
                        mydataCategory.RemoveAt(i);
                        mydataCategory.Insert(i, tStream.Category);
                        // Resetting ItemsSource makes the list view show the changed List, which
                        // raises no change notifications of its own.
                        listViewStream.ItemsSource = null;
                        listViewStream.ItemsSource = mydata;
                        RefreshListStream();
                        break;
                    }
                }
                // Switching to the favorites category rebuilds the station combo, so it now shows
                // the moved station.
                comboCategory.SelectedIndex = _categorylist.Length - 1;
            }
        }

        /// <summary>
        /// clear log
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void btnClearLogo_Click(object sender, RoutedEventArgs e)
        {
            //clear log
            richTextBoxLogo.Document = new FlowDocument();
            richTextBoxLogoRecord.Document = new FlowDocument();
        }

        // edit stream
        private void btnEditStream_Click(object sender, RoutedEventArgs e)
        {
            // Edits the list-view selection; that index is valid for the parallel lists because
            // they share mydata's order.
            if (listViewStream.SelectedIndex >= 0)
            {
                int index = listViewStream.SelectedIndex;
                AddStream addstream = new AddStream(_categorylist, new StreamList(mydataCategory.ElementAt(index), mydataName.ElementAt(index), mydataUrl.ElementAt(index)));
                addstream.ShowDialog();
                // needToAdd reports that the dialog was confirmed; the edited StreamList then
                // replaces the old entry at the same index in all four lists.
                if (addstream.needToAdd)
                {
                    mydata.RemoveAt(index);
                    mydata.Insert(index, addstream._streamList);

                    mydataName.RemoveAt(index);
                    mydataName.Insert(index, addstream._streamList.Name);
                    mydataUrl.RemoveAt(index);
                    mydataUrl.Insert(index, addstream._streamList.Url);
                    mydataCategory.RemoveAt(index);
                    mydataCategory.Insert(index, addstream._streamList.Category);
                    addstream = null;
                    listViewStream.ItemsSource = null;
                    listViewStream.ItemsSource = mydata;
                    RefreshListStream();
                }
                else
                {
                    addstream = null;
                }
            }
        }
        /// <summary>
        /// start playing button
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void btn_PlayRadio_Click(object sender, RoutedEventArgs e)
        {
            // With no station selected, the window switches to the third tab instead of playing.
            if (comboStreamList.SelectedIndex == -1)
            {
                tabControl1.SelectedIndex = 2;
            }
            else
            {
                // Toggles playback. The handlers are subscribed before RunProcess so the first
                // output lines reach the log.
                if (!_playRunner.Running)
                {
                    _playRunner.KeepProcessAlive = false;
                    
                    _playRunner.OutputReceived += new Action<String>(_playRunner_OutputReceived);
                    _playRunner.ProcessCompleted += new Action(_playRunner_ProcessCompleted);

                    _playRunner.RunProcess(GetPlayInfo());
                    imgPlay.Source = new PngBitmapDecoder(new Uri("pack://application:,,,/JukeREC;component/Images/stop.png", UriKind.RelativeOrAbsolute), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
                }
                else
                {
                    // Stopping removes the handlers at once; _playRunner_ProcessCompleted may
                    // remove them again, which does nothing.
                    _playRunner.StopProcess();
                    _playRunner.OutputReceived -= _playRunner_OutputReceived;
                    _playRunner.ProcessCompleted -= _playRunner_ProcessCompleted;
                    imgPlay.Source = new PngBitmapDecoder(new Uri("pack://application:,,,/JukeREC;component/Images/start.png", UriKind.RelativeOrAbsolute), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
                }
            }
        }

        /// <summary>
        /// find directory button click to search directory to save
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void btnBrowseDir_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            var result = dlg.ShowDialog();

            // Only an OK result changes the folder. The chosen folder is created if it is missing,
            // and a failure is only written to the console.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                textBoxDir.Text = dlg.SelectedPath;

                try
                {
                    // Determine whether the directory exists.  
                    if (!Directory.Exists(dlg.SelectedPath))
                    {
                        Directory.CreateDirectory(dlg.SelectedPath);
                    }
                }
                catch (Exception ex)
                {

                    Console.WriteLine("The process failed: {0}", ex.ToString());
                }
            }
        }

        /// <summary>
        /// start recording button
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void btnRec_Click(object sender, RoutedEventArgs e)
        {
            if (comboStreamList.SelectedIndex == -1)
            {
                tabControl1.SelectedIndex = 2;
            }
            else
            {
                // Starting subscribes both handlers, starts the timer and the process, and locks
                // the settings. Stopping only asks the runner to stop; everything else is undone
                // in _recorderRunner_ProcessCompleted.
                if (!_recorderRunner.Running)
                {
                    _recorderRunner.OutputReceived += new Action<String>(_recorderRunner_OutputReceived);

                    _recorderRunner.ProcessCompleted += new Action<List<string>>(_recorderRunner_ProcessCompleted);
                    StartRecording();
                    imgRec.Source = new PngBitmapDecoder(new Uri("pack://application:,,,/JukeREC;component/Images/stop.png", UriKind.RelativeOrAbsolute), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
                    EnableControls(false);
                }
                else
                {
                    _recorderRunner.StopProcess();
                }
            }
        }

        /// <summary>
        /// add stream button
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void btnAddStream_Click(object sender, RoutedEventArgs e)
        {
            // A confirmed new station is appended to all four lists, so it keeps the shared index;
            // RefreshListStream then rebuilds the station combo for the current category.
            AddStream addstream = new AddStream(_categorylist);
            addstream.ShowDialog();
            if (addstream.needToAdd)
            {
                mydata.Add(addstream._streamList);
                mydataName.Add(addstream._streamList.Name);
                mydataUrl.Add(addstream._streamList.Url);
                mydataCategory.Add(addstream._streamList.Category);
                comboStreamList.Items.Add(addstream._streamList.Name);
                addstream = null;
                listViewStream.ItemsSource = null;
                listViewStream.ItemsSource = mydata;
                RefreshListStream();
            }
            else
            {
                addstream = null;
            }
        }

        /// <summary>
        /// delete stream button
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void btnDeleteStream_Click(object sender, RoutedEventArgs e)
        {
            if (listViewStream.SelectedIndex >= 0)
            {
                // The selected index is read for each removal and stays the same, because mydata
                // is a plain List and the list view learns of the change only when ItemsSource is
                // reset.
                mydataUrl.RemoveAt(listViewStream.SelectedIndex);
                mydataName.RemoveAt(listViewStream.SelectedIndex);
                mydata.RemoveAt(listViewStream.SelectedIndex);
                mydataCategory.RemoveAt(listViewStream.SelectedIndex);
                listViewStream.ItemsSource = null;
                listViewStream.ItemsSource = mydata;

                // Resets the station selection before the rebuild; RefreshListStream selects the
                // first station again afterwards.
                comboStreamList.SelectedIndex = 0;                

                RefreshListStream();
            }
        }
        #endregion BtnRec_Events

        #region Window_Events
        
        /// <summary>
        /// close window
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            //save data before exit
            SaveSettings();
            // The three files are written from the parallel lists, which LoadStreamList reads back
            // and pairs line by line on the next start.
            SaveFile(mydataUrl, "streamlist.txt");
            SaveFile(mydataName, "streamname.txt");
            SaveFile(mydataCategory, "streamgen.txt");
            ni.Dispose();

            // Stops any running player or recorder, and the recording timer, as the window goes
            // away.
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
        /// change state of window
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            // Minimizing hides the window, leaving the tray icon as the only way back, by
            // double-click or the Open menu entry.
            if (this.WindowState == WindowState.Minimized)
            {
                this.Hide();
            }
        }
        #endregion Window_Events

        #region CheckBox_Events
        /// <summary>
        /// Enables the interval box only while automatic checks are on, and stores the choice under
        /// CheckUpdate at once, without waiting for SaveSettings.
        /// </summary>
        private void checkForUpdate_Checked(object sender, RoutedEventArgs e)
        {
            textDayUpdate.IsEnabled = true;
            reg.Write("CheckUpdate", checkForUpdate.IsChecked);
        }

        private void checkForUpdate_Unchecked(object sender, RoutedEventArgs e)
        {
            textDayUpdate.IsEnabled = false;
            reg.Write("CheckUpdate", checkForUpdate.IsChecked);
        }

        /// <summary>
        /// Tips is stored as 1 or 0, the values that the constructor and LoadSettings compare
        /// against.
        /// </summary>
        private void checkTips_Checked(object sender, RoutedEventArgs e)
        {
            reg.Write("Tips", 1);
        }

        private void checkTips_Unchecked(object sender, RoutedEventArgs e)
        {
            reg.Write("Tips", 0);
        }

        /// <summary>
        /// All-stream recording has no time limit, so its time controls are disabled and the mode
        /// is stored under RecordAll; unchecking reverses both.
        /// </summary>
        private void checkBoxAllStream_Checked(object sender, RoutedEventArgs e)
        {
            textBoxTime.IsEnabled = false;
            checkBoxClose.IsEnabled = false;

            reg.Write("RecordAll", checkBoxAllStream.IsChecked);
        }

        private void checkBoxAllStream_Unchecked(object sender, RoutedEventArgs e)
        {
            textBoxTime.IsEnabled = true;
            checkBoxClose.IsEnabled = true;

            reg.Write("RecordAll", checkBoxAllStream.IsChecked);
        }

        #endregion CheckBox_Events

        #region TextBox_Events
        private void textDayUpdate_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects any typed text that contains a non-digit, so only digits can be typed.
            e.Handled = !IsTextAllowed(e.Text);
        }
        private void textDayUpdate_LostFocus(object sender, RoutedEventArgs e)
        {
            // On leaving the box, an empty value, an unparsable value or a value below 1 becomes
            // 1; for example, "0" and an overflowing "99999999999" both become 1.
            if (textDayUpdate.Text.Length > 0)
            {
                try
                {
                    if (Convert.ToInt32(textDayUpdate.Text) < 1)
                    {
                        textDayUpdate.Text = "1";
                    }
                }
                catch (Exception)
                {
                    textDayUpdate.Text = "1";
                }
            }
            else
            {
                textDayUpdate.Text = "1";
            }

        }
        private void textBoxTime_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);
        }
        private static bool IsTextAllowed(string text)
        {
            // Matches any run of characters other than 0-9; for example, "12" passes, while "1a"
            // and "-" are rejected.
            Regex regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            return !regex.IsMatch(text);
        }
        private void textBoxTime_LostFocus(object sender, RoutedEventArgs e)
        {
            // Uses the same clamping as the update interval, but the fallback is 60 seconds.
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
                    textBoxTime.Text = "60";
                }
            }
            else
            {
                textBoxTime.Text = "60";
            }

        }
        #endregion TextBox_Events

        #region Others_Events
        /// <summary>
        /// go to about page
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void HomeSite_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the address through the shell's default handler. If that throws, it starts
                // iexplore with the same address, and a failure there is not caught.
                Process.Start("http://www.streamrecorder.example");
            }
            catch (Exception)
            {
                Process.Start(new ProcessStartInfo("iexplore", "http://www.streamrecorder.example"));
            }
        }

        private void comboCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs when the category changes, including when LoadComboItems sets it, and rebuilds
            // the station combo and mydataTempUrl exactly as RefreshListStream does.
            comboStreamList.Items.Clear();
            mydataTempUrl.Clear();
            for (int i = 0; i < mydataName.Count; i++)
            {
                if (mydataCategory.ElementAt(i) == _categorylist[comboCategory.SelectedIndex])
                {
                    comboStreamList.Items.Add(mydataName.ElementAt(i));
                    mydataTempUrl.Add(mydataUrl.ElementAt(i));
                }
            }
            comboStreamList.SelectedIndex = 0;
        }				
        #endregion Others_Events
    }
}
