/*
 * Saved timer state of the booster chest; -1 means not set.
 */
using Newtonsoft.Json;

public class BoosterChestData
{
    public string boosterToUse;
    public double cooldowntimeEnd = -1;
    public double timeOfActivation = -1;
    public double boosterEnd = -1;
}
