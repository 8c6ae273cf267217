using UnityEngine;

/// <summary>
/// Sits on the Main Camera's parent (the rig). The rig stands on the player and turns around it by
/// horizontal swipes in the controls modes that show the sensitivity slider.
/// </summary>
public class SwipeRotateCamera : MonoBehaviour
{
    public float sensitivity = 1f;
    [HideInInspector] public float currentX;
    GameObject player;
    PlayerController playerscript;

    public void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        playerscript = player.GetComponent<PlayerController>();
        transform.position = player.transform.position;
        transform.rotation = Quaternion.Euler(0, currentX, 0);
    }

    void LateUpdate()
    {
        transform.position = player.transform.position;

        if ((playerscript.mixedcontrol || !playerscript.navneshcontrol) && Input.GetMouseButton(0))
        {
            currentX += Input.GetAxis("Mouse X") * sensitivity;
            transform.rotation = Quaternion.Euler(0, currentX, 0);
        }
    }
}
