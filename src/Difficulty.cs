/// <summary>
/// A difficulty band: used while the skill value lies between min and max.
/// </summary>
[System.Serializable]
public class Difficulty
{
    public string name;
    public float min;
    public float max;
    public float moves;
    public int automatch;
    public float bombs;
}

/// <summary>
/// Weights of the skill recalculation.
/// </summary>
public class Values
{
    public float wonGame;
    public float lostGame;
    public float boughtMoves;
    public float moves;
    public float streak;
}
