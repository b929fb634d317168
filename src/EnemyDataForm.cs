/*
 * Defines an empty ScriptableObject and a matcher whose static Match logs an error naming the
 * enemy and returns false for any input.
 */
using UnityEngine;

public class EnemyDataForm : ScriptableObject {
	
}

public abstract class EnemyDataFormMatcher
{
    protected EnemyDataFormMatcher()
    {
    }

    public static bool Match(EnemyObject enemy, ScriptableObject data)
    {
        Debug.LogError("EnemyDataFormMatcher.Match is null : " + enemy);

        return false;
    }
}
