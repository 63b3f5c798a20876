/*
 * A MonoBehaviour whose LoadSkus returns at once, leaving its list untouched.
 */
using System.Collections.Generic;
using UnityEngine;
using Monetization;

public class SkusContainer : MonoBehaviour
{
    private List<SkuItemType> _items;

    public void LoadSkus()
    {
        return;
    }
}
