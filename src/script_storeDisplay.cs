/*
 * Runs one player's store screen as a state machine that advances once per frame. SwitchState
 * takes a state name, shows and hides the matching panels, sets their text and colors, and points
 * the state delegate at a handler that Update calls every unpaused frame. From weapon select the
 * player can hold A to buy the highlighted weapon into one of two slots, press Y to buy stat
 * upgrades for either equipped weapon other than State.Global.lib_weapons[0], or press X to buy
 * ammo. Cash, equipped weapons, upgrade levels and ammo live in State.Global.playerInfo[playerID]
 * and are changed there directly or through State.Global.PurchaseWeapon. Color, font-size, price
 * and slot-scale transitions lerp once per call and re-schedule themselves with Invoke until they
 * settle, and CancelInvoke on entering weapon select or upgrades stops any loops still pending.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class script_storeDisplay : MonoBehaviour
{
    /// <summary>
    /// Four lists, one per weapon category 0 to 3, filled in Awake; the outer index is
    /// weapon_select_position.x and the inner one is .y.
    /// </summary>
    List<List<WeaponType>> weapons = new List<List<WeaponType>>();

    private bool active;
    private bool animation_playing;
    /// <summary>
    /// x picks the category (0 to 3) and y the weapon within that category's list; Close resets it
    /// to the first weapon of category 0, and the category changers clamp y whenever x moves.
    /// </summary>
    int2 weapon_select_position = new int2(0,0);

    [Header("Locals")]
    [SerializeField] float category_size_selected = 22;
    [SerializeField] float category_size_disabled = 12;
    /// <summary>
    /// Used as a per-second lerp rate for category, upgrade and ammo labels: each call moves a font
    /// size by category_size_speed * Time.deltaTime of the remaining gap, so 5 at 60 fps moves
    /// about 8% per call.
    /// </summary>
    [SerializeField] float category_size_speed = 5;
    /// <summary>
    /// Lerp rate for the color easing methods: 4 at 60 fps moves each color about 6.7% of the way
    /// to its target per call.
    /// </summary>
    [SerializeField] float color_speed = 4;
    /// <summary>
    /// Targets for the highlighted slot in UpdateSelectSlotSprites; the other slot heads toward
    /// scale 1, character spacing 1 and select_slot_deselected_alpha.
    /// </summary>
    [SerializeField] float select_slot_image_size = 1.125f;
    [SerializeField] float select_slot_text_size = 26;
    [SerializeField] float select_slot_text_spacing = 2;
    [SerializeField] float select_slot_deselected_alpha = 0.525f;
    [SerializeField] float purchase_ammo_size_selected = 22;
    [SerializeField] float purchase_ammo_size_disabled = 12;
    /// <summary>
    /// The colors actually on screen; the Update*ColorSet methods lerp its four fields toward a
    /// target set from State.StoreColorSets and repaint from it, and each panel copies its colors
    /// from it when opened.
    /// </summary>
    StoreColorSet color_set;

    public int playerID;
    /// <summary>
    /// The price currently shown, which UpdateWeaponPrice eases toward weapon.price rather than
    /// jumping.
    /// </summary>
    float weapon_price;

    /// <summary>
    /// 0 or 1, the weapon slot being chosen or upgraded; it indexes playerInfo weapons and every
    /// per-slot upgrade array.
    /// </summary>
    int selected_slot = 0;
    /// <summary>
    /// Seconds the UpdateSelectSlotSprites loop keeps re-invoking itself; set back to 1.5 each time
    /// the selection changes.
    /// </summary>
    float selected_slot_time = 1.5f;
    /// <summary>
    /// True while the replace prompt is up in StateSelectSlot, which then listens only for A to buy
    /// and B to cancel.
    /// </summary>
    bool confirmation_open;

    /// <summary>
    /// Ammo column 0 to 3; column 0 is drawn as infinite and StatePurchaseAmmo will not buy for it.
    /// </summary>
    int ammo_selected = 0;
    /// <summary>
    /// Lets the not-enough-tokens sound play once per hold of A; cleared when A is released.
    /// </summary>
    bool not_enough_locked = false;

    /// <summary>
    /// The weapon in selected_slot when the upgrade window opened, and the price of its next
    /// upgrade as set by UpdateUpgradeCost.
    /// </summary>
    WeaponType upgrade_weapon;
    float upgrade_weapon_cost;
    int upgrade_selected = 0;
    /// <summary>
    /// Five option names in the same order as the upgrade_selected values 0 to 4 used by
    /// UpdateUpgradeStats and PurchaseWeaponUpgrade.
    /// </summary>
    string[] upgrade_options = new string[5]
    {
        "damage",
        "reload speed",
        "fire rate",
        "bullet speed",
        "ricochet"
    };

    /// <summary>
    /// Tracks the owned-weapon banner: "closed" or "open" after each UpdateWeaponSelectSprites, or
    /// "startup" after the upgrade or ammo screens so the next weapon-select redraw sets the banner
    /// from scratch.
    /// </summary>
    string state_weapon_purchased = "closed";
    /// <summary>
    /// The handler Update runs each frame; only SwitchState assigns it.
    /// </summary>
    StateDelegate state;
    delegate void StateDelegate();

    [Header("Object References")]
    [SerializeField] GameObject obj_purchase_bar;
    [SerializeField] GameObject obj_weapon_select;
    [SerializeField] GameObject obj_replace_slot;
    [SerializeField] GameObject obj_purchase_animation;
    [SerializeField] GameObject obj_weapon_upgrade;
    [SerializeField] GameObject obj_replace_confirmation;
    [SerializeField] GameObject obj_purchase_ammo;

    [Header("Animations")]
    [SerializeField] Animation anim_weapon_purchased;

    [Header("Image References")]
    [SerializeField] Image img_background;
    [SerializeField] Image img_cash;
    [SerializeField] Image img_weapon_name;
    [SerializeField] Image img_price;
    [SerializeField] Image img_spacer;
    [SerializeField] Image[] img_purchase_bar_slider;
    
    [SerializeField] Image img_weapon_select_current_weapon;
    [SerializeField] Image img_weapon_select_previous_weapon;

    [SerializeField] Image img_select_slot_one;
    [SerializeField] Image img_select_slot_two;
    [SerializeField] Image img_select_slot_selected_one;
    [SerializeField] Image img_select_slot_selected_two;
    [SerializeField] Image img_select_slot_spacer;

    [SerializeField] Image img_purchase_animation_weapon;
    [SerializeField] Image[] img_purchase_animation_primary;
    [SerializeField] Image[] img_purchase_animation_text;

    [SerializeField] Image img_upgrade_cash;
    [SerializeField] Image img_upgrade_spacer;
    [SerializeField] Image img_upgrade_weapon;
    [SerializeField] Image img_upgrade_slider_fill;
    [SerializeField] Image img_upgrade_slider_background;

    [SerializeField] Image img_replace_confirmation_background;
    [SerializeField] Image img_replace_confirmation_new;
    [SerializeField] Image img_replace_confirmation_old;

    [SerializeField] Image[] img_purchase_ammo_clip;
    [SerializeField] Image[] img_purchase_ammo_selected_background;
    [SerializeField] Image img_purchase_ammo_balance_background;

    [SerializeField] Image img_weapon_purchased;

    [Header("Slider References")]
    [SerializeField] Slider[] slider_purchase_bar;  // idle, timer
    [SerializeField] Slider slider_purchase_upgrade;
    [SerializeField] Slider[] slider_purchase_ammo;

    [Header("Text References")]
    [SerializeField] TextMeshProUGUI[] text_categories; // melee, pistol, shotgun, rifle
    [SerializeField] TextMeshProUGUI text_cash;
    [SerializeField] TextMeshProUGUI text_weapon_name;
    [SerializeField] TextMeshProUGUI text_description;
    [SerializeField] TextMeshProUGUI text_stats_title;
    [SerializeField] TextMeshProUGUI text_stats_keys;
    [SerializeField] TextMeshProUGUI text_stats_values;
    [SerializeField] TextMeshProUGUI text_price;

    [SerializeField] TextMeshProUGUI text_purchase_bar;

    [SerializeField] TextMeshProUGUI text_select_slot_title;
    [SerializeField] TextMeshProUGUI text_select_slot_one;
    [SerializeField] TextMeshProUGUI text_select_slot_two;

    [SerializeField] TextMeshProUGUI text_purchase_animation;

    [SerializeField] TextMeshProUGUI text_upgrade_cash;
    [SerializeField] TextMeshProUGUI text_upgrade_cost;
    [SerializeField] TextMeshProUGUI[] text_upgrade_options;
    [SerializeField] TextMeshProUGUI text_upgrade_stat_names;
    [SerializeField] TextMeshProUGUI text_upgrade_stats;
    [SerializeField] TextMeshProUGUI text_upgrade_purchase_bar;
    [SerializeField] TextMeshProUGUI text_upgrade_remaining;

    [SerializeField] TextMeshProUGUI text_replace_confirmation_old;
    [SerializeField] TextMeshProUGUI text_replace_confirmation_new;

    [SerializeField] TextMeshProUGUI[] text_purchase_ammo_weapon_type;
    [SerializeField] TextMeshProUGUI[] text_purchase_ammo_count;
    [SerializeField] TextMeshProUGUI[] text_purchase_ammo_cost;
    [SerializeField] TextMeshProUGUI[] text_purchase_ammo_equipped;
    [SerializeField] TextMeshProUGUI text_purchase_ammo_balance;

    Animation anim;
    InputController input;
    WeaponType weapon;

    /// <summary>
    /// Seconds A has been held toward a purchase; both purchase flows act once it reaches 1.
    /// </summary>
    float a_held_time;
    /// <summary>
    /// Set when A is already down as a screen opens or right after a purchase, so a held button
    /// cannot trigger the next action until it is released.
    /// </summary>
    bool a_locked;

    /// <summary>
    /// Index into the per-controller arrays of InputController; Start reads it from
    /// State.ActivePlayers only for an active player, otherwise it keeps its default of 0.
    /// </summary>
    [HideInInspector]
    public int controllerID;

    AudioController audio;

    /// <summary>
    /// Registers this store in State.IndividualStoreUI under its playerID, then sorts every
    /// WeaponType under Resources/Weapons into the four category lists. A weapon's category is used
    /// directly as the list index, so it must be 0 to 3.
    /// </summary>
    void Awake()
    {
        State.IndividualStoreUI[playerID] = this;

        weapons.Add(new List<WeaponType>());
        weapons.Add(new List<WeaponType>());
        weapons.Add(new List<WeaponType>());
        weapons.Add(new List<WeaponType>());

        var all_weapons = Resources.LoadAll<WeaponType>("Weapons");
        foreach (WeaponType weapon in all_weapons)
        {
            // Entries named EMPTY are left out of the store lists.
            if (weapon.name == "EMPTY") continue;
            weapons[weapon.category].Add(weapon);
        }

        anim = gameObject.GetComponent<Animation>();
    }

    /// <summary>
    /// Closes this store at once through State.Global and starts color_set at category 0's colors.
    /// The controller id is read only when playerID is below playerCount, so a store for a player
    /// beyond that count returns early.
    /// </summary>
    void Start()
    {
        input = State.InputController;
        animation_playing = false;

        color_set = State.StoreColorSets[0];

        audio = State.AudioController;

        State.Global.CloseStore(playerID);

        if (State.Global.playerCount <= playerID) return;
        controllerID = State.ActivePlayers[playerID].controller_id;
    }

    void Update()
    {
        // While the game is paused no state handler runs, so input and hold timers freeze; this
        // check does not reach the Invoke-driven easing loops.
        if (State.Global.world_gamePaused) return;
        state();
    }

    /// <summary>
    /// Entry point from outside: plays the open sound and goes to weapon select, which resets the
    /// panels and handler.
    /// </summary>
    public void Open()
    {
        audio.PlayUi(audio.clip_open_menu);
        SwitchState("weapon_select");
    }

    /// <summary>
    /// Resets browsing to the first weapon of category 0 before hiding the object, so the next Open
    /// starts there.
    /// </summary>
    public void Close()
    {
        weapon_select_position = new int2(0, 0);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Eases color_set toward the set for the current category (index weapon_select_position.x) and
    /// repaints the weapon-select panel from it. Each call covers color_speed * Time.deltaTime of
    /// the gap, e.g. 4 * 0.016 = 6.4%, then re-invokes itself about a frame later while the target
    /// set compares unequal to color_set.
    /// </summary>
    public void UpdateColorSet()
    {
        StoreColorSet set = State.StoreColorSets[weapon_select_position.x];

        color_set.text = Color.Lerp(color_set.text, set.text, color_speed*Time.deltaTime);
        color_set.text_secondary = Color.Lerp(color_set.text_secondary, set.text_secondary, color_speed * Time.deltaTime);
        color_set.text_disabled = Color.Lerp(color_set.text_disabled, set.text_disabled, color_speed * Time.deltaTime);
        color_set.background = Color.Lerp(color_set.background, set.background, color_speed * Time.deltaTime);

        img_background.color = color_set.background;
        img_cash.color = color_set.background;
        img_weapon_name.color = color_set.background;
        img_price.color = color_set.text;
        img_spacer.color = color_set.background;
        img_weapon_purchased.color = color_set.background;

        text_cash.color = color_set.text;
        text_price.color = color_set.text_secondary;
        text_weapon_name.color = color_set.text;
        text_description.color = color_set.text;
        text_stats_title.color = color_set.text;
        text_stats_keys.color = color_set.text;
        text_stats_values.color = color_set.text;

        // Only the current category's label gets full text color; the others get text_disabled.
        // text_categories must hold at least four labels.
        for (int i = 0; i < 4; i++)
            text_categories[i].color = weapon_select_position.x == i ? color_set.text : color_set.text_disabled;

        if (set != color_set) Invoke("UpdateColorSet", Time.deltaTime);
    }

    /// <summary>
    /// Same easing as UpdateColorSet but always toward State.StoreColorSets[4], the upgrade
    /// screen's colors, and it repaints only the background and slot-picker highlights;
    /// StoreColorSets therefore needs at least five entries.
    /// </summary>
    public void UpdateUpgradeColorSet()
    {
        StoreColorSet set = State.StoreColorSets[4];

        color_set.text = Color.Lerp(color_set.text, set.text, color_speed * Time.deltaTime);
        color_set.text_secondary = Color.Lerp(color_set.text_secondary, set.text_secondary, color_speed * Time.deltaTime);
        color_set.text_disabled = Color.Lerp(color_set.text_disabled, set.text_disabled, color_speed * Time.deltaTime);
        color_set.background = Color.Lerp(color_set.background, set.background, color_speed * Time.deltaTime);

        img_background.color = color_set.background;
        img_select_slot_spacer.color = color_set.background;
        img_select_slot_selected_one.color = color_set.background;
        img_select_slot_selected_two.color = color_set.background;

        if (set != color_set) Invoke("UpdateUpgradeColorSet", Time.deltaTime);
    }

    /// <summary>
    /// The only way between screens: each case turns panels on or off, fills text and colors, then
    /// sets the handler. A name with no case, and "opening", change nothing, so the old handler
    /// keeps running.
    /// </summary>
    void SwitchState(string new_state)
    {
        switch (new_state)
        { 
            case "opening":
                break;
            case "weapon_select":
                // Stops every pending Invoke loop on this behaviour, including slot, upgrade-font
                // and ammo-color loops from the screen being left, before the weapon-select loops
                // start again below.
                CancelInvoke();
                text_cash.text = "Balance: " + State.Global.playerInfo[playerID].cash.ToString("N0") + " Tokens";

                // If A is still held, e.g. coming back from a purchase, StateWeaponSelect ignores
                // it until release, so one hold does not reopen the purchase bar.
                a_locked = input.a[controllerID];

                obj_weapon_select.SetActive(true);
                obj_purchase_bar.SetActive(false);
                obj_replace_slot.SetActive(false);
                obj_purchase_animation.SetActive(false);
                obj_weapon_upgrade.SetActive(false);
                obj_purchase_ammo.SetActive(false);

                // The hold timer is cleared here, so each weapon purchase hold starts from zero;
                // the purchasing_weapon case does not reset it.
                a_held_time = 0;

                confirmation_open = false;

                anim_weapon_purchased.Rewind();
                AnimationWeaponSelectIdle();
                // Passing the same position twice draws the current weapon in both image slots and
                // runs the owned-banner rules from whatever state_weapon_purchased holds.
                UpdateWeaponSelectSprites(weapon_select_position,weapon_select_position);
                UpdateColorSet();
                UpdateCategoryTextSize();
                UpdateWeaponPrice();
                UpdateWeaponStats();

                state = StateWeaponSelect;
                break;
            case "purchasing_weapon":
                // open purchase bar
                text_purchase_bar.text = "Purchasing";
                // Undoes the red Not Enough Tokens look a previous hold may have left on the bar.
                text_purchase_bar.color = Color.white;
                img_purchase_bar_slider[0].color = color_set.background;
                img_purchase_bar_slider[1].color = color_set.background;
                anim.Play("animation_store_purchase_popup_open");
                obj_purchase_bar.SetActive(true);

                confirmation_open = false;

                // Nothing is paid here; StatePurchasingWeapon moves on to slot selection only
                // after a one-second hold with enough cash.
                state = StatePurchasingWeapon;

                break;
            case "select_slot":
                // same as above, open a select slot menu
                obj_replace_confirmation.SetActive(false);
                obj_replace_slot.SetActive(true);
                obj_weapon_select.SetActive(false);
                obj_purchase_bar.SetActive(false);

                confirmation_open = false;

                img_replace_confirmation_background.color = color_set.background;

                text_select_slot_title.text = "Select A Slot";

                // update colors of select slot, sprites from currently selected weapon player has

                #region Set Colors of bg, sprites, text, etc

                img_select_slot_selected_one.color = color_set.background;
                img_select_slot_selected_two.color = color_set.background;
                img_select_slot_spacer.color = color_set.background;
                img_select_slot_one.sprite = State.Global.playerInfo[playerID].weapons[0].storeSprite;
                text_select_slot_one.text = State.Global.playerInfo[playerID].weapons[0].name;
                img_select_slot_two.sprite = State.Global.playerInfo[playerID].weapons[1].storeSprite;
                text_select_slot_two.text = State.Global.playerInfo[playerID].weapons[1].name;

                // Slot labels are hidden when the slot holds State.Global.lib_weapons[0], the same
                // weapon StateSelectSlot replaces without a confirmation prompt.
                text_select_slot_one.enabled = State.Global.playerInfo[playerID].weapons[0] != State.Global.lib_weapons[0];
                text_select_slot_two.enabled = State.Global.playerInfo[playerID].weapons[1] != State.Global.lib_weapons[0];

                // selected_slot keeps its last value, so the picker opens on the slot last chosen
                // here or in the upgrade screen; resetting the timer restarts the easing loop.
                state = StateSelectSlot;
                selected_slot_time = 1.5f;
                UpdateSelectSlotSprites();

                #endregion


                break;
            case "purchase_animation":
                // purchase weapon into selected slot, run purchase animation

                // turn off select slot, turn on purchase animation
                obj_replace_slot.SetActive(false);
                obj_purchase_animation.SetActive(true);

                confirmation_open = false;

                #region Setting Colors of Purchase Animation

                // weapon is the item chosen on the weapon-select screen, just bought into
                // selected_slot.
                img_purchase_animation_weapon.sprite = weapon.storeSprite;

                foreach (Image image in img_purchase_animation_primary)
                    image.color = color_set.background;
                foreach (Image image in img_purchase_animation_text)
                    image.color = color_set.text;

                text_purchase_animation.color = color_set.text_secondary;
                #endregion

                anim.Play("animation_store_purchase_weapon");

                state = StatePurchaseWeaponAnimation;

                break;
            case "upgrades":
                CancelInvoke();
                // same as select_slot state, but when click a weapon, switches to "purchasing_upgrades" state
                obj_replace_slot.SetActive(true);
                obj_weapon_select.SetActive(false);
                obj_purchase_bar.SetActive(false);
                obj_weapon_upgrade.SetActive(false);
                obj_replace_confirmation.SetActive(false);

                // Makes the next UpdateWeaponSelectSprites play the owned-banner animation or its
                // idle pose, whatever the banner showed before.
                state_weapon_purchased = "startup";

                text_select_slot_title.text = "Weapon Upgrades";

                // update colors of select slot, sprites from currently selected weapon player has
                img_select_slot_selected_one.color = color_set.background;
                img_select_slot_selected_two.color = color_set.background;
                img_select_slot_spacer.color = color_set.background;
                img_select_slot_one.sprite = State.Global.playerInfo[playerID].weapons[0].storeSprite;
                text_select_slot_one.text = State.Global.playerInfo[playerID].weapons[0].name;
                img_select_slot_two.sprite = State.Global.playerInfo[playerID].weapons[1].storeSprite;
                text_select_slot_two.text = State.Global.playerInfo[playerID].weapons[1].name;

                text_select_slot_one.enabled = State.Global.playerInfo[playerID].weapons[0] != State.Global.lib_weapons[0];
                text_select_slot_two.enabled = State.Global.playerInfo[playerID].weapons[1] != State.Global.lib_weapons[0];

                a_held_time = 0;
                // The upgrade picker always opens on slot 0, unlike select_slot.
                selected_slot = 0;
                selected_slot_time = 1.5f;
                // Starts easing toward the upgrade colors; CancelInvoke above stopped any
                // weapon-select color loop that would pull the other way.
                UpdateUpgradeColorSet();
                UpdateSelectSlotSprites();

                state = StateUpgrades;
                break;
            case "purchasing_upgrade":
                // open the upgrade window
                obj_replace_slot.SetActive(false);
                obj_weapon_upgrade.SetActive(true);

                // Read once here; the stat and cost methods called below use upgrade_weapon, so it
                // must be set before them.
                upgrade_weapon = State.Global.playerInfo[playerID].weapons[selected_slot];

                text_upgrade_cash.text = "Balance: " + State.Global.playerInfo[playerID].cash.ToString("N0") + " Tokens";
                text_upgrade_cash.color = color_set.text;
                img_upgrade_spacer.color = color_set.background;
                img_upgrade_cash.color = color_set.background;

                upgrade_selected = 0;

                img_upgrade_weapon.sprite = upgrade_weapon.storeSprite;
                text_upgrade_purchase_bar.color = color_set.text;
                img_upgrade_slider_background.color = color_set.background;
                img_upgrade_slider_fill.color = color_set.background;
                text_upgrade_remaining.color = color_set.text;

                // The A press that opened this window must be released before holding A starts
                // charging an upgrade.
                a_locked = true;

                UpdateSelectedUpgrade();
                UpdateUpgradeStats();
                UpdateUpgradeCost();

                state = StatePurchasingUpgrade;

                break;
            case "purchasing_ammo":
                // same kind of thing as weapon purchase page
                // idle state, don't need to click a slot, just press a to buy ammo for each type

                obj_weapon_select.SetActive(false);
                obj_purchase_bar.SetActive(false);
                obj_purchase_ammo.SetActive(true);

                // Opens on column 0, the infinite column, where A does nothing.
                ammo_selected = 0;
                text_purchase_ammo_balance.text = "Balance: " + State.Global.playerInfo[playerID].cash.ToString("N0") + " Tokens";

                state_weapon_purchased = "startup";

                UpdateAmmoCount();
                UpdateAmmoFontSize();
                UpdateAmmoColorSet();

                state = StatePurchaseAmmo;

                break;
        }
    }

    /// <summary>
    /// X and Y are read before the animation check, so the ammo and upgrade screens can open during
    /// a browse animation; B, A and the arrows wait until AnimationWeaponSelectIdle clears
    /// animation_playing.
    /// </summary>
    void StateWeaponSelect()
    {
        text_cash.text = "Balance: " + State.Global.playerInfo[playerID].cash.ToString("N0") + " Tokens";

        if (input.x_pressed[controllerID])
        {
            // open ammo menu
            SwitchState("purchasing_ammo");
            audio.PlayUi(audio.clip_open_menu);
            return;
        }

        if (input.y_pressed[controllerID])
        {
            // open upgrade menu
            SwitchState("upgrades"); 
            audio.PlayUi(audio.clip_open_menu);
            return;
        }

        if (animation_playing) return;

        // Closing does not return, so the checks below still run this frame.
        if (input.b_released[controllerID])
        {
            State.Global.CloseStore(playerID);
            audio.PlayUi(audio.clip_close_menu);
        }

        if (a_locked && input.a_released[controllerID]) a_locked = false;

        // This reads whether A is held, not a fresh press; with a_locked clear, the first frame A
        // is down opens the purchase bar.
        if (input.a[controllerID] && !a_locked)
        {
            // open purchase menu
            SwitchState("purchasing_weapon");
            audio.PlayUi(audio.clip_open); return;
        }

        // These read the held direction flags, but each move sets animation_playing, so only one
        // step happens until the browse animation ends.
        if (input.direction_r[controllerID]) NextWeapon();
        if (input.direction_l[controllerID]) PreviousWeapon();
        if (input.direction_u[controllerID]) NextCategory();
        if (input.direction_d[controllerID]) PreviousCategory();
    }

    /// <summary>
    /// Fills the bar while A is held and decides after one second. Releasing early plays the close
    /// animation and re-arms the warning sound but leaves this handler running, so holding A again
    /// before a state switch keeps adding to the same a_held_time.
    /// </summary>
    void StatePurchasingWeapon()
    {
        if (!input.a[controllerID])
        {
            anim.Play("animation_store_purchase_popup_close");
            not_enough_locked = false;
            return;
        }

        // Both sliders show the held seconds directly; at 60 fps the one-second mark comes after
        // about 60 frames.
        a_held_time += Time.deltaTime;
        slider_purchase_bar[0].value = a_held_time;
        slider_purchase_bar[1].value = a_held_time;
        if (a_held_time < 1) return;

        // Short on cash keeps the bar red on every frame A stays down; not_enough_locked plays the
        // sound only on the first such frame.
        if (State.Global.playerInfo[playerID].cash < weapon.price)
        {
            if (!not_enough_locked) 
            { 
                audio.PlayUi(audio.clip_not_enough);
                not_enough_locked = true;
            }

            img_purchase_bar_slider[0].color = Color.red;
            img_purchase_bar_slider[1].color = Color.red;
            text_purchase_bar.color = Color.black;
            text_purchase_bar.text = "Not Enough Tokens";
            return;
        }
        SwitchState("select_slot");
    }

    /// <summary>
    /// Lets the player pick slot 0 or 1 for the new weapon. A on a slot holding
    /// State.Global.lib_weapons[0] buys at once; A on any other weapon opens a replace prompt that
    /// needs a second, fresh A press, while B in the prompt only closes it and B outside returns to
    /// weapon select.
    /// </summary>
    void StateSelectSlot()
    {
        if (!input.a[controllerID]) a_locked = false;

        if (confirmation_open)
        {
            // a_locked was set when the prompt opened and is cleared above only once A is up, so
            // confirming needs a new press.
            if (input.a_pressed[controllerID] && !a_locked)
            { 
                audio.PlayUi(audio.clip_purchase_weapon); 
                confirmation_open = false; 
                obj_replace_confirmation.SetActive(false);
                PurchaseWeapon();
            }
            if (input.b_released[controllerID])
            {
                obj_replace_confirmation.SetActive(false);
                confirmation_open = false;
            }
            return;
        }

        // Pressing toward the slot already selected is silent but still restarts the easing timer.
        if (input.direction_r_pressed[controllerID])
        {
            if (selected_slot != 1) audio.PlayUi(audio.clip_next_weapon);
            selected_slot = 1;
            selected_slot_time = 1.5f;
            UpdateSelectSlotSprites();
        }
        if (input.direction_l_pressed[controllerID]) 
        {
            if (selected_slot != 0) audio.PlayUi(audio.clip_next_weapon);
            selected_slot = 0;
            selected_slot_time = 1.5f;
            UpdateSelectSlotSprites();
        }

        if (input.a_pressed[controllerID])
        {
            var selected_weapon = State.Global.playerInfo[playerID].weapons[selected_slot];
            if (selected_weapon != State.Global.lib_weapons[0])
            {
                obj_replace_confirmation.SetActive(true);
                img_replace_confirmation_new.sprite = weapon.storeSprite;
                img_replace_confirmation_old.sprite = selected_weapon.storeSprite;
                text_replace_confirmation_old.text = selected_weapon.name;
                text_replace_confirmation_new.text = weapon.name;
                confirmation_open = true;
                a_locked = true;
                return;
            }
            // Path for a slot holding lib_weapons[0]: this UI sound plays, then PurchaseWeapon
            // also plays the purchase clip as an effect.
            audio.PlayUi(audio.clip_purchase_weapon); 
            PurchaseWeapon();
        }
        if (input.b_released[controllerID])
        {
            SwitchState("weapon_select");
            audio.PlayUi(audio.clip_close_menu);
        }
    }

    /// <summary>
    /// Slot picker for upgrades: arrows move between the two equipped weapons, A opens the upgrade
    /// window unless the slot holds State.Global.lib_weapons[0], and B returns to weapon select.
    /// The upgrade balance text is refreshed every frame here too.
    /// </summary>
    void StateUpgrades()
    {
        text_upgrade_cash.text = "Balance: " + State.Global.playerInfo[playerID].cash.ToString("N0") + " Tokens";

        if (input.direction_r_pressed[controllerID])
        {
            if (selected_slot == 0) audio.PlayUi(audio.clip_next_weapon);
            selected_slot = 1;
            selected_slot_time = 1.5f;
            UpdateSelectSlotSprites();
        }
        if (input.direction_l_pressed[controllerID])
        {
            if (selected_slot == 1) audio.PlayUi(audio.clip_next_weapon);
            selected_slot = 0;
            selected_slot_time = 1.5f;
            UpdateSelectSlotSprites();
        }

        var selected_weapon = State.Global.playerInfo[playerID].weapons[selected_slot];
        bool is_melee = selected_weapon == State.Global.lib_weapons[0];

        if (input.a_pressed[controllerID] && !is_melee)
        {
            SwitchState("purchasing_upgrade");
            audio.PlayUi(audio.clip_open_menu);
        }
        if (input.b_released[controllerID])
        {
            SwitchState("weapon_select");
            audio.PlayUi(audio.clip_close_menu);
        }
    }

    /// <summary>
    /// Up and down move among the five options, clamped to 0 to 4, with a sound only on a real
    /// move.
    /// </summary>
    void StatePurchasingUpgrade()
    {
        // selection of which upgrade
        if (input.direction_u_pressed[controllerID])
        {
            if (upgrade_selected > 0) audio.PlayUi(audio.clip_next_category);
            upgrade_selected = Mathf.Clamp(upgrade_selected-1, 0, 4);
            UpdateSelectedUpgrade();
        }
        else if (input.direction_d_pressed[controllerID])
        {
            if (upgrade_selected < 4) audio.PlayUi(audio.clip_next_category);
            upgrade_selected = Mathf.Clamp(upgrade_selected+1, 0, 4);
            UpdateSelectedUpgrade();
        }

        // back
        if (input.b_released[controllerID])
        {
            // Back to the slot picker, which resets selected_slot to 0.
            SwitchState("upgrades");
            audio.PlayUi(audio.clip_close_menu);
        }

        // Holding A fills a_held_time toward 1; on reaching it with enough cash one upgrade is
        // bought, and PurchaseWeaponUpgrade sets a_locked so the hold must be released before the
        // next.
        if (input.a[controllerID] && !a_locked)
        {
            a_held_time += Time.deltaTime;
            if (a_held_time >= 1)
            {
                // check if has enough
                if (State.Global.playerInfo[playerID].cash < upgrade_weapon_cost) return;

                PurchaseWeaponUpgrade();
            }
        }
        else
        {
            // When A is up or locked the bar drains smoothly instead of resetting: at dt 0.016 a
            // value of 0.8 becomes 0.8 * (1 - 0.064) = 0.749.
            a_held_time = Mathf.Lerp(a_held_time, 0, 4 * Time.deltaTime);
        }
        // Unlocks once A is up; the slider line after it shows the hold time, or stays full once
        // the slot has 5 or more upgrades.
        if (!input.a[controllerID]) a_locked = false;

        // slider
        slider_purchase_upgrade.value = State.Global.playerInfo[playerID].upgrades_count[selected_slot] < 5 ? a_held_time : 1;
    }

    /// <summary>
    /// Reads no input, so leaving this state depends on a SwitchState call from outside the
    /// handlers, such as AnimationPurchasePopupClose.
    /// </summary>
    void StatePurchaseWeaponAnimation()
    {
    }

    /// <summary>
    /// Left and right change column, A buys one batch for columns 1 to 3, and B returns to weapon
    /// select; the balance is redrawn every frame.
    /// </summary>
    void StatePurchaseAmmo()
    {
        text_purchase_ammo_balance.text = "Balance: " + State.Global.playerInfo[playerID].cash.ToString("N0") + " Tokens";

        if (input.direction_r_pressed[controllerID])
        {
            NextAmmoType();
        }
        if (input.direction_l_pressed[controllerID])
        {
            PreviousAmmoType();
        }
        if (input.a_pressed[controllerID] && ammo_selected != 0)
        {
            PurchaseAmmo();
        }
        if (input.b_released[controllerID])
        {
            SwitchState("weapon_select");
            audio.PlayUi(audio.clip_close_menu);
        }
    }

    /// <summary>
    /// Steps y forward within the current category unless it is the last entry, plays the browse
    /// animation and redraws with the old position as the outgoing image.
    /// </summary>
    public void NextWeapon()
    {
        if (weapon_select_position.y >= weapons[weapon_select_position.x].Count-1) return; // at the end

        audio.PlayUi(audio.clip_next_weapon);

        animation_playing = true;
        anim.Play("animation_store_next_weapon");
        // Read before the index changes, so the outgoing weapon's sprite can be drawn.
        int2 previous = weapon_select_position;
        weapon_select_position.y++;
        UpdateWeaponSelectSprites(weapon_select_position, previous);
    }

    public void PreviousWeapon()
    {
        if (weapon_select_position.y <= 0) return; // at the beginning

        audio.PlayUi(audio.clip_next_weapon);

        animation_playing = true;
        anim.Play("animation_store_previous_weapon");
        int2 previous = weapon_select_position;
        weapon_select_position.y--;
        UpdateWeaponSelectSprites(weapon_select_position, previous);
    }

    /// <summary>
    /// Moves x up one category, stopping at 3, and clamps y into the new list: leaving index 5 for
    /// a category with three weapons lands on index 2. Colors then start easing toward the new
    /// category.
    /// </summary>
    public void NextCategory()
    {
        if (weapon_select_position.x >= 3) return; // at the end

        audio.PlayUi(audio.clip_next_category);

        animation_playing = true;
        anim.Play("animation_store_next_category");
        int2 previous = weapon_select_position;
        weapon_select_position.x++;
        weapon_select_position.y = Mathf.Clamp(weapon_select_position.y, 0, weapons[weapon_select_position.x].Count - 1);
        UpdateWeaponSelectSprites(weapon_select_position, previous);
        UpdateColorSet();
    }

    /// <summary>
    /// Mirror of NextCategory going down, stopping at category 0, with the same clamp of y into the
    /// new list.
    /// </summary>
    public void PreviousCategory()
    {
        if (weapon_select_position.x <= 0) return; // at the beginning


        audio.PlayUi(audio.clip_next_category);

        animation_playing = true;
        anim.Play("animation_store_previous_category");
        int2 previous = weapon_select_position;
        weapon_select_position.x--;
        weapon_select_position.y = Mathf.Clamp(weapon_select_position.y, 0, weapons[weapon_select_position.x].Count - 1);
        UpdateWeaponSelectSprites(weapon_select_position, previous);
        UpdateColorSet();
    }

    public void OpenWeapon()
    {
    }

    /// <summary>
    /// Clears animation_playing, which lets StateWeaponSelect accept B, A and arrows again.
    /// </summary>
    public void AnimationWeaponSelectIdle()
    {
        animation_playing = false;
        anim.Play("animation_store_idle_weapon_select");
    }

    /// <summary>
    /// Sets weapon, the item every weapon purchase path buys, and redraws images, name,
    /// description, price, stats and category font sizes for it.
    /// </summary>
    void UpdateWeaponSelectSprites(int2 currentPosition, int2 previousPosition)
    {
        WeaponType previous_weapon = weapons[previousPosition.x][previousPosition.y];
        weapon = weapons[currentPosition.x][currentPosition.y];

        img_weapon_select_current_weapon.sprite = weapon.storeSprite;
        img_weapon_select_previous_weapon.sprite = previous_weapon.storeSprite;

        // do aniamtion if they already own this weapon
        bool owned_weapon = State.Global.playerInfo[playerID].weapons[0] == weapon || State.Global.playerInfo[playerID].weapons[1] == weapon;
        // Banner rules: from "startup" it plays the purchased animation for an owned weapon or the
        // idle one otherwise; from "closed" it opens for an owned weapon; from "open" it closes
        // for one not owned. Open-and-owned and closed-and-not-owned play nothing, so the banner
        // stays put while browsing between owned weapons.
        if (state_weapon_purchased == "startup" & owned_weapon) anim_weapon_purchased.Play("animation_store_weapon_purchased");
        if (state_weapon_purchased == "startup" && !owned_weapon) anim_weapon_purchased.Play("animation_store_weapon_purchased_idle");
        if (owned_weapon && state_weapon_purchased == "closed") anim_weapon_purchased.Play("animation_store_weapon_purchased");
        if (!owned_weapon && state_weapon_purchased == "open") anim_weapon_purchased.Play("animation_store_weapon_purchased_close");
        // Owned means equal to either equipped weapon.
        state_weapon_purchased = owned_weapon ? "open" : "closed";

        text_weapon_name.text = weapon.name;
        text_description.text = weapon.storeDescription;

        UpdateCategoryTextSize();
        UpdateWeaponPrice();
        UpdateWeaponStats();
    }
    /// <summary>
    /// Eases the four category labels toward category_size_selected for the current one and
    /// category_size_disabled for the rest, snapping any within 0.5 and re-invoking itself about a
    /// frame later while any label still moves. From 12 to 22 at speed 5 and dt 0.016 the first
    /// step gives 12 + 10 * 0.08 = 12.8.
    /// </summary>
    void UpdateCategoryTextSize()
    {
        float[] sizes = new float[]
        {
            category_size_disabled,
            category_size_disabled,
            category_size_disabled,
            category_size_disabled,
        };
        sizes[weapon_select_position.x] = category_size_selected;

        bool needs_update = false;
        for (int i = 0; i < 4; i++)
        {
            if (Mathf.Abs(text_categories[i].fontSize-sizes[i]) > 0.5f)
            {
                text_categories[i].fontSize = Mathf.Lerp(text_categories[i].fontSize, sizes[i], category_size_speed * Time.deltaTime);
                needs_update = true;
            }
            else text_categories[i].fontSize = sizes[i];
        }
        if (!needs_update) return;
        Invoke("UpdateCategoryTextSize", Time.deltaTime);
    }

    /// <summary>
    /// Counts the shown price toward weapon.price by 7 * dt of the gap per call, snapping once
    /// within 1 token. From 0 to 500 at dt 0.016 the first step shows 56. The target is read on
    /// every call, so switching weapons mid-count retargets it.
    /// </summary>
    void UpdateWeaponPrice()
    {
        float target = weapon.price;
        weapon_price = Mathf.Lerp(weapon_price, target, 7*Time.deltaTime);

        if (Mathf.Abs(target-weapon_price) < 1)
        {
            weapon_price = weapon.price;
            text_price.text = weapon_price.ToString("N0") + " Tokens";
            return;
        }
        Invoke("UpdateWeaponPrice", Time.deltaTime);
        text_price.text = weapon_price.ToString("N0") + " Tokens";
    }

    public void AnimationPurchasePopupIdle()
    {
        anim.Play("animation_store_purchase_popup_idle");
    }

    /// <summary>
    /// Takes the next state's name and hands it to SwitchState; the purchase popup and purchase
    /// animation states have no other way out among the handlers.
    /// </summary>
    public void AnimationPurchasePopupClose(string nextState)
    {
        SwitchState(nextState);
    }

    public void CloseWeapon()
    {
    }

    /// <summary>
    /// Plays the purchase effect, passes the player, weapon and chosen slot to
    /// State.Global.PurchaseWeapon, then starts the purchase animation. This class subtracts no
    /// cash for weapons itself.
    /// </summary>
    public void PurchaseWeapon()
    {
        State.AudioController.PlaySfx(State.AudioController.clip_purchase_weapon, false);
        State.Global.PurchaseWeapon(playerID, weapon, selected_slot);
        SwitchState("purchase_animation");
    }

    /// <summary>
    /// Eases both slot images and labels toward their selected or unselected scale, alpha, font
    /// size and spacing. The lerp factor is plain Time.deltaTime, about 1.6% of the gap per call at
    /// 60 fps, and it repeats only while selected_slot_time stays above 0; after 1.5 seconds about
    /// e^-1.5, roughly 22%, of the gap is left, so targets are approached rather than reached.
    /// </summary>
    void UpdateSelectSlotSprites()
    {
        img_select_slot_selected_one.enabled = selected_slot == 0;
        img_select_slot_selected_two.enabled = selected_slot == 1;

        float target_size_one = selected_slot == 0 ? select_slot_image_size : 1;
        float target_size_two = selected_slot == 1 ? select_slot_image_size : 1;
        // Unselected font sizes are fixed at 22 for slot one and 24 for slot two.
        float target_font_size_one = selected_slot == 0 ? select_slot_text_size : 22;
        float target_font_size_two = selected_slot == 1 ? select_slot_text_size : 24;
        float target_char_spacing_one = selected_slot == 0 ? select_slot_text_spacing : 1;
        float target_char_spacing_two = selected_slot == 1 ? select_slot_text_spacing : 1;
        float target_alpha_one = selected_slot == 0 ? 1 : select_slot_deselected_alpha;
        float target_alpha_two = selected_slot == 1 ? 1 : select_slot_deselected_alpha;


        

        Vector3 scale = img_select_slot_one.transform.localScale;
        scale.x = Mathf.Lerp(scale.x, target_size_one, Time.deltaTime);
        scale.y = Mathf.Lerp(scale.y, target_size_one, Time.deltaTime);
        img_select_slot_one.transform.localScale = scale;

        Color color = img_select_slot_one.color;
        color.a = Mathf.Lerp(color.a, target_alpha_one, Time.deltaTime);
        img_select_slot_one.color = color;

        text_select_slot_one.fontSize = Mathf.Lerp(text_select_slot_one.fontSize, target_font_size_one, Time.deltaTime);
        text_select_slot_one.characterSpacing = Mathf.Lerp(text_select_slot_one.characterSpacing, target_char_spacing_one, Time.deltaTime);
        // Labels copy the image color, so they fade along with it.
        text_select_slot_one.color = color;

        scale = img_select_slot_two.transform.localScale;
        scale.x = Mathf.Lerp(scale.x, target_size_two, Time.deltaTime);
        scale.y = Mathf.Lerp(scale.y, target_size_two, Time.deltaTime);
        img_select_slot_two.transform.localScale = scale;

        color = img_select_slot_two.color;
        color.a = Mathf.Lerp(color.a, target_alpha_two, Time.deltaTime);
        img_select_slot_two.color = color;
        text_select_slot_two.color = color;

        text_select_slot_two.fontSize = Mathf.Lerp(text_select_slot_two.fontSize, target_font_size_two, Time.deltaTime);
        text_select_slot_two.characterSpacing = Mathf.Lerp(text_select_slot_two.characterSpacing, target_char_spacing_two, Time.deltaTime);

        selected_slot_time -= Time.deltaTime;
        if (selected_slot_time > 0) Invoke("UpdateSelectSlotSprites", Time.deltaTime);
    }

    /// <summary>
    /// Builds the weapon-select stat block as two parallel multi-line strings, names and values.
    /// Damage shows a yellow multiplier when bulletsPerShot exceeds 1; fire rate is 1 /
    /// timeBetweenShots, so 0.25 seconds shows 4.00/sec; a ricochet count of 0 shows None.
    /// </summary>
    void UpdateWeaponStats()
    {
        // build info block
        string damage = weapon.bulletsPerShot <= 1 ? $"{weapon.damage.ToString("F2")}" : $"{weapon.damage.ToString("F2")}<color=yellow> x {weapon.bulletsPerShot}</color>";
        string reload = weapon.reloadTime.ToString("F2") + " secs";
        string shootSpeed = (1 / weapon.timeBetweenShots).ToString("F2") + "/sec";
        string bulletSpeed = $"{weapon.bulletSpeed}";
        string bulletRange = weapon.ricochetTimesBeforeDestroy == 0 ? "None" : $"{weapon.ricochetTimesBeforeDestroy}";
        string element = " ";
        // Only the first matching element is shown, checked as fire, acid, ice, explosive, then
        // electric; an ice slow of 0.3 reads as 70% speed.
        if (weapon.isFire) element = $" <color=orange>Fire ({weapon.damage_onFire} d/s for {weapon.time_onFire} sec)</color>";
        else if (weapon.isAcid) element = $" <color=green>Acid (+{weapon.percentWeakened_onAcid * 100}% weakness {weapon.time_onAcid} sec)</color>";
        else if (weapon.isIce) element = $" <color=lightblue>Ice ({100 - weapon.percentSlowed_onIce * 100}% speed {weapon.time_onIce} sec)</color>";
        else if (weapon.explosive) element = $" <color=yellow>Explosive ({weapon.explosiveDamage} splash damage)</color>";
        else if (weapon.electricShock) element = $" <color=#74d1fa>Electric (Chain to {weapon.electricShockEnemyCount} enemies)</color>";

        string keys = "Damage\nReload Speed\nFire Rate\nBullet Speed\nRicochet Count\n";
        // The Element name line is added only when an element exists, while the values always end
        // with an element line, which is a single space when there is none.
        if (weapon.isAcid || weapon.isFire || weapon.explosive || weapon.isIce || weapon.electricShock) keys += "Element";

        text_stats_keys.text = keys;

        string values = $"{damage}\n{reload}\n{shootSpeed}\n{bulletSpeed}\n{bulletRange}\n{element}";
        text_stats_values.text = values;
    }

    /// <summary>
    /// Recolors the options to mark the chosen one, redraws stats with its preview and starts the
    /// font easing. text_upgrade_options needs at least five labels, since the font easing indexes
    /// five.
    /// </summary>
    void UpdateSelectedUpgrade()
    {
        for (int i = 0; i < text_upgrade_options.Length; i++)
        {
            text_upgrade_options[i].color = upgrade_selected == i ? color_set.text : color_set.text_disabled;
        }
        UpdateUpgradeStats();
        UpdateSelectedUpgradeFontSize();
    }

    /// <summary>
    /// Same easing as UpdateCategoryTextSize, over the five upgrade labels.
    /// </summary>
    void UpdateSelectedUpgradeFontSize()
    {
        float[] sizes = new float[]
        {
            category_size_disabled,
            category_size_disabled,
            category_size_disabled,
            category_size_disabled,
            category_size_disabled,
        };
        sizes[upgrade_selected] = category_size_selected;

        bool needs_update = false;
        for (int i = 0; i < sizes.Length; i++)
        {
            if (Mathf.Abs(text_upgrade_options[i].fontSize - sizes[i]) > 0.5f)
            {
                text_upgrade_options[i].fontSize = Mathf.Lerp(text_upgrade_options[i].fontSize, sizes[i], category_size_speed * Time.deltaTime);
                needs_update = true;
            }
            else text_upgrade_options[i].fontSize = sizes[i];
        }
        if (!needs_update) return;
        Invoke("UpdateSelectedUpgradeFontSize", Time.deltaTime);
    }

    /// <summary>
    /// Shows upgrade_weapon's stats with this slot's upgrade levels applied, plus a green preview
    /// of the next level on the selected option. Each level adds a fixed share of the base value:
    /// damage 10 with 2 damage upgrades at 0.1 per upgrade shows 12.00.
    /// </summary>
    void UpdateUpgradeStats()
    {
        var player = State.Global.playerInfo[playerID];

        // get base stats of weapon, adding on upgrade multipled amounts
        float damage = upgrade_weapon.damage * (1 + (player.upgrades_damage[selected_slot] * State.Global.weaponUpgradePercent_damage));
        float reloadTime = upgrade_weapon.reloadTime * (1 - (player.upgrades_reload_speed[selected_slot] * State.Global.weaponUpgradePercent_reloadSpeed));
        // Fire-rate upgrades shorten the time between shots: 0.5 seconds with one upgrade at 0.1
        // gives 1 / 0.45 = 2.22/sec.
        float shootSpeed = 1 / (upgrade_weapon.timeBetweenShots * (1 - (player.upgrades_time_between_shots[selected_slot] * State.Global.weaponUpgradePercent_timeBetweenShots)));
        float bulletSpeed = upgrade_weapon.bulletSpeed * (1 + (player.upgrades_bullet_speed[selected_slot] * State.Global.weaponUpgradePercent_bulletSpeed));
        int ricochet = upgrade_weapon.ricochetTimesBeforeDestroy + player.upgrades_ricochet[selected_slot];

        // build info block
        string damage_basic = upgrade_weapon.bulletsPerShot <= 1 ? $"{damage.ToString("F2")}" : $"{damage.ToString("F2")}<color=yellow> x {upgrade_weapon.bulletsPerShot}</color>";
        string reload_basic = reloadTime.ToString("F2") + " secs";
        string shootSpeed_basic = shootSpeed.ToString("F2") + "/sec";
        string bulletSpeed_basic = $"{bulletSpeed}";
        string bulletRange_basic = ricochet == 0 ? "None" : $"{ricochet}";
        string element = " ";
        // Fire and explosive damage scale with damage upgrades; the other elements show their base
        // values.
        if (upgrade_weapon.isFire)
        {
            float damage_temp = upgrade_weapon.damage_onFire * (1 + player.upgrades_damage[selected_slot] * State.Global.weaponUpgradePercent_damage);
            element = $" <color=orange>Fire ({damage_temp} d/s for {upgrade_weapon.time_onFire} sec)</color>";
        }
        else if (upgrade_weapon.isAcid) element = $" <color=green>Acid (+{upgrade_weapon.percentWeakened_onAcid * 100}% weakness {upgrade_weapon.time_onAcid} sec)</color>";
        else if (upgrade_weapon.isIce) element = $" <color=lightblue>Ice ({100 - upgrade_weapon.percentSlowed_onIce * 100}% speed {upgrade_weapon.time_onIce} sec)</color>";
        else if (upgrade_weapon.explosive) 
        {
            float damage_temp = upgrade_weapon.explosiveDamage * (1 + player.upgrades_damage[selected_slot] * State.Global.weaponUpgradePercent_damage);
            element = $" <color=yellow>Explosive ({damage_temp} splash damage)</color>";
        }
        else if (upgrade_weapon.electricShock) element = $" <color=#74d1fa>Electric (Chain to {upgrade_weapon.electricShockEnemyCount} enemies)</color>";

        // update key text
        string keys = "Damage";
        if (player.upgrades_damage[selected_slot] > 0) keys += $" <color=orange>(+{player.upgrades_damage[selected_slot]})</color>";
        keys += "\n";
        keys += "Reload Speed";
        if (player.upgrades_reload_speed[selected_slot] > 0) keys += $" <color=orange>(+{player.upgrades_reload_speed[selected_slot]})</color>";
        keys += "\n";
        keys += "Fire Rate";
        if (player.upgrades_time_between_shots[selected_slot] > 0) keys += $" <color=orange>(+{player.upgrades_time_between_shots[selected_slot]})</color>";
        keys += "\n";
        keys += "Bullet Speed";
        if (player.upgrades_bullet_speed[selected_slot] > 0) keys += $" <color=orange>(+{player.upgrades_bullet_speed[selected_slot]})</color>";
        keys += "\n";
        keys += "Ricochet Count";
        if (player.upgrades_ricochet[selected_slot] > 0) keys += $" <color=orange>(+{player.upgrades_ricochet[selected_slot]})</color>";
        keys += "\n";
        // Unlike UpdateWeaponStats, the Element name line is always present here.
        keys += "Element";
        text_upgrade_stat_names.text = keys;

        float dif;
        string potential_increase;

        // add preview of next upgrade if possible, only on the currently selected option
        switch (upgrade_selected)
        { 
            // Damage, reload and bullet-speed previews are a flat share of the base value, because
            // each level adds the same amount.
            case 0:
                dif = upgrade_weapon.damage * (State.Global.weaponUpgradePercent_damage);
                potential_increase = $"<color=#00ff00ff> (+{dif.ToString("F1")})</color>";
                // Previews appear only while the slot is below weaponUpgrades_maxPoints.
                if (player.upgrades_count[selected_slot] < State.Global.weaponUpgrades_maxPoints) damage_basic += potential_increase;
                break;
            case 1:
                      dif = upgrade_weapon.reloadTime * (State.Global.weaponUpgradePercent_reloadSpeed);
                potential_increase = $"<color=#00ff00ff> (-{dif.ToString("F2")})</color>";
                if (player.upgrades_count[selected_slot] < State.Global.weaponUpgrades_maxPoints) reload_basic += potential_increase;
                break;
            case 2:
                // Fire rate does not grow linearly with levels, so the preview is the next rate
                // minus the current one: from 2.22/sec, one more level at 0.1 gives 1 / 0.4 =
                // 2.50, shown as +0.28.
                dif = (1 / (upgrade_weapon.timeBetweenShots * (1 - ((player.upgrades_time_between_shots[selected_slot] + 1) * State.Global.weaponUpgradePercent_timeBetweenShots)))) - shootSpeed;
                potential_increase = $"<color=#00ff00ff> (+{dif.ToString("F2")}/sec)</color>";
                if (player.upgrades_count[selected_slot] < State.Global.weaponUpgrades_maxPoints) shootSpeed_basic += potential_increase;
                break;
            case 3:
                dif = upgrade_weapon.bulletSpeed * (State.Global.weaponUpgradePercent_bulletSpeed);
                potential_increase = $"<color=#00ff00ff> (+{dif.ToString("F1")})</color>";
                if (player.upgrades_count[selected_slot] < State.Global.weaponUpgrades_maxPoints) bulletSpeed_basic += potential_increase;
                break;
            case 4:
                // Each ricochet upgrade adds exactly one bounce.
                potential_increase = $"<color=#00ff00ff> (+1)</color>";
                if (player.upgrades_count[selected_slot] < State.Global.weaponUpgrades_maxPoints) bulletRange_basic += potential_increase;
                break;
        }

        // update stats text
        text_upgrade_stats.text = $"{damage_basic}\n{reload_basic}\n{shootSpeed_basic}\n{bulletSpeed_basic}\n{bulletRange_basic}\n{element}";
    }
    /// <summary>
    /// Charges upgrade_weapon_cost, zeroes the hold, raises the chosen stat's level and the slot's
    /// total count, then redraws the stats and the next cost. The counters go up before those
    /// redraws so they show the new level.
    /// </summary>
    void PurchaseWeaponUpgrade()
    {
        // remove cost
        State.Global.playerInfo[playerID].cash -= upgrade_weapon_cost;
        text_upgrade_cash.text = "Balance: " + State.Global.playerInfo[playerID].cash.ToString("N0");

        // set a hold back to zero
        a_held_time = 0;

        // bump upgrade selected
        switch (upgrade_selected)
        {
            case 0:
                State.Global.playerInfo[playerID].upgrades_damage[selected_slot]++;
                break;
            case 1:
                State.Global.playerInfo[playerID].upgrades_reload_speed[selected_slot]++;
                break;
            case 2:
                State.Global.playerInfo[playerID].upgrades_time_between_shots[selected_slot]++;
                break;
            case 3:
                State.Global.playerInfo[playerID].upgrades_bullet_speed[selected_slot]++;
                break;
            case 4:
                State.Global.playerInfo[playerID].upgrades_ricochet[selected_slot]++;
                break;
        }

        // bump count
        State.Global.playerInfo[playerID].upgrades_count[selected_slot]++;

        // Pitch rises with each level: 1.0 after the first upgrade and 1.3 after the fifth, which
        // also uses the max clip.
        float pitch = 0.925f + State.Global.playerInfo[playerID].upgrades_count[selected_slot] * 0.075f;
        AudioClip clip = State.Global.playerInfo[playerID].upgrades_count[selected_slot] == 5 ? audio.clip_purchase_upgrade_max : audio.clip_purchase_upgrade;
        audio.PlayUiManualPitch(clip, pitch);

        // Locks A so a held button cannot chain-buy the next level.
        a_locked = true;

        // re-draw stats
        UpdateUpgradeStats();

        // update cost to next upgrade
        UpdateUpgradeCost();

        // show animation of bar going to zero
        anim.Play("animation_store_purchase_upgrade");
    }

    /// <summary>
    /// Sets the remaining-count text and the next price, floor(price * 0.2 * (count + 1)): a
    /// 1000-token weapon with two upgrades costs 600 for its third. At or above
    /// weaponUpgrades_maxPoints the cost becomes 999,999, which the cash check in
    /// StatePurchasingUpgrade compares against before any purchase.
    /// </summary>
    void UpdateUpgradeCost() 
    {
        int remaining = State.Global.weaponUpgrades_maxPoints - State.Global.playerInfo[playerID].upgrades_count[selected_slot];
        text_upgrade_remaining.text = remaining > 0 ? $"{remaining} Upgrades Remaining" : "";

        int count = State.Global.playerInfo[playerID].upgrades_count[selected_slot];
        if (count >= State.Global.weaponUpgrades_maxPoints) 
        { 
            upgrade_weapon_cost = 999_999;
            text_upgrade_cost.text = "Max Upgrades";
            return; 
        }

        upgrade_weapon_cost = Mathf.Floor(upgrade_weapon.price * .2f * (count + 1));
        text_upgrade_cost.text = "Upgrade For " + upgrade_weapon_cost.ToString() + " Tokens";
    }

    /// <summary>
    /// Buys one batch for ammo_selected at the flat store_ammoPurchase_cost, doing nothing when
    /// cash is short or the column is already full. The result is clamped to the column's max but
    /// the full cost is still charged: 90 rounds plus a batch of 30 with a max of 100 ends at 100.
    /// </summary>
    public void PurchaseAmmo()
    {
        if (State.Global.playerInfo[playerID].cash < State.Global.store_ammoPurchase_cost) return;

        int current = State.Global.playerInfo[playerID].ammo[ammo_selected];
        int max = State.Global.store_ammoPurchase_maxAmmo[ammo_selected];
        int quantity = State.Global.store_ammoPurchase_quantities[ammo_selected];

        if (current >= max) return;

        audio.PlayUi(audio.clip_purchase_ammo);
        State.Global.playerInfo[playerID].ammo[ammo_selected] = Mathf.Clamp(current + quantity, 0, max);
        State.Global.playerInfo[playerID].cash -= State.Global.store_ammoPurchase_cost;

        UpdateAmmoCount();
    }

    /// <summary>
    /// Moves right within 0 to 3, with a sound only on a real move, then restarts the color and
    /// font easing for the new column.
    /// </summary>
    public void NextAmmoType()
    {
        if (ammo_selected < 3)
            audio.PlayUi(audio.clip_next_category);

        ammo_selected = Mathf.Clamp(ammo_selected + 1, 0, 3);
        UpdateAmmoColorSet();
        UpdateAmmoFontSize();
    }

    public void PreviousAmmoType()
    {
        if (ammo_selected > 0)
            audio.PlayUi(audio.clip_next_category);

        ammo_selected = Mathf.Clamp(ammo_selected - 1, 0, 3);
        UpdateAmmoColorSet();
        UpdateAmmoFontSize();
    }

    /// <summary>
    /// Column 0 is always drawn full and labelled Infinite; columns 1 to 3 show current over max
    /// and a slider ratio, cast to float so 45 of 90 gives 0.5 rather than integer 0.
    /// </summary>
    public void UpdateAmmoCount()
    {
        text_purchase_ammo_balance.text = "Balance: " + State.Global.playerInfo[playerID].cash.ToString("N0") + " Tokens";

        slider_purchase_ammo[0].value = 1;
        text_purchase_ammo_count[0].text = "Infinite";

        var player = State.Global.playerInfo[playerID];
        for (int i = 1; i < 4; i++)
        {
            text_purchase_ammo_count[i].text = player.ammo[i].ToString() + " / " + State.Global.store_ammoPurchase_maxAmmo[i].ToString("N0");
            slider_purchase_ammo[i].value = (float)player.ammo[i] / State.Global.store_ammoPurchase_maxAmmo[i];
        }
    }

    /// <summary>
    /// Eases toward the colors of the category whose index matches the selected column, and shows
    /// the cost and highlight only on that column. Re-invokes itself about a frame later while the
    /// target set compares unequal to color_set.
    /// </summary>
    public void UpdateAmmoColorSet()
    {
        StoreColorSet set = State.StoreColorSets[ammo_selected];

        color_set.text = Color.Lerp(color_set.text, set.text, color_speed * Time.deltaTime);
        color_set.text_secondary = Color.Lerp(color_set.text_secondary, set.text_secondary, color_speed * Time.deltaTime);
        color_set.text_disabled = Color.Lerp(color_set.text_disabled, set.text_disabled, color_speed * Time.deltaTime);
        color_set.background = Color.Lerp(color_set.background, set.background, color_speed * Time.deltaTime);

        img_background.color = color_set.background;
        img_purchase_ammo_balance_background.color = color_set.background;

        int slot_one_category = State.Global.playerInfo[playerID].weapons[0].category;
        int slot_two_category = State.Global.playerInfo[playerID].weapons[1].category;

        for (int i = 0; i < 4; i++)
        {
            bool selected = ammo_selected == i;
            text_purchase_ammo_cost[i].enabled = selected;

            text_purchase_ammo_cost[i].text = $"{State.Global.store_ammoPurchase_cost} Tokens\n{State.Global.store_ammoPurchase_quantities[i]} Rounds";

            img_purchase_ammo_selected_background[i].enabled = selected;

            img_purchase_ammo_selected_background[i].color = color_set.background;
            text_purchase_ammo_weapon_type[i].color = selected ? color_set.text : color_set.text_disabled;
            text_purchase_ammo_count[i].color = selected ? color_set.text : color_set.text_disabled;
            img_purchase_ammo_clip[i].color = selected ? color_set.text : color_set.text_disabled;

            text_purchase_ammo_equipped[i].color = color_set.text;
            // The equipped tag shows only on the selected column, and only when either equipped
            // weapon's category equals the column index.
            text_purchase_ammo_equipped[i].enabled = ((slot_one_category == i) || (slot_two_category == i)) && i == ammo_selected;
        }

        if (set != color_set) Invoke("UpdateAmmoColorSet", Time.deltaTime);
    }

    /// <summary>
    /// Same easing as UpdateCategoryTextSize, over the four ammo labels.
    /// </summary>
    private void UpdateAmmoFontSize()
    {
        float[] sizes = new float[]
        {
            category_size_disabled,
            category_size_disabled,
            category_size_disabled,
            category_size_disabled,
        };
        sizes[ammo_selected] = category_size_selected;

        bool needs_update = false;
        for (int i = 0; i < sizes.Length; i++)
        {
            if (Mathf.Abs(text_purchase_ammo_weapon_type[i].fontSize - sizes[i]) > 0.5f)
            {
                text_purchase_ammo_weapon_type[i].fontSize = Mathf.Lerp(text_purchase_ammo_weapon_type[i].fontSize, sizes[i], category_size_speed * Time.deltaTime);
                needs_update = true;
            }
            else text_purchase_ammo_weapon_type[i].fontSize = sizes[i];
        }
        if (!needs_update) return;
        Invoke("UpdateAmmoFontSize", Time.deltaTime);
    }
}
