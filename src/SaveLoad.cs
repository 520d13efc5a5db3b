/// <summary>
/// The player's saved preferences, loaded from PlayerPreferences.dat.
/// </summary>
public static class SaveLoad
{
    private static PlayerPreferences m_PlayerPreferences = new PlayerPreferences();

    private static string FileName
    {
        get { return typeof(PlayerPreferences).Name + ".dat"; }
    }

    public static bool IsSoundOn
    {
        get { return m_PlayerPreferences.isSoundOn; }
    }

    /// <summary>
    /// Without a saved file a new player's defaults are used.
    /// </summary>
    public static void LoadPlayerPreferences()
    {
        if (DataSerialization.IsFileExists(FileName))
        {
            m_PlayerPreferences = DataSerialization.Load<PlayerPreferences>(FileName);
        }
        else
        {
            m_PlayerPreferences = new PlayerPreferences();
        }
    }

    public static string GetCurrentWeapon()
    {
        return m_PlayerPreferences.currentWeapon;
    }

    /// <summary>
    /// A weapon that has no record yet gets a new one with the starting ammo.
    /// </summary>
    public static Weapon GetBoughtWeapon(string weaponTag)
    {
        Weapon weapon = m_PlayerPreferences.boughtWeapons.Find(boughtWeapon => boughtWeapon.weaponTag == weaponTag);
        if (weapon == null)
        {
            weapon = new Weapon { weaponTag = weaponTag };
            m_PlayerPreferences.boughtWeapons.Add(weapon);
        }
        return weapon;
    }
}
