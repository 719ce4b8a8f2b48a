using UnityEngine;

public class script_animatedTexture : MonoBehaviour
{
    //Base information
    [Header("Base Information")]
    GameObject thisObject;
    Material baseMaterial;
    public bool emmisionAnimated;
    public bool textureAnimated;

    //timing controls
    public float animationSpeed;
    float animationTimeMax;
    float animationTime;

    //array containing spite sheets
    [Header("Sprites")]
    public Texture[] emmisionSprites;
    public Texture[] textureSprites;

    //counters to track current frame
    int currentFrame_emmision;
    int currentFrame_texture;

    void Start()
    {
        //get deltatime related values ready to animate at the correct speed
        animationTimeMax = 1;
        animationTime = animationTimeMax;

        currentFrame_emmision = 0;
        currentFrame_texture = 0;

        //assign the game object
        thisObject = this.gameObject;
        baseMaterial = thisObject.GetComponent<MeshRenderer>().material;

        if (emmisionAnimated)
        {
            baseMaterial.SetTexture("_EmissionMap", emmisionSprites[0]);
        }

        if (textureAnimated)
        {
            baseMaterial.SetTexture("_BaseMap", textureSprites[0]);
        }
    }

    // Update is called once per frame
    void Update()
    {
        //don't want a negative animation speed
        if (animationSpeed < 0)
        {
            animationSpeed = 0;
        }

        //determine when to swap images
        animationTime -= Time.deltaTime * animationSpeed;

        if (animationTime <= 0)
        {
            animationTime = animationTimeMax;
            if (emmisionAnimated)
            {
                updateEmmisionMap();
            }
            if (textureAnimated)
            {
                updateTextureMap();
            }
        }
    }

    void updateEmmisionMap()
    {
        //increment the counter
        currentFrame_emmision++;

        //check to make sure we aren't going out of bounds
        if (currentFrame_emmision >= emmisionSprites.Length)
        {
            currentFrame_emmision = 0;
        }

        baseMaterial.SetTexture("_EmissionMap", emmisionSprites[currentFrame_emmision]);
    }

    void updateTextureMap()
    {
        //increment the counter
        currentFrame_texture++;

        //check to make sure we aren't going out of bounds
        if (currentFrame_texture >= textureSprites.Length)
        {
            currentFrame_texture = 0;
        }

        baseMaterial.SetTexture("_BaseMap", textureSprites[currentFrame_texture]);
    }
}
