using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour {

    float firstXPos, firstYPos;
    float xFingerDistScreenPercent, yFingerDistScreenPercent;
    float previousXPos, previousYPos, currentXPos, currentYPos;
    float MIN_X = 0.5f, MAX_X=3;
    public List<GameObject> fakeChilList;//The list of fake objects in the basket
    public static PlayerController instance;

    private void Awake()
    {
        instance = this;
    }

    public void openAFakeBall(int index)//Enables a fake object from its index
    {
        // The modulo wraps once catches exceed the list size. The list must not be empty, or this
        // divides by zero. The first catch opens index 1, and index 0 opens only on multiples of
        // the count.
        fakeChilList[index % fakeChilList.Count].SetActive(true);
    }

    public void closeAllFakeBalls()
    {
        foreach (GameObject child in fakeChilList)
        {
            child.SetActive(false);
        }
    }

    public void resetPosition()
    {
        // 1.75 lies inside the clamp range of 0.5 to 3.
        transform.position = new Vector3(1.75f, 0.1f,0);//Set position to right side
    }

    void Move()//Player drags a finger sideways and the basket follows it.
    {
        if (Input.GetMouseButtonDown(0))//when a finger touches the screen
        {
            // Setting current on press makes the first drag frame move by zero. Without it, a jump
            // from the last release point would be applied.
            currentXPos = Input.mousePosition.x;
            currentYPos = Input.mousePosition.y;
        }
        if (Input.GetMouseButton(0))//when a finger moves in touching screen
        {
            previousXPos = currentXPos;
            currentXPos = Input.mousePosition.x;
            
            xFingerDistScreenPercent = (previousXPos - currentXPos) / Screen.width;

            previousYPos = currentYPos;
            currentYPos = Input.mousePosition.y;
            yFingerDistScreenPercent = (previousYPos - currentYPos) / Screen.height;

            // The finger moving right gives a negative percent, so the sign is flipped. For
            // example, a move of 10% of the width at 60 fps gives 0.1*250*0.016, which is about
            // 0.4 units.
            transform.position += new Vector3(-xFingerDistScreenPercent * 250 * Time.deltaTime, 0, 0);//Position change

            // This keeps the basket within x from 0.5 to 3.
            if (transform.position.x < MIN_X)//If it is inserted screen limits
                {
                     transform.position = new Vector3(MIN_X, transform.position.y, transform.position.z);
                }
                else if (transform.position.x > MAX_X)
                { 
                   transform.position = new Vector3(MAX_X, transform.position.y, transform.position.z);
                }

        }
    }

    public void Update()
    {
        // Input is ignored in the MENU state, so the basket stays still behind the panels.
        if (GameController.instance.gameState == GameState.GAME)
            Move();
    }
}
