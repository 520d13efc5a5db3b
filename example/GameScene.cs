/*
 * Builds one complete scene in code for a scripted run. Build clears the engine, then BuildScene
 * creates, in order, the prefabs, the managers with their UI, the player, the enemies, the car,
 * the helicopter, the maps and the level pieces. The order matters because later steps read fields
 * that earlier ones set: the weapons take playerBullet and enemyBullet, and the mini map takes
 * playerCamera. Private serialized fields of the game's scripts are filled by name through Set.
 * The public fields keep handles so a runner can drive and inspect the built objects.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part: builds the one scene in code with the game's scripts, their serialized
/// fields set as the inspector would. Art is blank: no meshes, clips with a name and a length.
/// The ground is y = 0; the player starts at the origin looking along +z.
/// </summary>
public class GameScene
{
    #region Public Variables

    /// <summary>
    /// Handles to the built objects; each stays null until Build has run BuildScene and its
    /// helpers.
    /// </summary>
    public PlayerBehaviour player;
    public TPSCameraBehaviour playerCamera;
    public InputController inputController;
    public WeaponBehavior rifle, sniper;
    public EnemyBehaviour enemy;
    public AdvancedEnemyBehaviour advancedEnemy;
    public VehicleBehaviour car;
    public HelicopterBehaviour helicopter;
    public MiniMap miniMap;
    public BigMap bigMap;
    public Camera miniMapCamera, bigMapCamera;
    public Icon enemyIcon;
    /// <summary>
    /// playerBullet and enemyBullet are bullet templates made by Bullet; they must exist before
    /// BuildPlayer and BuildEnemies hand them to their weapons.
    /// </summary>
    public GameObject bigMapPanel, wall, ladder, flag, playerBullet, enemyBullet;
    public GameObject refillAmmoScreen, regainHealthScreen, reloadHint, carButton, carControls;
    public Text missionText, timerText;
    public AudioSource radio, victory;

    #endregion

    #region Methods

    /// <summary>
    /// Empties the engine and the ad network, then builds the scene. Its first frame wakes it.
    /// </summary>
    public static GameScene Build()
    {
        Engine.Reset();
        IronSource.Reset();
        // The scene is built on a fresh instance after both resets, and the instance is returned
        // so the caller keeps every handle.
        GameScene scene = new GameScene();
        scene.BuildScene();
        return scene;
    }

    private void BuildScene()
    {
        // prefabs
        GameObject explosion = Prefab("Explosion");
        // The explosion template carries only a particle system with a main duration of 2; both
        // the grenade and the car receive it as their explosionEffect.
        explosion.AddComponent<ParticleSystem>().main.duration = 2;
        GameObject explosionSound = Prefab("ExplosionSound");
        // Sound adds a 3-second clip named Explosion; the returned source is not kept because the
        // template object already holds it.
        Sound(explosionSound, "Explosion", 3);
        playerBullet = Bullet("PlayerBullet");
        enemyBullet = Bullet("EnemyBullet");
        GameObject grenade = Prefab("Grenade");
        // A 4-unit mass with a 0.1 sphere makes the grenade a small physics body.
        grenade.AddComponent<Rigidbody>().mass = 4;
        grenade.AddComponent<SphereCollider>().radius = 0.1f;
        GrenadeBehaviour grenadeBehaviour = grenade.AddComponent<GrenadeBehaviour>();
        grenadeBehaviour.explosionEffect = explosion;
        grenadeBehaviour.explosionSound = explosionSound;
        // The Countdown text is made a child of the grenade template, so it moves with the
        // grenade.
        grenadeBehaviour.text = Make("Countdown", grenade).AddComponent<Text>();

        // managers
        LevelManager levelManager = Make("LevelManager").AddComponent<LevelManager>();
        // Three levels with times of 120, 180 and 240; only the first starts unlocked, which
        // Status reports as unlocked=1.
        levelManager.levelData.levels = new[]
        {
            new Level { isUnlocked = true, missionDescription = "Reach the flag", time = 120 },
            new Level { missionDescription = "Clear the street", time = 180 },
            new Level { missionDescription = "Rescue the surgeon", time = 240 }
        };
        levelManager.currentLevelId = 1;
        GameObject gameManager = Make("GameManager");
        gameManager.tag = "GameManager";
        gameManager.AddComponent<GameManager>();
        GameObject ui = Make("UI");
        UIManager uiManager = ui.AddComponent<UIManager>();
        missionText = Make("MissionText", ui).AddComponent<Text>();
        timerText = Make("TimerText", ui).AddComponent<Text>();
        // These screens start inactive; Status lists a screen only while its activeSelf is true,
        // so a screen shows up there only after the game opens it.
        refillAmmoScreen = Make("RefillAmmoScreen", ui, active: false);
        regainHealthScreen = Make("RegainHealthScreen", ui, active: false);
        uiManager.levelCompletedScreen = Make("LevelCompletedScreen", ui, active: false);
        uiManager.levelFailScreen = Make("LevelFailScreen", ui, active: false);
        // These fields are private to UIManager, so they are set by reflection. Each string must
        // match the declared field name exactly, or Set throws.
        Set(uiManager, "m_CurrentLevelInfo", missionText);
        Set(uiManager, "m_CurrentLevelTimer", timerText);
        Set(uiManager, "m_RefillAmmoScreen", refillAmmoScreen);
        Set(uiManager, "m_RegainHealthScreen", regainHealthScreen);

        GameObject input = Make("InputController");
        input.tag = "InputController";
        inputController = input.AddComponent<InputController>();
        // The hints start hidden; InputController shows them through ShowReloadUI and
        // ShowAvailableCarUI.
        reloadHint = Make("ReloadHint", ui, active: false);
        carButton = Make("CarButton", ui, active: false);
        carControls = Make("CarControls", ui, active: false);
        Set(inputController, "m_ReloadUI", reloadHint);
        Set(inputController, "m_AvailableCarUI", carButton);
        // OnFootControls starts active and CarControls inactive, matching a player on foot;
        // PlayerGetInCar and PlayerGetOutCar swap the two.
        Set(inputController, "m_OnFootControls", Make("OnFootControls", ui));
        Set(inputController, "m_CarControls", carControls);

        SoundManager soundManager = Make("SoundManager").AddComponent<SoundManager>();
        // Both sources start with no clip, because Sound is given a null name; the clips
        // SoundManager plays go in through the Set calls below.
        radio = Sound(Make("Radio", soundManager.gameObject), null, 0);
        victory = Sound(Make("Victory", soundManager.gameObject), null, 0);
        Set(soundManager, "m_RadioAudioSource", radio);
        Set(soundManager, "m_VictoryAudioSource", victory);
        // Field names are passed exactly as SoundManager declares them; the radio gets two clips
        // of 2 and 3 seconds.
        Set(soundManager, "m_VictoyAudio", new AudioClip("Victory", 3));
        Set(soundManager, "m_RadioAudios", new[] { new AudioClip("Radio1", 2), new AudioClip("Radio2", 3) });
        Make("Ads").AddComponent<InitIronSource>();

        // BuildPlayer needs the grenade template and the UI root, BuildEnemies reads enemyBullet,
        // and BuildCar reuses the explosion templates.
        BuildPlayer(ui, grenade);
        BuildEnemies();
        BuildCar(ui, explosion, explosionSound);

        // helicopter, maps and level
        GameObject heli = Make("Helicopter", position: new Vector3(0, 30, 50));
        helicopter = heli.AddComponent<HelicopterBehaviour>();
        helicopter.rotor = Make("Rotor", heli, new Vector3(0, 1, 0));
        // A 600-second rotor clip is started during the build, so it is already playing when the
        // first frame runs.
        helicopter.heliSound = Sound(heli, "Rotor", 600);
        helicopter.heliSound.Play();

        miniMapCamera = Make("MiniMapCamera", position: new Vector3(0, 50, 0)).AddComponent<Camera>();
        miniMap = Make("MiniMap", ui).AddComponent<MiniMap>();
        // playerCamera comes from BuildPlayer above; if the helicopter and map section ran first,
        // this line would throw on a null reference.
        Set(miniMap, "m_PlayerCam", playerCamera.transform);
        Set(miniMap, "m_MapCam", miniMapCamera.transform);
        // The big map camera starts inactive; Status reports it by its name, BigMapCamera, once
        // something activates it.
        bigMapCamera = Make("BigMapCamera", position: new Vector3(0, 100, 0), active: false).AddComponent<Camera>();
        bigMapPanel = Make("BigMap", ui, active: false);
        bigMap = bigMapPanel.AddComponent<BigMap>();
        Set(bigMap, "m_BigMapCamera", bigMapCamera);
        Set(bigMap, "m_MinMapSize", 100f);
        Set(bigMap, "m_MaxMapSize", 20f);
        Set(bigMap, "m_Zoom", 30f);

        // The wall is 30 behind the start. Its box is 3 tall and centred at y = 1.5, so it spans 0
        // to 3 and stands on the ground.
        wall = Make("Wall", position: new Vector3(0, 1.5f, -30));
        wall.AddComponent<BoxCollider>().size = new Vector3(10, 3, 1);
        // The solid ladder box is 4 tall at y = 2, spanning 0 to 4. It faces the start from z = 6,
        // and its thickness of 0.2 covers z 5.9 to 6.1.
        ladder = Make("Ladder", position: new Vector3(-6, 2, 6));
        ladder.tag = "Ladder";
        ladder.AddComponent<BoxCollider>().size = new Vector3(1, 4, 0.2f);
        // The climb trigger sits 0.4 toward the start and is 0.6 deep, so it covers z 5.3 to 5.9,
        // ending at the ladder's face. It is wider, 1.2 against 1, and carries the same Ladder
        // tag.
        GameObject climb = Make("LadderClimb", ladder, new Vector3(0, 0, -0.4f));
        climb.tag = "Ladder";
        BoxCollider climbTrigger = climb.AddComponent<BoxCollider>();
        climbTrigger.size = new Vector3(1.2f, 4, 0.6f);
        climbTrigger.isTrigger = true;
        // The flag is 60 ahead; its 2-unit trigger cube centred at y = 1 spans the ground up to 2.
        flag = Make("Flag", position: new Vector3(0, 1, 60));
        flag.tag = "Flag";
        BoxCollider flagTrigger = flag.AddComponent<BoxCollider>();
        flagTrigger.size = new Vector3(2, 2, 2);
        flagTrigger.isTrigger = true;
    }

    /// <summary>
    /// The rifle is the weapon set in the scene; allWeapons holds the weapons that a saved choice
    /// can switch to, here the scoped sniper rifle.
    /// </summary>
    private void BuildPlayer(GameObject ui, GameObject grenade)
    {
        GameObject body = Make("Player");
        body.tag = "Player";
        // A 0.4 radius with its centre at y = 1 places the capsule above the body's origin on the
        // ground.
        CharacterController controller = body.AddComponent<CharacterController>();
        controller.radius = 0.4f;
        controller.center = new Vector3(0, 1, 0);
        Animator animator = body.AddComponent<Animator>();
        // As in Soldier, PlayerSpeed drives forward root motion and PlayerTurn sideways motion,
        // with larger values (3 and 2) than the enemies use.
        animator.AddRootMotion("PlayerSpeed", new Vector3(0, 0, 3));
        animator.AddRootMotion("PlayerTurn", new Vector3(2, 0, 0));
        animator.AddEvent("StandReload", 1.5f, "FinishedReloading");
        animator.AddEvent("StandGrenade", 0.8f, "GrenadeStartFlying");
        animator.AddEvent("ThrowGrenade", 0.5f, "GrenadeThrown");
        player = body.AddComponent<PlayerBehaviour>();

        // The camera starts 1.6 up and 2 behind the origin, looking along +z like the player.
        GameObject cameraObject = Make("Main Camera", position: new Vector3(0, 1.6f, -2));
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        playerCamera = cameraObject.AddComponent<TPSCameraBehaviour>();
        // CameraTarget is a child of the body at head height, so it follows the player.
        playerCamera.target = Make("CameraTarget", body, new Vector3(0, 1.6f, 0)).transform;
        playerCamera.player = body;
        player.cameraBehaviour = playerCamera;
        // The victory view is 4 ahead of the body and 2 up. It starts inactive, so the player
        // camera is the only active object tagged MainCamera.
        GameObject victoryCamera = Make("VictoryCamera", body, new Vector3(0, 2, 4), false);
        victoryCamera.tag = "MainCamera";
        victoryCamera.AddComponent<Camera>();
        Set(player, "m_VictoryCamera", victoryCamera.transform);

        GameObject spine = Make("Spine", body, new Vector3(0, 1.2f, 0));
        PlayerHandsBahaviour hands = spine.AddComponent<PlayerHandsBahaviour>();
        hands.chest = Make("Chest", spine, new Vector3(0, 0.2f, 0)).transform;
        // AimTarget is a child of the camera, 10 along its forward, so the hands aim wherever the
        // view turns.
        hands.target = Make("AimTarget", cameraObject, new Vector3(0, 0, 10)).transform;

        GameObject hud = Make("HUD", ui);
        // The whole HUD is the one entry in disappearingUI; every HUD element below is its child.
        player.disappearingUI = new[] { hud };
        player.peacefulAim = Make("PeacefulAim", hud).AddComponent<Image>();
        player.enemyAim = Make("EnemyAim", hud).AddComponent<Image>();
        player.playerUICash = Make("CashPopup", hud);
        player.healthBar = Make("HealthBar", hud).AddComponent<Slider>();
        // The health bar starts full at 100 out of 100.
        player.healthBar.maxValue = 100;
        player.healthBar.value = 100;
        player.bulletsCountText = Make("BulletsText", hud).AddComponent<Text>();
        player.clickAmmoText = Make("ClickAmmo", hud, active: false);
        player.ladderUI = Make("LadderHint", hud, active: false);
        // Make would give a plain Transform, so the object is created with a RectTransform for the
        // cast to succeed. It is then placed under the HUD and hidden.
        player.bulletHitDirectionImage = (RectTransform)new GameObject("HitDirection", typeof(RectTransform)).transform;
        player.bulletHitDirectionImage.parent = hud.transform;
        player.bulletHitDirectionImage.gameObject.SetActive(false);

        // Both guns hold 30 rounds with 90 in reserve; the rifle's shootFrequency is 0.1 against
        // the sniper's 1.
        rifle = Weapon("Rifle", hands.chest.gameObject, playerBullet, 30, 90, 0.1f);
        rifle.recoilPitch = new Vector2(-0.5f, -0.2f);
        rifle.recoilYaw = new Vector2(-0.3f, 0.3f);
        sniper = Weapon("Sniper", hands.chest.gameObject, playerBullet, 30, 90, 1);
        sniper.IsScopeAvailable = true;
        sniper.ScopePosition = Make("Scope", sniper.gameObject, new Vector3(0, 0.1f, 0)).transform;
        sniper.ScopeImage = Make("ScopeImage", ui, active: false);
        // The rifle is the gun in hand, while the sniper, in allWeapons, only waits to be switched
        // to.
        player.weapon = rifle.gameObject;
        player.allWeapons = new[] { sniper.gameObject };

        player.grenadePrefab = grenade;
        // grenadeArmParent and grenadePosition are the same transform: a hand 0.3 to the side of
        // the chest and 0.2 forward.
        player.grenadeArmParent = Make("Hand", hands.chest.gameObject, new Vector3(0.3f, 0, 0.2f)).transform;
        player.grenadePosition = player.grenadeArmParent;
        // Each leg gets its own AudioSource, so the body carries four sources in total.
        player.stepSoundLeftLeg = Sound(body, "Step", 0.3f);
        player.stepSoundRightLeg = Sound(body, "Step", 0.3f);
        player.jumpSound = Sound(body, "Jump", 0.5f);
        player.painSound = Sound(body, "Pain", 0.5f);
    }

    /// <summary>
    /// Both enemies stand beyond hearing of a walking player and look away from the start.
    /// </summary>
    private void BuildEnemies()
    {
        GameObject body = Soldier("Enemy", new Vector3(0, 0, 20));
        enemy = body.AddComponent<EnemyBehaviour>();
        // The vision point is an eye child at 1.7 above the body's origin.
        enemy.enemyVisionPosition = new System.Collections.Generic.List<Transform> { Make("Eye", body, new Vector3(0, 1.7f, 0)).transform };
        enemy.bloodEffect = Make("Blood", body, new Vector3(0, 1.5f, 0)).AddComponent<ParticleSystem>();
        // The enemy rifle has 1000 rounds in the magazine, none in reserve and a shootFrequency of
        // 1. It fires enemyBullet, so Bullet must already have run.
        enemy.weapon = Weapon("EnemyRifle", Make("Chest", body, new Vector3(0, 1.2f, 0)), enemyBullet, 1000, 0, 1).gameObject;
        enemy.items = new[] { Item("Helmet", body) };
        // Unlike the player, both legs share one AudioSource.
        enemy.stepSoundLeftLeg = enemy.stepSoundRightLeg = Sound(body, "Step", 0.3f);
        // Only the first enemy's icon is kept; the second Radar result is dropped.
        enemyIcon = Radar(body);

        body = Soldier("AdvancedEnemy", new Vector3(-15, 0, 25));
        // The agent stops 2 units short of its destination.
        NavMeshAgent agent = body.AddComponent<NavMeshAgent>();
        agent.stoppingDistance = 2;
        advancedEnemy = body.AddComponent<AdvancedEnemyBehaviour>();
        advancedEnemy.empty = Make("Heading", body).transform;
        advancedEnemy.enemyVisionPosition = new System.Collections.Generic.List<Transform> { Make("Eye", body, new Vector3(0, 1.7f, 0)).transform };
        advancedEnemy.bloodEffect = Make("Blood", body, new Vector3(0, 1.5f, 0)).AddComponent<ParticleSystem>();
        // Compared with the first enemy, this soldier has a shootFrequency of 2 and an aimTime of
        // 0.5.
        advancedEnemy.weapon = Weapon("EnemyRifle", Make("Chest", body, new Vector3(0, 1.2f, 0)), enemyBullet, 1000, 0, 2).gameObject;
        advancedEnemy.aimTime = 0.5f;
        advancedEnemy.items = new[] { Item("Helmet", body) };
        advancedEnemy.stepSoundLeftLeg = advancedEnemy.stepSoundRightLeg = Sound(body, "Step", 0.3f);
        Radar(body);
    }

    private void BuildCar(GameObject ui, GameObject explosion, GameObject explosionSound)
    {
        // The car stands 2.5 to the side of the start.
        GameObject body = Make("Car", position: new Vector3(2.5f, 0, 0));
        body.tag = "Car";
        body.AddComponent<Rigidbody>().mass = 1000;
        BoxCollider box = body.AddComponent<BoxCollider>();
        // A 1.8-tall box centred at 0.9 spans 0 to 1.8, so the car rests on the ground.
        box.size = new Vector3(2, 1.8f, 4);
        box.center = new Vector3(0, 0.9f, 0);
        body.AddComponent<WheelDrive>();
        // The engine source is added to the body and not kept in a field.
        Sound(body, "Engine", 600);
        car = body.AddComponent<VehicleBehaviour>();
        // The seat is 0.5 up, and the door stand point is 2 to the side, at world x 0.5, between
        // the car and the player's start.
        car.playerSit = Make("Seat", body, new Vector3(0, 0.5f, 0)).transform;
        car.playerStand = Make("Door", body, new Vector3(-2, 0, 0)).transform;
        car.explosionEffect = explosion;
        car.explosionSound = explosionSound;
        car.flameEffect = Make("Flames", body).AddComponent<ParticleSystem>();
        GameObject carHud = Make("CarHUD", ui);
        car.sliderXP = Make("CarXP", carHud).AddComponent<Slider>();
        // Only the maximum is set, so the XP value starts at the slider's default; Status prints
        // it as carXP.
        car.sliderXP.maxValue = 100;
        car.textXp = Make("CarXPText", carHud).AddComponent<Text>();
        car.allUIGameObjects = new[] { carHud };
    }

    #endregion

    #region Helpers

    /// <summary>
    /// The parent is attached before localPosition is set, so position is relative to the parent,
    /// or to the world when there is none. For example, Eye at (0, 1.7, 0) under a body at (0, 0,
    /// 20) lands at (0, 1.7, 20). Active state is set last.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, Vector3 position = default, bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        if (parent != null)
        {
            gameObject.transform.parent = parent.transform;
        }
        gameObject.transform.localPosition = position;
        gameObject.SetActive(active);
        return gameObject;
    }

    private static GameObject Prefab(string name)
    {
        // The template is an ordinary top-level object before Engine.MarkPrefab receives it.
        GameObject prefab = Make(name);
        Engine.MarkPrefab(prefab);
        return prefab;
    }

    /// <summary>
    /// The name doubles as the tag, for example PlayerBullet. The 0.1 trigger sphere makes hits
    /// register as trigger contacts, and BulletBehaviour keeps its default damage and speed.
    /// </summary>
    private static GameObject Bullet(string tag)
    {
        GameObject bullet = Prefab(tag);
        bullet.tag = tag;
        SphereCollider sphere = bullet.AddComponent<SphereCollider>();
        sphere.radius = 0.1f;
        sphere.isTrigger = true;
        bullet.AddComponent<BulletBehaviour>();
        return bullet;
    }

    /// <summary>
    /// Each call adds a new source, so one object can hold several. A null clip name leaves the
    /// clip empty; length is the clip's length.
    /// </summary>
    private static AudioSource Sound(GameObject owner, string clip, float length)
    {
        AudioSource source = owner.AddComponent<AudioSource>();
        source.clip = clip == null ? null : new AudioClip(clip, length);
        return source;
    }

    /// <summary>
    /// The tag equals the name. The gun sits at (0.2, 0.1, 0.5) from its holder, with the muzzle
    /// 0.3 further forward. bulletsInMag and availableBulletsCount both start at magazine, and
    /// reserve goes to bulletsAmount.
    /// </summary>
    private static WeaponBehavior Weapon(string tag, GameObject holder, GameObject bullet, int magazine, int reserve, float frequency)
    {
        GameObject gun = Make(tag, holder, new Vector3(0.2f, 0.1f, 0.5f));
        gun.tag = tag;
        WeaponBehavior weapon = gun.AddComponent<WeaponBehavior>();
        weapon.bulletPrefab = bullet;
        weapon.bulletPosition = Make("Muzzle", gun, new Vector3(0, 0, 0.3f)).transform;
        weapon.bulletLifeTime = 2;
        weapon.bulletsInMag = weapon.availableBulletsCount = magazine;
        weapon.bulletsAmount = reserve;
        weapon.shootFrequency = frequency;
        weapon.fireSound = Sound(gun, "Shot", 0.2f);
        weapon.idleSound = Sound(gun, "Click", 0.1f);
        weapon.fireParticleSystem = Make("Flash", gun).AddComponent<ParticleSystem>();
        return weapon;
    }

    /// <summary>
    /// A soldier's body looking along +z: controller and trigger capsule of the same size, and
    /// root motion for EnemySpeed forward and EnemyTurn sideways.
    /// </summary>
    private static GameObject Soldier(string name, Vector3 position)
    {
        // The controller and the capsule share a centre at y = 1, so both shapes cover the same
        // body.
        GameObject body = Make(name, position: position);
        body.tag = "Enemy";
        body.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        body.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        Animator animator = body.AddComponent<Animator>();
        animator.AddRootMotion("EnemySpeed", new Vector3(0, 0, 2));
        animator.AddRootMotion("EnemyTurn", new Vector3(1.5f, 0, 0));
        return body;
    }

    private static Transform Item(string name, GameObject owner)
    {
        // The item sits 1.9 above its owner, at head height, and is kinematic so physics does not
        // move it.
        GameObject item = Make(name, owner, new Vector3(0, 1.9f, 0));
        item.AddComponent<Rigidbody>().isKinematic = true;
        return item.transform;
    }

    private static Icon Radar(GameObject owner)
    {
        // The icon floats 20 above its owner, below the 50-high mini map camera. The
        // RadarableObject gets the icon's object so DestroyRadarObject can remove it.
        Icon icon = Make("Icon", owner, new Vector3(0, 20, 0)).AddComponent<Icon>();
        Set(owner.AddComponent<RadarableObject>(), "m_Icon", icon.gameObject);
        return icon;
    }

    /// <summary>
    /// Sets a serialized field as the inspector does, private ones included.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        // GetField searches the runtime type, including private members, but not private fields
        // declared in base classes. An unknown name returns null, and the SetValue call then
        // throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static T Get<T>(object target, string field)
    {
        // The unboxing cast needs T to be the field's exact type; Status uses it to read the
        // private isAlive flag as a bool.
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    #endregion
}
