/*
 * Exercises GoogleGameService and IAPService against the native game library, whose test entry
 * points reset its state, record purchases and add products. Every test begins with Reset,
 * clearing the host and the native library, so no login, score, purchase or product carries over
 * between tests. SignedIn logs in and requires the response to be complete on return with Success;
 * the tests rely on this by reading each result straight after its call.
 * UnknownHandleIgnoredByCallbacks reaches the private static response callback by reflection to
 * check that null and wrongly typed handles are ignored.
 */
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
	/// <summary>
	/// Strings are marshalled as C strings and the int flags are nonzero for true, as the decoded
	/// IsSandbox values below show.
	/// </summary>
	[DllImport("game")] static extern void BFTestReset();
	[DllImport("game")] static extern void BFTestRecordPurchase(string productName, int isSandbox, int verificationFailed);
	[DllImport("game")] static extern void BFTestAddProduct(string name, string id, double price, double usdPrice, string currency, string priceString, string title, string description);

	static void Reset()
	{
		// The host goes first, then the native library, so the next service sees neither earlier
		// logins nor recorded purchases.
		Host.Reset();
		BFTestReset();
	}

	static GoogleGameService SignedIn()
	{
		var gg = new GoogleGameService();
		var login = gg.Login();
		// Done right after Login means the response was fulfilled during the call itself.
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
		// Before login GetMe gives null, not an empty person.
		Assert.Null(gg.GetMe());
		gg = SignedIn();
		Assert.True(gg.IsLoggedIn());
		Assert.False(string.IsNullOrEmpty(gg.GetMe().Alias));
		Assert.Equal(GoogleGameResponseCode.Success, gg.PostScore(7, "LB").Code);
		var mine = gg.GetMyScore(GoogleGameLeaderboardScoreTimeScope.AllTime, "LB");
		Assert.Equal(GoogleGameResponseCode.Success, mine.Code);
		// The posted 7 is read back as a long.
		Assert.Equal(7L, mine.Value);
	}

	[Fact]
	public void LeaderboardScoresAndAchievementsDecoded()
	{
		Reset();
		var gg = SignedIn();
		gg.PostScore(12, "LB");
		var scores = gg.GetLeaderboardScores(GoogleGameLeaderboardScoreTimeScope.AllTime, GoogleGameLeaderboardPlayerScope.Global, 10, "LB");
		Assert.Equal(GoogleGameResponseCode.Success, scores.Code);
		// One posted score gives a single entry, ranked 1, whose Person is the signed-in player.
		var entry = Assert.Single(scores.Value);
		var person = Assert.IsType<Person>(entry.Person);
		Assert.Equal(gg.GetMe().PersonId, person.PersonId);
		Assert.Equal(12L, entry.Score);
		Assert.Equal(1L, entry.Rank);

		gg.UnlockAchievement("A");
		gg.IncrementAchievementProgress("B", 2);
		gg.RevealAchievement("C");
		var loaded = gg.LoadAchievements(true);
		Assert.Equal(GoogleGameResponseCode.Success, loaded.Code);
		// Unlocking, incrementing and revealing each create one entry, three in all, with A, the
		// first one touched, at index 0.
		Assert.Equal(3, loaded.Value.Count);
		Assert.Equal("A", loaded.Value[0].Key);
	}

	[Fact]
	public void UnknownHandleIgnoredByCallbacks()
	{
		Reset();
		// The callback is private and static, so it is fetched by reflection and invoked with a
		// null target.
		var callback = typeof(GoogleGameService).GetMethod("OnGoogleGameResponseCallback", BindingFlags.NonPublic | BindingFlags.Static);
		var foreign = new ServiceResponseHandle<IAPResponseCode>();
		// A null pointer and a handle holding an IAPResponseCode response are both passed with
		// code 0; neither call may throw, and the foreign response must stay not Done.
		callback.Invoke(null, new object[] { IntPtr.Zero, 0 });
		callback.Invoke(null, new object[] { foreign.GCHandleAsIntPtr, 0 });
		Assert.False(foreign.ServiceResponse.Done);
		// Asking for that handle as a GoogleGameResponseCode handle yields null.
		Assert.Null(ServiceResponseHandle<GoogleGameResponseCode>.ServiceResponseHandleFromIntPtr(foreign.GCHandleAsIntPtr));
		foreign.Fulfill(IAPResponseCode.Success);
	}

	[Fact]
	public void PurchaseAnsweredUnpaid()
	{
		Reset();
		var iap = new IAPService();
		// With nothing recorded, a purchase completes at once as PurchaseFailed and leaves no
		// purchases behind; with no products added, every product query is empty and a refresh
		// fails.
		var purchase = iap.PurchaseProduct("coins");
		Assert.True(purchase.Done);
		Assert.Equal(IAPResponseCode.PurchaseFailed, purchase.Code);
		Assert.Empty(iap.ConsumeOutstandingPurchases());
		Assert.Empty(iap.GetProductNames());
		Assert.Null(iap.GetProduct("coins"));
		Assert.False(iap.HasProductInformation());
		Assert.Equal(IAPResponseCode.RefreshFailed, iap.RefreshProducts().Code);
	}

	[Fact]
	public void RecordedPurchasesAndProductsDecoded()
	{
		Reset();
		var iap = new IAPService();
		BFTestRecordPurchase("coins", 1, 0);
		BFTestRecordPurchase("noads", 0, 0);
		// ConsumePurchases takes only the named product's purchases, so noads is still left for
		// ConsumeOutstandingPurchases.
		var coins = Assert.Single(iap.ConsumePurchases("coins"));
		Assert.Equal("coins", coins.ProductName);
		Assert.True(coins.IsSandbox);
		var rest = Assert.Single(iap.ConsumeOutstandingPurchases());
		Assert.Equal("noads", rest.ProductName);
		Assert.False(rest.IsSandbox);

		BFTestAddProduct("coins", "com.game.coins", 0.99, 0.99, "USD", "$0.99", "Coins", "A bag of coins");
		// Once a product is added, its fields come back decoded and a refresh succeeds; the price
		// 0.99 is compared as a float.
		Assert.Equal(new[] { "coins" }, iap.GetProductNames());
		var product = iap.GetProduct("coins");
		Assert.Equal("com.game.coins", product.ProductId);
		Assert.Equal(0.99f, product.Price);
		Assert.Equal("$0.99", product.PriceString);
		Assert.Equal("A bag of coins", product.Description);
		Assert.Equal(IAPResponseCode.Success, iap.RefreshProducts().Code);
	}
}
