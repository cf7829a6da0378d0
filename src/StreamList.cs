/*
 * Observable collection of stream entries that also keeps one stream's category, name and URL as
 * properties, adding that stream as its first item.
 */
using System.Collections.ObjectModel;

namespace Radio2MP3Project
{
    public partial class StreamList : ObservableCollection<StreamListInfo>
    {

        public string Category { get; set; }
        public string Name { get; set; }

        public string Url { get; set; }

        public StreamList(string category, string name, string url)
        {
            Category = category;
            Name = name;
            Url = url;
            this.Add(new StreamListInfo(category, name, url));
        }

    }
}
