using UnityEngine;

//A weapon of a ship's SpaceshipAI: the AI switches it on while it attacks
public class Weapon : MonoBehaviour {

    public bool firing;
}
