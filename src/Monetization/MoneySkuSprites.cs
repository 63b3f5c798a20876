/*
 * Serializable pairing of a MoneySkus value with the sprite that GetMoneySkuImage returns for it.
 */
using System;
using UnityEngine;

namespace Monetization
{
    [Serializable]
    public class MoneySkuSprites
    {
        [SerializeField]
        public MoneySkus skuMoney;
        [SerializeField]
        public Sprite sprite;
    }
}
