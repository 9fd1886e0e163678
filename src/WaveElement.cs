using UnityEngine;

public class WaveElement : MonoBehaviour {
    public Bug prefab;
    public int startCount = 1;
    public int endCount = 1;

	/**
     * Returns the number of this type of bugs that should be
     * spawned at the given time during the game.
     * @param t evaluated parameter in [0,1]
     */
    public int SampleCount(float t) {
        return (int) Mathf.Lerp(startCount, endCount, t);
    }
}
