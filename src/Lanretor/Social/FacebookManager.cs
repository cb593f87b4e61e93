using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using Lanretor.Util;

namespace Lanretor.Social
{
	//  Data Structures

	public struct FacebookFriend
	{
		public string id;
		public string name;		

		public FacebookFriend(string id, string name) {
			this.id = id;
			this.name = name;
		}

		/// <summary>
		/// Throws KeyNotFoundException if "id" or "name" is missing; non-string values become null.
		/// </summary>
		public FacebookFriend(Dictionary<string, object> entry)
		{
			this.id = entry["id"] as string;
			this.name = entry["name"] as string;
		}

        /// <summary>
        /// Throws NullReferenceException if entry is not a Dictionary&lt;string, object&gt;.
        /// </summary>
        public FacebookFriend(object entry) {
            var fbEntry = entry as Dictionary<string, object>;
            this.id = fbEntry["id"] as string;
            this.name = fbEntry["name"] as string;
        }
    }

	public struct FacebookInvitableFriend
	{
		public string id;
		public string name;
		public string pictureURL;

		/// <summary>
		/// pictureURL defaults to empty rather than null, and the dictionary constructors keep that
		/// when no URL is found.
		/// </summary>
		public FacebookInvitableFriend(string id, string name, string pictureURL = "") {
			this.id = id;
			this.name = name;
			this.pictureURL = pictureURL;
		}

		public FacebookInvitableFriend(Dictionary<string, object> entry)
		{
			this.id = entry["id"] as string;
			this.name = entry["name"] as string;
			this.pictureURL = string.Empty;

			TryExtractPictureURL(entry);
		}

        public FacebookInvitableFriend(object entry) {
            var fbEntry = entry as Dictionary<string, object>;
            this.id = fbEntry["id"] as string;
            this.name = fbEntry["name"] as string;
            this.pictureURL = string.Empty;

            TryExtractPictureURL(fbEntry);
        }

		/// <summary>
		/// Each level is checked for its key before being read, so a missing "picture", "data" or
		/// "url" leaves the URL empty. A level that is present but not a dictionary throws
		/// NullReferenceException.
		/// </summary>
		private void TryExtractPictureURL(Dictionary<string, object> entry) {
			if (entry.ContainsKey("picture")) {
				var picData = entry["picture"] as Dictionary<string, object>;
				if (picData.ContainsKey("data")) {
					var picDataData = picData["data"] as Dictionary<string, object>;
					if (picDataData.ContainsKey("url"))
						this.pictureURL = picDataData["url"] as string;
				}
			}
		}
	}
}
