using TalnoRa.UI;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class AchievementsPanel : IndicatorLoad, IEnhancedScrollerDelegate {

	[SerializeField] GameObject achievementsItemPrefab;
	[SerializeField] AchievementsList achievementsList;
	[SerializeField] ScrollRect scrollRect;
	[SerializeField] Button gameCenterButton;
	[SerializeField] Button googlePlayButton;
	[SerializeField] SpriteMask spriteMask;

	/// <summary>
	/// Claimable rows come first, followed by uncompleted and claimed rows. This list is appended
	/// to and never cleared, so calling FinishedShowing again duplicates the entries.
	/// </summary>
	SmallList<AchievementsData> achievementsDataList;

	public EnhancedScroller scroller;

	void Start()
	{
		scroller.Delegate = this;

		achievementsDataList = new SmallList<AchievementsData> ();
		StartIndicator ();

		gameCenterButton.gameObject.SetActive (false);
		googlePlayButton.gameObject.SetActive (true);

		// The sprite mask is matched to the scroll viewport so particles outside the visible rows
		// are clipped.
		spriteMask.size = ((RectTransform)scrollRect.transform).rect.size;
	}

	public void FinishedShowing()
	{
		var fullList = achievementsList.GetAchievementsList ();

        // grab completeable items from the achievements list
        foreach (var data in fullList)
        {
            // HIDE ITEMS!
            if (PlayerSaveData.Instance.GetStatInt(data.conditionKey) >= data.amountRequired && PlayerSaveData.Instance.GetAchievementLevel(data.key) == 0)
            {
      
                // Hidden achievements are never listed, even when they are claimable.
                if (data.hidden)
                {

                }
                else
                {
                    achievementsDataList.Add(data);
                }
            }
        }
        
        // then add the uncompleted achievements at the end of the list in no particular order
        foreach (var data in fullList)
        {
            // This condition is the complement of the first loop's test for level 0 or 1. Each
            // non-hidden item is therefore added exactly once, as long as levels stay 0 or 1.
            if (PlayerSaveData.Instance.GetStatInt(data.conditionKey) < data.amountRequired
                || PlayerSaveData.Instance.GetAchievementLevel(data.key) == 1)
            {
                

                if (data.hidden)
                {

                    
                }
                else
                {
                    achievementsDataList.Add(data);
                }
            }
        }

        // The scroller is reloaded only after the list is complete, because it asks for the cell
        // count right away.
        scroller.ReloadData ();
		StopIndicator ();
	}

	void DidAchieve( string achievementKey )
	{
	}


	#region IEnhancedScrollerDelegate implementation

	public int GetNumberOfCells (EnhancedScroller scroller)
	{
		return achievementsDataList.Count;
	}

	public float GetCellViewSize (EnhancedScroller scroller, int dataIndex)
	{
		// Every row uses the prefab's height, so all rows must be the same size.
		return ((RectTransform)achievementsItemPrefab.transform).rect.height;
	}

	public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		AchievementsItem cellView = scroller.GetCellView (achievementsItemPrefab.GetComponent<EnhancedScrollerCellView>()) as AchievementsItem;

		// Cells are recycled by the scroller, so the data and callback are reassigned on every
		// request.
		cellView.SetAchievementsData (achievementsDataList[dataIndex]);
		cellView.didAchieveCallback = DidAchieve;

		return cellView;
	}

	#endregion

}
