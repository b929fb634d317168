/*
 * Spawns and scrolls a row of pooled tiles. Init parses firstTiles and firstJewels, and turns the
 * loopTileArray pairs (even entry tiles, odd entry jewels) into dictionaries keyed 0..n-1. It then
 * picks a random loop set and builds the first row from the first set followed by loop tiles.
 * MoveUpdate shifts the active children left; when one passes leftLimitPosition, it is deactivated
 * and one tile is appended from the current loop set. A new random set is chosen when the current
 * one runs out. Each tile receives the previously made tile.
 */
using UnityEngine;
using System.Collections.Generic;

public class WitchIdolTileController : ObjectPoolController {
    [Header("Loop Tile Sets(only 0~3 ex 001003)")]
    [Header("Loop Tile Even Line is Tile Info")]
    [Header("Loop Tile Odd Line is Jewel Info")]
    public string[] loopTileArray;

    [Header("0=Blank 1=normal 2=box 3=otaku")]
    [Header("First Tile Set(only 0~3 ex 001003)")]
    public string firstTiles = "00150";
    public string firstJewels = "00112";

    public GameObject tileObject;
    public Sprite defaultTile;
    public Sprite leftTile;
    public Sprite rightTile;

    public const char k_TileType_Normal = '1';
    public const char k_TileType_Empty = '0';
    public const char k_TileType_Box = '2';
    public const char k_TileType_Otaku = '3';
    public const float k_TileWidth = 0.2f;

    /// <summary>
    /// Compared with each child's local x.
    /// </summary>
    public float leftLimitPosition = -1f;

    /// <summary>
    /// MakeFirstTiles tops up to this count; a first set longer than 10 is still built in full.
    /// </summary>
    private const int k_TileCountAtSameTime = 10;

    // const
    private char[] m_FirstTileArray;
    private char[] m_FirstJewelArray;
    // current
    private char[] m_CurrentTileSetArray;
    private char[] m_CurrentJewelSetArray;
    /// <summary>
    /// Keyed by pair index, so both dictionaries share keys.
    /// </summary>
    private Dictionary<int, char[]> m_LoopTiles;
    private Dictionary<int, char[]> m_LoopJewels;

    private WitchIdolTile m_LastTile = null;

    /// <summary>
    /// Position inside the current loop set; the next field holds which set is in use.
    /// </summary>
    private int m_CurrentIndexAtTileset;
    private int m_CurrentIndexOfTileset;

    private float m_MoveSpeed;

    private Transform m_MoveChild;
    private Vector3 m_MoveNewPosition;
    /// <summary>
    /// Holds only the last child found past the limit in a frame.
    /// </summary>
    private Transform m_ReservedDeactiveChild;

    public void Init(float moveSpeed)
    {
        base.Init();

        m_MoveSpeed = moveSpeed;

        // init tiles
        m_FirstTileArray = firstTiles.ToCharArray();
        m_FirstJewelArray = firstJewels.ToCharArray();
        m_LoopTiles = new Dictionary<int, char[]>();
        m_LoopJewels = new Dictionary<int, char[]>();
        // Four strings give pairs (0,1) as key 0 and (2,3) as key 1.
        int index = 0;
        for(int i = 0; i < loopTileArray.Length; i += 2)
        {
            m_LoopTiles.Add(index, loopTileArray[i].ToCharArray());
            m_LoopJewels.Add(index, loopTileArray[i + 1].ToCharArray());
            index++;
        }

        // Cleared so the first tile made gets null as its predecessor.
        m_LastTile = null;

        // tiles
        SetRandomTileSet();
        MakeFirstTiles();
    }

    /// <summary>
    /// Editor check that only logs. An odd length or one over 100 stops the remaining checks.
    /// </summary>
    void OnValidate()
    {
        if (string.IsNullOrEmpty(firstTiles))
        {
            Debug.LogError("firstTiles is Null");
        }

        if (loopTileArray.Length == 0)
        {
            Debug.LogError("loopTileArray is Null");
        }

        if (loopTileArray.Length % 2 != 0)
        {
            Debug.LogError("loopTileArray Length Must Be Even Number");
            return;
        }

        if(loopTileArray.Length > 100)
        {
            Debug.LogError("loopTileArray Length too Long");
            return;
        }

        for (int i = 0; i < loopTileArray.Length; i += 2)
        {
            if(loopTileArray[i].Length == 0)
            {
                Debug.LogError("loopTileArray is Null At Index by " + i);
            }

            if(loopTileArray[i].Length != loopTileArray[i+1].Length)
            {
                Debug.LogError("loopTileArray Index " + i + " is not same Index " + (i+1));
            }
        }

        if(firstTiles.Length != firstJewels.Length)
        {
            Debug.LogError("Error!  firstTiles.Length != firstJewels.Length");
        }
    }

