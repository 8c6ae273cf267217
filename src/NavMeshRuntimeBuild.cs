using UnityEngine;
using UnityEngine.AI;



public class NavMeshRuntimeBuild : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        NavMeshSurface surface = GetComponent<NavMeshSurface>();
        surface.BuildNavMesh();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
