/*
 * Animates a GUITexture between a rectangle captured in Start and that rectangle plus a fixed
 * displacement. Depending on relativeToScreen, it moves either the transform or the pixel inset.
 */
using UnityEngine;

public class GUITextureScript : MonoBehaviour
{
    #region [        DATA        ]
    /// <summary>
    /// x and y hold a position and width and height a size, in transform units or in pixels
    /// depending on relativeToScreen.
    /// </summary>
    public Rect startingPosition;
    public Rect displacement;

    public bool relativeToScreen;
    #endregion

    #region [       METHODS      ]

    void Start()
    {
        if( relativeToScreen)
        {
            // Screen-relative mode stores world position x and y, with local scale x and y as
            // width and height.
            startingPosition = new Rect(transform.position.x, transform.position.y, transform.localScale.x, transform.localScale.y);
        }
        else
        {
            startingPosition = GetComponent<GUITexture>().pixelInset;
        }
    }

    public void MoveToDestination(float interval = 1)
    {
        // The destination is the start rectangle with each displacement component added; the z of
        // position and scale are left as they are.
        Rect destinationPosition = new Rect(startingPosition.x + displacement.x, startingPosition.y + displacement.y, startingPosition.width + displacement.width, startingPosition.height + displacement.height);

        if( relativeToScreen)
        {

            transform.position = new Vector3(Mathf.Lerp(startingPosition.x, destinationPosition.x, interval), Mathf.Lerp(startingPosition.y, destinationPosition.y, interval), transform.position.z);
            transform.localScale = new Vector3(Mathf.Lerp(startingPosition.width, destinationPosition.width, interval), Mathf.Lerp(startingPosition.height, destinationPosition.height, interval), transform.localScale.z);
        }
        else
        {
            GetComponent<GUITexture>().pixelInset = new Rect(Mathf.Lerp(startingPosition.x, destinationPosition.x, interval), Mathf.Lerp(startingPosition.y, destinationPosition.y, interval), Mathf.Lerp(startingPosition.width, destinationPosition.width, interval), Mathf.Lerp(startingPosition.height, destinationPosition.height, interval));
        }
    }

    public void MoveToStart(float interval = 1)
    {
        Rect destinationPosition = new Rect(startingPosition.x + displacement.x, startingPosition.y + displacement.y, startingPosition.width + displacement.width, startingPosition.height + displacement.height);

        if (relativeToScreen)
        {
            // Blends with 1 - interval, so interval 0 sits at the destination and 1 back at the
            // start. Example: start x 10, displacement x 20 and interval 0.25 give x 25 here,
            // while MoveToDestination with 0.25 gives 15.
            transform.position = new Vector3(Mathf.Lerp(startingPosition.x, destinationPosition.x, 1 - interval), Mathf.Lerp(startingPosition.y, destinationPosition.y, 1 - interval), transform.position.z);
            transform.localScale = new Vector3(Mathf.Lerp(startingPosition.width, destinationPosition.width, 1- interval), Mathf.Lerp(startingPosition.height, destinationPosition.height, 1- interval), transform.localScale.z);
        }
        else
        {

            GetComponent<GUITexture>().pixelInset = new Rect(Mathf.Lerp(startingPosition.x, destinationPosition.x, 1- interval), Mathf.Lerp(startingPosition.y, destinationPosition.y, 1- interval), Mathf.Lerp(startingPosition.width, destinationPosition.width, 1- interval), Mathf.Lerp(startingPosition.height, destinationPosition.height, 1- interval));
        }
    }
    #endregion
}
