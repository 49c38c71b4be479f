using UnityEngine;

/// <summary>
/// Sends the assigned box back to this object's position whenever it drifts too far right.
/// </summary>
public class BoxReset : MonoBehaviour
{
    public GameObject boxPrefab;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // This checks if a box has been assigned to the script.
        if (boxPrefab != null) 
        {
            // This checks the position of the box, and if it is over a certain value, it will reset the box object to the position of the gameObject containing this script 
            if(boxPrefab.transform.position.x >= 13.1f)
            {
                // The reset runs every frame while x is at or beyond 13.1, so the spawn point must
                // sit left of that line.
                boxPrefab.transform.position = this.gameObject.transform.position;
            }
        }
    }
}
