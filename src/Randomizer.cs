/*
 * Holds an inspector-editable integer range and draws a random whole number from it.
 */
using UnityEngine;

[System.Serializable]
public class Randomizer
{
    public int min;
    public int max;
    /// <summary>
    /// The integer Random.Range excludes max, so min 2 and max 5 gives 2, 3 or 4.
    /// </summary>
    public int Calculate()
    {
		//range generator
        return Random.Range(min, max);
    }
}
