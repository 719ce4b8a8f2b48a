/*
 * Lets the player at playerID step through the heroes and costumes the current save has unlocked,
 * and commit a choice. UpdateSelection must run first, because it loads the save and the player's
 * current hero and costume, which every other method reads. The next and previous methods move
 * through the unlocked lists and stop at either end instead of wrapping. Select writes the choice
 * into both the active player and the global player info, then marks this player's hero menu
 * closed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class script_hub_heroSelect : MonoBehaviour
{
    [SerializeField] int playerID;

    [SerializeField] TextMeshProUGUI heroName;
    [SerializeField] TextMeshProUGUI heroRank;
    [SerializeField] TextMeshProUGUI costumeName;
    [SerializeField] Image heroSprite;
    [SerializeField] Image costumeSprite;

    private HeroType hero;
    private CostumeType costume;
    private GameSave save;

    // Shows the player's current hero and costume, with what the save has unlocked when the menu opens.
    public void UpdateSelection()
    {
        save = State.Global.saveManager.CurrentSave();
        hero = State.ActivePlayers[playerID].hero;
        costume = State.ActivePlayers[playerID].costume;
        ShowSelection();
    }

    public void NextHero()
    {
        HeroType[] heroes = UnlockedHeroes();
        int index = System.Array.IndexOf(heroes, hero);
        // IndexOf gives -1 when the held hero is not unlocked, so NextHero moves to the first
        // unlocked hero and PreviousHero does nothing; the costume methods behave the same way.
        if (index < heroes.Length - 1) SetHero(heroes[index + 1]);
    }

    public void PreviousHero()
    {
        HeroType[] heroes = UnlockedHeroes();
        int index = System.Array.IndexOf(heroes, hero);
        if (index > 0) SetHero(heroes[index - 1]);
    }

    public void NextCostume()
    {
        List<CostumeType> costumes = UnlockedCostumes();
        int index = costumes.IndexOf(costume);
        if (index < costumes.Count - 1) costume = costumes[index + 1];
        ShowSelection();
    }

    public void PreviousCostume()
    {
        List<CostumeType> costumes = UnlockedCostumes();
        int index = costumes.IndexOf(costume);
        if (index > 0) costume = costumes[index - 1];
        ShowSelection();
    }

    public void Select()
    {
        State.ActivePlayers[playerID].hero = hero;
        State.ActivePlayers[playerID].costume = costume;
        State.Global.playerInfo[playerID].hero = hero;
        State.Global.playerInfo[playerID].costume = costume;
        State.Global.hub_heroSelectOpen[playerID] = false;
    }

    void SetHero(HeroType newHero)
    {
        hero = newHero;
        // A new hero always starts on the empty costume at index 0, because the old costume came
        // from the other hero's list.
        costume = UnlockedCostumes()[0];
        ShowSelection();
    }

    HeroType[] UnlockedHeroes()
    {
        // Keeps the library's order and uses heroID as the index into the save's heroList.
        return State.Global.lib_heroes.Where(h => save.heroList[h.heroID]).ToArray();
    }

    // The empty costume first, then the hero's unlocked ones.
    List<CostumeType> UnlockedCostumes()
    {
        List<CostumeType> costumes = new List<CostumeType> { Resources.Load<CostumeType>("Costumes/0. costume_empty") };
        costumes.AddRange(hero.costumes.Where(c => save.costumeList[c.costumeID]));
        return costumes;
    }

    void ShowSelection()
    {
        int rank = save.heroRank[hero.heroID];
        heroName.text = hero.name;
        // Rank counts from 1, so rank 2 takes RankColorsHex[1] and shows "Rank 2" inside a
        // TextMesh Pro color tag.
        heroRank.text = "<color=" + State.RankColorsHex[rank - 1] + ">Rank " + rank + "</color>";
        heroSprite.sprite = hero.heroSprite;
        costumeName.text = costume.costumeName;
        costumeSprite.sprite = costume.sprite;
    }
}
