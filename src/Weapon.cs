/// <summary>
/// The saved record of a bought weapon, kept under the weapon's tag. Initializers are the ammo of
/// a weapon that has no record yet: a full magazine of 30 and 90 in reserve.
/// </summary>
[System.Serializable]
public class Weapon
{
    public string weaponTag;
    public int bulletsInMagazine = 30;
    public int bulletsCount = 90;

    public int BulletsInMagazine
    {
        get { return bulletsInMagazine; }
    }

    public int BulletsCount
    {
        get { return bulletsCount; }
    }
}
