/*
 * Drives the base layer through two game callers while an engine host is stepped by hand, with a
 * fresh temp data directory for each test. The download test builds a SQLite database, encrypts it
 * behind a 16-byte IV and serves it once from a local HttpListener. It then pumps the engine until
 * the downloader's callback fires and checks the requested path and the decrypted constants. The
 * scene test parks parameters, loads the registered scene and reads the controller's private view
 * fields by reflection.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Peldaria;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The base layer through the game's own callers: the client database download and a scene's
    /// life cycle.
    /// </summary>
    [Collection("Engine")]
    public class BaseLayerSceneTests : IDisposable
    {
        public BaseLayerSceneTests()
        {
            EngineHost.Reset();
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "base-" + Guid.NewGuid().ToString("N")));
        }

        public void Dispose() { EngineHost.Reset(); }

        [Fact]
        public void TheDownloadedClientDatabaseIsDecryptedAndAMasterConnectionReadsIt()
        {
            var dbPath = Path.Combine(Path.GetTempPath(), "client-" + Guid.NewGuid().ToString("N") + ".db");
            // With Pooling=False, disposing the connection closes the file, so File.Delete below
            // can remove it.
            using (var setup = new SqliteConnection("Data Source=" + dbPath + ";Pooling=False"))
            {
                setup.Open();
                var command = setup.CreateCommand();
                command.CommandText = "CREATE TABLE constant_m (constant_key TEXT, constant_value INTEGER);"
                    + "INSERT INTO constant_m VALUES ('MainCharacterIdKey', 7), ('AccessoryMaxAmount', 300);";
                command.ExecuteNonQuery();
            }
            var iv = CryptUtil.AesCreateIV();
            // The key is the first 16 UTF-8 bytes of the key string; a shorter string leaves zero
            // bytes at the end of the array.
            var key = new byte[16];
            var source = Encoding.UTF8.GetBytes(ApiDictionary.DbEncryptionKey);
            Array.Copy(source, key, Math.Min(16, source.Length));
            var encrypted = CryptUtil.AesEncrypt(iv, key, File.ReadAllBytes(dbPath));
            // The body is the 16-byte IV followed by the ciphertext, and the later reads succeed
            // only if the downloader splits it the same way.
            var body = new byte[16 + encrypted.Length];
            Array.Copy(iv, body, 16);
            Array.Copy(encrypted, 0, body, 16, encrypted.Length);
            File.Delete(dbPath);

            int port = GameRun.FreePort();
            // Points the game's server host at the listener's free port on the loopback address.
            Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1:" + port);
            string requested = null;
            using (var server = new HttpListener())
            {
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                // Serves exactly one request: GetContext blocks until the downloader calls, and
                // the handler stores the path for the assertion below.
                var serving = Task.Run(() =>
                {
                    var context = server.GetContext();
                    requested = context.Request.Url.PathAndQuery;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                });
                bool done = false;
                // The 12 passed here comes back as version=12 in the asserted request path.
                ClientDbDownloader.Exec(() => done = true, true, 12);
                // Polls up to 500 times with a 10 ms sleep, about five seconds, stepping the
                // engine so the download's callback can run.
                for (int i = 0; i < 500 && !done; i++) { EngineHost.Step(); Thread.Sleep(10); }
                Assert.True(done);
                // Waiting on the serving task makes sure requested has been written before it is
                // read.
                Assert.True(serving.Wait(5000));
            }
            Assert.Equal("/v8/tools/client_db?version=12", requested);
            using (var constants = new ConstantMasterConnection())
            {
                Assert.Equal(7, constants.GetByConstantKey(ConstantMasterKeys.MainCharacterIdKey).constant_value);
                Assert.Equal(300, constants.GetByConstantKey(ConstantMasterKeys.AccessoryMaxAmount).constant_value);
            }
            ClientDbDownloader.DeleteDecryptedFile();
            Assert.False(File.Exists(Jalvezo.Common.ClientDbFileSystem.DecryptedFilePath));
        }

        [Fact]
        public void ASceneControllersOnAwakeAndOnStartRunWhenItsSceneLoads()
        {
            EngineHost.RegisterScene(SceneName.Maintenance, typeof(MaintenanceSceneController));
            // SceneLoadEvent parks the params; OnStart reads them and shows the description.
            MaintenanceSceneController.SceneLoadEvent(MaintenanceSceneController.CreateParams("back at 15:00"));
            Application.LoadLevel(SceneName.Maintenance);
            // One step must be enough for OnAwake and OnStart to run and fill the label.
            EngineHost.Step();

            var controller = UnityEngine.Object.FindObjectOfType<MaintenanceSceneController>();
            Assert.NotNull(controller);
            // The view and its label are the scene's serialized fields (placeholders in the stand-in).
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // Reads the private fields view and descriptionLabel by name, so renaming either field
            // breaks this test.
            var view = (MaintenanceView)typeof(MaintenanceSceneController).GetField("view", flags).GetValue(controller);
            var label = (UILabel)typeof(MaintenanceView).GetField("descriptionLabel", flags).GetValue(view);
            Assert.Equal("back at 15:00", label.text);
        }
    }
}
