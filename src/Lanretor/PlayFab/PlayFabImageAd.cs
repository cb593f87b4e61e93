using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// One image ad of the "Interstitials" title data, shown between its dates and picked by
	/// weight. The image is loaded later, from the cache, the CDN or PlayFab content.
	/// </summary>
	public class PlayFabImageAd
	{
		public string id;
		public string imagePath;
		public DateTime startDate;
		public DateTime endDate;
		public int priorityWeight;

		public Texture2D image { get; set; }

		public PlayFabImageAd(Dictionary<string, object> data)
		{
			id = TitleDataReader.String(data, "id");
			imagePath = TitleDataReader.String(data, "image_path");
			startDate = TitleDataReader.Date(data, "start_date", DateTime.MinValue);
			endDate = TitleDataReader.Date(data, "end_date", DateTime.MaxValue);
			priorityWeight = TitleDataReader.Int(data, "priority_weight", 1);
		}
	}
}
