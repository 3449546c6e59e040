// Stand-in for the store services (purchases and the review prompt): each request prints one line; nothing was ever bought.
using System;

public static class Store
{
    public static void RestorePurchases(Action<bool> onDone)
    {
        Console.WriteLine("[store] RestorePurchases");
        onDone(false);
    }

    public static void RequestReview() => Console.WriteLine("[store] RequestReview");
}
