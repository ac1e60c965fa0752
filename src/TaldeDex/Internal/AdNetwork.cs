/*
 * Manages ad placements and network drivers. Drivers are registered by name, and placements live
 * in a persisted memento. RequestAd passes a placement through the ads-disabled and interstitial
 * switches, a minimum interval between ads and the placement's own sampling, then takes the first
 * enabled, ready network in the placement's preference order. Setup restores saved state and then
 * applies settings, Init prepares drivers and placements, and remote config can later retune the
 * interval, the interstitial switch and single placements. SetStore and SetAnalytics must be
 * called before ads are requested, since RequestAd calls into both.
 */
using System;
using System.Collections.Generic;

namespace TaldeDex.Internal
{
    public class AdNetwork : TaldeDex.IAdNetwork, IRemoteConfigReceiver
    {
        /// <summary>
        /// Persisted state: placements keyed by name and the timer since the last ad was granted.
        /// </summary>
        [System.Serializable]
        public class Memento
        {
            public SerializableDictionary<string, AdPlacement> placements = new SerializableDictionary<string, AdPlacement>();
            public GameplayTime lastAdShown = new GameplayTime();
        }

        /// <summary>
        /// A stored memento with any other version is discarded by LoadStateFromStorage.
        /// </summary>
        private const int SAVE_VERSION = 4;
        private const string SAVE_KEY = "PLACEMENTS";

        // Settings
        private Dictionary<string, IAdNetworkDriver> drivers = new Dictionary<string, IAdNetworkDriver> ();
        private AdNetwork.Memento memento = new AdNetwork.Memento();
        /// <summary>
        /// Minimum seconds between granted non-rewarded ads; rewarded placements ignore it.
        /// </summary>
        private int minAdIntervalTime = 60;
        private Analytics analytics = null;
        private IAdReward activeReward = null;
        private string networkReward = null;
        private Store store = null;

        private IPersistentStorage storage;
        /// <summary>
        /// Set only from remote config; when true, RequestAd lets only rewarded placements through,
        /// as if ads were disabled.
        /// </summary>
        private bool adsDisableInterstitial = false;

        public AdNetwork(IPersistentStorage storage)
        {
            this.storage = storage;
            // Registers the default memento under SAVE_KEY and SAVE_VERSION; LoadStateFromStorage
            // may later swap it for a saved one.
            this.storage.Register(SAVE_KEY, memento, SAVE_VERSION);
        }

        public void SetMinAdIntervalTime(int secs)
        {
            this.minAdIntervalTime = secs;
        }

        public void Setup(Dictionary<string, object> settings)
        {
            // Loading must come first: LoadStateFromStorage replaces memento, so anything the
            // configurator put on the old one would be dropped if the order were reversed.
            LoadStateFromStorage();

            AdNetworkConfigurator ctr = new AdNetworkConfigurator(this);
            ctr.Setup(settings);
        }

        public void ResetAll()
        {
            memento = new Memento();
            // Registered again under the same key and version, so storage is handed the new
            // memento in place of the discarded one.
            storage.Register(SAVE_KEY, memento, SAVE_VERSION);
        }

        public void SetAnalytics(Analytics subsystem)
        {
            analytics = subsystem;
        }

        public void SetStore(Store subsystem)
        {
            store = subsystem;
        }

        public void RegisterDriver(IAdNetworkDriver driver)
        {
            // Drivers are keyed by GetName; Dictionary.Add throws ArgumentException if a second
            // driver reports a name that is already registered.
            drivers.Add (driver.GetName (), driver);
        }

        public IAdNetworkDriver GetDriver(string name)
        {
            IAdNetworkDriver driver;
            if (!drivers.TryGetValue (name, out driver)) {
                Log.e ("AdNetwork driver {0} not found!", name);
                return null;
            }
            return driver;
        }

        public AdPlacement NewPlacement(string name)
        {
            // Returns the existing placement when one with this name was already restored or
            // created, so repeated calls keep its state.
            if (!memento.placements.ContainsKey(name))
            {
                memento.placements[name] = new AdPlacement(name);
            }
            return memento.placements[name];
        }

        public void Init()
        {
            // Drivers are initialised before any placement, then every placement is initialised
            // once per driver; for example, 3 placements and 2 drivers give 6 placement Init
            // calls.
            foreach (var driver in drivers)
            {
                driver.Value.Init();
            }

            foreach (var placement in memento.placements)
            {
                foreach (var driver in drivers)
                {
                    placement.Value.Init(driver.Value);
                }
            }
        }

