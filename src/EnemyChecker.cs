/*
 * Counts each enemy as it enters this trigger and tells GameManager when a boss type arrives. The
 * isCheck flag on the enemy's EnemyStat keeps the same enemy from being counted twice.
 */
using UnityEngine;

public class EnemyChecker : MonoBehaviour {

    private EnemyStat enemyStat;
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Enemy"))
        {
            // Assumes every "Enemy"-tagged collider carries an EnemyStat; the field only holds the
            // last one seen.
            enemyStat = col.GetComponent<EnemyStat>();
            if (!enemyStat.isCheck)
            {
                enemyStat.isCheck = true;

                switch (enemyStat.enemyType)
                {
                    // Regular enemy types add nothing beyond the count below.
                    case EnemyStat.EnemyType.Top:
                        
                        break;
                    case EnemyStat.EnemyType.Middle:

                        break;
                    case EnemyStat.EnemyType.Bottom:

                        break;
                    case EnemyStat.EnemyType.Boss1:
                        GameManager.instance.isBossAppear = true;
                        break;
                    case EnemyStat.EnemyType.Boss2:
                        GameManager.instance.isBossAppear = true;
                        break;
                    case EnemyStat.EnemyType.Boss3:
                        GameManager.instance.isBossAppear = true;
                        break;
                    case EnemyStat.EnemyType.Boss4:
                        GameManager.instance.isBossAppear = true;
                        break;
                }

                GameManager.instance.enemyCount++;
                 
            }
        }
    }
}