    public float MoveUpdate()
    {
        float deltaMoveX = m_MoveSpeed * Time.deltaTime;

        // 타일 너비보다 많이간다면 조정
        deltaMoveX = Mathf.Min(deltaMoveX, k_TileWidth);

        // Negated to move left; the positive distance is returned at the end.
        deltaMoveX = -deltaMoveX;

        m_ReservedDeactiveChild = null;
        for (int i = 0; i < transform.childCount; i++)
        {
            m_MoveChild = transform.GetChild(i);

            if (m_MoveChild.gameObject.activeSelf == false)
                continue;
            
            m_MoveNewPosition = m_MoveChild.localPosition;
            m_MoveNewPosition.x += deltaMoveX;
            m_MoveChild.localPosition = m_MoveNewPosition;

            if (m_MoveChild.transform.localPosition.x < leftLimitPosition)
            {
                m_ReservedDeactiveChild = m_MoveChild;
            }
        }

        // At most one tile is recycled and one is added per call, keeping the row's size.
        if (m_ReservedDeactiveChild != null)
        {
            m_ReservedDeactiveChild.gameObject.SetActive(false);

            // next
            CheckNextTileInfo();
            MakeTile(m_CurrentTileSetArray[m_CurrentIndexAtTileset],
                     GetCurrentJewelType());
            m_CurrentIndexAtTileset++;
        }
        return -deltaMoveX;
    }

    void MakeFirstTiles()
    {
        Reset();

        int i = 0;
        for (; i < m_FirstTileArray.Length; i++)
        {
            MakeTile(m_FirstTileArray[i], m_FirstJewelArray[i]);
        }
        // With "00150", five first tiles are built and then five loop tiles to reach ten.
        for (; i < k_TileCountAtSameTime; i++)
        {
            CheckNextTileInfo();
            MakeTile(m_CurrentTileSetArray[m_CurrentIndexAtTileset], GetCurrentJewelType());
            m_CurrentIndexAtTileset++;
        }
    }

    void CheckNextTileInfo()
    {
        // At the set's end, a new random set is picked and the index resets to 0.
        if (m_CurrentTileSetArray.Length <= m_CurrentIndexAtTileset)
        {
            SetRandomTileSet();
        }
    }

    char GetCurrentJewelType()
    {
        // A jewel string shorter than its tile string yields '0' for the extra positions.
        if (m_CurrentIndexAtTileset >= m_CurrentJewelSetArray.Length)
        {
            return '0';
        }
        else
        {
            return m_CurrentJewelSetArray[m_CurrentIndexAtTileset];
        }
    }

    void SetRandomTileSet()
    {
        m_CurrentIndexAtTileset = 0;

        // The integer Range excludes the upper bound, so any key can come up, including the
        // current one again.
        m_CurrentIndexOfTileset = UnityEngine.Random.Range(0, m_LoopTiles.Count);

        m_CurrentTileSetArray = m_LoopTiles[m_CurrentIndexOfTileset];
        m_CurrentJewelSetArray = m_LoopJewels[m_CurrentIndexOfTileset];
    }

    void MakeTile(char tileType, char jewelType)
    {
        var go = GetObject(tileObject.name);
        // worldPositionStays false keeps the pooled object's local transform under this parent.
        go.transform.SetParent(transform, false);
        var tile = go.GetComponent<WitchIdolTile>();
        // The new tile gets the previous tile before it becomes the new last tile.
        tile.Init(tileType, jewelType, m_LastTile, this);
        m_LastTile = tile;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawSphere(new Vector3(transform.position.x + leftLimitPosition, transform.position.y), 0.03f);
    }
}
