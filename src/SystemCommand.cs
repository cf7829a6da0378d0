/*
 * Immutable command descriptions for the process runners: a base holding the executable path and
 * argument template, and subclasses adding the stream URL and, for recording, an output file.
 */
namespace Radio2MP3Project
{
    public class SystemCommand
    {
        public SystemCommand(string path, string args)
        {
            Path = path;
            Args = args;
        }

        public string Path { get; private set; }
        public string Args { get; private set; }
    }

    /// <summary>
    /// RecorderRunner puts Url in place of {url} and a timestamped, quoted OutFile in place of
    /// {out}.
    /// </summary>
    public class RecordInfo : SystemCommand
    {
        public RecordInfo(string path, string args, string url, string outFile) : base(path, args)
        {
            Url = url;
            OutFile = outFile;
        }

        public string Url { get; private set; }
        public string OutFile { get; private set; }
    }

    /// <summary>
    /// Url replaces the {url} placeholder in the player's arguments.
    /// </summary>
    public class PlayInfo : SystemCommand
    {
        public PlayInfo(string path, string args, string url) : base(path, args)
        {
            Url = url;
        }

        public string Url { get; private set; }
    }
}
