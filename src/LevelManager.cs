using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Controls generation of the balls
/// </summary>
public class LevelManager : MonoBehaviour {

    public Ball ballPrefab;//A non-generated reference prefab for Ball object.
    List<Ball> generatedBallList;//generated Ball objects are stored in this list.
    float MIN_X = -1.75f, MAX_X = 1.75f;//X Range of generated balls
    float MIN_Z_DIFF_BETWEEN_BALLS, MAX_Z_DIFF_BETWEEN_BALLS;//Z Position difference between generated balls in other words distance between rows.
    float STAGE_START_Z_POS = 8f;//The Z position where first generation starts.
    public static LevelManager instance;
    int NUMBER_OF_GENERATED_BALL,NUMBER_OF_ALLOWED_MISS,NUMBER_OF_COLLECTED_BALL;

    int PREVIOUS_NUMBER_OF_GENERATED_BALL, PREVIOUS_NUMBER_OF_ALLOWED_MISS;
    private void Awake()
    {
        instance = this;
        generatedBallList = new List<Ball>();
        // For example, a prefab z scale of 0.2 gives a minimum row gap of 1 and a maximum of 20.
        MIN_Z_DIFF_BETWEEN_BALLS = ballPrefab.transform.localScale.z*5;
        MAX_Z_DIFF_BETWEEN_BALLS = MIN_Z_DIFF_BETWEEN_BALLS*20;
    }

    public void generate(bool playSameLevel)
    {
        destroyAllBalls();//every generation the previously generated balls must be destroyed.
        NUMBER_OF_COLLECTED_BALL = 0;
        // The integer Random.Range excludes its max, so this gives 25, 30, 35 or 40.
        NUMBER_OF_GENERATED_BALL = Random.Range(5,9)*5;//Standard amount of the generated ball during a level.
        // Truncated to int. For 40 balls the range 4 to 6 gives 4 or 5, and 6 only at the exact
        // top. For 25 balls it gives 2 or 3.
        NUMBER_OF_ALLOWED_MISS = (int)Random.Range(NUMBER_OF_GENERATED_BALL *0.1f, NUMBER_OF_GENERATED_BALL * 0.15f);//%10-15 of the generated ball count.
        if (playSameLevel)//Player looses but wants to play the same level again.
        {
            NUMBER_OF_ALLOWED_MISS = PREVIOUS_NUMBER_OF_ALLOWED_MISS;
            NUMBER_OF_GENERATED_BALL = PREVIOUS_NUMBER_OF_GENERATED_BALL;
        }
        for (int i = 1; i <= NUMBER_OF_GENERATED_BALL; i++)
        {
            Ball ball = Instantiate(ballPrefab);
            // The random offset is added to each ball on its own and does not build up. So a later
            // ball can sit closer than an earlier one, since i=3 lands between 12 and 31 when the
            // gap is 1 to 20.
            ball.transform.position = new Vector3(Random.Range(MIN_X,MAX_X),0, STAGE_START_Z_POS+MIN_Z_DIFF_BETWEEN_BALLS*i+Random.Range(MIN_Z_DIFF_BETWEEN_BALLS, MAX_Z_DIFF_BETWEEN_BALLS));
            ball.gameObject.SetActive(true);//Since the ball reference is disabled all of instantiated objects from this referance are also disabled.
            generatedBallList.Add(ball);
        }
        // This copy must be taken after the override above, so that a replay keeps the same
        // values.
        PREVIOUS_NUMBER_OF_ALLOWED_MISS= NUMBER_OF_ALLOWED_MISS;
        PREVIOUS_NUMBER_OF_GENERATED_BALL = NUMBER_OF_GENERATED_BALL;
        GameController.instance.updateLevel();//Level Text is updated.
        PlayerController.instance.resetPosition();
        PlayerController.instance.closeAllFakeBalls();//every level we close all open fake balls.
        updateTable();
    }

    public void destroyAllBalls()
    {
        foreach (Ball ball in generatedBallList)
        {
            Destroy(ball.gameObject);
        }
        generatedBallList.Clear();
    }

    void updateTable()//Sends the target and collected counts to the score table.
    {
        // This uses the saved copy because NUMBER_OF_ALLOWED_MISS counts down on each miss. The
        // target stays fixed for the whole level.
        int targetValue = NUMBER_OF_GENERATED_BALL - PREVIOUS_NUMBER_OF_ALLOWED_MISS;
        GameController.instance.updateScoreTable(targetValue, NUMBER_OF_COLLECTED_BALL);
    }

    public void aBallMissed(Ball ball)//When a ball hits the lower wall it is referenced to this ball and it is destroyed.
    {
        Debug.Log("a ball missed !");
        generatedBallList.Remove(ball);
        Destroy(ball.gameObject);
        NUMBER_OF_ALLOWED_MISS--;
        // An allowance of N lets N misses pass. The next miss after that ends the game.
        if(NUMBER_OF_ALLOWED_MISS<0)
        {
            GameController.instance.gameOver();
        }
    }

    public void aBallCollected(Ball ball)
    {
        generatedBallList.Remove(ball);
        Destroy(ball.gameObject);
        NUMBER_OF_COLLECTED_BALL++;
        PlayerController.instance.openAFakeBall(NUMBER_OF_COLLECTED_BALL);//every collected ball opens another fake object shown in the basket.
        updateTable();
    }

    public int LEVEL
    {
        get
        {
            // Defaults to 1 until a value has been saved.
            return PlayerPrefs.GetInt("LEVEL", 1);//By default levele is set 1 it is increased when a level is completed.
        }
        set
        {
            PlayerPrefs.SetInt("LEVEL",value);
        }
    }
}
