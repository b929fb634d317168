/*
 * A button holding a cheat mode, a password and an input field. Awake hides its game object and
 * creates an empty queue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CheatButton : MonoBehaviour
{
    public enum type
    {
        AllClear,
        Reset,
        Cmd
    }

    public string password = "chili";
    public type cheatType;
    public InputField passwordInputField;

    private Queue<string> m_SetMenuDialogueQueue;

    void Awake()
    {
        gameObject.SetActive(false);
        m_SetMenuDialogueQueue = new Queue<string>();
    }

    public void OnButtonClick()
    {
    }  
}
