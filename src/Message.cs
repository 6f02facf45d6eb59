using UnityEngine;

/// <summary>
/// Attaching this adds no behaviour, because Start and Update are empty.
/// </summary>
public class Message : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
