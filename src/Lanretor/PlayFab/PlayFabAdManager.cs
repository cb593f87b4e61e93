using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using Lanretor.Network;
using Lanretor.Util;
using Lanretor.Data;
using Lanretor.Config;

namespace Lanretor.PlayFab {
  /// <summary>
  /// This class handles the loading of promotion data provided by a remote cms service
  /// in this case PlayFab.
  /// It will pull the content, cache and present them in the advertising spaces of your game.
  /// 
  /// The promotion data is stored as a JSON formatted title data entry in the PlayFab environment.
  /// It holds a list of image ads for each store platform.
  /// 
  /// It works on a simple weighted selection process where each instance of the promo image will
  /// have its chances of selection assigned based on its weight (a.k.a range) vs that of all the other promo images.
  /// This is somewhat similar to how a dice roll system works where you may assign multiple
  /// sides the same value, so the more sides a value covers, the more likely it is to be rolled.
  /// </summary>
  [AddComponentMenu("Lanretor/Managers/PlayFab Ad Manager")]
  [RequireComponent(typeof(InternetReachabilityVerifier))]
  public class PlayFabAdManager : SingletonBehaviour<PlayFabAdManager> {
    #region Public Members
    /// <summary>
    /// The path to the cloud front distribution of the CDN.
    /// If the CDN is live then this should be the full path to the distribution but
    /// without the file system folder structure and not ending in a slash.
    /// If the CDN path is empty, the images are fetched via the PlayFab servers.
    /// </summary>
    public string cdn = "https://assets.example/cdn";

    /// <summary>
    /// The amount of time in seconds the promo data should live on the phone.
    /// Really limiting how often the data gets fetched is a necessity,
    /// for unless the data value gets pruned, the client will have to download lots of useless
    /// data which doesn't need to change.
    /// 24 hours; ie 60 seconds * 60 minutes * 24 hours = 86400 seconds.
    /// </summary>
    public double dataCacheDuration = 86400.0;

    /// <summary>
    /// The amount of time in seconds the promo texture data should live on the phone.
    /// Really limiting how often the data gets fetched is a necessity,
    /// for unless the data value gets pruned, the client will have to download lots of useless
    /// data which doesn't need to change.
    /// 8 days; ie 60 seconds * 60 minutes * 24 hours * 8 days = 691200 seconds
    /// </summary>
    public double imageCacheDuration = 691200.0;

    /// <summary>
    /// The getDatatKey that will trigger the request of this data set from the server
    /// </summary>
    public string titleDatakey = "Interstitials";

    /// <summary>
    /// Directory that all cached data and files will reside in.
    /// </summary>
    public string cacheDirectory = "ImageAds";

    /// <summary>
    /// The file name on the cloud server in which promotional content binary data is stored.
    /// </summary>
    public string configFileName = "ads_config.dat";

    /// <summary>
    /// All of the avaiable image ads as setup in the CMS service on PlayFab.
    /// </summary>
    public List<PlayFabImageAd> imageAds = new List<PlayFabImageAd>();

    /// <summary>
    /// The active set of image ads
    /// </summary>
    public List<PlayFabImageAd> activeImageAds = new List<PlayFabImageAd>();
    #endregion
    /// <summary>
    /// Starts as DateTime.MinValue, so the first fetch never counts as fresh. Later it holds the
    /// disk file's creation time or the start time of the last server request, so memory and disk
    /// caches age on the same clock.
    /// </summary>
    public DateTime               lastUpdateTime;

    /// <summary>
    /// A count of the total weight value of all the image ads
    /// </summary>
    private int               _totalWeight       = 0;

    // Reference to other singleton service managers
    private PlayFabManager    _playFabManager    = null;
    private NetworkManager    _networkManager    = null;

    /// <summary>
    /// A simple reachability object to determine if the the app is online or not
    /// </summary>
    private InternetReachabilityVerifier _reachability = null;

    /// <summary>
    /// The shared configuration
    /// </summary>
    private SharedConfiguration _sharedConfiguration = null;
    /// <summary>
    /// Blocks overlapping fetches. Every exit path of FetchImageAd, including the async callbacks,
    /// must reset it, or all later calls fail at once.
    /// </summary>
    private bool _isFetching = false;
    /// <summary>
    /// Key into the title data JSON for this store. It is set only for Google Play and Amazon.
    /// </summary>
    private string _platformKey = null;

    protected override void SingleAwake() {
      _reachability = GetComponent<InternetReachabilityVerifier>();

      if(_playFabManager == null) {
        _playFabManager = PlayFabManager.Instance;
      }

      if(_networkManager == null) {
        _networkManager = NetworkManager.Instance;
      }

      if(_sharedConfiguration == null) {
        _sharedConfiguration = SharedConfiguration.Instance;
      }
      
      // The key picks which per-store list inside the title data JSON gets ingested.
      switch (_sharedConfiguration.buildConfiguration.storeConfiguration) {
      case StoreType.GooglePlay:
        _platformKey = "google_play";
        break;
      case StoreType.AmazonApps:
        _platformKey = "amazon_store";
        break;
      }
    }

