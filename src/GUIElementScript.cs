/*
 * Converts a GUITexture's pixel inset, or its existing scale, into a transform position and scale
 * when the object starts. It then records that layout as the start of a two-pose animation. When a
 * GUITextureScript sits on the same object, Start reads its displacement and relativeToScreen once
 * to work out the destination position and scale. MoveToDestination and MoveToStart blend between
 * the two recorded poses, so they only make sense after Start has run.
 */
using UnityEngine;

public class GUIElementScript : MonoBehaviour
{
    #region [        DATA        ]
    private float width, height;

    public bool isStatic;
    public bool alwaysVisible;
    public bool maintainRatio = true;
    /// <summary>
    /// Set only in Start and only when a GUITextureScript is present; otherwise they keep their
    /// zero defaults.
    /// </summary>
    private Vector3 destinationPosition, destinationScale;
    public Vector3 startingPosition;
    private Vector3 startingScale;
    #endregion

    #region [       METHODS      ]

    void Start()
    {
        if (GetComponent<GUITexture>() == null)
            Debug.LogError("Error:  GUIElementScript not attached to GUITexture!");


        // textureRatio is the texture's height over its width. Multiplying a width by it and by
        // the screen's width/height ratio gives a height that keeps the texture's proportions on
        // screen. Example: a 256×128 texture on a 1920×1080 screen gives 0.5 × 1.778, so width 0.2
        // becomes height about 0.178.
        float screenRatio = (float)Screen.width / (float)Screen.height;
        float textureRatio = (float) GetComponent<GUITexture>().texture.height / (float) GetComponent<GUITexture>().texture.width;


        // A nonzero scale on both axes means the transform already holds the size; otherwise the
        // size comes from the pixel inset.
        if (transform.localScale.x != 0 && transform.localScale.y != 0)
        {
            width = transform.localScale.x;
            if (maintainRatio)
            {
                height = width * textureRatio * screenRatio;
            }
            else
            {
                height = transform.localScale.y;
            }

            if (gameObject.GetComponent<GUITextureScript>() != null)
            {
                GUITextureScript script = gameObject.GetComponent<GUITextureScript>();

                // Inset and displacement are in pixels here, divided by 460 for width and by 800
                // for height, the same factors used to read the inset below.
                float destWidth = (GetComponent<GUITexture>().pixelInset.width + script.displacement.width) / 460f;
                float destHeight;
                if (maintainRatio)
                {
                    destHeight = destWidth * textureRatio * screenRatio;
                }
                else
                {
                    destHeight = (GetComponent<GUITexture>().pixelInset.height + script.displacement.height) / 800f;
                }

                // With relativeToScreen, the displacement is already in transform units and is
                // added unscaled to the current size and position; otherwise its x and y are
                // divided by 460 and 800 like the sizes.
                if (script.relativeToScreen)
                {
                    destWidth = width + script.displacement.width;
                    destHeight = height + script.displacement.height;

                    destinationScale = new Vector3(destWidth, destHeight, 1);
                    destinationPosition = new Vector3(transform.localPosition.x + script.displacement.x, transform.localPosition.y + script.displacement.y, transform.localPosition.z);
                }
                else
                {

                    destinationScale = new Vector3(destWidth, destHeight, 1);
                    destinationPosition = new Vector3(transform.localPosition.x + script.displacement.x / 460f, transform.localPosition.y + script.displacement.y / 800f, transform.localPosition.z);
                }

            }



        }
        else
        {

            width = GetComponent<GUITexture>().pixelInset.width / 460f;
            if (maintainRatio)
            {
                height = width * textureRatio * screenRatio;
            }
            else
            {
                height = transform.localScale.y + GetComponent<GUITexture>().pixelInset.height / 800f;
            }

            // Shifts the position by the inset's offset, converted with the same factors, plus
            // half the new width and height.
            transform.localPosition = new Vector3(transform.localPosition.x + GetComponent<GUITexture>().pixelInset.x / 460f  + width / 2, transform.localPosition.y + GetComponent<GUITexture>().pixelInset.y / 800f + height / 2, transform.localPosition.z);

            if (gameObject.GetComponent<GUITextureScript>() != null)
            {
                GUITextureScript script = gameObject.GetComponent<GUITextureScript>();

                // Reads pixelInset before it is cleared below; after that line the inset's width
                // and height would read as zero.
                float destWidth = (GetComponent<GUITexture>().pixelInset.width + script.displacement.width) / 460f;
                float destHeight;
                if( maintainRatio)
                {
                    destHeight = destWidth * textureRatio * screenRatio;
                }
                else
                {
                    destHeight = (GetComponent<GUITexture>().pixelInset.height + script.displacement.height) / 800f;
                }
                

                if (script.relativeToScreen)
                {
                    destWidth = width + script.displacement.width;
                    destHeight = height + script.displacement.height;

                    destinationScale = new Vector3(destWidth, destHeight, 1);
                    destinationPosition = new Vector3(transform.localPosition.x + script.displacement.x, transform.localPosition.y + script.displacement.y, transform.localPosition.z);
                }
                else
                {

                    destinationScale = new Vector3(destWidth, destHeight, 1);
                    destinationPosition = new Vector3(transform.localPosition.x + script.displacement.x / 460f, transform.localPosition.y + script.displacement.y / 800f, transform.localPosition.z);
                }

            }

            // Clears the inset once its size and offset have been folded into the transform, so
            // only position and scale now decide placement.
            GetComponent<GUITexture>().pixelInset = new Rect(0,0,0,0);
        }

        transform.localScale = new Vector3(width, height, 1);

        // Recorded after the transform has been rewritten, so both animations start from the
        // converted layout.
        startingPosition = transform.localPosition;
        startingScale = transform.localScale;
        
    }

    /// <summary>
    /// interval 0 gives the start pose and 1 the destination, and Mathf.Lerp clamps values outside
    /// that range. Example: start x 0.2, destination x 0.4 and interval 0.5 give 0.3.
    /// </summary>
    public void MoveToDestination(float interval = 1)
    {
        transform.localPosition = new Vector3(Mathf.Lerp(startingPosition.x, destinationPosition.x, interval), Mathf.Lerp(startingPosition.y, destinationPosition.y, interval), Mathf.Lerp(startingPosition.z, destinationPosition.z, interval));

        transform.localScale = new Vector3(Mathf.Lerp(startingScale.x, destinationScale.x, interval), Mathf.Lerp(startingScale.y, destinationScale.y, interval), Mathf.Lerp(startingScale.z, destinationScale.z, interval));
    }

    /// <summary>
    /// Mirrors MoveToDestination, with interval 0 at the destination and 1 back at the start pose.
    /// </summary>
    public void MoveToStart(float interval = 1)
    {
        transform.localPosition = new Vector3(Mathf.Lerp(destinationPosition.x, startingPosition.x, interval), Mathf.Lerp(destinationPosition.y, startingPosition.y, interval), Mathf.Lerp(destinationPosition.z, startingPosition.z, interval));

        transform.localScale = new Vector3(Mathf.Lerp(destinationScale.x, startingScale.x, interval), Mathf.Lerp(destinationScale.y, startingScale.y, interval), Mathf.Lerp(destinationScale.z, startingScale.z, interval));
    }

    #endregion
}
