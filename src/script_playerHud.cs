/*
 * Mirrors one player's entry in the shared Globals playerInfo array onto HUD widgets every frame:
 * health slider, cash text, weapon icon, hero headshot and colours, and a clip/ammo line. Awake
 * looks up the Globals object so that Start can already use it to remove HUDs for unused player
 * slots. A second slider trails the health slider and eases toward the current health, so lost
 * health shows as a shrinking white band.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;
public class script_playerHud : MonoBehaviour
{
    private Globals global;
    public int playerID;

    public TextMeshProUGUI cashAmount;
    public Image selectedWeapon;
    public Sprite[] selectedWeaponSprites;

    public Slider healthBar;
    public Slider healthbarWhite;
    public Image headshot;

    public TextMeshProUGUI weaponText;


    [Header("Healthbar White Underlay")]
    public float healthbarWhite_speed;
    private float healthbarWhite_value;

    [Header("Colored")]
    public Image healthbarOutline;
	public Image healthbarFill;
    public Image headshotOutline;

    void Awake(){
        global = GameObject.Find("Globals").GetComponent<Globals>();
    }
    void Start()
    {
        // HUD instances whose playerID is at or past the active player count remove themselves.
        if(playerID >= global.playerCount) Destroy(gameObject);

        healthbarWhite_value = 1f;
    }

    void Update()
    {
		float health = global.playerInfo[playerID].health / State.StartingHealth;
		healthBar.value = health;

		// The "C2" format prints cash as currency with two decimals, following the current
		// culture.
		cashAmount.text = global.playerInfo[playerID].cash.ToString("C2");

		// The selected slot number indexes the sprite array directly, so it needs one sprite per
		// weapon slot.
		selectedWeapon.sprite = selectedWeaponSprites[global.playerInfo[playerID].weapon_slot_selected];
        
        headshot.sprite = global.playerInfo[playerID].hero.headshot;



        //Healthbar White Underlay
        float change = health - healthbarWhite_value;

        // Moves the underlay a fraction speed*deltaTime of the remaining gap each frame: with
        // underlay 1.0, health 0.6, speed 2 and deltaTime 0.02, the change is -0.4 and the step
        // -0.016, giving 0.984.
        healthbarWhite_value += change * Time.deltaTime * healthbarWhite_speed;

        // Snaps once the underlay is within 0.005 above health, and also right away when health
        // rises above it, since the difference is then negative.
        if(healthbarWhite_value - health < 0.005f){
            healthbarWhite_value = health;
        }

        healthbarWhite.value = healthbarWhite_value;




        //Colored
        healthbarOutline.color = global.playerInfo[playerID].hero.color;
        healthbarFill.color = global.playerInfo[playerID].hero.color;
        headshotOutline.color = global.playerInfo[playerID].hero.color;



        //Weapon text
        if(global.playerInfo[playerID].weapon != global.lib_weapons[0]){
            // lib_weapons[0] marks an empty slot, so this branch only runs for a real weapon.
            string weaponName = global.playerInfo[playerID].weapon.name;
            int category = global.playerInfo[playerID].weapon.category;
            int currentClip = global.playerInfo[playerID].clip[global.playerInfo[playerID].weapon_slot_selected];
            int currentAmmo = global.playerInfo[playerID].ammo[category];
            // Clip is stored per slot but reserve ammo per category; category 0 shows "INF"
            // instead, giving text such as "Name : 7 / INF".
            string fullAmmo = global.playerInfo[playerID].weapon.category == 0 ? "INF" : currentAmmo.ToString();

            weaponText.text = weaponName + " : " + currentClip.ToString() + " / " + fullAmmo;
        }else weaponText.text = "Slot Empty";
    }
}
