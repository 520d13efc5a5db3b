/*
 * Serializable record of player settings and progress, with defaults of 100 cash, sound on, and
 * touchpad sensitivities of 20 and 6.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PlayerPreferences {
    public string currentWeapon;
    public int currentScene;
    public bool isAutoShoot;
    public int cash = 100;
    public List<Weapon> boughtWeapons = new List<Weapon>();
    public bool isSoundOn = true;
    public float touchpadSensitivity = 20;
    public float touchpadAimingSensitivity = 6f;
}
