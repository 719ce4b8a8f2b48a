/*
 * Asset for one line of dialog, with its text, a headshot and a voice clip.
 */
using UnityEngine;

[CreateAssetMenu(menuName ="Dialog Piece")]
public class DialogPiece : ScriptableObject
{
    
    [TextArea(10,5)] public string text;
    public Sprite headshot;
    public AudioClip voice;
}
