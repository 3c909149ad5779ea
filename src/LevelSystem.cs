/*
 * Keeps total experience; each AddExp call adds the run's whole earned experience again.
 */
using UnityEngine;

public class LevelSystem : MonoBehaviour
{
    public int Exp;

    public void AddExp()
    {
        Exp += FindObjectOfType<GameoverStatistic>().ExpEarned;
    }
}
