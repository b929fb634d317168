/*
 * Shows the sprite for the current difficulty index, using this object's own Image when none is
 * assigned. Init returns early until Global is initialized, so it must be called again after that.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyImageSetter : MonoBehaviour
{
    public Image targetImage;
    public Sprite[] difficultySpriteArray;

    void Awake()
    {
        if (targetImage == null)
        {
            targetImage = GetComponent<Image>();
        }
    }

    void Start()
    {
        Init();
    }

    public void Init()
    {
        if (Global.Instance.isInitialized == false)
            return;
        
        int difficultyIndex = GameData.Instance.GetDifficultyIndex(Global.Instance.difficultyId);
        // An index past the end uses the last sprite: index 4 with three sprites shows sprite 2.
        if(difficultySpriteArray.Length - 1 < difficultyIndex)
        {
            difficultyIndex = difficultySpriteArray.Length - 1;
        }
        targetImage.sprite = difficultySpriteArray[difficultyIndex];
    }
}
