/*
 * Plain record of one player's controller, input mode, hero and costume.
 */
using UnityEngine;

public class ActivePlayer
{
    public int controller_id;
    public bool using_controller;
    public HeroType hero;
    public CostumeType costume;
}
