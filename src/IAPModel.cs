/*
 * Describes the store catalogue of real-money packages and booster offers as remote settings, then
 * rebuilds the shop lists from the downloaded values. FillModelDescription publishes the default
 * packages as JSON under indexed keys. OnModelDownloaded reads those keys back, sorts each package
 * into hard-currency or bundle lists and small-shop lists, and groups enabled booster offers by
 * booster name. After that it starts IAP initialisation. Package.GrantPackage credits a bought
 * package to currency and boosters and reports the purchase.
 */
using System;
using System.Collections.Generic;
using Common.Managers;
using Common.Model;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPModel : ModelModule
{
    /// <summary>
    /// Format keys filled with a zero-based index, for example iap.package.0 for the first package.
    /// </summary>
    public const string IAPKEY      = "iap.package.{0}";
    public const string BOOSTERKEY  = "booster.package.{0}";

    public class BoosterPackage
    {
        public string booster;
        public int cost;
        public int count;
        /// <summary>
        /// Offers with enabled set to false are skipped when boosterToPackage is built.
        /// </summary>
        public bool enabled = true;

        public BoosterPackage(string booster, int cost, int count, bool enabled)
        {
            this.booster    = booster;
            this.cost       = cost;
            this.count      = count;
            this.enabled    = enabled;
        }

        /// <summary>
        /// Parameterless constructor lets Json.NET create the object from downloaded JSON.
        /// </summary>
        public BoosterPackage()
        {
        }
    }

    public class Package
    {
        public string                                   iapIdentifier;
        public bool                                     inSmallStore;
        public Dictionary<string, int>                  content;
        /// <summary>
        /// Hex colour without the leading '#', which packageColor adds.
        /// </summary>
        public string                                   color   = string.Empty;

        public Package(string iapIdentifier, bool inSmallStore, Dictionary<string, int> content)
        {
            this.iapIdentifier  = iapIdentifier;
            this.inSmallStore   = inSmallStore;
            this.content        = content;
        }

        public Package()
        {
        }

        /// <summary>
        /// Builds "#" plus color, so "FF8800" is parsed as "#FF8800".
        /// </summary>
        public Color packageColor
        {
            get
            {
                Color   c   = Color.white;
                ColorUtility.TryParseHtmlString("#" + color, out c);
                return c;
            }
        }

        public bool IsHCPackage()
        {
            // True only for a package whose single entry is HC: {"HC":50} qualifies, while
            // bundle.01 with HC plus five boosters does not.
            return content.ContainsKey("HC") && content.Count == 1;
        }

        public string GetTitleTranslation()
        {
            // The "{0}" format only lowercases the identifier, so "bundle.01" is looked up as is,
            // with the identifier itself passed as the second argument.
            return Manager.Get<TranslationsManager>().GetText(string.Format("{0}", iapIdentifier.ToLower()), iapIdentifier);
        }

        public void GrantPackage()
        {
            foreach (var item in content)
            {
                // The HC entry goes to hard currency; every other key is treated as a booster name
                // with its count.
                if (item.Key.Equals("HC"))
                {
                    Manager.Get<CurrencyManager>().AddHardCurrency(content["HC"]);
                }
                else
                {
                    Manager.Get<BoosterManager>().AddBooster(item.Key, item.Value);
                }
            }

            // Reports the HC amount, or 0 when the package has no HC entry.
            Singleton<MatchStatSender>.get.OnPackageBought(iapIdentifier, content.GetValue("HC", 0));
        }
    }

    /// <summary>
    /// All packages in downloaded index order; the four lists below are split out of it in
    /// OnModelDownloaded.
    /// </summary>
    public List<Package>                        listOfPackages      = new List<Package>();
    public List<Package>                        listOfHCPackages    = new List<Package>();
    public List<Package>                        listOfBundles       = new List<Package>();
    public List<Package>                        listSmallShopHC     = new List<Package>();
    public List<Package>                        listSmallShopBundle = new List<Package>();
    public List<BoosterPackage>                 boosterPackages     = new List<BoosterPackage>();

    /// <summary>
    /// Booster name mapped to its enabled offers, in the order of the booster keys.
    /// </summary>
    public Dictionary<string, List<BoosterPackage>> boosterToPackage = new Dictionary<string, List<BoosterPackage>>();

    public List<Package> GetDefaultPackages()
    {
        return new List<Package>
        {
            new Package("hard.currency.01", true,
                new Dictionary<string, int> {{"HC", 15}}), //HC
            new Package("hard.currency.02", true,
                new Dictionary<string, int> {{"HC", 50}}),
            new Package("hard.currency.03", false,
                new Dictionary<string, int> {{"HC", 100}}),
            new Package("hard.currency.04", false,
                new Dictionary<string, int> {{"HC", 250}}),
            new Package("hard.currency.05", false,
                new Dictionary<string, int> {{"HC", 500}}),
            new Package("hard.currency.06", false,
                new Dictionary<string, int> {{"HC", 1000}}),
            new Package("bundle.01", true,
                new Dictionary<string, int> //Package
                {
                    {"HC", 20}, {"CrossBooster", 1},
                    {"GloveBooster", 1}, {"TornadoBooster", 1},
                    {"TransmogrifyBooster", 1}, {"ObjectSwapBooster", 1}
                }),
            new Package("bundle.02", false,
                new Dictionary<string, int>
                {
                    {"HC", 50}, {"CrossBooster", 1},
                    {"GloveBooster", 1}, {"TornadoBooster", 1},
                    {"TransmogrifyBooster", 1}, {"ObjectSwapBooster", 1}
                }),
            new Package("bundle.03", true,
                new Dictionary<string, int>
                {
                    {"HC", 100}, {"CrossBooster", 3},
                    {"GloveBooster", 3}, {"TornadoBooster", 3},
                    {"TransmogrifyBooster", 3}, {"ObjectSwapBooster", 3}
                }),
            new Package("bundle.04", false,
                new Dictionary<string, int>
                {
                    {"HC", 250}, {"CrossBooster", 5},
                    {"GloveBooster", 5}, {"TornadoBooster", 5},
                    {"TransmogrifyBooster", 5}, {"ObjectSwapBooster", 5}
                }),
            new Package("bundle.05", false,
                new Dictionary<string, int>
                {
                    {"HC", 500}, {"CrossBooster", 8},
                    {"GloveBooster", 8}, {"TornadoBooster", 8},
                    {"TransmogrifyBooster", 8}, {"ObjectSwapBooster", 8}
                }),
            new Package("bundle.06", false,
                new Dictionary<string, int>
                {
                    {"HC", 1000}, {"CrossBooster", 20},
                    {"GloveBooster", 20}, {"TornadoBooster", 20},
                    {"TransmogrifyBooster", 20}, {"ObjectSwapBooster", 20}
                })
        };
    }

    /// <summary>
    /// Returns null for an unknown booster and logs every known booster name, so callers must
    /// handle null.
    /// </summary>
    public List<BoosterPackage> GetBoosterOffers(string boosterName)
    {
        if (boosterToPackage.ContainsKey(boosterName))
        {
            return boosterToPackage[boosterName];
        }
        else
        {
            foreach (var item in boosterToPackage)
            {
                Debug.LogError(item.Key);
            }
        }
        return null;
    }

    public List<IAPProductInfo> GetProductsInfo()
    {
        List<IAPProductInfo> l = new List<IAPProductInfo>();
        // Reads the list from the model manager's iap module rather than from this instance.
        foreach (Package package in Manager.Get<ModelManager>().iap.listOfPackages)
        {
            l.Add(new IAPProductInfo { ID = package.iapIdentifier, TYPE = ProductType.Consumable });
        }

        return l;
    }

    public override void FillModelDescription(ModelDescription descriptions)
    {
        List<Package> packages = GetDefaultPackages();
        for (int i = 0; i < packages.Count; i++)
        {
            // Index i matches the list position, so hard.currency.01 is written under
            // iap.package.0 and bundle.06 under iap.package.11.
            descriptions.AddDescription(string.Format(IAPKEY, i), JsonConvert.SerializeObject(packages[i]));
        }
    }

    public override void OnModelDownloaded()
    {
        // Reads keys 0, 1, 2 and so on until the first missing one; with keys 0, 1 and 3 present,
        // only 0 and 1 are loaded.
        for (int i = 0;; i++)
        {
            string key = string.Format(IAPKEY, i);
            
            if (settings.HasString(key))
            {
                listOfPackages.Add(JsonConvert.DeserializeObject<Package>(settings.GetString(key)));
            }
            else
            {
                break;
            }
        }

        // Booster offers use the same contiguous-index rule. FillModelDescription adds no defaults
        // for them, so they come only from downloaded settings.
        for (int i = 0;; i++)
        {
            string key = string.Format(BOOSTERKEY, i);

            if (settings.HasString(key))
            {
                boosterPackages.Add(JsonConvert.DeserializeObject<BoosterPackage>(settings.GetString(key)));
            }
            else
            {
                break;
            }
        }

        foreach (Package package in listOfPackages)
        {
            // Each package goes to exactly one of the HC or bundle lists, and also to the matching
            // small-shop list when inSmallStore is set.
            if (package.IsHCPackage())
            {
                listOfHCPackages.Add(package);
                if (package.inSmallStore)
                {
                    listSmallShopHC.Add(package);
                }
            }
            else
            {
                listOfBundles.Add(package);
                if (package.inSmallStore)
                {
                    listSmallShopBundle.Add(package);
                }
            }
        }

        foreach (var booster in boosterPackages)
        {
            if (!booster.enabled)
            {
                continue;
            }

            // Creates the list the first time a booster name appears; later offers for the same
            // booster are appended.
            boosterToPackage.AddIfNotExists(booster.booster, new List<BoosterPackage>());
            boosterToPackage[booster.booster].Add(booster);
        }

        // Runs last, after listOfPackages is filled, because GetProductsInfo builds the product
        // IDs from that list.
        UtilScript.InitIAPManager();
    }
}
