using UnityEngine;

/// <summary>
/// Missile that climbs straight for the launch height, then homes on its target for a limited time
/// and explodes on arrival or when its lifetime runs out.
/// </summary>
public class ChimeraMissile : Missile
{
    public float arrivedRange = 0.3f;
    public float maxLifeTime = 10f;
    private float m_RemainLifeTime;
    // 초기화.
    protected override void PostInit(float heightDistance)
    {
        // 현재높이와 이동해야할 높이를 셋팅.
        m_HeightDistance = heightDistance;
        // 수명 초기화.
        m_RemainLifeTime = maxLifeTime;
    }

    protected override void Update()
    {
        // 폭파했으면 함수 강제 종료.
        if (m_DidExplosion) { return; }
        // 매프레임 로컬 y 방향으로 전진함
        this.transform.Translate(0, m_Speed * Time.deltaTime, 0f);
        // 이동 높이가 0보다 작다면 이하의 이벤트를 수행.
        if (m_HeightDistance <= 0f)
        {
            // 추적하는 시간이 추적해야하는 시간보다 작으면(시간이 지나면 추적 끊김)
            if (m_FollowingTime < followingTime)
            {
                // 프레임 경과 시간만큼 증가.
                m_FollowingTime += Time.deltaTime;
                // 추적.
                targetPosition = m_TargetTransform.position;
            }
            // 수명을 빼줌.
            m_RemainLifeTime -= Time.deltaTime;
            // 목표 지점과 현재 지점을 계산해서 정해진 거리 이내에 있다면 폭발.
            if (Utils.IsArrived(this.transform.position, targetPosition, arrivedRange) || m_RemainLifeTime < 0f)
            {
                // 폭발 시작.
                StartExplosion();
                return;
            }
            // 회전 관련 코드.
            // 회전 할 수 있는 시간을 구함. 프레임 경과 시간에 회전 스피드를 곱해줌.
            m_RotateElapsedTime += Time.deltaTime * m_RotationSpeed;
            // 추적 타겟의 월드 좌표에서 현재 자신의 월드좌표를 뺀 것을 노멀라이즈를 했을 때 조준해야 할 방향을 조준하게 함.
            m_NewRotation = Quaternion.LookRotation(transform.position - targetPosition, Vector3.forward);
            // x방향(정면) 회전 잠금
            m_NewRotation.x = 0f;
            // y방향(수직) 회전 잠금
            m_NewRotation.y = 0f;
            // 현재 각도에서 계산한 조준 각도 사이를 이동함.
            transform.rotation = Quaternion.Slerp(transform.rotation, m_NewRotation, m_RotateElapsedTime);
        }
        else
        {
            // 이동해야 하는 높이를 뺌.
            m_HeightDistance -= m_Speed * Time.deltaTime;
        }
    }
}
