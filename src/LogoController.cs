/*
 * Relays logo-screen events: game start goes to LogoLoadManager, and the end of the logo animation
 * goes to LogoManager's scene change.
 */
using UnityEngine;

public class LogoController : MonoBehaviour
{
	public void OnStartGame()
	{
		SceneSingleton<LogoLoadManager>.Instance.OnStartGame();
	}

	public void OnFinishLogoAnimation()
	{
		SceneSingleton<LogoManager>.Instance.GotoNextScene();
	}
}
