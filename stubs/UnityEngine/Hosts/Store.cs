// Stand-in for the store services (purchases and the review prompt): each request prints one line; nothing was ever bought (told on the next frame).
using System;
using UnityEngine;

public static class Store
{
    public static void RestorePurchases(Action<bool> onDone)
    {
        Console.WriteLine("[store] RestorePurchases");
        EngineHost.NextFrame(() => onDone(false));
    }

    public static void RequestReview() => Console.WriteLine("[store] RequestReview");
}
