/*
 * Gives the player command: the PlayInfo's path, with every {url} in its arguments replaced by its
 * URL.
 */
namespace Radio2MP3Project
{
    public class PlayerRunner : PlayProcessRunner<PlayInfo>
    {
        protected override void GetCommandFromProcInfo(PlayInfo procInfo, out string path, out string args)
        {
            path = procInfo.Path;
            args = procInfo.Args.Replace("{url}", procInfo.Url);
        }
    }
}
