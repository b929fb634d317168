/*
 * Declares a MonoBehaviour with no members, so as a component it adds no behaviour.
 */
using UnityEngine;

public class LoadingSceneManager : MonoBehaviour {

}
