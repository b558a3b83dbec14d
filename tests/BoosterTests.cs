/*
 * Booster stock must survive a relaunch: adding 2 and using 2 leaves none, then adding 3 and using
 * 1 leaves 2, which Restart has to bring back along with the most-used booster's name.
 */
using Common.Managers;
using Xunit;

namespace Tests
{
    public class BoosterTests
    {
        [Fact]
        public void BoostersAreAddedUsedAndKeptAcrossALaunch()
        {
            using (var world = new World().Started())
            {
                var boosters = Manager.Get<BoosterManager>();
                boosters.AddBooster("Glove", 2);
                boosters.UseBooster("Glove");
                boosters.UseBooster("Glove");
                Assert.False(boosters.CanUseBooster("Glove"));
                boosters.AddBooster("Glove", 3);
                boosters.UseBooster("Glove");

                world.Restart();
                boosters = Manager.Get<BoosterManager>();
                Assert.Equal(2, boosters.GetBoosterCount("Glove"));
                Assert.True(boosters.CanUseBooster("Glove"));
                Assert.Equal("Glove", boosters.GetMostUsedBooster());
            }
        }
    }
}
