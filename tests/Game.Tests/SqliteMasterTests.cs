/*
 * These tests build a throwaway SQLite file in the temp folder, read master rows from it through
 * the game's loaders and delete the file afterwards. One test loads three seeded bonus rows, both
 * unfiltered and through a where clause. The other shows that querying an empty database throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Peldaria;
using Xunit;

namespace Game.Tests
{
    public class SqliteMasterTests
    {
        // MasterConnection's own file-path constructor; Load(where) is protected, so this opens it.
        class BonusConnection : MasterConnection<ItemCharacterBonusMaster>
        {
            public BonusConnection(string path) : base(path) { }
            public List<ItemCharacterBonusMaster> Where(string clause) { return Load(clause).ToList(); }
        }

        [Fact]
        public void LoadAllReadsTheRowsItsWhereClauseSelects()
        {
            // The Guid in "N" format gives each run its own file name.
            var path = Path.Combine(Path.GetTempPath(), "master-" + Guid.NewGuid().ToString("N") + ".sqlite");
            // With Pooling=False, disposing the connection really closes the file, so File.Delete
            // can remove it later.
            using (var setup = new SqliteConnection("Data Source=" + path + ";Pooling=False"))
            {
                setup.Open();
                var command = setup.CreateCommand();
                // The (3, 11, NULL) row checks how a NULL bonus_rate is read back.
                command.CommandText =
                    "CREATE TABLE item_character_bonus_m (item_m_id INTEGER, character_m_id INTEGER, bonus_rate INTEGER);" +
                    "INSERT INTO item_character_bonus_m VALUES (3, 10, 150), (3, 11, NULL), (4, 10, 200);";
                command.ExecuteNonQuery();
            }
            try
            {
                List<ItemCharacterBonusMaster> bonuses;
                using (var connection = new BonusConnection(path))
                {
                    Assert.Equal(3, connection.GetAll().Length);
                    // Only the two item 3 rows match, so the item 4 row is left out.
                    bonuses = connection.Where("item_m_id = 3");
                }

                Assert.Equal(new[] { 10, 11 }, bonuses.Select(b => b.character_m_id));
                Assert.All(bonuses, b => Assert.Equal(3, b.item_m_id));
                Assert.Equal(150, bonuses[0].bonus_rate);
                // The NULL bonus_rate from the seed comes back as 0.
                Assert.Equal(0, bonuses[1].bonus_rate);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AQueryOnAMissingTableThrowsSqliteException()
        {
            var path = Path.Combine(Path.GetTempPath(), "master-" + Guid.NewGuid().ToString("N") + ".sqlite");
            // Opening the connection creates the file as an empty database with no tables.
            using (var setup = new SqliteConnection("Data Source=" + path + ";Pooling=False"))
            {
                setup.Open();
            }
            try
            {
                var db = new SqliteDatabase();
                db.Open(path);
                // The global:: prefix picks the game's own SqliteException rather than the
                // Microsoft.Data.Sqlite type of the same name, which is also in scope. ToList
                // enumerates the result inside the lambda, so a deferred query still throws there.
                Assert.Throws<global::SqliteException>(() => PersonLevelMaster.LoadAll(db, "level = 1").ToList());
                db.Close();
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
