/*
 * Plans the item drops for the stage's enemy and spawns them from an object pool. Init adds
 * mandatory drops, randomizes the drop count for each category (normal hit, damaged hit, die),
 * tells the enemy the totals, registers prefabs in the pool, and fills three queues by weighted
 * random choice. The StartHitItem, StartDamagedHitItem and StartDieItem methods pop the front of
 * their queue. The class also scatters the player's carried items and counts active pool children
 * for achievement checks. Init must run before any Start call, since it creates the queues.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : SceneSingleton<ItemManager>
{
    private const float k_PlayerItemDropHeight = 0.3f;
    private const float k_PlayerItemDropSpeed = 2.5f;
    private const float k_PlayerItemDropHeightSpeed = 1.0f;

    public ObjectPool objectPool;

    List<ItemDropInfo> m_NormalHitDropList;
    List<ItemDropInfo> m_DamagedHitDropList;
    List<ItemDropInfo> m_DieDropList;

    int m_HitTotalRate;
    int m_DamagedHitTotalRate;
    int m_DieTotalRate;

    /// <summary>
    /// Spreads the count by a rate either way: a count of 10 at rate 0.2 gives a range of 2, and
    /// with the exclusive upper bound the result is 8 to 12 before the helmet adjustment. A range
    /// of 0 keeps the count.
    /// </summary>
    int GetDropCountWithRandomRange(int dropCont)
    {
        int range = Mathf.RoundToInt(dropCont * GameData.Instance.etc.itemDropCountRangeRate);
        dropCont = Random.Range(dropCont - range, dropCont + range + 1);
        return HelmetEffectManager.Instance.GetIncreasedItemCount(dropCont);
    }

    /// <summary>
    /// A mandatory drop adds one entry to each category whose rate is above 0, whatever the rate's
    /// size, and raises that category's count through the ref argument. A first-clear-only drop is
    /// skipped unless the stage has never been cleared.
    /// </summary>
    void SetMandatoryItem(StageInfo stageInfo, ref int normalCount, ref int damagedCount, ref int dieCount)
    {
        ItemDropInfo itemDropInfo;

        bool isFirstClear = Global.Instance.GetStageTotalClearCount(Global.Instance.stageId) == 0;
        for (int i = 0; i < stageInfo.itemDropIdArray.Length; i++)
        {
            itemDropInfo = GameData.Instance.itemDrops[stageInfo.itemDropIdArray[i]];

            if (itemDropInfo.mandatory) //필수 아이템 드랍은 드랍율과 상관없이 개당 드랍수를 맞춘다.
            {
                if (itemDropInfo.onlyFirstClear && !isFirstClear) //퍼스트클리어 보상은 퍼스트클리어에서만 나온다.
                {
                    continue;
                }

                if (itemDropInfo.hitDropRate > 0)
                {
                    normalCount++;
                    m_NormalHitDropList.Add(itemDropInfo);
                }

                if (itemDropInfo.damagedHitDropRate > 0)
                {
                    damagedCount++;
                    m_DamagedHitDropList.Add(itemDropInfo);
                }

                if (itemDropInfo.dieDropRate > 0)
                {
                    dieCount++;
                    m_DieDropList.Add(itemDropInfo);
                }
            }
        }
    }

    public void Init(bool isExistPrevIntermediateStage, EnemyObject enemy)
    {
        // Clears the previous stage's pooled objects before registering new entries.
        Reset();

        StageInfo stageInfo = GameData.Instance.stages[Global.Instance.stageId];

        m_NormalHitDropList = new List<ItemDropInfo>();
        m_DamagedHitDropList = new List<ItemDropInfo>();
        m_DieDropList = new List<ItemDropInfo>();

        int newMandatoryNormalCount = 0;
        int damagedMandatoryNormalCount = 0;
        int dieMandatoryNormalCount = 0;
        SetMandatoryItem(stageInfo, ref newMandatoryNormalCount, ref damagedMandatoryNormalCount, ref dieMandatoryNormalCount);

        // These random counts exclude mandatory drops; those are added back only in the totals
        // given to the enemy.
        int normalDropCount = GetDropCountWithRandomRange(stageInfo.hitDropCount);
        int damagedDropCount = GetDropCountWithRandomRange(stageInfo.damagedHitDropCount);
        int dieDropCount = GetDropCountWithRandomRange(stageInfo.dieDropCount);

        enemy.SetAndEnableItemDrop(normalDropCount + newMandatoryNormalCount, damagedDropCount + damagedMandatoryNormalCount, dieDropCount + dieMandatoryNormalCount);

        m_HitTotalRate = 0;
        m_DamagedHitTotalRate = 0;
        m_DieTotalRate = 0;

        // Indexes match itemDropIdArray. Slots for mandatory or skipped first-clear drops stay
        // null, and the pick loops skip them.
        ItemDropInfo[] itemDropInfoArray = new ItemDropInfo[stageInfo.itemDropIdArray.Length];
        // Each non-schematic prefab is pooled up to the largest category count. Each schematic
        // entry registers the shared Schematic prefab with 1. Registration comes before the skips
        // below, so mandatory and skipped drops are pooled too.
        int maxDropCount = Mathf.Max(new int[] { normalDropCount, damagedDropCount, dieDropCount });

        ItemDropInfo itemDropInfo;
        bool isFirstClear = Global.Instance.GetStageTotalClearCount(Global.Instance.stageId) == 0;
        for (int i = 0; i < stageInfo.itemDropIdArray.Length; i++)
        {
            itemDropInfo = GameData.Instance.itemDrops[stageInfo.itemDropIdArray[i]];

            if (GameData.Instance.items[itemDropInfo.itemId].itemType == "Schematic")
            {
                objectPool.AddEntry(Resources.Load<GameObject>("Items/Prefabs/Schematic"), 1,true);
            }
            else
            {
                objectPool.AddEntry(Resources.Load<GameObject>("Items/Prefabs/" + itemDropInfo.itemId), maxDropCount, true);
            }

            if (itemDropInfo.mandatory) //필수 아이템 드랍은 드랍율과 상관없이 개당 드랍수를 맞춘다.
            {
                continue;
            }

            if (itemDropInfo.onlyFirstClear && !isFirstClear) //퍼스트클리어 보상은 퍼스트클리어에서만 나온다.
            {
                continue;
            }

            itemDropInfoArray[i] = itemDropInfo;

            m_HitTotalRate += itemDropInfo.hitDropRate;
            m_DamagedHitTotalRate += itemDropInfo.damagedHitDropRate;
            m_DieTotalRate += itemDropInfo.dieDropRate;
        }

        int randomRate;

        // Weighted pick: draw from 0 up to the total, then walk the entries subtracting each rate
        // until one exceeds the remainder. With rates 3 and 7, a draw of 2 picks the first, and a
        // draw of 5 leaves 2 after the first and picks the second. With a total of 0, nothing is
        // added.
        for (int i = 0; i < normalDropCount; i++)
        {
            randomRate = Random.Range(0, m_HitTotalRate);
            for (int j = 0; j < itemDropInfoArray.Length; j++)
            {
                itemDropInfo = itemDropInfoArray[j];

                if (itemDropInfo == null || itemDropInfo.hitDropRate == 0)
                {
                    continue;
                }

                if (itemDropInfo.hitDropRate <= randomRate)
                {
                    randomRate -= itemDropInfo.hitDropRate;
                }
                else
                {
                    m_NormalHitDropList.Add(itemDropInfo);
                    break;
                }
            }
        }

        for (int i = 0; i < damagedDropCount; i++)
        {
            randomRate = Random.Range(0, m_DamagedHitTotalRate);
            for (int j = 0; j < itemDropInfoArray.Length; j++)
            {
                itemDropInfo = itemDropInfoArray[j];

                if (itemDropInfo == null || itemDropInfo.damagedHitDropRate == 0)
                {
                    continue;
                }

                if (itemDropInfo.damagedHitDropRate <= randomRate)
                {
                    randomRate -= itemDropInfo.damagedHitDropRate;
                }
                else
                {
                    m_DamagedHitDropList.Add(itemDropInfo);
                    break;
                }
            }
        }

        for (int i = 0; i < dieDropCount; i++)
        {
            randomRate = Random.Range(0, m_DieTotalRate);
            for (int j = 0; j < itemDropInfoArray.Length; j++)
            {
                itemDropInfo = itemDropInfoArray[j];

                if (itemDropInfo == null || itemDropInfo.dieDropRate == 0)
                {
                    continue;
                }

                if (itemDropInfo.dieDropRate <= randomRate)
                {
                    randomRate -= itemDropInfo.dieDropRate;
                }
                else
                {
                    m_DieDropList.Add(itemDropInfo);
                    break;
                }
            }
        }

        // Mandatory drops were queued first, so shuffling keeps them from always dropping first;
        // no shuffle is needed when there are none.
        if (newMandatoryNormalCount > 0)
        {
            Utils.Shuffle(m_NormalHitDropList);
        }

        if (damagedMandatoryNormalCount > 0)
        {
            Utils.Shuffle(m_DamagedHitDropList);
        }

        // Sizes pool entries for the player's carried items.
        if (isExistPrevIntermediateStage)
        {
            AddPlayerItems();
        }

        SceneSingleton<StageManager>.Instance.OffGainSchematicCount();
    }

    /// <summary>
    /// Deactivates the children before dropping the pool entries.
    /// </summary>
    public void Reset()
    {
        Utils.DeactiveChildrens(objectPool.transform);
        objectPool.RemoveAllEntry();
    }

    /// <summary>
    /// Each call spawns the queue's front item and removes it; an empty queue means no further
    /// drops.
    /// </summary>
    public void StartHitItem(Vector3 position, ItemDropMotionInfo motionInfo)
    {
        if (m_NormalHitDropList.Count == 0)
        {
            return;
        }

        StartItem(m_NormalHitDropList[0].itemId, position, motionInfo, true);
        m_NormalHitDropList.RemoveAt(0);
    }

    public void StartDamagedHitItem(Vector3 position, ItemDropMotionInfo motionInfo)
    {
        if (m_DamagedHitDropList.Count == 0)
        {
            return;
        }

        StartItem(m_DamagedHitDropList[0].itemId, position, motionInfo, true);
        m_DamagedHitDropList.RemoveAt(0);
    }

    public void StartDieItem(Vector3 position, ItemDropMotionInfo motionInfo)
    {
        if (m_DieDropList.Count == 0)
        {
            return;
        }

        StartItem(m_DieDropList[0].itemId, position, motionInfo, true);
        m_DieDropList.RemoveAt(0);
    }

    /// <summary>
    /// Schematic items share one pooled prefab and are renamed to their item id, which Item and
    /// GetRemainedSchematicCount read back. Auto obtain applies only when requested and the stage
    /// theme is Shooting.
    /// </summary>
    public void StartItem(string itemId, Vector3 position, ItemDropMotionInfo motionInfo, bool autoOptainIfShootingStage)
    {
        GameObject itemObject;
        if ( GameData.Instance.items[itemId].itemType == "Schematic" )
        {
            itemObject = objectPool.GetObjectForType("Schematic");
            itemObject.name = itemId;
        }
        else
        {
            itemObject = objectPool.GetObjectForType(itemId);
        }
        Item item = itemObject.GetComponent<Item>();

        float angle = Random.Range(motionInfo.minAngle, motionInfo.maxAngle);
        Vector3 direction = Utils.AngleToDirection(angle);

        item.Init(position, direction, motionInfo.speed, motionInfo.height, motionInfo.heightSpeed);

        if (autoOptainIfShootingStage && SceneSingleton<StageManager>.Instance.stageTheme == StageManager.StageTheme.Shooting)
        {
            item.SetAutoObtain(false);
        }
    }

    /// <summary>
    /// Spawns one item at the position for every carried unit, scattering in any direction, then
    /// clears the carried items.
    /// </summary>
    public void DropPlayerItems(Vector3 position)
    {
        ItemDropMotionInfo itemDropMotionInfo = new ItemDropMotionInfo();
        Dictionary<string, int> playerItems = Singleton<StageScoreManager>.Instance.GetItems();
        
        foreach (var item in playerItems)
        {
            for (int i = 0; i < item.Value; i++)
            {
                itemDropMotionInfo.SetMotion(k_PlayerItemDropHeight, k_PlayerItemDropSpeed, k_PlayerItemDropHeightSpeed);
                itemDropMotionInfo.heightSpeed = k_PlayerItemDropHeightSpeed;

                StartItem(item.Key, position, itemDropMotionInfo, false);
            }
        }

        Singleton<StageScoreManager>.Instance.RemoveItems();
        SceneSingleton<StageManager>.Instance.OffGainSchematicCount();
    }

    //이전의 자투리 만큼 추가로 아이템을 얻는다.
    private void AddPlayerItems()
    {
        // Counts distinct schematic ids, not their quantities.
        int cntSchematic = 0;

        Dictionary<string, int> playerItems = Singleton<StageScoreManager>.Instance.GetItems();
        foreach (var item in playerItems)
        {
            if (GameData.Instance.items[item.Key].itemType == "Schematic")
            {
                objectPool.AddEntry(Resources.Load<GameObject>("Items/Prefabs/Schematic"), item.Value, true);
                cntSchematic++;
            }
            else
            {
                objectPool.AddEntry(Resources.Load<GameObject>("Items/Prefabs/" + item.Key), item.Value, true);
            }
        }

        SceneSingleton<StageManager>.Instance.SetGainSchematicCount(cntSchematic);
    }

    /// <summary>
    /// Counts every active pool child, whatever its item type; the IgnoreItem achievement reads
    /// this count.
    /// </summary>
    public int GetRemainedItemCount()
    {
        int cnt = 0;
        Transform child;
        for (int i = 0; i < objectPool.transform.childCount; i++)
        {
            child = objectPool.transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                cnt++;
            }
        }

        return cnt;
    }

    public int GetRemainedSchematicCount()
    {
        int cnt = 0;
        Transform child;
        for (int i = 0; i < objectPool.transform.childCount; i++)
        {
            child = objectPool.transform.GetChild(i);
            // Reads the child's name as an item id.
            if (child.gameObject.activeSelf && GameData.Instance.items[child.name].itemType == "Schematic")
            {
                cnt++;
            }
        }

        return cnt;
    }

    /// <summary>
    /// Forced auto obtain zeroes each item's height speed, so all of them start homing on the next
    /// frame.
    /// </summary>
    public void ObtainAllDropItems()
    {
        Item item;
        for (int i = 0; i < objectPool.transform.childCount; i++)
        {
            item = objectPool.transform.GetChild(i).GetComponent<Item>();
            if (item != null)
            {
                item.SetAutoObtain(true);
            }
        }
    }
}
