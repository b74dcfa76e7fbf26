/*
 * Pans a virtual screen position between preset anchor points and shifts every non-static
 * GUIElementScript to match. HandleInput must be called from outside each frame. It records
 * presses, sends short near-still taps to GameLogic.tapUI, and on other releases picks the anchor
 * nearest the current position. Update then springs the position toward that anchor with capped
 * speed and moves the GUI elements by guiElementOffset. setActiveAnchorPoint fixes the target and
 * skips the nearest-anchor search on the next release.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputHandlerScript : MonoBehaviour {

	private Vector3 dragStart;
	/// <summary>
	/// Only index 1 is read, on release, as the earlier pointer sample for fling velocity, so it
	/// needs at least two entries for that to happen.
	/// </summary>
	public List<Vector3> oldMousePositions = new List<Vector3>(2);
	private Vector3 oldScreenPosition;
	private bool isDragging;
	private float tapTimer;
	
	public List<Vector2> anchorPoints;
	public Vector2 activeAnchorPoint;
	private Vector2 currentScreenPosition;
	private Vector2 currentScreenVelocity;
    /// <summary>
    /// At position (0.5, 0.5) the offset is zero; at (0.7, 0.5) it is (-0.2, 0, 0), so GUI elements
    /// shift opposite to the pan.
    /// </summary>
    public Vector3 guiElementOffset
    {
        get
        {
            return new Vector3(0.5f, 0.5f, 0) - new Vector3(currentScreenPosition.x,currentScreenPosition.y, 0);
        }
    }

	private Vector2 currentMousePosition;
	
	private GameLogic gameLogic = null;
	private bool skipAnchorPointSearch;
	// Use this for initialization
	void Start () {
		gameLogic = GameObject.FindWithTag("GameScripts").GetComponent<GameLogic>();
		Init();
	}

	public void Reset ()
	{
		isDragging = false;
		currentScreenVelocity = Vector3.zero;

        
    }

	private void Init ()
	{
		// Needs at least one anchor point; the view starts exactly on the first one, at rest.
		currentScreenPosition = anchorPoints[0];
        activeAnchorPoint = anchorPoints[0];

        Reset();
    }

    /// <summary>
    /// using bottom left as center point (0,0)
    /// </summary>
    public Vector3 getScreenRelativeMousePosition ()
    {
        // Reads the pointer position stored by the last HandleInput call, not the live mouse.
        return new Vector3(currentMousePosition.x / Screen.width,currentMousePosition.y / Screen.height,0);
    }
	
	public void setActiveAnchorPoint(int index)
	{
		activeAnchorPoint = anchorPoints[index];
		skipAnchorPointSearch = true;
	}
	
	// Update is called once per frame
	void Update () {

		if (currentScreenPosition != activeAnchorPoint)
		{
			// Speed grows with the square of the distance and is damped by 0.65 each frame. From
			// rest, 0.2 to the right of the anchor, velocity becomes 0.2*0.2*1.5*0.65 = 0.039, and
			// subtracting it moves the position toward the anchor.
			currentScreenVelocity = (currentScreenVelocity + (currentScreenPosition - activeAnchorPoint) * (currentScreenPosition-activeAnchorPoint).magnitude * 1.5f)* 0.65f;
			//spring
			if(currentScreenVelocity.magnitude > 0.15f)
				currentScreenVelocity = currentScreenVelocity.normalized * 0.15f;
			if(currentScreenVelocity.y > 0.1f)
				currentScreenVelocity= new Vector2(currentScreenVelocity.x, 0.1f);

            if (currentScreenVelocity.magnitude < 0.00025f)
                currentScreenVelocity = currentScreenVelocity.normalized * 0.00025f;

            currentScreenPosition -= currentScreenVelocity;

            //snap to center
            if (currentScreenVelocity.magnitude < 0.00075f)
            {
                if ((currentScreenPosition - activeAnchorPoint).magnitude<0.0025f)
                {
                    currentScreenVelocity = (Vector2)Vector3.zero;
                    currentScreenPosition = activeAnchorPoint;
                }
            }
            
			foreach (GUIElementScript go in FindObjectsOfType(typeof(GUIElementScript)))
			{
				if(!go.isStatic)
					go.transform.localPosition = go.startingPosition + guiElementOffset;

                
            }
		}
	}
	
	public void HandleInput ()
	{
		currentMousePosition = Input.mousePosition;

		if (Input.GetMouseButtonDown (0)){				// touch begin
			isDragging = true;
            dragStart = getScreenRelativeMousePosition();
            tapTimer = 0;
		}
		if (Input.GetMouseButtonUp (0)){					// touch end
            // Both points are screen fractions, so a tap moves less than a tenth of the screen and
            // lasts under half a second, timed only across HandleInput calls.
            bool isTap = (dragStart - getScreenRelativeMousePosition()).magnitude < 0.1f && tapTimer<0.5f;
            if (isTap)
            {
                gameLogic.tapUI(Input.mousePosition);
            }
			isDragging = false;

			if(!skipAnchorPointSearch && !isTap){
				
				if(oldMousePositions.Count > 1)
				{
					currentScreenVelocity = (Vector2)((oldMousePositions[1] - getScreenRelativeMousePosition()) * 0.5f);
				}
					
				float shortestDistance = 10000;
				Vector3 closestAnchorPoint = anchorPoints[0];
				foreach (Vector2 anchorPoint in anchorPoints) {
					Vector3 anchorV3 = anchorPoint;
					float distance = ((Vector2)anchorV3 - currentScreenPosition).sqrMagnitude;
					if(distance < shortestDistance){
						shortestDistance = distance;
						closestAnchorPoint = anchorV3;
					}
				}
				// A zero distance means the position sits exactly on an anchor, and the active
				// anchor is then left unchanged.
				if(shortestDistance > 0)
				{
					activeAnchorPoint = closestAnchorPoint;
				}
			}
			skipAnchorPointSearch = false;
		}
		if (isDragging) {
            tapTimer += Time.deltaTime;
        }
	}
}
