/*
 * Tests the key store: the packs it lists, a declined purchase that changes nothing, and a paid
 * one. UnityPurchasing.PayPurchasesForTest switches purchases from declined to paid, so only the
 * last test adds keys. A paid pack also stops interstitials, because the NoAds pref that the
 * declined test checks stays unset only when payment fails.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class StoreTests : GameTest
    {
        [Fact]
        public void TheStoreShowsFourPacksWithTheirKeysAndPricesAndCloses()
        {
            StartInLobby();

            string shown = Run("ScreenLobby.openStore", "show");
            Assert.Matches("Packs\\[0\\] Button[^\n]*\n *Text Text \"50\"\n *Price Text \"\\$0.99\"", shown);
            Assert.Matches("Packs\\[3\\] Button[^\n]*\n *Text Text \"1000\"\n *Price Text \"\\$9.99\"", shown);

            Run("ScreenStore.Disappear");
            Assert.DoesNotContain("ScreenStore", Show());
        }

        [Fact]
        public void AnUnpaidPurchaseChangesNothing()
        {
            StartInLobby();
            int keys = Find<Player>().Keys;

            string printed = Run("ScreenLobby.openStore", "ScreenStore.BuyPack 1");
            // Pack 1's purchase is declined, so no keys are added and NoAds stays unset.
            Assert.Contains("Purchase of com.pelsanor.fanquizlol.keys150 failed: PaymentDeclined", printed);
            Assert.Equal(keys, Find<Player>().Keys);
            Assert.False(PlayerPrefs.HasKey("NoAds"));
        }

        [Fact]
        public void APaidPackAddsItsKeysAndEndsTheInterstitialAds()
        {
            StartInLobby();
            int keys = Find<Player>().Keys;
            UnityPurchasing.PayPurchasesForTest();

            Run("ScreenLobby.openStore");
            Find<ScreenStore>().BuyPack(2);
            // Pack 2 adds 400 keys and starts its particle effect.
            Assert.Equal(keys + 400, Find<Player>().Keys);
            Assert.True(Find<ScreenStore>().Packs[2].Particles.isPlaying);

            // At a Popup count that would call for an interstitial, none is shown after a paid
            // pack.
            PlayerPrefs.SetInt("Popup", 4);
            Run("ScreenStore.Disappear", "ScreenLobby.Play");
            Assert.DoesNotContain("Chartboost.showInterstitial", Run("ScreenGame.Skip", "ScreenReport.OnQuit"));
        }
    }
}
