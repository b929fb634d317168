/*
 * One tile in a chain that is laid out left to right. Init reuses a tile according to a type char:
 * '0' is a gap with no sprite or collider, '2' adds a box, '3' adds an otaku, and any other value
 * is plain ground. Edge sprites from the controller are placed around gaps. A digit char for the
 * jewel sets its height level, where 0 means no jewel.
 */
using UnityEngine;

public class WitchIdolTile : MonoBehaviour
{
    /// <summary>
    /// Jewel height per level, so level 3 sits at y 0.3.
    /// </summary>
    const float k_JewelHeightAtLevel = 0.1f;
    
    public char type;

    [HideInInspector]
    public WitchIdolTile leftTile;

    [HideInInspector]
    public WitchIdolTile rightTile;
    
    public SpriteRenderer tileSprite;

    public GameObject otakuObject;
    public GameObject boxObject;
    public GameObject jewelObject;

    /// <summary>
    /// Keeps the x and z from Awake, so only y changes with the level.
    /// </summary>
    Vector3 m_JewelLocalPosition;

    Collider2D m_Collider;

    void Awake()
    {
        m_JewelLocalPosition = jewelObject.transform.localPosition;
        m_Collider = GetComponent<Collider2D>();
    }

    public void Init(char type, char jewelType, WitchIdolTile leftTile, WitchIdolTileController controller)
    {
        this.type = type;
        this.leftTile = leftTile;
        // Only the left link is set here, and the right link is cleared.
        rightTile = null;

        otakuObject.SetActive(false);
        boxObject.SetActive(false);

        switch (type)
        {
            case '3':
                otakuObject.SetActive(true);
                break;

            case '2':
                boxObject.SetActive(true);
                break;
        }
        
        if (leftTile != null)
        {
            Vector3 localPosition = leftTile.transform.localPosition;
            // Tiles are spaced 0.2 apart. A tile with no left neighbor keeps its current position.
            localPosition.x += 0.2f;
            transform.localPosition = localPosition;
        }
        
        if (type == '0')
        {
            tileSprite.enabled = false;
            m_Collider.enabled = false;
            if (leftTile != null)
            {
                // A gap that follows ground gives that ground tile the controller's leftTile edge
                // sprite.
                if (leftTile.type != '0')
                {
                    leftTile.tileSprite.sprite = controller.leftTile;
                }
            }
        }
        else
        {
            tileSprite.enabled = true;
            m_Collider.enabled = true;
            // Ground that follows a gap uses the rightTile edge sprite.
            if (leftTile != null && leftTile.type == '0')
            {
                tileSprite.sprite = controller.rightTile;
            }
            else
            {
                tileSprite.sprite = controller.defaultTile;
            }
        }

        // jewelType must be a digit, since Convert.ToInt32 throws FormatException for text that is
        // not a number. For example, '2' gives level 2 and y 0.2.
        int jewelLevel = System.Convert.ToInt32(jewelType.ToString());

        jewelObject.SetActive(jewelLevel > 0);

        if (jewelObject.activeSelf)
        {
            m_JewelLocalPosition.y = k_JewelHeightAtLevel * jewelLevel;
            jewelObject.transform.localPosition = m_JewelLocalPosition;
        }
    }
}
