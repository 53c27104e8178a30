using UnityEngine;
using UnityEngine.SceneManagement;

public class ShowWorldPosition : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Logs once at Start; later movement is not reported.
        Debug.Log(transform.position);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
