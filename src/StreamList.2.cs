namespace Radio2MP3Project
{
	/// <summary>
	/// One station entry, with a display name and its stream URL.
	/// </summary>
	public class StreamList
	{

		public string Name
		{
			set;
			get;
		}
        public string Url
		{
			set;
			get;
		}
		
		public StreamList(string name, string url){
			this.Name = name;
            this.Url = url;
		}
		
		public override string ToString(){
			return $"{Name} ({Url})";
		}
	}
}
