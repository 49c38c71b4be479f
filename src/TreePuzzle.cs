/*
 * When a Spider-tagged object collides, it moves the branch to the gap, flips it vertically, and
 * calls SpiderCompanion's non-public Recall method through reflection.
 */
using UnityEngine;

public class TreePuzzle : MonoBehaviour
{

    // Start is called before the first frame update
    [SerializeField] private GameObject branch;
    [SerializeField] private Transform gapPosition;
    void Start()
    {
        
    }
    private void OnCollisionEnter2D(Collision2D other)
    {
        Debug.Log("Collision detected with: " + other.gameObject.name);
        if(other.gameObject.CompareTag("Spider"))
        {
            SpiderCompanion spiderScript = other.gameObject.GetComponent<SpiderCompanion>();
            // The branch moves and flips even when the colliding object has no SpiderCompanion.
            branch.transform.position = gapPosition.position;
            Vector3 branchScale = branch.transform.localScale;
            // Negating the y scale turns the branch upside down, and each further spider collision
            // flips it again.
            branchScale.y *= -1;
            branch.transform.localScale =   branchScale;
            if (spiderScript != null)
            {
                // Recall is found by name as a non-public instance method, and Invoke passes null
                // arguments, so it must take no parameters.
                var method = typeof(SpiderCompanion).GetMethod(
                    "Recall",
                    System.Reflection.BindingFlags.NonPublic |
                    System.Reflection.BindingFlags.Instance
                );

                if (method != null)
                    method.Invoke(spiderScript, null);
                else
                    Debug.LogError("Could not find the 'Recall' method in TargetScript.");
            }
                
        }
    }

}
