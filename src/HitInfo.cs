/*
 * Carries the data for one hit passed to BaseObject.OnHit. Only the full constructor sets a hit
 * id. The shorter constructors leave hitId at -1, which BaseObject treats as untracked, and leave
 * isPrimaryWeapon true.
 */
using UnityEngine;

public class HitInfo
{
    public int hitId = -1;

    public bool isPrimaryWeapon = true;
    public bool isContinuous;
    public bool isPoison;

    public int damage;
    public Vector3 position;
    public Vector3 direction;

    public string weaponId = string.Empty;
    public float speed;

    public HitInfo(int damage)
    {
        this.damage = damage;
        position = Vector3.zero;
        direction = Vector3.zero;
        speed = 0f;
    }

    public HitInfo(int damage, Vector3 position)
    {
        this.damage = damage;
        this.position = position;
        direction = Vector3.zero;
        speed = 0f;
    }

    public HitInfo(int damage, Vector3 position, Vector3 direction, float speed)
    {
        this.damage = damage;
        this.position = position;
        this.direction = direction;
        this.speed = speed;
    }

    public HitInfo(int damage, Vector3 position, Vector3 direction, float speed, int hitId, string weaponId, bool isContinuous = false, bool isPoison = false)
    {
        this.damage = damage;
        this.position = position;
        this.direction = direction;
        this.speed = speed;
        this.hitId = hitId;
        this.isContinuous = isContinuous;
        this.weaponId = weaponId;
        this.isPoison = isPoison;

        // The weapon class is resolved only for tracked hits. A weapon found in GameData is
        // primary when its weaponType is "Primary". An unknown id counts as primary only for
        // "JetSkiGun" and as secondary otherwise. The class decides which last-id record
        // BaseObject compares against.
        if (hitId != -1)
        {
            if (GameData.Instance.weapons.ContainsKey(weaponId))
            {
                isPrimaryWeapon = GameData.Instance.weapons[weaponId].weaponType == "Primary";
            }
            else
            {
                if(weaponId == "JetSkiGun")
                {
                    isPrimaryWeapon = true;
                }
                else
                {
                    isPrimaryWeapon = false;
                }
            }
        }
    }
}
