/*
 * Holds one radio stream's category, display name and URL as read-write properties backed by
 * private fields.
 */
namespace Radio2MP3Project
{
    public class StreamListInfo
    {
        public string CategoryName

        {
            get
            {
                return _categoryName;
            }

            set
            {
                _categoryName = value;
            }
        }

        public string RadioName

        {
            get
            {
                return _radioName;
            }

            set
            {
                _radioName = value;
            }
        }

        public string URLString

        {
            get
            {
                return _url;
            }

            set
            {
                _url = value;
            }
        }

        private string _categoryName;
        private string _radioName;
        private string _url;

        /// <summary>
        /// Parameters come in the same category, name, URL order that StreamList passes them in.
        /// </summary>
        public StreamListInfo(string categoryname, string radioname, string url)
        {
                _categoryName = categoryname;
                _radioName = radioname;
                _url = url;
        }

    }
}
