/*
 * A hittable object that fires the harpoon instead of taking damage. Each new non-continuous hit
 * id starts the harpoon, and OnHit always returns false.
 */
using UnityEngine;

public class ZellymaHarpoonTrigger : BaseObject
{
    public ZellymaHarpoonController harpoonController;

    protected override void Awake()
    {
        Init();
    }

    bool CheckHitId(HitInfo info)
    {
        // An id no greater than the last saved one for the same weapon slot counts as already
        // handled, so each bomb fires the harpoon at most once.
        if (info.isPrimaryWeapon)
            return info.hitId <= m_LastPrimaryHitInfo.hitId;
        else
            return info.hitId <= m_LastSecondaryHitInfo.hitId;
    }

    public override bool OnHit(HitInfo info)
    {
        if (info.isContinuous)
            return false;

        if (CheckHitId(info))
            return false;

        // Saving the id before firing makes later contacts from the same hit id fail CheckHitId.
        SaveHitId(info);

        harpoonController.StartFire();
        return false;
    }
}
