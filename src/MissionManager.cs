/*
 * Decides whether one stage mission is met and returns one of three clear states. A single
 * instance, created on first access, keeps the final hit of the most recently ended stage.
 * EndStage stores that hit, and the finishing-weapon missions checked by IsCompleteMission read
 * it; before any call to EndStage they see the default HitInfo(0). Most mission types compare the
 * mission's intParam1 threshold with a counter from StageScoreManager, while the stage clear
 * count, the equipped helmet and the list of already cleared missions come from Global.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MissionManager
{
	/// <summary>
	/// Result of one check: not met, met in this evaluation, or already recorded as cleared for
	/// this stage.
	/// </summary>
	public enum MissionClearType
	{
		NoClear,
		NewClear,
		AlreadyClear
	}
	
	/// <summary>
	/// Final hit of the last ended stage, replaced by each EndStage call.
	/// </summary>
	private HitInfo m_LastHitInfo = new HitInfo( 0);
	
	private static MissionManager m_Instance = null;
	/// <summary>
	/// Created on first access and returned unchanged on every later access.
	/// </summary>
	public static MissionManager Instance
	{
		get
		{
			if( m_Instance != null)
			{
				return m_Instance;
			}
			
			m_Instance = new MissionManager();
			return m_Instance;
		}
	}
	
	public MissionClearType IsCompleteMission(MissionInfo mission, string missionId, string stageId)
	{
		// Recorded clears return before any counter is read, so a cleared mission stays
		// AlreadyClear whatever this run's stats are.
		if( Global.Instance.ContainStageClearMissionList( stageId, missionId))
		{
			return MissionClearType.AlreadyClear;
		}
		
		bool isCompleteMission = false;
		
		switch( mission.missionType)
		{
			case "ClearStage":
				isCompleteMission = mission.intParam1 <= Global.Instance.GetStageTotalClearCount( stageId);
				break;
			case "PrimaryWeaponMoreMore":
				isCompleteMission = mission.intParam1 <= StageScoreManager.Instance.GetPrimaryWeaponUseCount();
				break;
			case "PrimaryWeaponUseLimit":
				// "Limit" cases that use a strict > need the count to stay below intParam1; with
				// intParam1 3, uses of 0 to 2 pass and 3 fails.
				isCompleteMission = mission.intParam1 > StageScoreManager.Instance.GetPrimaryWeaponUseCount();
				break;
			case "SecondaryWeaponUseLimit":
				isCompleteMission = mission.intParam1 > StageScoreManager.Instance.GetSecondaryWeaponUseCount();
				break;
			case "SecondaryWeaponUseMore":
				isCompleteMission = mission.intParam1 <= StageScoreManager.Instance.GetSecondaryWeaponUseCount();
				break;
			case "DamageToBossSpecialWeapon":
				// Any positive damage with the named weapon passes; intParam1 is not used here.
				isCompleteMission = 0 < StageScoreManager.Instance.GetDamageBySpecialWeapon( mission.stringParam1);
				break;
			case "DamageToBossWeaponType":
				isCompleteMission = 0 < StageScoreManager.Instance.GetDamageByWeaponType( mission.stringParam1);
				break;
			case "KillAssistantEnemyMore":
				isCompleteMission = mission.intParam1 <= StageScoreManager.Instance.GetAssistantEnemyDieCount();
				break;
			case "TimeLimit":
				// Here the limit is inclusive; with intParam1 60, a floored play time of 60 still
				// passes and 61 fails.
				isCompleteMission = mission.intParam1 >= StageScoreManager.Instance.GetPlayTimeToFloor();
				break;
			case "TimeMore":
				isCompleteMission = mission.intParam1 <= StageScoreManager.Instance.GetPlayTimeToFloor();
				break;
			case "PrevStageTimeLimit":
				isCompleteMission = mission.intParam1 >= StageScoreManager.Instance.GetPrevStagePlayTimeToFloor();
				break;
			case "FinishPrimaryWeapon":
				// An empty stringParam1 only checks the last hit's primary flag; otherwise the
				// last hit's weaponId must equal stringParam1, whatever that flag is.
				isCompleteMission = (string.IsNullOrEmpty(mission.stringParam1) && m_LastHitInfo.isPrimaryWeapon) ||
									(!string.IsNullOrEmpty(mission.stringParam1) && m_LastHitInfo.weaponId == mission.stringParam1);
				break;	
			case "FinishSecondaryWeapon":
				isCompleteMission = (string.IsNullOrEmpty(mission.stringParam1) && !m_LastHitInfo.isPrimaryWeapon) ||
									(!string.IsNullOrEmpty(mission.stringParam1) && m_LastHitInfo.weaponId == mission.stringParam1);
				break;
			case "Combo":
				isCompleteMission = mission.intParam1 <= StageScoreManager.Instance.GetMaxCombo();
				break;
			case "PrimaryWeaponCombo":
				isCompleteMission = mission.intParam1 <= StageScoreManager.Instance.GetPrimaryMaxCombo();
				break;
			case "SecondaryWeaponCombo":
				isCompleteMission = mission.intParam1 <= StageScoreManager.Instance.GetSecondaryMaxCombo();
				break;
			case "PrimaryWeaponEvadeLimit":
				// Misses are uses minus hit ids; with intParam1 2, 10 uses and 9 hit ids give 1
				// miss, which passes.
				isCompleteMission = mission.intParam1 > ( StageScoreManager.Instance.GetPrimaryWeaponUseCount() - StageScoreManager.Instance.GetPrimaryWeaponHitIdCount());
				break;
			case "SecondaryWeaponEvadeLimit":
				isCompleteMission = mission.intParam1 > ( StageScoreManager.Instance.GetSecondaryWeaponUseCount() - StageScoreManager.Instance.GetSecondaryWeaponHitIdCount());
				break;
			case "PullBackLimit":
				isCompleteMission = mission.intParam1 >= StageScoreManager.Instance.GetPullBackCount();
				break;
			case "PullBackMore":
				isCompleteMission = mission.intParam1 <= StageScoreManager.Instance.GetPullBackCount();
				break;
			case "MoveLimit":
				isCompleteMission = mission.intParam1 >= StageScoreManager.Instance.GetMoveDistance();
				break;
			case "MoveMore":
				isCompleteMission = mission.intParam1 <= StageScoreManager.Instance.GetMoveDistance();
				break;
			case "GetItemMore":
				isCompleteMission = mission.intParam1 <= StageScoreManager.Instance.GetItemTotalCount();
				break;
			case "GetSchematic":
				// Passes on holding the schematic alone; neither parameter is used.
				isCompleteMission = StageScoreManager.Instance.HasSchematic ();
				break;
			case "GetSpecialItem":
				isCompleteMission = mission.intParam1 <= StageScoreManager.Instance.GetItemCount( mission.stringParam1);
				break;
			case "ReviveLimit":
				isCompleteMission = mission.intParam1 >= StageScoreManager.Instance.GetReviveCount();
				break;
			case "UseSpecialHelmet":
				// Compares the mission's helmet id with the currently equipped helmet, not with
				// stage statistics.
				isCompleteMission = mission.stringParam1 == Global.Instance.helmetId;
				break;
			case "PoisonLimit":
				isCompleteMission = mission.intParam1 > StageScoreManager.Instance.GetPoisonCount();
				break;
			case "SpiderWebLimit":
				isCompleteMission = mission.intParam1 > StageScoreManager.Instance.GetSpiderWebCount();
				break;
			case "KillDashJetSkiSoldier":
				isCompleteMission = mission.intParam1 <= StageScoreManager.Instance.GetDashJetSkiSoldierKillCount();
				break;
			case "StopShootingPascalLaser":
				isCompleteMission = mission.intParam1 <= StageScoreManager.Instance.GetStopShootingPascalLaserCount();
				break;
			default:
				// An unknown type is logged and leaves isCompleteMission false, so the result is
				// NoClear.
				Debug.LogError("Mission Type is Not Exist : " + mission.missionType);
				break;
		}
		
		// NewClear is only returned; this class does not record the clear in Global.
		if( isCompleteMission)
		{
			return MissionClearType.NewClear;
		}
		else
		{
			return MissionClearType.NoClear;
		}
	}
	
	/// <summary>
	/// Call this when a stage ends and before evaluating finishing-weapon missions, or those checks
	/// read the previous stage's hit.
	/// </summary>
	public void EndStage( HitInfo lastHitInfo)
	{
		m_LastHitInfo = lastHitInfo;
	}
	
	private static Dictionary<string, int> avi;
}
