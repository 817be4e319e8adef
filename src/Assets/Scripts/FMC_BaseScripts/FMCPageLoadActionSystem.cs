/*
 * Holds a process-wide static list of page-load action orders, and a MonoBehaviour that subscribes
 * to page-load and LR-button-click events from Start until OnDestroy. The base handlers only log;
 * subclasses override ExecuteOnPageLoad, ExecuteOnLRIDClicked and CheckOrders to act on pending
 * orders. FMCPageLoadActionOrder holds an action and the kind of event it waits for.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMCPageLoadActionSystem : MonoBehaviour
{
    private static List<FMCPageLoadActionOrder> _orders = new List<FMCPageLoadActionOrder>();

    public static void AddOrder(FMCPageLoadActionOrder order)
    {
        _orders.Add(order);
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the pending list through it.
    /// </summary>
    public static FMCPageLoadActionOrder[] GetPendingOrders() => _orders.ToArray();

    //to be redefined by subclasses
    protected virtual void CheckOrders()
    {
        for (int i = 0; i < _orders.Count; i++)
            throw new System.NotImplementedException("Not implemented yet");
    }

    protected virtual void ExecuteOnPageLoad(FMCPage page)
    {
        Debug.Log("[FMCPageLoadActionSystem] LISTENED TO PAGE LOAD...");
    }

    protected virtual void ExecuteOnLRIDClicked(FmclrButton button, string keypad)
    {
        Debug.Log("[FMCPageLoadActionSystem] LISTENED TO LRID Click...");
    }

    void Start()
    {
        FMCPageManager.OnFMCPageLoaded += ExecuteOnPageLoad;
        FmclrButton.OnFMCLRClicked += ExecuteOnLRIDClicked;
    }

    void OnDestroy()
    {
        FMCPageManager.OnFMCPageLoaded -= ExecuteOnPageLoad;
        FmclrButton.OnFMCLRClicked -= ExecuteOnLRIDClicked;
    }

}

public sealed class FMCPageLoadActionOrder
{
    public enum ActionAwait
    {
        None,
        PAGE_LOAD,
        LR_CLICK
    }

    private System.Action _action;
    public System.Action GetAction()
    {
        return _action;
    }

    ActionAwait _awaitMethod = ActionAwait.None;
}
