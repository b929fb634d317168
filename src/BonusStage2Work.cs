/*
 * Bonus stage that defers start and time-over handling to BonusStage, does nothing per frame and
 * ignores button presses.
 */
using UnityEngine;

public class BonusStage2Work : BonusStage {
	protected override void StartGame() {
		base.StartGame ();
	}

	protected override void StartGameTimeOver() {
		base.StartGameTimeOver ();
	}
	
	protected override void UpdateGame () {
		if (m_IsGameTimeOver)
			return;
	}

	public override void OnButtonPointerUp(int buttonIndex) {
	}
	
	public override void OnButtonPointerDown(int buttonIndex) {
	}
}
