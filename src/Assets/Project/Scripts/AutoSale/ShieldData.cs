using UnityEngine;

/// <summary>
/// This component holds no data, and its Start and Update do nothing.
/// </summary>
public class ShieldData : MonoBehaviour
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
