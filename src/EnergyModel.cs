/*
 * Exposes energy settings: the cap, the starting amount, the refill interval and count, and the
 * prices and duration of energy purchases. Each getter reads the settings store on every access,
 * with a default that FillModelDescription registers under the same key. Both lists of numbers
 * must therefore stay in step. Nothing is pushed anywhere on download, so callers read the values
 * when they need them.
 */
using Common.Model;
using Common.Model.Module;
using Common.Managers;
using Newtonsoft.Json;



public class EnergyModel : ModelModule {
    private string keyMaxEnergy {
        get { return "energy.max"; }
    }

    private string keyRefillTime {
        get { return "energy.time"; }
    }

    private string keyStartEnergy {
        get { return "energy.start"; }
    }

    private string keyEnergyRefillCount {
        get { return "energy.refill.count"; }
    }
    
    private string keyEnergyCost {
        get { return "energy.cost"; }
    }

    private string keyInfiniteEnergyCost {
        get { return "energy.infinite.cost"; }
    }

    private string keyInfiniteEnergyTime {
        get { return "energy.infinite.time"; }
    }

    /// <summary>
    /// Cap and start both default to 5, so a fresh player begins full.
    /// </summary>
    public int maxEnergy {
        get { return settings.GetInt(keyMaxEnergy, 5); }
    }
    

    public int startEnergy {
        get { return settings.GetInt(keyStartEnergy, 5); }
    }

    public int refillTime {
        get { return settings.GetInt(keyRefillTime, 1200); }   //sekund
    }

    public int refillCount {
        get { return settings.GetInt(keyEnergyRefillCount, 5); }
    }

    public int energyCost {
        get { return settings.GetInt(keyEnergyCost, 200); }
    }

    public int infiniteEnergyCost {
        get { return settings.GetInt(keyInfiniteEnergyCost, 350); }
    }

    public int infiniteEnergyTime {
        get { return settings.GetInt(keyInfiniteEnergyTime, 21600); }     //czas w sekundach - domyślnie 6 godzin
    }

    /// <summary>
    /// Registers the same keys and defaults used by the getters above, for example energy.time with
    /// 1200 and energy.infinite.time with 21600.
    /// </summary>
    public override void FillModelDescription(ModelDescription descriptions) {
        descriptions.AddDescription(keyMaxEnergy, 5);
        descriptions.AddDescription(keyStartEnergy, 5);
        descriptions.AddDescription(keyRefillTime, 1200);
        descriptions.AddDescription(keyEnergyRefillCount, 5);
        descriptions.AddDescription(keyEnergyCost, 200);
        descriptions.AddDescription(keyInfiniteEnergyCost, 350);
        descriptions.AddDescription(keyInfiniteEnergyTime, 21600);
    }

    /// <summary>
    /// Empty, because energy values are read from settings on demand rather than handed to a
    /// manager.
    /// </summary>
    public override void OnModelDownloaded() {

    }
}
