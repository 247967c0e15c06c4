using UnityEngine;

/// <summary>
/// Destroys its GameObject once more than deadLine seconds (default 10) have passed.
/// </summary>
public class boomDestroy : MonoBehaviour {
    float timer = 0.0f;
    public float deadLine = 10.0f;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;
        if(timer > deadLine)
        {
            Destroy(this.gameObject);
        }
	}
}
