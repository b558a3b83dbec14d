/*
 * Tabulates 2 to the power x at evenly spaced x values and answers a query with the value whose x
 * is nearest.
 */
using System.Collections.Generic;
using UnityEngine;

public class MathFunctionApproximator
{
    Dictionary<float, float> values = new Dictionary<float, float>();
    
    public void CalculateValues(int number, float start, float step)
    {
        float val = start;
        for (int i = 0; i < number; i++)
        {
            // Dictionary.Add throws if a float key repeats, for example when step is 0 and number
            // exceeds 1.
            values.Add(val, Mathf.Pow(2, val));
            val += step;
        }
    }

    public float GetClosest(float val)
    {
        float closestKey = 0;
        float minDiff = float.MaxValue;
        foreach (KeyValuePair<float,float> keyPair in values)
        {
            float diff = Mathf.Abs(keyPair.Key - val);
            if (diff < minDiff)
            {
                closestKey = keyPair.Key;
                minDiff = diff;
            }
        }

        // Example: start 0 and step 0.5 with query 0.7 picks key 0.5 and returns about 1.414; an
        // empty table throws here.
        return values[closestKey];
    }
}
