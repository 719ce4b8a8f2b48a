// Does Unity's part for the game's scripts on the engine stand-in (stubs/UnityEngine): it builds
// each scene in code when SceneManager loads it, with the objects the scripts find by name or tag
// and the fields they read, and the prefabs they instantiate. Engine scenes are not files here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.VFX;
using Object = UnityEngine.Object;

/// <summary>
/// Holds everything the builders share: the prefab table, the hidden root the prefabs hang from,
/// and the frame timing used by the input helpers. Start must run before the other public methods.
/// It resets the engine, registers the scene hook and fills the prefab table, and each scene is
/// built only when SceneManager reports it loaded.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// One engine step in seconds, so Run turns a duration into a step count: for example 0.1 s is
    /// 0.1 / (1/60) = 6 steps.
    /// </summary>
    public const float FrameTime = 1f / 60f;
    /// <summary>
    /// Prefab names map to their objects, and later builders look them up by name, so the build
    /// order matters. A lookup of a name not yet built throws, and a second Prefab call with the
    /// same name replaces the entry.
    /// </summary>
    public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    /// <summary>
    /// Parent of every prefab. BuildPrefabs sets it inactive and keeps it across scene loads, so
    /// the templates stay out of play while the levels copy them.
    /// </summary>
    static GameObject prefabRoot;

    // A fresh start of the game: engine, State, build list and prefabs; the title loads on the first frame.
    public static void Start()
    {
        Engine.Reset();
        // State's and NotificationController's static fields are set again here, so a second Start
        // does not carry over values from the previous run.
        Rerun(typeof(State));
        Rerun(typeof(NotificationController));
        // The map assets give both the scene names after the title and hub and the first-map
        // checks in BuildLevel, so their load order decides which map counts as maps[0].
        MapType[] maps = Resources.LoadAll<MapType>("Maps");
        // Build index 0 is the title, 1 is the hub and 2 onward are the map scenes in asset order,
        // which is why the hook below tells boot from level by index 0 alone.
        SceneManager.SetBuildList(new[] { "studio_title", "map_hub" }.Concat(maps.Select(m => m.mapSceneName)).ToArray());
        // Each Start adds this handler. Every scene other than index 0, the hub included, goes
        // through BuildLevel, which then branches on the name.
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.buildIndex == 0) BuildBoot(); else BuildLevel(scene.name); };
        // Must come before the load, because BuildBoot reads prefabs["Store UI"] and BuildLevel
        // reads many other entries.
        BuildPrefabs();
        SceneManager.LoadScene(0);
    }

    // Runs a static class's field initialisers again; reflection's TypeInitializer.Invoke runs them only once.
    static void Rerun(Type type)
    {
        // The dynamic method belongs to the type's own module and skips visibility checks, so it
        // may call the type's static constructor directly. The type must have one, because
        // TypeInitializer is null otherwise.
        var method = new DynamicMethod("Rerun", null, Type.EmptyTypes, type.Module, true);
        ILGenerator il = method.GetILGenerator();
        // Calling the static constructor as an ordinary method runs its body again, resetting
        // every static field it assigns.
        il.Emit(OpCodes.Call, type.TypeInitializer);
        il.Emit(OpCodes.Ret);
        method.Invoke(null, null);
    }

    // Runs the frame loop at 60 steps a second.
    public static void Run(float seconds)
    {
        // The step count is rounded, and every step is exactly FrameTime long. For example 0.45 s
        // gives 27 steps and 0.8 s gives 48. A duration under half a frame, or a negative one,
        // runs no steps.
        for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--) Engine.Step(FrameTime);
    }

    // Presses a pad button, held for a tenth of a second unless told, then lets go for another.
    public static void Press(string button, float seconds = 0.1f)
    {
        // The button stays down for the given time, which defaults to 6 frames.
        Input.SetButton(button, true);
        Run(seconds);
        // The released tenth of a second matters: without it, two Press calls in a row would show
        // no frame with the button up between them.
        Input.SetButton(button, false);
        Run(0.1f);
    }

    // Holds an axis (a stick, trigger or D-pad) for a while, then lets go for a tenth of a second.
    public static void Hold(string axis, float value, float seconds)
    {
        // The axis holds a constant value for the whole duration. For example Hold("Horizontal 1",
        // 1, 1) gives 60 steps at full right.
        Input.SetAxis(axis, value);
        Run(seconds);
        // The axis returns to 0, not to any value it had before the call, followed by 6 released
        // frames.
        Input.SetAxis(axis, 0);
        Run(0.1f);
    }

    #region Building blocks
    /// <summary>
    /// The parent is set without keeping world position, so the position given is relative to the
    /// parent, or to the scene origin when the parent is null. The tag is applied at creation.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 position = default, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = position;
        return g;
    }

    /// <summary>
    /// prefabRoot must already exist, which BuildPrefabs ensures by creating it first. The object
    /// is both returned and stored under its name.
    /// </summary>
    static GameObject Prefab(string name, string tag = "Untagged") => prefabs[name] = Make(name, prefabRoot.transform, default, tag);

    /// <summary>
    /// Marks the object to survive scene loads and returns it, so it can wrap a Make call inline.
    /// </summary>
    static GameObject Keep(GameObject g)
    {
        Object.DontDestroyOnLoad(g);
        return g;
    }

    /// <summary>
    /// Adds a new collider on every call, so one object can carry several. The Ramrod, for example,
    /// gets a solid box and a larger trigger box.
    /// </summary>
    static BoxCollider Box(GameObject g, Vector3 size, bool trigger = false)
    {
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// A bare named asset of the given kind, used wherever a script needs a material, sprite,
    /// texture or sound to exist but its content does not matter.
    /// </summary>
    static T Blank<T>(string name) where T : Object, new() => new T { name = name };

    // Sets a field the way a scene file does, private serialized ones included.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    // Gives every empty serialized field of a UI, object, art or sound type a part of its own: a
    // child object (with that component), or a blank placeholder. Arrays get four unless told.
    static T Wire<T>(T component, params (string field, int length)[] lengths) where T : Component
    {
        // Only fields declared on the component's own class are visited, not inherited ones.
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            // An array field is judged by its element type, so a Sprite[] counts as art just as a
            // Sprite does.
            Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            // Art types get a bare placeholder object. Part types get a child GameObject, with the
            // component added unless the field wants the GameObject itself.
            bool art = type == typeof(Sprite) || type == typeof(Material) || type == typeof(Texture) || type == typeof(AudioClip);
            bool part = type == typeof(GameObject) || typeof(Graphic).IsAssignableFrom(type) || type == typeof(Slider)
                || typeof(Renderer).IsAssignableFrom(type) || type == typeof(Animation);
            // Fields that are neither public nor marked SerializeField are skipped, as are all
            // other types. Private runtime state and numeric settings are therefore never touched.
            if (!(art || part) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
            object value = f.GetValue(component);
            // A single field is filled only when it is null, so anything assigned with Set or
            // directly before Wire is kept.
            if (!f.FieldType.IsArray)
            {
                if (value == null) f.SetValue(component, Part(component, type, f.Name, art));
                continue;
            }
            // An array is kept when it already has elements. A null or empty one is rebuilt.
            if (value != null && ((Array)value).Length > 0) continue;
            // A field not listed in lengths yields the default tuple with length 0, which, like an
            // explicit 0, becomes 4 below. For example ("buttons", 2) gives the pause menu two
            // buttons, and every other array gets four.
            int length = lengths.FirstOrDefault(l => l.field == f.Name).length;
            Array array = Array.CreateInstance(type, length == 0 ? 4 : length);
            // Each element is its own object, named after the field and its index, for example
            // "text_upgrade_options 0" through "text_upgrade_options 4".
            for (int i = 0; i < array.Length; i++) array.SetValue(Part(component, type, f.Name + " " + i, art), i);
            f.SetValue(component, array);
        }
        return component;
    }

    /// <summary>
    /// Art is created through its parameterless constructor and given the name. For a part, a child
    /// named after the field is made under the owner, and a renderer also gets its own blank
    /// material of the same name.
    /// </summary>
    static object Part(Component owner, Type type, string name, bool art)
    {
        if (art)
        {
            var placeholder = (Object)Activator.CreateInstance(type);
            placeholder.name = name;
            return placeholder;
        }
        GameObject child = Make(name, owner.transform);
        if (type == typeof(GameObject)) return child;
        Component c = child.AddComponent(type);
        if (c is Renderer renderer) renderer.material = Blank<Material>(name);
        return c;
    }

    /// <summary>
    /// When an event function is given, it fires at the clip's last moment with the optional
    /// string. For example, the store popup-close clip calls
    /// AnimationPurchasePopupClose("weapon_select") at 0.2 s.
    /// </summary>
    static AnimationClip Clip(string name, float length, string eventFunction = null, string parameter = null)
    {
        var clip = new AnimationClip { name = name, length = length };
        if (eventFunction != null) clip.AddEvent(new AnimationEvent { time = length, functionName = eventFunction, stringParameter = parameter });
        return clip;
    }

    /// <summary>
    /// Each clip is registered under its own name, so scripts can play it by that name, and the
    /// first clip becomes the default. With no clips the default is null.
    /// </summary>
    static Animation Animate(GameObject g, params AnimationClip[] clips)
    {
        Animation animation = g.AddComponent<Animation>();
        foreach (AnimationClip clip in clips) animation.AddClip(clip, clip.name);
        // Returns the Animation so callers can chain settings such as playAutomatically.
        animation.clip = clips.FirstOrDefault();
        return animation;
    }
    #endregion

    #region Prefabs
    /// <summary>
    /// Loads a weapon asset from the Weapons folder. BuildPrefabs and BuildEnemies assign prefab
    /// references onto the returned assets.
    /// </summary>
    static WeaponType Weapon(string file) => Resources.Load<WeaponType>("Weapons/" + file);

    static void BuildPrefabs()
    {
        // The table is emptied first, so a repeated Start does not keep entries pointing at the
        // previous run's objects.
        prefabs.Clear();
        prefabRoot = Keep(new GameObject("Prefabs"));
        // Made inactive before any prefab is parented to it.
        prefabRoot.SetActive(false);

        Prefab("Blood Splatter");
        Prefab("Ground Crack");
        GameObject launch = Prefab("Launch Sequence");
        // The three-second clip ends by calling AnimationEnd.
        Animate(launch, Clip("Launch Sequence", 3, "AnimationEnd"));
        launch.AddComponent<script_launchSequence>();
        Prefab("Goo Puddle");
        Prefab("Grenade Indicator");
        Prefab("Tries Remaining 1");
        Prefab("Tries Remaining 2");

        GameObject cash = Prefab("Cash");
        var cashMoney = cash.AddComponent<script_cashMoney>();
        // The renderer is set first so that Wire, which fills only empty fields, leaves it and
        // fills the rest.
        Set(cashMoney, "render", cash.AddComponent<SpriteRenderer>());
        Wire(cashMoney);

        // Must precede every prefab that reads prefabs["Explosion"], prefabs["Cluster Explosion"]
        // or prefabs["Enemy Explosion"]. The size becomes the edge length of the damage trigger
        // cube.
        Explosion("Explosion", "Player Explosion", 2f);
        Explosion("Tiny Explosion", "Player Explosion", 1f);
        Explosion("Cluster Explosion", "Player Explosion", 3f);
        Explosion("Enemy Explosion", "Enemy Explosion", 2f);
        Weapon("20_cluster_cannon").explosionObject = new[] { prefabs["Cluster Explosion"] };

        // The five listed bullet assets get one-sprite prefabs, and the electric bullet gets two
        // sprite children.
        foreach (string type in new[] { "standard", "heavy", "pellet", "fade", "multi" })
            Resources.Load<BulletType>("Bullets/bullet_" + type).bulletObject = Bullet("Bullet " + type, 1);
        Resources.Load<BulletType>("Bullets/bullet_electric").bulletObject = Bullet("Bullet electric", 2);
        Weapon("16_goo_lobber").objectToSpawnWhenHitsGround = prefabs["Goo Puddle"];

        GameObject bolt = Prefab("Electric Bolt");
        Make("Bolt", bolt.transform).AddComponent<SpriteRenderer>().material = Blank<Material>("bolt");
        bolt.AddComponent<script_electricBoltConnector>();
        Weapon("18_tesla_coil").electrickShockObject = bolt;

        // The mine is a regular bullet prefab with a trigger box and a mine script added, so it
        // carries script_bullet and script_mine together.
        GameObject mine = Bullet("Mine", 1);
        Box(mine, new Vector3(0.5f, 1, 0.5f), true);
        mine.AddComponent<script_mine>().damage = 6;
        // The explosion reference is private, so it goes through Set.
        Set(mine.GetComponent<script_mine>(), "explosionObject", prefabs["Explosion"]);
        Resources.Load<BulletType>("Bullets/bullet_mine").bulletObject = mine;

        // Built like the mine, but the spike trap also has a Spikes child passed in as its
        // spikeObject.
        GameObject spikes = Bullet("Spike Trap", 1);
        Box(spikes, new Vector3(1, 1, 1), true);
        var spikeTrap = spikes.AddComponent<script_bullet_spikeTrap>();
        Set(spikeTrap, "spikeObject", Make("Spikes", spikes.transform));
        Set(spikeTrap, "damage", 3f);
        Resources.Load<BulletType>("Bullets/bullet_spikeTrap").bulletObject = spikes;

        // The rocket is a plain prefab, not a Bullet. It exists only for the airstrike below,
        // which is handed it as rocketObject.
        GameObject rocket = Prefab("Rocket");
        var rocketScript = rocket.AddComponent<script_bullet_rocket>();
        // self points at the prefab object itself.
        rocketScript.self = rocket;
        rocketScript.damage = 5;
        rocketScript.startY = 8;
        rocketScript.rocketSpeed = 16;
        rocketScript.explosionObject = prefabs["Explosion"];
        GameObject airstrike = Bullet("Airstrike", 1);
        var strike = airstrike.AddComponent<script_bullet_airstrike>();
        strike.rocketObject = rocket;
        strike.rocketCount = 4;
        strike.positionRange = 2;
        strike.rocketWaitTimeRange = 1;
        strike.timeAlive = 3;
        Resources.Load<BulletType>("Bullets/bullet_airstrike").bulletObject = airstrike;

        // Three loose rigidbody pieces, spaced 0.1 apart along x and raised 0.25. EnemyType lists
        // this prefab twice as the death object for every enemy.
        GameObject deathObject = Prefab("Death Object");
        deathObject.AddComponent<script_deathObject>();
        for (int i = 0; i < 3; i++) Make("Piece " + i, deathObject.transform, new Vector3(i * 0.1f, 0.25f, 0)).AddComponent<Rigidbody>();

        // Runs after the shared prefabs above exist. The enemies need Death Object, Cash, Blood
        // Splatter and the explosions, and the hazards need Ground Crack and Explosion.
        BuildPlayer();
        BuildStoreUi();
        BuildEnemies();
        BuildHazards();
    }

    /// <summary>
    /// The root carries the explosion script. Its Damage child carries the tag, the trigger cube
    /// and the damage script, so tags such as "Player Explosion" and "Enemy Explosion" sit on the
    /// child, not on the root.
    /// </summary>
    static GameObject Explosion(string name, string tag, float size)
    {
        GameObject explosion = Prefab(name);
        explosion.AddComponent<script_explosion>();
        GameObject damage = Make("Damage", explosion.transform, default, tag);
        Box(damage, Vector3.one * size, true);
        damage.AddComponent<script_explosionDamageEnemy>();
        return explosion;
    }

    /// <summary>
    /// Each sprite child gets its own blank material named after the bullet.
    /// </summary>
    static GameObject Bullet(string name, int sprites)
    {
        GameObject bullet = Prefab(name);
        bullet.AddComponent<script_bullet>();
        for (int i = 0; i < sprites; i++) Make("Sprite " + i, bullet.transform).AddComponent<SpriteRenderer>().material = Blank<Material>(name);
        return bullet;
    }

    /// <summary>
    /// The root is tagged Player and has a 0.5-wide trigger box. A child tagged "Player Rigidbody"
    /// has a slightly narrower solid box (0.4). Weapon, laser and bullet spawn point hang under Aim
    /// so they turn with it, and the spawn point sits 0.2 further forward than the weapon.
    /// </summary>
    static void BuildPlayer()
    {
        GameObject player = Prefab("Player", "Player");
        Box(player, new Vector3(0.5f, 1, 0.5f), true);
        Box(Make("Player Rigidbody", player.transform, default, "Player Rigidbody"), new Vector3(0.4f, 1, 0.4f));
        GameObject aim = Make("Aim", player.transform);
        GameObject sprite = Make("Sprite", player.transform);
        sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<script_unhideShadow>();
        GameObject weapon = Make("Weapon", aim.transform, new Vector3(0, 0.25f, 0.3f));
        weapon.AddComponent<SpriteRenderer>();
        GameObject marker = Make("Marker", player.transform);
        marker.AddComponent<MeshRenderer>().material = Blank<Material>("marker");
        GameObject laser = Make("Laser Sight", aim.transform);
        laser.AddComponent<MeshRenderer>().material = Blank<Material>("laser");

        var controller = player.AddComponent<script_playerController>();
        controller.playerObject = aim;
        controller.playerSprite = sprite;
        // The Animator is added to the sprite child, not to the root.
        controller.playerAnimator = sprite.AddComponent<Animator>();
        controller.playerWeapon = weapon;
        controller.playerReloadingSprite = Make("Reloading", player.transform).AddComponent<SpriteRenderer>();
        controller.playerReadyObject = Make("Ready", player.transform);
        controller.playerMarkerObject = marker;
        controller.bulletSpawnPoint = Make("Bullet Spawn Point", aim.transform, new Vector3(0, 0.25f, 0.5f));
        controller.bloodSplatter = prefabs["Blood Splatter"];
        controller.dash_knockback = 8;
        controller.dash_timeBetweenDash = 1;
        // The costume renderer and the laser sight are private fields, set by reflection.
        Set(controller, "playerCostumeSpriteRenderer", Make("Costume", player.transform).AddComponent<SpriteRenderer>());
        Set(controller, "laserSightObject", laser);
    }

    /// <summary>
    /// Builds one display for each of player IDs 0 to 3 under one Store UI prefab. The scripts
    /// chain the clips through end events: the weapon and category moves return to
    /// AnimationWeaponSelectIdle, and the popup open goes to AnimationPurchasePopupIdle.
    /// </summary>
    static void BuildStoreUi()
    {
        GameObject storeUi = Prefab("Store UI");
        for (int i = 0; i < 4; i++)
        {
            GameObject display = Make("Store Player " + (i + 1), storeUi.transform);
            Animate(display,
                Clip("animation_store_idle_weapon_select", 0.5f),
                Clip("animation_store_next_weapon", 0.2f, "AnimationWeaponSelectIdle"),
                Clip("animation_store_previous_weapon", 0.2f, "AnimationWeaponSelectIdle"),
                Clip("animation_store_next_category", 0.2f, "AnimationWeaponSelectIdle"),
                Clip("animation_store_previous_category", 0.2f, "AnimationWeaponSelectIdle"),
                Clip("animation_store_purchase_popup_open", 0.2f, "AnimationPurchasePopupIdle"),
                Clip("animation_store_purchase_popup_idle", 0.5f),
                Clip("animation_store_purchase_popup_close", 0.2f, "AnimationPurchasePopupClose", "weapon_select"),
                Clip("animation_store_purchase_weapon", 0.5f, "AnimationPurchasePopupClose", "weapon_select"),
                Clip("animation_store_purchase_upgrade", 0.3f)).playAutomatically = false;
            // The animations are added before the store script, so its Animation is already on the
            // object.
            var store = display.AddComponent<script_storeDisplay>();
            store.playerID = i;
            // Set before Wire, so the purchased-weapon Animation survives, while Wire fills the
            // remaining UI fields.
            Set(store, "anim_weapon_purchased", Animate(Make("Weapon Purchased", display.transform),
                Clip("animation_store_weapon_purchased", 0.3f), Clip("animation_store_weapon_purchased_idle", 0.3f),
                Clip("animation_store_weapon_purchased_close", 0.3f)));
            // The purchase bar image and slider arrays get two entries and the upgrade text five.
            // Every other empty array gets four.
            Wire(store, ("img_purchase_bar_slider", 2), ("slider_purchase_bar", 2), ("text_upgrade_options", 5));
        }
    }

    /// <summary>
    /// Arguments after the name, in order: behavior, health, speed and attack distance. Every type
    /// then gets the same base stats, including a 100 cash chance and two cash drops. The type gets
    /// two sprite materials and two Death Object references, so the Death Object prefab must exist
    /// first.
    /// </summary>
    static EnemyType EnemyType(string name, int behavior, float health, float speed, float distanceBeforeAttack)
    {
        var type = ScriptableObject.CreateInstance<EnemyType>();
        type.name = name;
        type.behavior = behavior;
        type.health = health;
        type.speed = speed;
        type.distanceBeforeAttack = distanceBeforeAttack;
        type.experience = 10;
        type.damage = 2;
        type.knockback = 2;
        type.aiUpdateSpeed = 0.2f;
        type.attackSpeed = 1;
        type.cashChance = 100;
        type.cashNumberToSpawn = 2;
        type.spriteMat = new[] { Blank<Material>(name + " a"), Blank<Material>(name + " b") };
        type.hitSpriteMat = Blank<Material>(name + " hit");
        type.deathObject = new[] { prefabs["Death Object"], prefabs["Death Object"] };
        return type;
    }

    /// <summary>
    /// The root is tagged Enemy and has a solid half-unit box, a NavMeshAgent and a Rigidbody. The
    /// stun indicator, status particles and makeover parts start inactive or disabled, and the cash
    /// prefab is read from the table, so Cash must exist first.
    /// </summary>
    static GameObject Enemy(string name, EnemyType type)
    {
        GameObject root = Prefab(name, "Enemy");
        Box(root, new Vector3(0.5f, 0.5f, 0.5f));
        root.AddComponent<NavMeshAgent>();
        root.AddComponent<Rigidbody>();
        GameObject sprite = Make("Sprite", root.transform);
        sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<Animator>();

        GameObject stunned = Make("Stunned", root.transform);
        stunned.SetActive(false);
        var stars = stunned.AddComponent<script_stunnedObject>();
        stars.parent = root;
        stars.parentYOffset = 1;
        stars.spinSpeed = 180;
        stars.ring = Make("Ring", stunned.transform);
        // The two stars pair by index with the two speeds below, one turning each way.
        stars.stars = new[] { Make("Star 1", stunned.transform), Make("Star 2", stunned.transform) };
        stars.starSpeed = new[] { 90f, -120f };

        var enemy = root.AddComponent<script_enemy>();
        enemy.parent = root;
        enemy.spriteRenderer = sprite;
        enemy.bloodSplatter = prefabs["Blood Splatter"];
        enemy.spriteYOffset = 0.5f;
        enemy.enemyType = type;
        enemy.stunnedObject = stunned;
        Set(enemy, "cashObject", prefabs["Cash"]);
        foreach (string particle in new[] { "particle_onFire", "particle_onIce", "particle_onAcid" })
        {
            VisualEffect effect = Make(particle, root.transform).AddComponent<VisualEffect>();
            effect.enabled = false;
            // Each particle effect is stored in the enemy's private field of the same name.
            Set(enemy, particle, effect);
        }
        foreach (string look in new[] { "sprite_makeoverLips", "sprite_haircut" })
        {
            GameObject part = Make(look, root.transform);
            part.SetActive(false);
            Set(enemy, look, part);
        }
        return root;
    }

    static void BuildEnemies()
    {
        // For example, the Grunt is behavior 0 with 3 health, speed 2.5 and an attack distance of
        // 0.8.
        Enemy("Melee Enemy", EnemyType("Grunt", 0, 3, 2.5f, 0.8f));
        EnemyType blaster = EnemyType("Blaster", 1, 2, 3, 1.5f);
        blaster.blaster_timeBeforeExplode = 1;
        blaster.blaster_hitRange = 2;
        blaster.blaster_explosionObject = prefabs["Enemy Explosion"];
        Enemy("Blaster Enemy", blaster);
        Enemy("Dumdum Enemy", EnemyType("Dumdum", 2, 2, 3, 0.6f));
        EnemyType charger = EnemyType("Charger", 3, 6, 2, 1);
        charger.charger_chargeSpeed = 10;
        charger.charger_chargeCooldownTime = 1;
        charger.charger_stunTime = 1.5f;
        charger.charger_maxChargeTime = 1;
        Enemy("Charger Enemy", charger);
        EnemyType gunner = EnemyType("Gunner", 4, 4, 2, 4);
        gunner.gunner_timeBetweenShots = 1;
        gunner.gunner_bulletSpeed = 8;
        gunner.gunner_range = 6;
        // The gunner fires using the same peashooter asset that players can buy.
        gunner.gunner_weaponEquipped = Weapon("01_peashooter");
        Enemy("Gunner Enemy", gunner);

        // Boss side items: a grenade with a small trigger, and a spawner. The spawner's type,
        // minimum and maximum arrays pair by index, here one entry each (Melee Enemy, 1, 3) with a
        // cap of 10.
        GameObject grenade = Prefab("Boss Grenade");
        Box(grenade, Vector3.one * 0.3f, true);
        var grenadeScript = grenade.AddComponent<script_bossItem_grenade>();
        Set(grenadeScript, "explosionObject", prefabs["Enemy Explosion"]);
        Set(grenadeScript, "groundIndicatorReference", prefabs["Grenade Indicator"]);
        GameObject spawner = Prefab("Boss Enemy Spawner");
        var spawnerScript = spawner.AddComponent<script_bossItem_enemySpawner>();
        Set(spawnerScript, "enemyTypes", new[] { prefabs["Melee Enemy"] });
        Set(spawnerScript, "minCount", new[] { 1 });
        Set(spawnerScript, "maxCount", new[] { 3 });
        Set(spawnerScript, "maxEnemyCount", 10);

        // Overseer: behavior 10, health 60, with 500 experience and 10 cash drops replacing the
        // defaults.
        EnemyType boss = EnemyType("Overseer", 10, 60, 1.5f, 2);
        boss.experience = 500;
        boss.cashNumberToSpawn = 10;
        boss.bossNewPhaseSound = Blank<AudioClip>("boss phase");
        // Three phases, each with more shots and more side items than the last. The first has no
        // side items, and only the last sweeps.
        boss.bossPhases = new[]
        {
            BossPhase("BossSingleShot", Weapon("01_peashooter"), 1, false, new GameObject[0], new Color(1, 1, 0)),
            BossPhase("BossRapidFire", Weapon("10_buzz_smg"), 5, false, new[] { grenade }, new Color(1, 0.5f, 0)),
            BossPhase("BossRapidFire", Weapon("06_scattergun"), 8, true, new[] { grenade, spawner }, new Color(1, 0, 0)),
        };
        Enemy("Boss", boss);

        // Two cutscene prefabs that differ only in name and the function their 3 s clip calls at
        // its end. Their camera and canvas start disabled.
        foreach (var (name, end) in new[] { ("Boss Intro", "AnimationEnd"), ("Boss Kill Animation", "KillAnimationEnd") })
        {
            GameObject cutscene = Prefab(name);
            Make("Cutscene Camera", cutscene.transform).AddComponent<Camera>().enabled = false;
            Make("Cutscene Canvas", cutscene.transform).AddComponent<Canvas>().enabled = false;
            Animate(cutscene, Clip(name, 3, end));
            Set(cutscene.AddComponent<script_bossIntro>(), "cutsceneSound", Blank<AudioClip>(name));
        }
    }

    /// <summary>
    /// Every phase shares the delays, distances, sweep rate and knockback. Each texture and sound
    /// is a blank named after the action.
    /// </summary>
    static BossPhase BossPhase(string action, WeaponType weapon, int shotCount, bool sweeping, GameObject[] sideItems, Color color)
    {
        var phase = ScriptableObject.CreateInstance<BossPhase>();
        phase.action = action;
        phase.weapon = weapon;
        phase.attackDelay = 2;
        phase.attackDistance = 8;
        phase.shotCount = shotCount;
        phase.shootDelay = 0.15f;
        phase.sweeping = sweeping;
        phase.sweepingRate = 3;
        phase.sideItems = sideItems;
        // One 2 s delay per side item, keeping both arrays the same length. The first phase's
        // empty item list gives an empty delay list.
        phase.sideItemDelays = sideItems.Select(i => 2f).ToArray();
        phase.healthbar_color = color;
        phase.knockbackOnStart = 6;
        phase.animation_down = Blank<Texture>(action + " down");
        phase.animation_front = Blank<Texture>(action + " front");
        phase.animation_back = Blank<Texture>(action + " back");
        phase.animation_attack_front = new[] { Blank<Texture>(action + " attack front") };
        phase.animation_attack_side = new[] { Blank<Texture>(action + " attack side") };
        phase.animation_attack_back = new[] { Blank<Texture>(action + " attack back") };
        phase.shootSound = Blank<AudioClip>(action);
        return phase;
    }

    /// <summary>
    /// Builds the hazard prefabs the debug spawn list and the scripts use. The spawners and
    /// warnings reference the hazard prefab built just before them, so the order within this method
    /// matters.
    /// </summary>
    static void BuildHazards()
    {
        GameObject ramrod = Prefab("Ramrod", "Ramrod");
        Box(ramrod, new Vector3(0.5f, 0.5f, 0.5f));
        // A solid half-unit box plus a larger trigger around it, both on the same object.
        Box(ramrod, new Vector3(0.6f, 1, 0.6f), true);
        var ramrodScript = ramrod.AddComponent<script_ramrod>();
        ramrodScript.damage = 4;
        ramrodScript.groundCrack = prefabs["Ground Crack"];
        ramrodScript.startHeight = 6;
        ramrodScript.fallSpeed = 12;
        ramrodScript.cameraShake = 0.3f;
        ramrodScript.health = 5;
        ramrodScript.spriteRenderer = Make("Sprite", ramrod.transform).AddComponent<SpriteRenderer>();
        // The sprite renderer is set first, so Wire leaves it and fills only the remaining empty
        // fields.
        Wire(ramrodScript);

        Prefab("Ramrod Spawner").AddComponent<script_ramrodSpawner>().ramrodObject = ramrod;
        GameObject warning = Prefab("Ramrod Warning");
        // The close clip is registered under closeAnimation and calls SelfDestruct when it ends at
        // 0.3 s.
        warning.AddComponent<Animator>().clipWhenTrue["closeAnimation"] = Clip("Ramrod Warning Close", 0.3f, "SelfDestruct");
        var warningScript = warning.AddComponent<script_ramrodWarning>();
        warningScript.ramrodObject = ramrod;
        warningScript.timer = 1;

        GameObject train = Prefab("Train");
        Box(train, new Vector3(8, 2, 2), true);
        train.AddComponent<script_train>();
        var trainSpawner = Prefab("Train Spawner").AddComponent<script_trainSpawner>();
        // Right spawns at x 20 and left at x -30, both on the line z 6.
        trainSpawner.spawnPositionRight = new Vector3(20, 0, 6);
        trainSpawner.spawnPositionLeft = new Vector3(-30, 0, 6);
        trainSpawner.trainObject = train;
        trainSpawner.trainSpeed = 25;
        trainSpawner.warningTime = 1;
        trainSpawner.timeBeforeDestroy = 3;
        var customTrain = Prefab("Custom Train Spawner").AddComponent<script_trainSpawner_customAnimation>();
        // The position and train arrays pair by index, two each, with trainSound given two entries
        // by Wire.
        Set(customTrain, "spawnPosition", new[] { new Vector3(-5, 0, 6), new Vector3(5, 0, 6) });
        Set(customTrain, "trainObject", new[] { train, train });
        Set(customTrain, "warningTime", 1f);
        Set(customTrain, "timeBeforeDestroy", 2f);
        Wire(customTrain, ("trainSound", 2));

        GameObject bomb = Prefab("Bomb");
        var bombScript = bomb.AddComponent<script_bomb>();
        // bombObject is the bomb prefab itself, and the Timer child carries a TextMeshPro for the
        // countdown.
        bombScript.bombObject = bomb;
        bombScript.textObject = Make("Timer", bomb.transform);
        bombScript.textObject.AddComponent<TextMeshPro>();
        bombScript.explosionObject = prefabs["Explosion"];
        // Both fields are private floats and are set by reflection.
        Set(bombScript, "bombTimeBeforeExplosion", 5f);
        Set(bombScript, "distanceAboveHead", 1f);

        GameObject healing = Prefab("Healing");
        Box(healing, new Vector3(0.5f, 1, 0.5f), true);
        healing.AddComponent<script_healingCollectable>().amountHealed = 5;
    }
    #endregion

    #region Scenes
    /// <summary>
    /// Builds the title scene. API Handler, HUD References, UI Controller and Save Manager are kept
    /// across loads. Input Controller, Audio Controller, Debug and Studio Title stay in the title
    /// scene alone.
    /// </summary>
    static void BuildBoot()
    {
        Make("Input Controller").AddComponent<InputController>();
        Wire(Make("Audio Controller").AddComponent<AudioController>());
        Wire(Make("Debug").AddComponent<script_debug>());
        Set(Keep(Make("API Handler")).AddComponent<script_apiHandler>(), "host", "http://127.0.0.1:5080");
        // The store UI prefab is handed to the kept HUD References, so later levels reach it from
        // there.
        Set(Keep(Make("HUD References")).AddComponent<HudReferences>(), "store_ui", prefabs["Store UI"]);

        var colors = Keep(Make("UI Controller")).AddComponent<UiController>();
        Set(colors, "primary_color_set", new UiColorSet { background = new Color(0.1f, 0.1f, 0.2f), header_text = Color.white, text = Color.white, background_disabled = new Color(0.2f, 0.2f, 0.2f), text_disabled = new Color(0.5f, 0.5f, 0.5f) });
        Set(colors, "secondary_color_set", new UiColorSet { background = new Color(0.2f, 0.1f, 0.1f), header_text = Color.white, text = Color.white });
        Set(colors, "warning_color_set", new UiColorSet { background = Color.red, header_text = Color.white, text = Color.white });
        // Five store colour sets shade from blue toward orange by index. For example i = 2 gives
        // the tint (0.4, 0.5, 0.6), and the background is that tint scaled by one half.
        string[] storeSets = { "store_color_pistol", "store_color_shotgun", "store_color_smg", "store_color_diy", "store_color_upgrades" };
        for (int i = 0; i < storeSets.Length; i++)
        {
            var tint = new Color(0.2f * i, 0.5f, 1 - 0.2f * i);
            Set(colors, storeSets[i], new StoreColorSet { text = Color.white, text_secondary = tint, text_disabled = new Color(0.5f, 0.5f, 0.5f), background = tint * 0.5f });
        }

        Keep(Make("Save Manager")).AddComponent<SaveManager>();
        Make("Studio Title").AddComponent<script_studioTitle>();
    }

    // The old map screen is in no scene: a host that shows it builds it after boot in place of the
    // title, whose timer would load the hub (it reads every pad and loads a map on A, so it must not
    // share a scene with the hub).
    public static script_mapSelect_old BuildOldMapSelect()
    {
        // Removes the title object before the old screen is built next to it.
        Object.Destroy(GameObject.Find("Studio Title"));
        Make("Fade To Black").AddComponent<Image>();
        var screen = Make("Old Map Select").AddComponent<script_mapSelect_old>();
        // One planet object per map asset. Every other empty array field on the screen gets the
        // default four.
        return Wire(screen, ("planetObjects", Resources.LoadAll<MapType>("Maps").Length));
    }

    /// <summary>
    /// Shared setup for the hub and every map: globals, spawner, camera, HUD, pause menu, hero
    /// selects, blur and music. The hub or map contents follow at the end.
    /// </summary>
    static void BuildLevel(string scene)
    {
        bool hub = scene == "map_hub";
        MapType[] maps = Resources.LoadAll<MapType>("Maps");

        var globals = Make("Globals").AddComponent<Globals>();
        // Each name must already be in the prefab table, or the lookup throws.
        globals.debugSpawnObject = new[] { "Ramrod Spawner", "Ramrod Warning", "Train Spawner", "Custom Train Spawner", "Bomb" }.Select(n => prefabs[n]).ToArray();
        globals.cashObject = prefabs["Cash"];
        globals.world_knockbackDecay = 4;
        globals.playerObject = prefabs["Player"];
        globals.world_gamePauseTransitionSpeed = 3;
        globals.world_gamePauseMinGameSpeed = 0.05f;
        globals.default_weapon = Weapon("00_empty");
        globals.camera_maxShake = 1;
        globals.camera_cameraShakeDecay = 5;
        globals.camera_enableScreenShake = true;
        globals.explosionObject = prefabs["Explosion"];
        globals.tinyExplosionObject = prefabs["Tiny Explosion"];
        globals.animationLib_reloading = Enumerable.Range(0, 5).Select(i => Blank<Sprite>("reloading " + i)).ToArray();
        Set(globals, "launchSequence", prefabs["Launch Sequence"]);
        Set(globals, "boss_uiTriesRemainingOverlay", new[] { prefabs["Tries Remaining 1"], prefabs["Tries Remaining 2"] });
        // Only the first map unlocks something: the second map and the second hero asset. There
        // must be at least two of each, and every other scene gets an empty list and no hero.
        Set(globals, "maps_unlocked", scene == maps[0].mapSceneName ? new[] { maps[1] } : new MapType[0]);
        Set(globals, "hero_unlocked", scene == maps[0].mapSceneName ? Resources.LoadAll<HeroType>("Heroes")[1] : null);

        // The spawner's debug Text sits on a child. Player Spawn is an empty object at the origin.
        var spawnAI = Make("Spawn AI").AddComponent<script_spawnAI>();
        spawnAI.debug = Make("Wave Debug", spawnAI.transform).AddComponent<Text>();
        Make("Player Spawn");

        // The camera sits under a rig object that the camera script is given as its parent.
        GameObject rig = Make("Camera Rig");
        GameObject cameraObject = Make("Camera", rig.transform);
        Camera camera = cameraObject.AddComponent<Camera>();
        var follow = cameraObject.AddComponent<script_camera>();
        follow.cameraParent = rig;
        follow.gameRotation = 60;
        follow.rotationSpeed = 2;
        Make("Fade To Black").AddComponent<Image>();

        GameObject hud = Make("HUD");
        hud.AddComponent<Canvas>();
        GameObject running = Make("Game Running", hud.transform);
        // One HUD per player ID from 0 to 3, each with two selected-weapon sprites and default
        // sizes for its other arrays.
        for (int i = 0; i < 4; i++)
        {
            var playerHud = Make("Player " + (i + 1), running.transform).AddComponent<script_playerHud>();
            playerHud.playerID = i;
            playerHud.healthbarWhite_speed = 5;
            Wire(playerHud, ("selectedWeaponSprites", 2));
        }
        // The wave counter text sits on a child of its background, under Game Running.
        Make("Wave Counter", Make("Wave Counter Background", running.transform).transform).AddComponent<TextMeshProUGUI>();
        Make("Store Button Mapping", running.transform);
        Make("Purchase Ammo During Wave", running.transform);
        Wire(Make("Boss Healthbar", running.transform).AddComponent<script_hud_bossHealthbar>());
        Make("Flawless Victory", hud.transform);
        Make("Game Over", hud.transform);
        GameObject pause = Make("Pause Menu", hud.transform);
        // Two buttons with two texts. Its private colours are then set to black and white.
        var pauseMenu = Wire(pause.AddComponent<script_pauseMenu>(), ("buttons", 2), ("buttonText", 2));
        Set(pauseMenu, "color_black", Color.black);
        Set(pauseMenu, "color_white", Color.white);
        Wire(Make("Pause Panel", pause.transform).AddComponent<script_set_ui_color>());
        Wire(Make("Notice", hud.transform).AddComponent<script_notice>());

        // One hero select per player ID from 0 to 3. The ID is private and is therefore set by
        // reflection.
        for (int i = 0; i < 4; i++)
        {
            var heroSelect = Make("Hero Select Player " + (i + 1), hud.transform).AddComponent<script_hub_heroSelect>();
            Set(heroSelect, "playerID", i);
            Wire(heroSelect);
        }

        var blur = Make("Global Volume").AddComponent<script_pauseBlur>();
        // The blur script receives a profile that holds a DepthOfField override.
        var profile = ScriptableObject.CreateInstance<VolumeProfile>();
        profile.Add<DepthOfField>();
        Set(blur, "volumeProfile", profile);
        Wire(Make("Music").AddComponent<script_musicControl>());

        // The hub gets its stations. Every other scene is a map, and the first map in asset order
        // is the one given the boss.
        if (hub) BuildHub(camera, maps);
        else BuildMap(spawnAI, scene == maps[0].mapSceneName);
    }

    /// <summary>
    /// Hub stations sit along x: character select at -3, map select and its hologram at 6, the
    /// shooting range at -6. Each map's planet lies far off at x = 100 + 10 × planetID, for example
    /// 120 for planet 2.
    /// </summary>
    static void BuildHub(Camera camera, MapType[] maps)
    {
        Make("Character Select", null, new Vector3(-3, 0, 0));
        var mapSelect = Make("Map Select", null, new Vector3(6, 0, 0)).AddComponent<script_mapSelect>();
        Set(mapSelect, "planetObjects", maps.Select(m => Make("Planet " + m.mapName, null, new Vector3(100 + 10 * m.planetID, 0, 0))).ToArray());
        Wire(mapSelect);

        GameObject hologram = Make("Hologram", null, new Vector3(6, 1, 0));
        hologram.AddComponent<MeshRenderer>().material = Blank<Material>("hologram");
        var animated = hologram.AddComponent<script_animatedTexture>();
        animated.emmisionAnimated = true;
        animated.textureAnimated = true;
        animated.animationSpeed = 4;
        Wire(animated);

        GameObject lights = Make("Ready Lights", null, new Vector3(6, 0, -1));
        lights.AddComponent<MeshRenderer>();
        // Five materials and three sounds. Every other empty array gets four.
        Wire(lights.AddComponent<script_playerReadyLights>(), ("materials", 5), ("sounds", 3));

        GameObject range = Make("Shooting Range", null, new Vector3(-6, 0, 4));
        Set(range.AddComponent<script_shootingRange_blockbar>(), "obstacleObject", Make("Blocker", range.transform));
        // The overview camera starts disabled. The switch lists the main camera first and the
        // overview second.
        Camera overview = Make("Overview Camera", null, new Vector3(0, 20, 0)).AddComponent<Camera>();
        overview.enabled = false;
        Set(Make("Camera Switch").AddComponent<script_switchBetweenCameras>(), "cameras", new[] { camera, overview });
        Make("Instance Log").AddComponent<script_throwawayCode>();
    }

    /// <summary>
    /// Builds one arena: four walls, two spawners, a store spot, a bomb drop-off, a healing pickup,
    /// a see-through zone and a store screen. Waves go to every map, and boss fields only to the
    /// boss map.
    /// </summary>
    static void BuildMap(script_spawnAI spawnAI, bool bossMap)
    {
        var walls = new List<GameObject>();
        // The first two walls run 30 along x at z 10 and z -10. The two marked turned, at x -20
        // and 10, also get a 90° y rotation.
        foreach (var (position, size, turned) in new[] {
            (new Vector3(-5, 1, 10), new Vector3(30, 4, 1), false), (new Vector3(-5, 1, -10), new Vector3(30, 4, 1), false),
            (new Vector3(-20, 1, 0), new Vector3(1, 4, 20), true), (new Vector3(10, 1, 0), new Vector3(1, 4, 20), true) })
        {
            GameObject wall = Make("Wall", null, position, "Wall");
            if (turned) wall.transform.rotation = Quaternion.Euler(0, 90, 0);
            Box(wall, size);
            wall.AddComponent<MeshRenderer>().material = Blank<Material>("wall");
            walls.Add(wall);
        }
        // Both spawners sit at x 8, three units either side of z 0, and are tagged Spawner.
        Make("Spawner", null, new Vector3(8, 0, 3), "Spawner");
        Make("Spawner", null, new Vector3(8, 0, -3), "Spawner");
        Make("Store", null, new Vector3(-3, 0, -3));

        GameObject melee = prefabs["Melee Enemy"], blaster = prefabs["Blaster Enemy"], dumdum = prefabs["Dumdum Enemy"];
        GameObject charger = prefabs["Charger Enemy"], gunner = prefabs["Gunner Enemy"];
        // Four waves, each with enemy, count and size arrays that pair by index. For example the
        // fourth lists five prefabs, with five entries in each array.
        Set(spawnAI, "waves", new[]
        {
            Wave(new[] { melee }, new[] { 1 }, new[] { 3 }),
            Wave(new[] { melee, dumdum }, new[] { 2, 1 }, new[] { 2, 2 }),
            Wave(new[] { melee, blaster, charger }, new[] { 2, 1, 1 }, new[] { 3, 2, 1 }),
            Wave(new[] { melee, blaster, dumdum, charger, gunner }, new[] { 2, 2, 1, 1, 1 }, new[] { 3, 2, 2, 1, 2 }),
        });
        if (bossMap)
        {
            // These boss fields are set only when bossMap is true. On other maps they keep their
            // defaults.
            Set(spawnAI, "boss", prefabs["Boss"]);
            Set(spawnAI, "bossPosition", new Vector3(-5, 0.25f, 5));
            Set(spawnAI, "bossIntro", prefabs["Boss Intro"]);
            Set(spawnAI, "bossKillAnimation", prefabs["Boss Kill Animation"]);
        }

        // A drop-off: its mesh shows while a bomb exists; a bomb exploding at it breaks the wall.
        GameObject dropOff = Make("Bomb Dropoff", null, new Vector3(-18, 0, 8), "Bomb Dropoff");
        // The drop-off mesh is a child. The blocker is a separate root object tagged Wall with a
        // unit box, handed over as the collision to remove.
        var dropOffScript = dropOff.AddComponent<script_bombDropoff>();
        dropOffScript.dropOffMesh = Make("Dropoff Mesh", dropOff.transform);
        GameObject blocker = Make("Dropoff Blocker", null, new Vector3(-19, 1, 9), "Wall");
        Box(blocker, Vector3.one);
        dropOffScript.collisionBoxToDestroy = blocker;
        // The wall renderer and the broken material pair by index, one each.
        dropOffScript.wallToChange = new[] { Make("Dropoff Wall", dropOff.transform).AddComponent<MeshRenderer>() };
        dropOffScript.wallBrokenMaterial = new[] { Blank<Material>("broken wall") };

        // A copy of the Healing prefab placed in the scene at (-8, 0, -6) and renamed to the
        // prefab's name.
        Object.Instantiate(prefabs["Healing"], new Vector3(-8, 0, -6), Quaternion.identity).name = "Healing";

        GameObject seeThrough = Make("See Through", null, new Vector3(-5, 0, 8.5f));
        Box(seeThrough, new Vector3(6, 2, 2), true);
        var seeThroughScript = seeThrough.AddComponent<script_seeThroughTrigger>();
        // walls[0] is the wall at z 10, next to this trigger at z 8.5. It is the only object the
        // trigger changes, using the one transparent material given.
        seeThroughScript.objectsToChange = new[] { walls[0] };
        Set(seeThroughScript, "transparentMat", new[] { Blank<Material>("wall see-through") });

        // Both the floor display and the store screen's option offer the peashooter asset.
        GameObject display = Make("Weapon Display", null, new Vector3(-4, 0, -4));
        display.AddComponent<SpriteRenderer>();
        display.AddComponent<script_weaponObject>().weapon = Weapon("01_peashooter");
        GameObject screen = Make("Store Screen", null, new Vector3(-3, 1, -4));
        screen.AddComponent<script_storeScreen>();
        var option = Make("Weapon Option", screen.transform).AddComponent<script_storeScreen_weaponOption>();
        option.thisWeapon = Weapon("01_peashooter");
        Wire(option);
    }

    /// <summary>
    /// Every enemy entry gets a 2 s minimum and a 4 s maximum timer, sized from the enemy array so
    /// that all five arrays stay the same length.
    /// </summary>
    static WaveDefinition Wave(GameObject[] enemies, int[] chunkCount, int[] chunkSize) => new WaveDefinition
    {
        enemyObject = enemies,
        chunkCount = chunkCount,
        chunkSize = chunkSize,
        chunkTimerMin = enemies.Select(e => 2f).ToArray(),
        chunkTimerMax = enemies.Select(e => 4f).ToArray(),
    };
    #endregion
}
