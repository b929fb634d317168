/*
 * Builds and drives the three-stage encounter: one big Blow, then blowSmallCount small Blows that
 * appear when the big one dies. Init creates the children only on first use and then reuses them.
 * Each Init shows the big form and hides the small ones. The big form's OnFinishDie calls
 * StartSmallBlows, which spreads the small forms around its death point.
 */
using UnityEngine;

public class Blow3Controller : EnemyController
{
    private const float k_blowSmallGenerateMinRadius = 1f;

    private const float k_blowSmallGenerateMaxRadius = 3f;

    [Header("Blow3Controller")]
    public GameObject blowBigPrefab;

    public GameObject blowSmallPrefab;

    public int blowSmallCount = 3;

    public override void Init()
    {
        // Children are instantiated only when the array is empty, so repeated Init calls reset the
        // existing forms instead of making new ones.
        if (subEnemyObjectArray.Length == 0)
        {
            subEnemyObjectArray = new EnemyObject[1 + blowSmallCount];
            GameObject gameObject = Object.Instantiate(blowBigPrefab);
            gameObject.transform.SetParent(base.transform, worldPositionStays: false);
            subEnemyObjectArray[0] = gameObject.GetComponentInChildren<EnemyObject>();
            Blow blow = subEnemyObjectArray[0].GetComponent<Blow>();
            blow.blow3Controller = this;
            blow.SetMovePattern(Blow.MovePattern.ForwardAndForward);
            for (int i = 0; i < blowSmallCount; i++)
            {
                gameObject = Object.Instantiate(blowSmallPrefab);
                gameObject.transform.SetParent(base.transform, worldPositionStays: false);
                subEnemyObjectArray[1 + i] = gameObject.GetComponentInChildren<EnemyObject>();
                blow = subEnemyObjectArray[1 + i].GetComponent<Blow>();
                blow.blow3Controller = this;
                // Gives the small forms patterns 1, 2, 3 in turn: BackwardAndForward,
                // ForwardAndBackward, RandomTarget, then repeats for any extra forms.
                blow.SetMovePattern((Blow.MovePattern)(1 + i % 3));
            }
        }
        base.Init();
        for (int j = 0; j < subEnemyObjectArray.Length; j++)
        {
            if (j == 0)
            {
                subEnemyObjectArray[j].gameObject.SetActive(true);
            }
            else
            {
                subEnemyObjectArray[j].SetIdleAnimationAndDeActive();
            }
        }
    }

    public void StartSmallBlows()
    {
        float angle = 0f;
        float distance = 0f;
        Blow blow = null;
        for (int i = 1; i < subEnemyObjectArray.Length; i++)
        {
            subEnemyObjectArray[i].gameObject.SetActive(true);
            // Even spacing around a circle, starting straight down. With 3 small forms, the angles
            // are -90, 30 and 150 degrees.
            angle = -90f + 360f / (subEnemyObjectArray.Length - 1) * (i - 1);
            distance = UnityEngine.Random.Range(k_blowSmallGenerateMinRadius, k_blowSmallGenerateMaxRadius);
            // All forms start on the big form's position and move outward to their spots during
            // BeforeAttack.
            subEnemyObjectArray[i].transform.position = subEnemyObjectArray[0].transform.position;
            blow = subEnemyObjectArray[i].GetComponent<Blow>();
            blow.smallBlowStartPosition = subEnemyObjectArray[0].transform.position + (Vector3)(distance * Utils.AngleToDirection(angle));
            blow.SetState(MovingObject.State.BeforeAttack);
        }
    }
}
