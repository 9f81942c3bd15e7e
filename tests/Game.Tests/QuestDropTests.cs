/*
 * Drives the quest drop singleton from a released state with five rated items, one null item and
 * two coin drops, and expects five stored items, rarities 1 and 3 counted as normal, 4 as silver,
 * 5 and 6 as gold, and 150 coin in all.
 */
using Peldaria;
using Xunit;

namespace Game.Tests
{
    public class QuestDropTests
    {
        class Drop : IThumbnail
        {
            public Drop(int rarity) { Rarity = rarity; }
            public string Title { get { return "drop"; } }
            public string ThumbDescription { get { return ""; } }
            public int Rarity { get; private set; }
        }

        [Fact]
        public void DropsAreCountedByRarityGradeAndCoinAddsUp()
        {
            // Releasing both before and after keeps drops left by other tests out of these totals
            // and this test's drops out of theirs.
            QuestDropItemManager.Release();
            var drops = QuestDropItemManager.Instance;
            foreach (var rarity in new[] { 1, 3, 4, 5, 6 }) drops.DropItem(new Drop(rarity));
            drops.DropItem(null);
            drops.DropCoin(120);
            drops.DropCoin(30);

            Assert.Equal(5, drops.DropItems.Count);
            Assert.Equal(2, drops.Drops.NormalDrop);
            Assert.Equal(1, drops.Drops.SilverDrop);
            Assert.Equal(2, drops.Drops.GoldDrop);
            Assert.Equal(150, drops.Drops.Coin);
            QuestDropItemManager.Release();
        }
    }
}
