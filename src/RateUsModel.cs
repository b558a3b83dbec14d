/*
 * Exposes the rate-us prompt settings from remote settings, letting each caller supply its own
 * fallback value.
 */
using Common.Managers;
using Common.Model;
using UnityEngine;

public class RateUsModel : ModelModule
{
    string keyRateUsFirstTime       = "rate.us.first.time";
    string keyRateUsMaxShown        = "rate.us.max.shown";
    string keyRateUsGamesBetween    = "rate.us.games.between";

    public override void FillModelDescription(ModelDescription descriptions)
    {
        // Described defaults: first prompt after 5, at most 99 prompts, and 5 between prompts.
        descriptions.AddDescription(keyRateUsFirstTime, 5);
        descriptions.AddDescription(keyRateUsMaxShown, 99);
        descriptions.AddDescription(keyRateUsGamesBetween, 5);
    }

    public override void OnModelDownloaded()
    {
    }

    public int GetFirstTime(int defaultValue)
    {
        // The caller's defaultValue is used when the key is absent from settings.
        return settings.GetInt(keyRateUsFirstTime, defaultValue);
    }

    internal int GetMaxShown(int defaultValue)
    {
        return settings.GetInt(keyRateUsMaxShown, defaultValue);
    }

    internal int GetGamesBetween(int defaultValue)
    {
        return settings.GetInt(keyRateUsGamesBetween, defaultValue);
    }
}
