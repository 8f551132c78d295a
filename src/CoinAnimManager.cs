/*
 * Pools coin animations: each request takes the first CoinStat not in use, moves the transform at
 * the same index to the given x at height 1, and plays it; with none free, nothing plays.
 */
using UnityEngine;

public class CoinAnimManager : MonoBehaviour
{
    public static CoinAnimManager _instance;

    public CoinStat[] _coinStats;
    public Transform[] _coinTr;
    Vector3 _coinPos = new Vector3(0, 1, 0);

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        // Cleared on destroy so callers checking _instance do not reach a destroyed manager.
        _instance = null;
    }

    public void PlayCoinAnim(float _x)
    {
        for (int i = 0; i < _coinStats.Length; i++)
        {
            if (!_coinStats[i]._isUse)
            {
                _coinPos.x = _x;
                _coinTr[i].position = _coinPos;
                _coinStats[i].PlayCoinAnim();
                break;
            }
        }
    }
}
