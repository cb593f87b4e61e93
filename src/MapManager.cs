/*
 * Builds the venue map once loading finishes and keeps its scrolling in step with tutorial events.
 * While the component is enabled it listens for two events: the load-finished event places one
 * venue prefab per map asset entry, and a tutorial event switches map scrolling on or off. Start
 * scrolls the map to the player's saved venue. spriteTable holds lists of sprite renderers by
 * string key, each list created on first request.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Lanretor.AssetLocation;
using Lanretor.AssetLoader;
using Bribedex;
using Boomlagoon.JSON;

public class MapManager : MonoBehaviour {

    public GameObject mapVenuePrefab;

    public MapAssetList mapAssets;

    public Hashtable spriteTable;

    public VenueList venueList;

    public GameObject mapSpritePrefab;

    public Transform[] venueLocations;

    public ScrollRect mapScroller;

    public float[] mapScrollPositions;

    /// <summary>
    /// Listeners are added on enable and removed on disable, so a disabled map ignores both events.
    /// </summary>
    void OnEnable() {
        EventManager.Instance.AddListener<LoadingFinishStart>(DidFinishLoading);
        EventManager.Instance.AddListener<TutorialActionEvent>(TutorialEventReceived);
    }

    void OnDisable() {
        if (EventManager.Instance != null) {
            EventManager.Instance.RemoveListener<LoadingFinishStart>(DidFinishLoading);
            EventManager.Instance.RemoveListener<TutorialActionEvent>(TutorialEventReceived);
        }
    }

    public void TutorialEventReceived(TutorialActionEvent tutorialEvent) {
        if (tutorialEvent.eventKey == "ActivateMapScroll") {
            bool value;
            // TryParse leaves value false when the key is missing or not a boolean, which disables
            // scrolling.
            Boolean.TryParse(tutorialEvent.table.GetValueForKey("IsActive"), out value);
            mapScroller.enabled = value;
        }
    }

    void DidFinishLoading(LoadingFinishStart start) {
        LoadList(mapAssets);
    }

    void Awake() {
        spriteTable = new Hashtable();
    }

    void Start() {
        // The saved venue index reads mapScrollPositions directly, so it must be below that
        // array's length; venue 2 scrolls to mapScrollPositions[2].
        mapScroller.horizontalNormalizedPosition = mapScrollPositions[PlayerSaveData.Instance.GetCurrentVenue()];
    }

    /// <summary>
    /// Repeated calls with one key return the same stored list, so callers add into a shared list.
    /// </summary>
    List<SpriteRenderer> ListForKey(string key) {
        if (!spriteTable.ContainsKey(key)) {
            spriteTable[key] = new List<SpriteRenderer>();
        }
        return (List<SpriteRenderer>)spriteTable[key];
    }

    void LoadList(MapAssetList list) {
        // venueLocations needs at least as many entries as list.venues, since venue i is parented
        // under venueLocations[i].
        for (int i = 0; i < list.venues.Count; ++i) {
            GameObject venueRoot = Instantiate<GameObject>(mapVenuePrefab, venueLocations[i]);
            MapVenue mapVenue = venueRoot.GetComponent<MapVenue>();
            mapVenue.transform.localPosition = Vector3.zero;
            mapVenue.parentManager = this;
            // The entry's venueValue, not the loop index, selects the VenueData.
            VenueData data = venueList.GetVenueForIndex(list.venues[i].venueValue);
            mapVenue.LoadVenueData(list.venues[i], data);
        }
    }
}
