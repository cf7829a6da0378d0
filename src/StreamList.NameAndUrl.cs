/*
 * Builds stream entries from a name and URL, displayed as "Name (Url)".
 */
namespace Radio2MP3Project
{
	public partial class StreamList
	{

		public StreamList(string name, string url){
			this.Name = name;
            this.Url = url;
		}
		
		public override string ToString(){
			return $"{Name} ({Url})";
		}
	}
}
