/*
 * Sets the Canvas sortingOrder from the position of order in the sort array, not from the enum
 * value.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Canvas))]
public class CanvasSortOrder : MonoBehaviour
{
    public enum Order
    {
        Game,
        Login,
        Guide,
        Loading,
        Tip,
        Update,
        Splash,
    }

    public Order order = Order.Game;
    /// <summary>
    /// Login is enum value 1 but sits at index 3, so its sortingOrder is 3. A value missing from
    /// the array gives -1.
    /// </summary>
    private static Order[] sort = new Order[]
    {
        Order.Game, Order.Guide, Order.Loading, Order.Login, Order.Tip, Order.Update, Order.Splash,
    };

    private void Awake()
    {
        var canvas = GetComponent<Canvas>();
        canvas.sortingOrder = GetSortingOrder(order);
    }

    public static int GetSortingOrder(Order order)
    {
        return Array.IndexOf(sort, order);
    }
}
