/*
 * Holds per-order data such as an order ID, food IDs and a checkCus flag that is reset on each
 * enable.
 */
using UnityEngine;

public class ListOrder : MonoBehaviour
{
    /// <summary>
    /// The static instance points to whichever ListOrder ran Awake last.
    /// </summary>
    public static ListOrder instance = null;
    public GameObject Coins;
    public int OrderID = 0;
    public int[] idFood;
    public bool checkCus = false;
    void Awake()
    {
        instance = this;
    }
    void OnEnable()
    {
        checkCus = false;
    }

}
