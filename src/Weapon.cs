using UnityEngine;

public class Weapon : MonoBehaviour {

    public enum Type
    {
        Shot,
        Laser,
        Beam
    };

    // Use this for initialization
	void Start () {
    
    }
	
	// Update is called once per frame
	void Update () {
    
	}

    /// <summary>
    /// Offset added to the pointer to place the crosshair: 1.2 above it for Laser, none for other
    /// weapons.
    /// </summary>
    public static Vector2 Diff(Type type)
    {
        if (type == Type.Laser)
        {
            return new Vector2(0, 1.2f);
        }
        else
        {
            return Vector2.zero;
        }
    }
}