    /// <summary>
    /// Tries three sources in order: ads already in memory, the cached config file, then PlayFab
    /// title data. Each path ends in exactly one callback from here.
    /// </summary>
    public void FetchImageAd(Action<PlayFabAdManager, PlayFabImageAd> resultCallback, Action<PlayFabAdManager, string> errorCallback = null) {
      if (_isFetching) {
        if (errorCallback != null) {
          errorCallback(this, "Promo Manager has unfinished fetch operation");
        }

        return;
      }
      
      _isFetching = true;

      // Read once so the freshness checks, the active date window and lastUpdateTime all use the
      // same instant.
      DateTime currentTime = DateTime.Now;
      double delta = (currentTime - lastUpdateTime).TotalSeconds;

      // An empty list forces a reload even inside the cache window.
      if (imageAds.Count > 0 && delta <= dataCacheDuration) {
        RefreshActiveImageAds(currentTime);
        Print("Using loaded ad data");
        FetchNextImageAd(imageAd => {
          _isFetching = false;
          if(resultCallback != null) {
            resultCallback(this, imageAd);
          }
        }, error => {
          _isFetching = false;
          if(errorCallback != null) {
            errorCallback(this, error);
          }
        });

        return;
      }

      string path = Application.temporaryCachePath + "/" + cacheDirectory;
      
      if(!Directory.Exists(path)) {
        Directory.CreateDirectory(path);
      }

      string filePath = path + "/" + configFileName;

      if (File.Exists(filePath)) {
        // Age is measured from the file's creation time, not its last write.
        DateTime fileDate = File.GetCreationTime(filePath);
        
        if((currentTime - fileDate).TotalSeconds < dataCacheDuration) {
          // The config is stored as the raw title data string (see the save below), so it is read
          // back as a string.
          string data = (string)FileHelper.LoadBinaryData(DirectoryType.TemporaryCache, cacheDirectory, configFileName);

          if (!String.IsNullOrEmpty(data)) {
            _isFetching = false;
            // Takes the file's age, not now. A file saved 20 hours ago lets memory reuse last only
            // 4 more hours with the 24-hour default.
            lastUpdateTime = fileDate;

            IngestImageAdData(data);
            RefreshActiveImageAds(currentTime);
            
            Print("Found cached more games data");
            FetchNextImageAd(imageAd => {
              _isFetching = false;
              if(resultCallback != null) {
                resultCallback(this, imageAd);
              }
            }, error => {
              _isFetching = false;
              if(errorCallback != null) {
                errorCallback(this, error);
              }
            });

            return;
          }
        }
      }

      // Login and connectivity are checked only after both caches miss, so cached ads still work
      // offline or before login.
      if(!_playFabManager.IsLoggedIn) {
        _isFetching = false;
        if(errorCallback != null) {
          errorCallback(this, "PlayFab is not logged in");
        }

        return;
      }

      if(!IsOnline()) {
        _isFetching = false;
        if(errorCallback != null) {
          errorCallback(this, "Device is offline");
        }

        return;
      }

      Print("Fetching new ad data");
      _playFabManager.FetchTitleData(
        new List<string>(){ titleDatakey },
        (m_lambda, data) => {
          // Set even when the key is missing. In that case the previous imageAds stay and count as
          // fresh.
          lastUpdateTime = currentTime;
          string init_data;

          if(data.TryGetValue(titleDatakey, out init_data)) {
            // The raw string is saved before parsing, so the cache holds exactly what the server
            // sent.
            FileHelper.SaveBinaryData(DirectoryType.TemporaryCache, cacheDirectory, configFileName, init_data);

            IngestImageAdData(init_data);
            RefreshActiveImageAds(currentTime);

            FetchNextImageAd(imageAd => {
              _isFetching = false;
              if(resultCallback != null) {
                resultCallback(this, imageAd);
              }
            }, error => {
              _isFetching = false;
              if(errorCallback != null) {
                errorCallback(this, error);
              }
            });
          }
          else {
            _isFetching = false;
            if(errorCallback != null) {
              errorCallback(this, "Failed to get title data.");
            }
          }
        },
        (m_lambda, error) => {
          _isFetching = false;
          if(errorCallback != null) {
            errorCallback(this, error);
          }
        }
      );
    }

