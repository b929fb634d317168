/*
 * Collects every ElectricTower and ElectricLine among its children once in Awake and switches them
 * all on or off together. Activation also shows the player obstacle groups and starts a looping
 * sound; deactivation hides the groups and stops that loop. Init resets each child to inactive.
 */
using UnityEngine;

public class ElectricityController : MonoBehaviour
{
    public GameObject playerObstacleGroups;

    public AudioClip electricLoopClip;

    private ElectricTower[] m_ElectricTowerArray;
    private ElectricLine[] m_ElectricLineArray;

    private void Awake()
    {
        m_ElectricTowerArray = GetComponentsInChildren<ElectricTower>();
        m_ElectricLineArray = GetComponentsInChildren<ElectricLine>();
    }

    public void Init()
    {
        for (int i = 0; i < m_ElectricTowerArray.Length; i++)
        {
            m_ElectricTowerArray[i].Init();
        }
        
        for (int i = 0; i < m_ElectricLineArray.Length; i++)
        {
            // Passing the loop index staggers each line's starting frame, so neighbouring lines
            // animate out of step.
            m_ElectricLineArray[i].Init(i);
        }
    }

    public void SetActiveElectricity()
    {
        for (int i = 0; i < m_ElectricTowerArray.Length; i++)
        {
            m_ElectricTowerArray[i].SetActiveElectricity();
        }
        
        for (int i = 0; i < m_ElectricLineArray.Length; i++)
        {
            m_ElectricLineArray[i].SetActiveElectricity();
        }

        playerObstacleGroups.SetActive(true);
        SoundManager.Instance.PlayEffect3Loop(electricLoopClip);
    }
    
    public void SetDeactiveElectricity()
    {
        for (int i = 0; i < m_ElectricTowerArray.Length; i++)
        {
            m_ElectricTowerArray[i].SetDeactiveElectricity();
        }
        
        for (int i = 0; i < m_ElectricLineArray.Length; i++)
        {
            m_ElectricLineArray[i].SetDeactiveElectricity();
        }

        playerObstacleGroups.SetActive(false);
        SoundManager.Instance.StopEffect3Loop();
    }
}
