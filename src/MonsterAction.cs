/*
 * Adds a component to a monster object that exposes a public AttackAction method.
 */
using UnityEngine;

public class MonsterAction : MonoBehaviour {
    public void AttackAction() { 
	    
    }

	
}
