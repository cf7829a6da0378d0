/*
 * Writes a value under a throwaway HKEY_CURRENT_USER key and reads it back with different letter
 * case. It also checks that a name never written reads as null, then deletes the key in every
 * case.
 */
using Microsoft.Win32;
using Xunit;

namespace Radio2MP3Project.Tests
{
    public class RegistryToolsTests
    {
        [Fact]
        public void ReadGivesBackWhatWriteStoredUnderAnyLetterCase()
        {
            RegistryTools reg = new RegistryTools { subKey = "SOFTWARE\\Radio2MP3Project.Tests", showError = false };
            try
            {
                Assert.True(reg.Write("FileName", "show"));

                Assert.Equal("show", reg.Read("filename"));
                Assert.Null(reg.Read("NeverWritten"));
            }
            finally
            {
                // Passing false means no exception is thrown if the key was never created.
                Registry.CurrentUser.DeleteSubKeyTree(reg.subKey, false);
            }
        }
    }
}
