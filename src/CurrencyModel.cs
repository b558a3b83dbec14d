/*
 * Exposes currency settings: starting soft and hard currency, and the price and payment type for
 * extra moves and extra energy. Each property reads the settings store on every access and falls
 * back to the same defaults that FillModelDescription registers under the same keys. After
 * download, the starting amounts are pushed to CurrencyManager.
 */
using Common.Model;
using Common.Model.Module;
using Common.Managers;
using Newtonsoft.Json;
using Common.Lifetime;



public class CurrencyModel : ModelModule {

    private string keyStartCurrency {
        get { return "currency.start"; }
    }

    private string keyStartHardCurrency {
        get { return "hard.currency.start"; }
    }

    private string keyMoreMovesType {
        get { return "moremoves.type"; }
    }

    private string keyExtraEnergyType {
        get { return "extraenergy.type"; }
    }

    private string keyMoreMovesPrice {
        get { return "moremoves.price"; }
    }

    private string keyExtraEnergy {
        get { return "extraenergy.price"; }
    }

    public int startCurrency {
        get { return settings.GetInt(keyStartCurrency, 600); }
    }

    public int startHardCurrency {
        get { return settings.GetInt(keyStartHardCurrency, 5); }
    }

    public int moreMovesPrice {
        get { return settings.GetInt(keyMoreMovesPrice, 100); }
    }

    public int extraEnergyPrice {
        get { return settings.GetInt(keyExtraEnergy, 100); }
    }

    /// <summary>
    /// Payment type code, HC by default; the value AD is the one IsMoreMovesForAd checks for.
    /// </summary>
    public string moreMovesType {
        get { return settings.GetString(keyMoreMovesType, "HC"); }
    }

    public string extraEnergyType {
        get { return settings.GetString(keyExtraEnergyType, "HC"); }
    }

    /// <summary>
    /// The comparison is exact and case-sensitive, so HC or any other code returns false.
    /// </summary>
    public bool IsMoreMovesForAd() {
        return moreMovesType.Equals("AD");
    }

    public bool IsExtraEnergyForAd() {
        return extraEnergyType.Equals("AD");
    }

    /// <summary>
    /// These defaults match the fallbacks in the getters above; changing one without the other
    /// makes the registered value and the fallback disagree.
    /// </summary>
    public override void FillModelDescription(ModelDescription descriptions) {
        descriptions.AddDescription(keyStartCurrency, 600);
        descriptions.AddDescription(keyStartHardCurrency, 5);

        descriptions.AddDescription(keyMoreMovesPrice, 100);
        descriptions.AddDescription(keyExtraEnergy, 100);

        descriptions.AddDescription(keyMoreMovesType, "HC");
        descriptions.AddDescription(keyExtraEnergyType, "HC");
    }

    public override void OnModelDownloaded() {
        Manager.Get<CurrencyManager>().SetStartingCurrency(startCurrency, startHardCurrency);
    }
}
