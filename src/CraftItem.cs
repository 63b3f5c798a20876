/*
 * Holds an InventoryItemType field; Start and Update have empty bodies.
 */
using UnityEngine;
using Monetization;
using UnityEngine.UI;

public class CraftItem {
    InventoryItemType _type;

    void Start () {
        
    }
	
	void Update () {
	    
	}
}