        public IAdHolder RequestAd(string placementName)
        {
            Log.d("Requested ad on placement {0}", placementName);
            AdPlacement placement = GetPlacement(placementName);

            if (placement == null)
            {
                Log.w("Null when requesting placement {0}", placementName);
                return new AdHolder();
            }

            // Only rewarded videos are allowed with paid account
            if (store.IsDisabledAds() || adsDisableInterstitial)
            {
                if (!placement.IsRewarded())
                {
                    Log.d("Ignoring placement {0}... regular ads disabled.", placementName);
                    return new AdHolder();
                }
            }

            // Rewarded placements bypass the interval; for example, with minAdIntervalTime 60 and
            // the last ad granted 45 seconds ago, a non-rewarded placement is skipped here.
            if (memento.lastAdShown.GetElapsedTime().TotalSeconds < minAdIntervalTime && !placement.IsRewarded())
            {
                Log.d("Skiping placement {0}... min ad time.", placementName);
                return new AdHolder();
            }


            // Process only a fraction of the ads to be displayed
            if (!placement.ShouldShowAd())
            {
                Log.d("Placement {0} will not display ad at this time.", placementName);
                return new AdHolder();
            }
            
            // Search for an Ad Provider we can display an ad on placementName
            List<AdNetworkPreference> networks = placement.GetNetworks();
            // Networks are tried in the placement's list order; the first one that has a
            // registered driver, is enabled and has a ready ad wins.
            for (int i = 0; i < networks.Count; ++i)
            {
                string network = networks[i].GetName();
                Log.d("will try showing ad from network {0}", network);
                IAdNetworkDriver driver = GetNetworkDriver(network);
                
                if (driver == null || !networks[i].IsEnabled())
                {
                    continue;
                }

                if (placement.IsAdReady(driver))
                {
				// The interval timer restarts when the holder is handed out, not when Show is
				// called, so an ad that is granted but never shown still delays the next
				// non-rewarded one.
				memento.lastAdShown.ResetTimer();
                    return new AdHolder(driver, placement, this, analytics);
                }
            }

            Log.d("Unable to display ad placement={0}", placementName);
            // Reached when every network was skipped or had no ready ad, including when the
            // placement lists no networks.
            analytics.AdNetworkTotalFailure(placementName);
            return new AdHolder();
        }

        public AdPlacement GetPlacement(string placementName)
        {
            AdPlacement placement = null;
            if (!memento.placements.TryGetValue (placementName, out placement))
            {
                Log.e ("AdNetwork placement {0} not found!", placementName);
                return null;
            }
            return placement;
        }
 
        private IAdNetworkDriver GetNetworkDriver(string network)
        {
            IAdNetworkDriver driver;
            if (!drivers.TryGetValue(network, out driver))
            {
                Log.e ("Driver for ad network {0} unkown!", network);
                return null;
            }
            return driver;
        }

        /// <summary>
        /// A missing key or a version other than SAVE_VERSION, for example a saved 3 against the
        /// current 4, resets to a fresh memento and loses the saved placements and last-ad timer;
        /// otherwise the stored memento replaces the current one.
        /// </summary>
        public void LoadStateFromStorage()
        {
            if (!storage.HasKey(SAVE_KEY) ||
                storage.GetKeyVersion(SAVE_KEY) != SAVE_VERSION)
            {
                // Remove old progress!
                memento = new AdNetwork.Memento();
                storage.Register(SAVE_KEY, memento, SAVE_VERSION);
            }
            else
            {
                memento = storage.Load<AdNetwork.Memento>(SAVE_KEY);
            }
        }

        /// <summary>
        /// Keeps only the latest reward and network; a second call before CollectReward overwrites
        /// the first.
        /// </summary>
        public void SetReward(IAdReward reward, string network)
        {
            activeReward = reward;
            networkReward = network;
        }

        /// <summary>
        /// One-shot: informs the reward with the store and the network that granted it, returns its
        /// sku and clears it, so a following call returns false with an empty sku.
        /// </summary>
        public bool CollectReward(out string sku)
        {
            sku = string.Empty;
            if (activeReward != null)
            {
                activeReward.InformReward(store, networkReward);
                sku = activeReward.getSku();
                activeReward = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Dispatches on path[idx]; for example, path placement, main, X with idx 0 looks up
        /// placement main and lets it handle X at index 2. The value must be a boxed long for
        /// min_ad_interval and a boxed bool for disable_interstitial, since unboxing to another
        /// type throws InvalidCastException. Unknown keys return false.
        /// </summary>
        public bool UpdateParamFromRemote(string[] path, int idx, object value)
        {
            switch (path[idx])
            {
                case "placement":
                    if (!UpdatePlacementFromRemote(path, idx + 1, value)) return false;
                    break;
                case "min_ad_interval":
                    minAdIntervalTime = (int)((long)value);
                    break;
                case "disable_interstitial":
                    adsDisableInterstitial = (bool)value;
                    break;
                default:
                    return false;
            }

            return true;
        }

        public bool UpdatePlacementFromRemote(string[] path, int idx, object value)
        {
            AdPlacement placement;
            // Remote config never creates placements; a name not already in the memento returns
            // false.
            if (memento.placements.TryGetValue(path[idx], out placement))
            {
                return placement.UpdateParamFromRemote(path, idx + 1, value);
            }
            return false;
        }

        /// <summary>
        /// Writes each placement entry followed by its network preferences at Log.t level.
        /// </summary>
        public void DumpToDebugLog()
        {
            Log.t("******* ******* ******* ******* ******* ******* ******* ******* ******* *******");
            Log.t("******* Placements");
            foreach (var placement in memento.placements)
            {
                Log.t(placement);
                foreach (var network in placement.Value.GetNetworks())
                {
                    Log.t(network);
                }
            }
            Log.t("******* ******* ******* ******* ******* ******* ******* ******* ******* *******");
        }
    }
}
