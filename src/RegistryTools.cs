using System;
using System.Windows;
using Microsoft.Win32;

namespace Radio2MP3Project
{
    /// <summary>
    /// Reads and writes values under HKEY_CURRENT_USER\SOFTWARE\JukeREC. Errors are shown in a
    /// message box when showError is true.
    /// </summary>
    class RegistryTools
    {
        public RegistryKey baseRegistryKey = Registry.CurrentUser;
        public string subKey = "SOFTWARE\\JukeREC";
        public bool showError = true;

        /// <summary>
        /// Create or SET registry key
        /// </summary>
        /// <param name="KeyName"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public bool Write(string KeyName, object Value)
        {
            try
            {
                // Setting

                RegistryKey rk = baseRegistryKey;
                // Opens the subkey for writing, creating it if it does not exist.
                using (RegistryKey sk1 = rk.CreateSubKey(subKey))
                {
                    // Names are upper-cased here and in Read, so the two stay paired.
                    sk1.SetValue(KeyName.ToUpper(), Value);
                }

                return true;
            }
            catch (Exception e)
            {
                // On failure the error is shown, if enabled, and false is returned instead of
                // throwing.
                ShowErrorMessage(e, "Writing registry " + KeyName.ToUpper());
                return false;
            }
        }

        /// <summary>
        /// Read key paired with Write() method
        /// </summary>
        /// <param name="KeyName"></param>
        /// <returns></returns>
        public object Read(string KeyName)
        {
            // Opening the registry key
            RegistryKey rk = baseRegistryKey;
            // Open a subKey as read-only
            RegistryKey sk1 = rk.OpenSubKey(subKey);
            // If the RegistrySubKey doesn't exist -> (null)
            if (sk1 == null)
            {
                return null;
            }
            else
            {
                try
                {
                    // If the RegistryKey exists I get its value
                    // or null is returned.

                    return sk1.GetValue(KeyName.ToUpper());
                }
                catch (Exception e)
                {

                    // A read error gives null, the same as a missing key or value.
                    ShowErrorMessage(e, "Reading registry " + KeyName.ToUpper());
                    return null;
                }
                finally
                {
                    sk1.Close();
                }
            }
        }

        private void ShowErrorMessage(Exception e, string Title)
        {
            if (showError == true)
                MessageBox.Show(e.Message,
                                Title
                                , MessageBoxButton.OK,
                                MessageBoxImage.Error);
        }

        // allows us to find the user's Documents folder across all modern versions of Windows

        public string GetMyDocs()
        {
            // Appends the subfolder name only. The folder is not created here.
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\JukeREC";
        }

        public string GetMyAppData()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\JukeREC";
        }

    }

}
