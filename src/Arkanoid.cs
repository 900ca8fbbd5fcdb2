/*
 * Sets the parent's Move delay to 2 and speed to 0.5. Before launch, it keeps the ball's x matched
 * to the parent's x while the ball stays in this trigger.
 */
using UnityEngine;

public class Arkanoid : MonoBehaviour
{
    void Awake()
    {
        transform.parent.GetComponent<Move>().Delay = 2f;
        transform.parent.GetComponent<Move>().Speed = 0.5f;
    }

    void OnTriggerStay(Collider other)
    {
        // These conditions hold only in the main game on the main screen, before launch and before
        // the mini timer starts.
        if(GameManager.CurrentGameState == GameManager.GameState.MainGame &&
           RubberScript.MiniTimerStarted == false &&
           RubberScript.Launched == false &&
           TransitionManager.Instance.CurrentState == TransitionManager.State.MainScreen)
        {
            // Only x changes; the ball keeps its y and z.
            TigerManager.Instance.Ball.transform.position = 
                new Vector3( transform.parent.transform.position.x, TigerManager.Instance.Ball.transform.position.y, TigerManager.Instance.Ball.transform.position.z);
        }
    }

}
