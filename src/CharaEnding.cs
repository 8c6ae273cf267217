using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class CharaEnding : MonoBehaviour
{
    [SerializeField] private NavMeshAgent Player;
    [SerializeField] private Animator playeranimation;
    [SerializeField] private Transform target;
    [SerializeField] private Image Panel;


    private void Start()
    {
        // Starts fully black, fades to clear over 1 s, then sends the agent to target.
        Panel.color = new Color32(0, 0, 0, 255);
        StartCoroutine(PanelFade(1));
    }

    // Update is called once per frame
    private void Update()
    {
        // Remaining distance drives the walk speed, so the animation slows as the agent nears the
        // target.
        playeranimation.SetFloat("speed", Player.remainingDistance);
    }

    private IEnumerator
        HasPlayerReached() //to check if Agent has reached destinion otherwise follow a for loop and the Coroutine
    {
        // remainingDistance can read 0 before the path is computed, so the short wait keeps the
        // check from passing at once.
        yield return new WaitForSeconds(.025f);
        //there will be 0.025f delay before interating through the loop, after the character moves a little potion...

        yield return new WaitUntil(() => Player.remainingDistance == 0);        //waits for first function SetDestination!..
        playeranimation.SetBool("surprise", true);
    }

    private IEnumerator PanelFade(float duration)
    {
        var percent = 0f;
        while (percent < 1)
        {
            percent += Time.deltaTime / duration;
            // Lerping from the current colour with a growing t gives an eased fade that ends when
            // percent passes 1.
            Panel.color = Color.Lerp(Panel.color, new Color32(0, 0, 0, 0), percent);
            yield return null;
        }

        Player.SetDestination(target.position);

        StartCoroutine(HasPlayerReached());
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, target.position);
    }
}
