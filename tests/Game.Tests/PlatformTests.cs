using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Dalrovik.Platform.Core;
using Dalrovik.Platform.GoogleGame;
using Dalrovik.Platform.IAP;
using UnityEngine;
using Xunit;

// GoogleGameService and IAPService through the native "game" library stand-in (stubs/game/game.c).
public class PlatformTests
{
	[DllImport("game")] static extern void BFTestReset();
	[DllImport("game")] static extern void BFTestRecordPurchase(string productName, int isSandbox, int verificationFailed);
	[DllImport("game")] static extern void BFTestAddProduct(string name, string id, double price, double usdPrice, string currency, string priceString, string title, string description);

	static void Reset()
	{
		Host.Reset();
		BFTestReset();
	}

	static GoogleGameService SignedIn()
	{
		var gg = new GoogleGameService();
		var login = gg.Login();
		Assert.True(login.Done);
		Assert.Equal(GoogleGameResponseCode.Success, login.Code);
		return gg;
	}

	[Fact]
	public void SignInAndPostedScoreReadBack()
	{
		Reset();
		var gg = new GoogleGameService();
		Assert.False(gg.IsLoggedIn());
		Assert.Null(gg.GetMe());
		Assert.Equal(GoogleGameResponseCode.NotLoggedIn, gg.PostScore(5, "LB").Code);
		gg = SignedIn();
		Assert.True(gg.IsLoggedIn());
		Assert.False(string.IsNullOrEmpty(gg.GetMe().Alias));
		Assert.Equal(GoogleGameResponseCode.Success, gg.PostScore(7, "LB").Code);
		gg.PostScore(5, "LB");
		var mine = gg.GetMyScore(GoogleGameLeaderboardScoreTimeScope.AllTime, "LB");
		Assert.Equal(GoogleGameResponseCode.Success, mine.Code);
		Assert.Equal(7L, mine.Value);
		Assert.Equal(0L, gg.GetMyScore(GoogleGameLeaderboardScoreTimeScope.AllTime, "OTHER").Value);
		gg.Logout();
		Assert.False(gg.IsLoggedIn());
		Assert.Equal(GoogleGameResponseCode.NotLoggedIn, gg.GetMyScore(GoogleGameLeaderboardScoreTimeScope.AllTime, "LB").Code);
	}

	[Fact]
	public void LeaderboardScoresAndAchievementsDecoded()
	{
		Reset();
		var gg = SignedIn();
		gg.PostScore(12, "LB");
		var scores = gg.GetLeaderboardScores(GoogleGameLeaderboardScoreTimeScope.AllTime, GoogleGameLeaderboardPlayerScope.Global, 10, "LB");
		Assert.Equal(GoogleGameResponseCode.Success, scores.Code);
		var entry = Assert.Single(scores.Value);
		var person = Assert.IsType<Person>(entry.Person);
		Assert.Equal(gg.GetMe().PersonId, person.PersonId);
		Assert.Equal(12L, entry.Score);
		Assert.Equal(1L, entry.Rank);
		Assert.Empty(gg.GetLeaderboardScores(GoogleGameLeaderboardScoreTimeScope.AllTime, GoogleGameLeaderboardPlayerScope.Global, 0, "LB").Value);

		gg.UnlockAchievement("A");
		gg.IncrementAchievementProgress("B", 2);
		gg.IncrementAchievementProgress("B", 3);
		gg.RevealAchievement("C");
		var loaded = gg.LoadAchievements(true);
		Assert.Equal(GoogleGameResponseCode.Success, loaded.Code);
		Assert.Equal(3, loaded.Value.Count);
		Assert.Equal("A", loaded.Value[0].Key);
		Assert.True(loaded.Value[0].Unlocked && loaded.Value[0].Revealed);
		Assert.Equal(5, loaded.Value[1].Progress);
		Assert.False(loaded.Value[1].Unlocked);
		Assert.True(loaded.Value[2].Revealed && !loaded.Value[2].Unlocked);
	}

