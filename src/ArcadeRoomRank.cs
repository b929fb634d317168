/*
 * Fills the three text fields of one ranking row from strings that are already formatted.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeRoomRank : MonoBehaviour
{
    public Text rankText;
    public Text nameText;
    public Text scoreText;

    public void Init(string rank, string name, string score)
    {
        rankText.text = rank;
        nameText.text = name;
        scoreText.text = score;
    }
}
