/*
 * Shows a bonus value on the first BonusStat not in use; if every one is busy, the bonus is not
 * shown.
 */
using UnityEngine;

public class BonusManager : MonoBehaviour 
{
    public BonusStat[] bonusStats;

    public void GetBonus(int bonus)
    {
        for (int i = 0; i < bonusStats.Length; i++)
        {
            if (!bonusStats[i].isUse)
            {
                bonusStats[i].ShowBonus(bonus);
                break;
            }
        }
    }
}
