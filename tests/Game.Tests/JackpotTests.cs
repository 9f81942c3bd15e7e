/*
 * Exercises the framework directly, without the game server: view models are driven through their
 * commands, and HTTP requests go to an HttpListener on a free port that the test answers itself.
 * The listener runs on a task that serves a fixed number of requests, while the test thread steps
 * the engine with StepUntil until the handlers have run. Replies carry the symbol header and an
 * HMAC-SHA256 signature keyed by SessionKeyText. Keys stored through SessionKey and CommonKey are
 * static, and the first HTTP test clears its session key after use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Jackpot;
using Jackpot.Accounts;
using Jackpot.Billing;
using Jackpot.Network;
using Peldaria;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The Jackpot framework as the game meets it: bindables behind the game's view models, and HTTP
    // requests whose handlers run on the main thread in the frame loop.
    [Collection("Engine")]
    public class JackpotTests : IDisposable
    {
        public JackpotTests() { EngineHost.Reset(); }

        public void Dispose() { EngineHost.Reset(); }

        [Fact]
        public void CommandsChangingViewModelsNotifyTheirListeners()
        {
            var idViewModel = new IdInputViewModel();
            var idCommand = new IdInputCommand(idViewModel);
            var idChanges = new List<string>();
            // Every change is recorded as "old>new". On the first change the old value prints as
            // empty.
            idViewModel.Id.Bind((sender, e) =>
            {
                Assert.Equal(PropertyChangedEventKind.Update, e.Kind);
                idChanges.Add(e.OldValue + ">" + e.NewValue);
            });
            // ConcatId appends to the current id: empty plus "12" gives "12", and "12" plus "3"
            // gives "123".
            idCommand.ConcatId("12");
            idCommand.ConcatId("3");
            idCommand.UpdateId("123");                       // the same value: nobody is told
            Assert.Equal(new[] { ">12", "12>123" }, idChanges);

            var missionViewModel = new MissionDetailViewModel();
            var missionCommand = new MissionDetailCommand(missionViewModel);
            ListChangedEventArgs<MissionProgress> listChange = null;
            object listSender = null;
            // Captures the sender as well as the args, to show that the list itself raises the
            // event.
            missionViewModel.MissionList.Bind((sender, e) => { listSender = sender; listChange = e; });
            var missions = new List<MissionProgress> { new MissionProgress(), new MissionProgress() };
            // Filling the empty list with two items is reported as one Edit event over indexes 0
            // and 1.
            missionCommand.UpdateList(missions);
            Assert.Same(missionViewModel.MissionList, listSender);
            Assert.True(listChange.KindIsAnyOf(ListChangedEventKind.Edit));
            Assert.Equal(new[] { 0, 1 }, listChange.Indexes);
            Assert.Equal(missions, missionViewModel.MissionList.AsList());
        }

        [Fact]
        public void AnApiRequestReachesTheServerAndItsHandlerRunsInTheFrameLoop()
        {
            int port = GameRun.FreePort();
            string received = null;
            using (var server = new HttpListener())
            {
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                // Serves exactly three requests: the unsigned one, the signed one and the missing
                // path. The wait at the end fails if fewer arrive.
                var serving = Task.Run(() =>
                {
                    for (int i = 0; i < 3; i++)
                    {
                        var context = server.GetContext();
                        // received holds only the last body read. It is checked after the first
                        // request and before the next one is sent, so it still holds that
                        // request's body.
                        using (var reader = new StreamReader(context.Request.InputStream)) received = reader.ReadToEnd();
                        var reply = context.Response;
                        // Only paths under /v8/ get a JSON reply. Anything else gets a 404 with no
                        // body.
                        if (context.Request.Url.AbsolutePath.StartsWith("/v8/"))
                        {
                            string json = "{\"timestamp\":1700000000,\"error_code\":0,\"version\":7}";
                            reply.Headers["X-SV-SYMBOL"] = "sym";
                            // wire.md: a signed reply carries HMAC-SHA256(session key, request id + "\n" + body)
                            string requestId = context.Request.Headers["X-REQUEST-ID"];
                            // The signature is added only when the request carries an id.
                            if (requestId != null)
                                using (var hmac = new System.Security.Cryptography.HMACSHA256(Encoding.UTF8.GetBytes(SessionKeyText)))
                                    reply.Headers["X-SIGNATURE"] = Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(requestId + "\n" + json))).ToLowerInvariant();
                            reply.ContentType = "application/json";
                            var body = Encoding.UTF8.GetBytes(json);
                            reply.OutputStream.Write(body, 0, body.Length);
                        }
                        else
                        {
                            reply.StatusCode = 404;
                        }
                        // Close sends the status, the headers and the body, and frees the context
                        // for the next GetContext.
                        reply.Close();
                    }
                });

                // The parameters go out as a JSON body, which the listener later sees as
                // {"platform":1}.
                var request = new PwUnsignedRequest("http://127.0.0.1:" + port + "/v8/tools/get_master_version",
                    new Dictionary<string, object> { { "platform", 1 } });
                HTTPResponse response = null;
                PwUnsignedResponse apiResponse = null;
                int handlerThread = 0;
                int handlerFrame = -1;
                request.ResponseHandler += (sender, r) =>
                {
                    Assert.Same(request, sender);
                    response = r;
                    apiResponse = new PwUnsignedResponse(r);
                    // The thread and the frame are recorded, to show where and when the handler
                    // ran.
                    handlerThread = Thread.CurrentThread.ManagedThreadId;
                    handlerFrame = Time.frameCount;
                };
                request.Send();
                Assert.Null(response);                       // never on the caller's stack
                StepUntil(() => response != null);

                // The handler ran on the test's own thread, the one that steps the engine.
                Assert.Equal(Thread.CurrentThread.ManagedThreadId, handlerThread);
                Assert.True(handlerFrame >= 0);
                Assert.Equal(HTTPStatus.OK, response.Status);
                // The header is read under its lower-case name, although the listener sent
                // X-SV-SYMBOL.
                Assert.Equal("sym", response.Headers["x-sv-symbol"]);
                Assert.Contains("\"version\":7", response.Text);
                Assert.Equal("{\"platform\":1}", received);
                Assert.True(apiResponse.IsSuccess);
                // The JSON number comes back as a long, so 7L and not 7.
                Assert.Equal(7L, apiResponse.Data["version"]);
                // The symbol from the reply's header is cached in ApplicationCache under the API
                // config's key.
                Assert.Equal("sym", ApplicationCache.Instance.Get<string>(APIConfig.SvSymbolCacheKey));

                // A signed call: the reply must be signed with the session key and this request's id.
                SessionKey.Store(new SessionKey(SessionKeyText));
                var signed = new PwSignatureRequest("http://127.0.0.1:" + port + "/v8/person/me", null);
                PwSignatureResponse signedResponse = null;
                PwSignatureResponse forOtherRequest = null;
                signed.ResponseHandler += (sender, r) =>
                {
                    // One reply is checked twice: once against the request's own id, which matches
                    // the signature, and once against a fresh RequestId, which does not.
                    signedResponse = new PwSignatureResponse(r, ((PwSignatureRequest)sender).RequestId);
                    forOtherRequest = new PwSignatureResponse(r, new RequestId());
                };
                signed.Send();
                StepUntil(() => signedResponse != null);
                Assert.True(signedResponse.IsSuccess);
                Assert.True(forOtherRequest.IsFailure);
                Assert.Equal(ErrorCode.INVALID_SIGNATURE, forOtherRequest.AppErrorCode);
                // The key is cleared, so it does not stay stored after this request.
                SessionKey.Clear();

                // The third request, on a path outside /v8/, so the listener answers it with a
                // 404.
                var missing = new HTTPRequest("http://127.0.0.1:" + port + "/nothing", HTTPMethod.Get, HTTPRequestType.Text);
                HTTPResponse error = null;
                // A 404 must reach only the error handler, so this handler fails the test if it is
                // ever called.
                missing.ResponseHandler += (sender, r) => Assert.Fail("a 404 is no response");
                missing.ErrorHandler += (sender, r) => error = r;
                missing.Send();
                StepUntil(() => error != null);
                Assert.Equal(HTTPStatus.NotFound, error.Status);
                Assert.True(error.HasErrorText);
                // All three requests have been served within five seconds.
                Assert.True(serving.Wait(5000));
            }
        }

        [Fact]
        public void AStonePurchaseThroughBillingManagerEndsUnpaid()
        {
            int port = GameRun.FreePort();
            var paths = new List<string>();
            using (var server = new HttpListener())
            {
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                // Answers a single request only, the product list, with a signed reply.
                var serving = Task.Run(() =>
                {
                    var context = server.GetContext();
                    paths.Add(context.Request.Url.AbsolutePath);
                    Reply(context, "{\"timestamp\":1700000000,\"error_code\":0,\"product_list\":[" +
                        "{\"product_id\":\"stone_1\",\"price\":120,\"amount\":1,\"name\":\"STONE_1\",\"release_end\":0}]}", SessionKeyText);
                });
                // Points the client's requests at this listener.
                Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1:" + port);
                // The common key and the session key are both stored before any billing call, so
                // the signed product-list request can be checked against the reply.
                CommonKey.Store(new CommonKey(100001, "common"), string.Empty, true);
                SessionKey.Store(new SessionKey(SessionKeyText));

                BillingResult loaded = null;
                BillingManager.Instance.LoadProducts(r => loaded = r);
                StepUntil(() => loaded != null);
                Assert.Equal(BillingErrorType.None, loaded.Error);
                Assert.Equal("stone_1", loaded.Products[0].Id);

                BillingResult bought = null;
                BillingManager.Instance.Purchase(loaded.Products[0], r => bought = r);
                StepUntil(() => bought != null);
                // The purchase ends with PurchaseFailed, both in its result and in the manager's
                // state.
                Assert.Equal(BillingErrorType.PurchaseFailed, bought.Error);
                Assert.Equal(BillingState.PurchaseFailed, BillingManager.Instance.State);
                // The task answers only one request, and the recorded paths show that nothing
                // after the product list reached the listener.
                Assert.Equal(new[] { "/v8/purchase/product_list" }, paths);   // no receipt ever went to the server
                Assert.True(serving.Wait(5000));
            }
        }


        // The server's side of a signed reply (wire.md): X-SV-SYMBOL, and X-SIGNATURE over request id and body.
        static void Reply(HttpListenerContext context, string json, string sessionKey)
        {
            // Unlike the inline reply in the request test, this one always signs. A missing
            // request id concatenates as an empty string, so the signed text is then "\n" plus the
            // body.
            var reply = context.Response;
            reply.Headers["X-SV-SYMBOL"] = "sym";
            string requestId = context.Request.Headers["X-REQUEST-ID"];
            using (var hmac = new System.Security.Cryptography.HMACSHA256(Encoding.UTF8.GetBytes(sessionKey)))
                reply.Headers["X-SIGNATURE"] = Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(requestId + "\n" + json))).ToLowerInvariant();
            reply.ContentType = "application/json";
            var body = Encoding.UTF8.GetBytes(json);
            reply.OutputStream.Write(body, 0, body.Length);
            reply.Close();
        }

        /// <summary>
        /// The same text is used on both sides: the listener signs with it and SessionKey stores
        /// it, so the client's check of the signature can succeed.
        /// </summary>
        const string SessionKeyText = "0123456789abcdefghijABCDEFGHIJ01";

        /// <summary>
        /// Steps up to 500 frames with a 10 ms sleep between them, about five seconds plus the time
        /// the steps take. The condition is checked once more after the loop, so a result that
        /// arrives on the last step still passes.
        /// </summary>
        static void StepUntil(Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                EngineHost.Step();
                // The sleep is skipped once the condition holds, so the loop ends without a
                // needless wait.
                if (!done()) Thread.Sleep(10);
            }
            Assert.True(done(), "nothing arrived within 500 frames");
        }
    }
}
