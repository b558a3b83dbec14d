/// <summary>
/// Saved chest progress: steps made toward the current opening and the number of claims so far.
/// </summary>
public class ChestData
{
    public int currentStep;
    public double timeStarted;
    public int timesClaimed;

    public ChestData(int currentStep)
    {
        this.currentStep = currentStep;
    }

    public ChestData()
    {
        this.currentStep = 0;
    }
}
