// Stand-ins for the game-service, in-app store and iOS native plug-ins (not their makers' code). Sign-in and billing
// are not rebuilt: the game service keeps each board's best score on this machine; the store sells the products
// listed in Resources/products.txt and answers unpaid: only a test's own call (Client.Paid) marks a product paid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SA.Common.Models;
using UnityEngine;

namespace SA.Common.Pattern
{
    public static class Singleton<T> where T : new()
    {
        public static T Instance { get; } = new T();
    }
}

namespace SA.Common.Models
{
    public class Error
    {
        public int Code;
        public string Message, Description;
    }

    public class Result
    {
        public Error Error;
        public bool IsSucceeded => Error == null;
    }
}

public enum UM_ConnectionState { DISCONNECTED, CONNECTED }
public enum UM_TimeSpan { ALL_TIME }
public enum UM_CollectionType { FRIENDS }

public class UM_Score
{
    public long LongScore;
}

public class UM_Leaderboard
{
    readonly UM_Score best = new UM_Score();
    public UM_Score GetCurrentPlayerScore(UM_TimeSpan span, UM_CollectionType collection) => best;
}

public class UM_LeaderboardResult : Result
{
    public UM_Leaderboard Leaderboard;
}

public class UM_GameServiceManager
{
    public static event Action<UM_LeaderboardResult> ActionScoreSubmitted;
    readonly Dictionary<string, UM_Leaderboard> boards = new Dictionary<string, UM_Leaderboard>();

    public UM_ConnectionState ConnectionSate { get; private set; }

    public void Connect()
    {
        ConnectionSate = UM_ConnectionState.CONNECTED;
        Debug.Log("Game service connected");
    }

    UM_Score Best(string leaderboardId)
    {
        boards.TryAdd(leaderboardId, new UM_Leaderboard());
        return boards[leaderboardId].GetCurrentPlayerScore(UM_TimeSpan.ALL_TIME, UM_CollectionType.FRIENDS);
    }

    public void ShowLeaderBoardUI(string leaderboardId) => Debug.Log("Leaderboard " + leaderboardId + ", best score: " + Best(leaderboardId).LongScore);

    public void SubmitScore(string leaderboardId, long score)
    {
        UM_Score best = Best(leaderboardId);
        best.LongScore = Math.Max(best.LongScore, score);
        ActionScoreSubmitted?.Invoke(new UM_LeaderboardResult { Leaderboard = boards[leaderboardId] });
    }
}

public class UM_InAppProduct
{
    public string id, Title, Description, ActualPrice, LocalizedPrice, IOSId, AndroidId, WP8Id;
    public bool IsConsumable;
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
}

public static class UM_InAppPurchaseManager
{
    public static readonly List<UM_InAppProduct> InAppProducts = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Resources", "products.txt"))
        .Skip(1).Select(line => line.Split('\t'))
        .Select(f => new UM_InAppProduct { id = f[0], IsConsumable = f[1] == "true", Title = f[2], Description = f[3], ActualPrice = f[4], LocalizedPrice = f[5] })
        .ToList();

    static UM_InAppProduct Product(string id) => InAppProducts.First(p => p.id == id);

    public static class Client
    {
        public static readonly HashSet<string> Paid = new HashSet<string>();
        public static event Action<UM_BillingConnectionResult> OnServiceConnected;
        public static event Action<UM_PurchaseResult> OnPurchaseFinished;
        public static bool IsConnected { get; set; }

        public static void Connect()
        {
            IsConnected = true;
            OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = true });
        }

        public static bool IsProductPurchased(string id) => Paid.Contains(id) && !Product(id).IsConsumable;

        // The purchase dialog stays for a frame; the store answers at the frame after.
        public static void Purchase(string id)
        {
            MonoBehaviour.Later(0, () => MonoBehaviour.Later(0, () => OnPurchaseFinished?.Invoke(new UM_PurchaseResult { isSuccess = Paid.Contains(id), product = Product(id) })));
        }
    }
}

public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

public class IOSStoreKitResult : Result
{
    public string ProductIdentifier;
    public InAppPurchaseState State;
}

public class IOSStoreKitRestoreResult : Result { }

public class IOSInAppPurchaseManager
{
    public static event Action<IOSStoreKitResult> OnTransactionComplete;
    public static event Action<IOSStoreKitRestoreResult> OnRestoreComplete;

    public void RestorePurchases()
    {
        // Restoring asks no store here: it raises a Restored transaction for each product that
        // Client.Paid holds and that is not consumable, then reports completion with no error,
        // whereas StoreKit's restore asks the App Store and can fail.
        foreach (var product in UM_InAppPurchaseManager.InAppProducts.Where(p => UM_InAppPurchaseManager.Client.IsProductPurchased(p.id)))
        {
            OnTransactionComplete?.Invoke(new IOSStoreKitResult { ProductIdentifier = product.id, State = InAppPurchaseState.Restored });
        }
        OnRestoreComplete?.Invoke(new IOSStoreKitRestoreResult());
    }
}

public static class IOSNativePopUpManager
{
    public static void showMessage(string title, string message) => Debug.Log(title + ": " + message);
}
