using UnityEngine;

/*
Selects a random material for this object's renderer at startup.
Useful for different model colors for variety and for multiplayer
to help distinguish the teams.
*/
public class MaterialRandomizer : MonoBehaviour
{
    public Material[] materials;

    void Start()
    {
        if( renderer )
        {
            int choice = Random.Range( 0, materials.Length ); // exclusive max
            renderer.material = materials[choice];
        }
    }
}
