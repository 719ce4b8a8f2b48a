/*
 * Asset grouping an ordered array of dialog pieces into one conversation.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Dialog Tree")]
public class DialogTree : ScriptableObject
{
    public DialogPiece[] dialogPieces;
}
