/*
 * Serializable description of one in-app product: its store ids, what it grants and how many, plus
 * runtime price text and load status that Unity does not serialize.
 */
using System;
using UnityEngine;

[Serializable]
public class PurchaseData
{
    public string name;
    public string PRODUCT_ID_IOS;
    public string PRODUCT_ID_ANDROID;

    [NonSerialized]
    public string formattedPrice = "BUY";

    public int goodsQuantity;

    public GoodsType goodsType;

    public bool productLoaded
    {
        set; get;
    }

    /// <summary>
    /// Returns the Android id on every platform.
    /// </summary>
    public string productId
    {
        get
        {
            var id = PRODUCT_ID_ANDROID;
            return id;
        }
    }

    public enum GoodsType
    {
        credits,
        UnlockEverything,
        prizeDoubler,
        removeAds
    }

    /// <summary>
    /// Copies field by field; every field is a string, a value type or an enum, so the clone shares
    /// no mutable state.
    /// </summary>
    public PurchaseData Clone()
    {
        return new PurchaseData
        {
            name = this.name,
            PRODUCT_ID_IOS = this.PRODUCT_ID_IOS,
            PRODUCT_ID_ANDROID = this.PRODUCT_ID_ANDROID,
            formattedPrice = this.formattedPrice,
            goodsQuantity = this.goodsQuantity,
            goodsType = this.goodsType,
            productLoaded = this.productLoaded
        };
    }
}
