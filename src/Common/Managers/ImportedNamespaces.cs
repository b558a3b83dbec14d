// Namespaces that the game's files import without using a type from them; each holds one
// placeholder so that the imports resolve.
namespace Common.Managers.StateMachine.BoosterAds
{
    internal static class BoosterAdsNamespace
    {
    }
}

namespace Common.Managers.StateMachine.Energy
{
    internal static class EnergyNamespace
    {
    }
}

namespace Common.Managers.StateMachine.Rating
{
    internal static class RatingNamespace
    {
    }
}

namespace Common.Managers.Analytics.Funnel
{
    internal static class FunnelNamespace
    {
    }
}

namespace Common.Managers.States.Platforms.Ads.Heyzap
{
    internal static class HeyzapNamespace
    {
    }
}

namespace Common.Managers.Localizations
{
    internal static class LocalizationsNamespace
    {
    }
}

namespace Assets.Common.Managers.InstanceManagerFolder
{
    internal static class InstanceManagerNamespace
    {
    }
}
