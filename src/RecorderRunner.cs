using System;
using System.Collections.Generic;
using System.IO;

namespace Radio2MP3Project
{
    public class RecorderRunner : ProcessRunner<RecordInfo,List<string>>
    {
        public event Action<string> FileNameStamped = delegate { };

        /// <summary>
        /// Holds every file name of the current run, one for each keep-alive restart. It is cleared
        /// before the first start.
        /// </summary>
        private List<string> _recordedFileNames = new List<string>();

        protected override void OnBeforeProcessInitialStart(RecordInfo procInfo)
        {
            _recordedFileNames.Clear();
        }

        protected override void GetCommandFromProcInfo(RecordInfo procInfo, out string path, out string args)
        {
            path = procInfo.Path;
            string outFileName = TimeStampFileName(procInfo.OutFile);
            // Added before the process starts, so a start that then fails still leaves the name in
            // the list.
            _recordedFileNames.Add(outFileName);
            args = GenerateRecorderArgs(procInfo.Args, outFileName, procInfo.Url);
        }

        protected override List<string> ProduceResult(int exitCode)
        {
            // Returns a copy, so the next run's clear leaves this result whole.
            return new List<string>(_recordedFileNames);
        }

        /// <summary>
        /// take a file name and add a timestamp to the file name right before the start of the extension
        /// return the modified file name as a string
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string TimeStampFileName(string fileName)
        {
           
            // Example: rec.mp3 at 9:05:07.042 gives rec-YYYY.MM.DD-9.05.07.042.mp3. The hour is
            // not padded, while minutes, seconds and milliseconds are.
            DateTime dt = System.DateTime.Now;
            string stampedName = System.String.Format("{0}-{1}.{2}.{3}-{4}.{5}.{6}.{7}{8}",
                                                Path.GetFileNameWithoutExtension(fileName), dt.Year,
                                                dt.Month.ToString("00"), dt.Day.ToString("00"),
                                                dt.Hour, dt.Minute.ToString("00"),
                                                dt.Second.ToString("00"), dt.Millisecond.ToString("000"),
                                                Path.GetExtension(fileName));
            string newFileName = Path.Combine(Path.GetDirectoryName(fileName), stampedName);

            // The stamp keeps the name longer than four characters, so Substring stays in range.
            // The check is case-sensitive, so ".MP3" also gets ".mp3" appended.
            if (newFileName.Substring(newFileName.Length - 4) != ".mp3")
            {
                //add the file extension to newFileName
                newFileName = newFileName + ".mp3";
            }

            // Raised after the ".mp3" check, so subscribers see the name that is recorded.
            FileNameStamped(newFileName);

            return newFileName;

        }

        /// <summary>
        /// Generates full set of arguments for Recorder
        /// </summary>
        /// <returns></returns>
        public static string GenerateRecorderArgs( string args, string outFileName, string url)
        {

            // The template's {url} is followed by a space, since "{url}-cache" has none.
            return args.Replace("{url}", url + " ").Replace("{out}", Quote(outFileName));
        }
    }
}
