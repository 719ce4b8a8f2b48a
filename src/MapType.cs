/*
 * Asset describing a selectable map: its names, scene, ids, planet and cursor rotations, and
 * thumbnail.
 */
using UnityEngine;

[CreateAssetMenu(menuName ="Map Type")]
public class MapType : ScriptableObject
{
    
	public string mapName,
		mapSceneName,
		mapDescription;
	public int mapID,
		planetID;
	public Quaternion planetRotation;
	public Vector3 cursorRotation;
	public Sprite thumbnail;
}
