namespace Arena.Services
{
	public class FacebookUser
	{
		private string id;
		private string name;
		private string iconUrl;

		public FacebookUser(string id, string name, string iconUrl)
		{
			this.id = id;
			this.name = name;
			this.iconUrl = iconUrl;
		}

		public string ID
		{
			get { return id; }
		}

		public string Name
		{
			get { return name; }
		}

		public string IconUrl
		{
			get { return iconUrl; }
		}

		/// <summary>
		/// The picture as the leaderboards store it with a score: its address, as IconUrl.
		/// </summary>
		public string Icon
		{
			get { return iconUrl; }
		}
	}
}
