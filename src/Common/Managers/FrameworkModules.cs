using UnityEngine;

namespace Common.Managers
{
    public class TimeBasedRateUsReminderModule : ModelModule
    {
        const string RATED_KEY = "rate.us.rated";

        public void RatedAlready()
        {
            PlayerPrefs.SetInt(RATED_KEY, 1);
        }
    }

    public class GlobalBannerModule : ModelModule
    {
    }

    public class SeeOtherGamesModule : ModelModule
    {
    }

    public class AdsFreeModule : ModelModule
    {
    }

    public class IOSAppURLModule : ModelModule
    {
    }

    public class AdWaterfallOrdersModule : ModelModule
    {
    }

    /// <summary>
    /// No Tapjoy is linked, so the placements given are not kept.
    /// </summary>
    public class TapjoyPlacementsModule : ModelModule
    {
        public TapjoyPlacementsModule(params string[] placements)
        {
        }
    }

    /// <summary>
    /// Whether the policy popup is shown at start; on unless the model turns it off.
    /// </summary>
    public class PolicyPopupSettings : ModelModule
    {
        const string keyEnabled = "policy.popup.enabled";

        public override void FillModelDescription(Common.Model.ModelDescription descriptions)
        {
            descriptions.AddDescription(keyEnabled, true);
        }

        public bool GetEnabled()
        {
            return settings.GetBool(keyEnabled, true);
        }
    }
}