    /// <summary>
    /// Replaces the whole list. Only entries under this store's platform key are kept.
    /// </summary>
    private void IngestImageAdData(string jsonData) {
      imageAds.Clear();
      var tileData = MiniJSON.Json.Deserialize(jsonData) as Dictionary<string, object>;
      object dataObject;

      if (_platformKey != null && tileData.TryGetValue(_platformKey, out dataObject)) {
        foreach (object obj in dataObject as List<object>) {
          var dic = obj as Dictionary<string, object>;
          var promoItem = new PlayFabImageAd(dic);

          if (promoItem != null) {
            imageAds.Add(promoItem);
          }
        }
      }
    }

    /// <summary>
    /// Must run before GetImageAd, since _totalWeight covers only the ads active at the given date.
    /// Start and end dates are both inclusive.
    /// </summary>
    private void RefreshActiveImageAds(DateTime date) {
      activeImageAds.Clear();
      _totalWeight = 0;

      foreach(PlayFabImageAd imageAd in imageAds) {
        if(date < imageAd.startDate || date > imageAd.endDate) {
          continue;
        }

        activeImageAds.Add(imageAd);
        _totalWeight += imageAd.priorityWeight;
      }
    }

    /// <summary>
    /// Looks for the texture in memory, then as a cached PNG on disk, then downloads it.
    /// </summary>
    private void FetchNextImageAd(Action<PlayFabImageAd> resultCallback, Action<string> errorCallback) {
      var imageAd = GetImageAd();
      if (imageAd == null) {
        if(errorCallback != null) {
          errorCallback("Failed to select an image ad.");
        }

        return;
      }

      if(imageAd.image != null) {
        if(resultCallback != null) {
          resultCallback(imageAd);
        }

        return;
      }


      string path = Application.temporaryCachePath + "/ImageAds";
      
      if(!Directory.Exists(path)) {
        Directory.CreateDirectory(path);
      }

      // Images are cached per ad id, separately from the config file, and have their own duration.
      string filePath = path + "/" + imageAd.id + ".png";

      if (File.Exists(filePath)) {
        DateTime fileDate = File.GetLastWriteTime(filePath);
        
        if((DateTime.Now - fileDate).TotalSeconds < imageCacheDuration) {
          byte[] data = File.ReadAllBytes(filePath);
          // The 1x1 size is a placeholder. LoadImage resizes the texture to the decoded image.
          var tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
          tex.LoadImage(data);
          imageAd.image = tex;

          if(resultCallback != null) {
            resultCallback(imageAd);
          }

          return;
        }
      }

      if(!IsOnline()) {
        if(errorCallback != null) {
          errorCallback("Device is offline");
        }

        return;
      }

      // With no CDN path, images come through PlayFab content using the same imagePath.
      if(String.IsNullOrEmpty(cdn)) {
        _playFabManager.FetchImageContent(imageAd.imagePath, 
          (m_lambda, texture) => {
            imageAd.image = texture;
            // Re-encoded as PNG so the disk copy matches the .png name read back above.
            File.WriteAllBytes(filePath, texture.EncodeToPNG());

            if(resultCallback != null) {
              resultCallback(imageAd);
            }
          },
          (m_lambda, error) => {
            if(errorCallback != null) {
              errorCallback(error);
            }
          }
        );
      }
      else { 
        var url = cdn + "/" + imageAd.imagePath;
        _networkManager.LoadTexture(url, 
          (texture) => {
            Print("Fetching texture: "+url);
            if (texture != null) {
              imageAd.image = texture;
              File.WriteAllBytes(filePath, texture.EncodeToPNG());

              if(resultCallback != null) {
                resultCallback(imageAd);
              }
            }
            else if(errorCallback != null) {
              errorCallback("Failed to fetch texture");
            }
          }
        );
      }
    }

    /// <summary>
    /// Gets the image ad.
    /// Selects a promo image based on how much weight its contributing to the total weight of all images.
    /// </summary>
    /// <returns>The selected image ad.</returns>
    private PlayFabImageAd GetImageAd() {
      // Range with ints excludes the max, so rnd is in [0, total). With weights 3, 1, 6 (total
      // 10), rnd 0-2 picks the first, 3 the second and 4-9 the third. Zero-weight ads are never
      // picked. No active ads, or a total of 0, gives null.
      int rnd = UnityEngine.Random.Range(0, _totalWeight);
      int prv = 0;
      int cur = 0;

      foreach (PlayFabImageAd imageAd in activeImageAds) {
        cur = prv + imageAd.priorityWeight;
        if (rnd >= prv && rnd < cur) {
          return imageAd;
        }

        prv = cur;
      }

      return null;
    }

    /// <summary>
    /// Determines whether this instance is online.
    /// Returns true if the net is reachable it can used internet resource otherwise false.
    /// </summary>
    /// <returns><c>true</c> if this instance is online; otherwise, <c>false</c>.</returns>
    private bool IsOnline() {
      // Only a fully verified connection counts. Any pending or unverified state is treated as
      // offline.
      return _reachability.status == InternetReachabilityVerifier.Status.NetVerified;
    }
  }
}
