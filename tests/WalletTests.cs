/*
 * Checks coin and diamond balances through CurrencyManager: adding, spending the whole balance,
 * refusing a purchase larger than the balance without changing it, and coins surviving a Restart.
 */
using Common.Managers;
using Xunit;

namespace Tests
{
    public class WalletTests
    {
        [Fact]
        public void CoinsAndDiamondsAreAddedSpentAndRefusedWhenShort()
        {
            using (var world = new World().Started())
            {
                var wallet = Manager.Get<CurrencyManager>();
                int coins = wallet.currency.Value;

                wallet.AddCurrency(100);
                // Spending the starting coins plus the 100 just added empties the wallet exactly,
                // so the next one-coin purchase is refused.
                Assert.True(wallet.TryToBuyCurrency(coins + 100, false));
                Assert.Equal(0, wallet.currency.Value);
                Assert.False(wallet.TryToBuyCurrency(1, false));
                Assert.Equal(0, wallet.currency.Value);

                wallet.AddHardCurrency(5);
                int diamonds = wallet.hardCurrency.Value;
                Assert.False(wallet.TryToBuyHardCurrency(diamonds + 1, false));
                Assert.True(wallet.TryToBuyHardCurrency(diamonds, false));
                Assert.Equal(0, wallet.hardCurrency.Value);

                wallet.AddCurrency(7);
                world.Restart();
                // The CurrencyManager of the new launch must read back the 7 coins added to the
                // emptied wallet.
                Assert.Equal(7, Manager.Get<CurrencyManager>().currency.Value);
            }
        }
    }
}