	[Fact]
	public void UnknownHandleIgnoredByCallbacks()
	{
		Reset();
		var callback = typeof(GoogleGameService).GetMethod("OnGoogleGameResponseCallback", BindingFlags.NonPublic | BindingFlags.Static);
		var foreign = new ServiceResponseHandle<IAPResponseCode>();
		callback.Invoke(null, new object[] { IntPtr.Zero, 0 });
		callback.Invoke(null, new object[] { foreign.GCHandleAsIntPtr, 0 });
		Assert.False(foreign.ServiceResponse.Done);
		Assert.Null(ServiceResponseHandle<GoogleGameResponseCode>.ServiceResponseHandleFromIntPtr(foreign.GCHandleAsIntPtr));
		foreign.Fulfill(IAPResponseCode.Success);
	}

	[Fact]
	public void PurchaseAnsweredUnpaid()
	{
		Reset();
		var iap = new IAPService();
		var purchase = iap.PurchaseProduct("coins");
		Assert.True(purchase.Done);
		Assert.Equal(IAPResponseCode.PurchaseFailed, purchase.Code);
		Assert.Empty(iap.ConsumeOutstandingPurchases());
		Assert.Equal(0, iap.TotalNumberOfProductsPurchased());
		Assert.Empty(iap.GetProductNames());
		Assert.Null(iap.GetProduct("coins"));
		Assert.False(iap.HasProductInformation());
		Assert.Equal(IAPResponseCode.RefreshFailed, iap.RefreshProducts().Code);
	}

	[Fact]
	public void RecordedPurchasesConsumedOnceAndProductsDecoded()
	{
		Reset();
		var iap = new IAPService();
		BFTestRecordPurchase("coins", 1, 0);
		BFTestRecordPurchase("noads", 0, 0);
		BFTestRecordPurchase("gems", 0, 1);
		var coins = Assert.Single(iap.ConsumePurchases("coins"));
		Assert.Equal("coins", coins.ProductName);
		Assert.True(coins.IsSandbox);
		Assert.Empty(iap.ConsumePurchases("coins"));
		var rest = Assert.Single(iap.ConsumeOutstandingPurchases());
		Assert.Equal("noads", rest.ProductName);
		Assert.False(rest.IsSandbox);
		Assert.Equal("gems", Assert.Single(iap.ConsumeOutstandingVerificationFailedPurchases()).ProductName);
		Assert.Empty(iap.ConsumeOutstandingPurchases());
		Assert.Equal(1, iap.NumberPurchasedForProduct("coins"));
		Assert.Equal(2, iap.TotalNumberOfProductsPurchased());

		BFTestAddProduct("coins", "com.game.coins", 0.99, 0.99, "USD", "$0.99", "Coins", "A bag of coins");
		Assert.Equal(new[] { "coins" }, iap.GetProductNames());
		var product = iap.GetProduct("coins");
		Assert.Equal("com.game.coins", product.ProductId);
		Assert.Equal(0.99f, product.Price);
		Assert.Equal("$0.99", product.PriceString);
		Assert.Equal("A bag of coins", product.Description);
		Assert.Equal(IAPResponseCode.Success, iap.RefreshProducts().Code);
	}

	[Fact]
	public void ReportScoresToLeaderboardsPostsAndReadsBack()
	{
		Reset();
		var gg = SignedIn();
		ServiceRegistry.RegisterService<IGoogleGameService>(gg);
		LifeCycleManager.Coroutines = new GameObject("Coroutines").AddComponent<Guts.Coroutines.Coroutines>();
		var routine = LifeCycleManager.Coroutines.Add(LifeCycleManager.reportScoresToLeaderboards(3, "Game-Easy"));
		for (int i = 0; i < 10 && !routine.Done; i++)
		{
			Host.Frame();
		}
		Assert.True(routine.Done);
		Assert.Equal(3L, gg.GetMyScore(GoogleGameLeaderboardScoreTimeScope.AllTime, "LEADERBOARD_ID_EASY").Value);
	}
}
