/*
 * Pressing Space toggles obstacleObject between active and inactive, based on its active state in
 * the hierarchy.
 */
using UnityEngine;

public class script_shootingRange_blockbar : MonoBehaviour 
{
    [SerializeField] private GameObject obstacleObject;
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space)){
            if(obstacleObject.activeInHierarchy) obstacleObject.SetActive(false);
            else obstacleObject.SetActive(true);
        }    
    }
}
