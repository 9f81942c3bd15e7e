/*
 * Checks resource loading against the engine's frame loop and the client database dictionary. A
 * queued background texture and an asynchronous poolable prefab each finish only after one stepped
 * frame. An unspawned pooled instance comes back as the same object when it is loaded again.
 * Translation reads a dictionary table that the test writes to the decrypted database path and
 * removes afterwards.
 */
using System;
using System.IO;
using Daughters;
using Jalvezo.Common;
using Microsoft.Data.Sqlite;
using Peldaria;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Runs frames of the process-wide engine stand-in, so it shares the Engine collection.
    [Collection("Engine")]
    public class ResourceTests
    {
        [Fact]
        public void AQueuedLoadItemCompletesInTheFrameLoop()
        {
            // Resetting first makes the single Step below the frame that completes the load; the
            // False assert before it shows Load itself does not finish the item.
            EngineHost.Reset();
            Texture2D loaded = null;
            var succeeded = false;
            var item = new BackgroundTextureLoadItem(ResourceFormat.Bundle, "bg_home", texture => loaded = texture);
            item.Load(LifeTimeEnum.OnLevelChange, CategoryEnum.Texture, PriorityEnum.Asynchronous, () => succeeded = true, () => { });
            Assert.False(succeeded);

            EngineHost.Step();

            Assert.True(succeeded);
            Assert.NotNull(loaded);
            // The callback's texture is the very object the loader returns for the bundle path, so
            // loading that path again yields the already loaded texture.
            Assert.Same(loaded, TextureLoader.Load(TextureFileSystem.GetBackgroundTexturePath(ResourceFormat.Bundle, "bg_home")));
        }

        [Fact]
        public void AnAsynchronousPoolableLoadSpawnsInTheNextFrameAndUnspawnedInstancesAreReused()
        {
            EngineHost.Reset();
            GameObject spawned = null;
            ResourceManagerBridge.LoadPoolableAsync("Default/Prefabs/UI/Common/Balloon", LifeTimeEnum.OnLevelChange,
                CategoryEnum.General, null, true, (go, name) => spawned = go);
            Assert.Null(spawned);

            EngineHost.Step();

            Assert.NotNull(spawned);
            Assert.True(ResourceManager.IsPoolManaged(spawned));
            // Unspawning deactivates the pooled object, and the synchronous load that follows is
            // expected to hand back that same instance, active again.
            ResourceManager.Unspawn(spawned);
            Assert.False(spawned.activeSelf);
            var again = ResourceManagerBridge.LoadPoolable("Default/Prefabs/UI/Common/Balloon", LifeTimeEnum.OnLevelChange, CategoryEnum.General, null, true);
            Assert.Same(spawned, again);
            Assert.True(again.activeSelf);
        }

        [Fact]
        public void TranslateReadsTheKeysTextFromTheClientDatabaseDictionary()
        {
            var path = ClientDbFileSystem.DecryptedFilePath;
            // Any existing database is moved aside under a unique name so the test can create its
            // own, and the finally block deletes that file and moves the backup back.
            var backup = path + ".bak-" + Guid.NewGuid().ToString("N");
            if (File.Exists(path)) File.Move(path, backup);
            try
            {
                // Pooling is off so disposing the connection releases the file, which the finally
                // block then deletes.
                using (var setup = new SqliteConnection("Data Source=" + path + ";Pooling=False"))
                {
                    setup.Open();
                    var command = setup.CreateCommand();
                    command.CommandText =
                        "CREATE TABLE dictionary_m (common_keyword TEXT, en TEXT, ja TEXT);" +
                        "INSERT INTO dictionary_m VALUES ('COMMON_OK', 'OK', 'はい'), ('QUEST_PRIOR_AREA_NO', 'Area {0}', 'エリア{0}');";
                    command.ExecuteNonQuery();
                }

                Localizer.Language = LanguageCode.ja;
                Assert.Equal("はい", Localizer.Translate(DictionaryKeys.Common.Ok));
                Assert.Equal("エリア7", DictionaryKeys.QuestPrior.AreaNo.Translate(7));
                Localizer.Language = LanguageCode.en;
                Assert.Equal("Area 7", DictionaryKeys.QuestPrior.AreaNo.Translate(7));
                // A key with no row comes back unchanged as its own text.
                Assert.Equal("NO_SUCH_KEY", Localizer.Translate("NO_SUCH_KEY"));
            }
            finally
            {
                Localizer.Language = LanguageCode.ja;
                File.Delete(path);
                if (File.Exists(backup)) File.Move(backup, path);
            }
        }
    }
}
