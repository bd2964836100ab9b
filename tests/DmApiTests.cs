/*
 * Runs the DM REST client against the server held by the class fixture. It creates documents,
 * reads them by id, revision or CUK, updates them and reads their line items, and it reads
 * definitions, key definitions and the system version. It also checks login, retries, error
 * messages and the client pool. Most tests borrow clients from a pool over a facade factory built
 * from the fixture's configuration. The retry test runs its own scripted server so the order of
 * status codes is fixed. The pool test uses a counting factory whose clients only count logouts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DM.API;
using DM.API.Model;
using DM.API.Resources;
using RestSharp;
using Xunit;

namespace DmUpload.Tests
{
    public class DmApiTests : IClassFixture<DmServerFixture>
    {
        /// <summary>
        /// xUnit shares one fixture among all tests of the class, so documents made by one test
        /// stay on the server for the others; this is why each test picks its own CUKs ("api-1",
        /// "dup").
        /// </summary>
        private readonly DmServerFixture _dm;
        private readonly RestClientPool _pool;

        public DmApiTests(DmServerFixture dm)
        {
            _dm = dm;
            // A new pool for each test instance; a client given back with Release is handed out
            // again by the next Borrow.
            _pool = new RestClientPool(new RestClientFacadeFactory(dm.Configuration(), "tests"));
        }

        /// <summary>
        /// cuk may be null, as the login test at 289 passes it; Total is a decimal key and the
        /// single line item binds ItemName.
        /// </summary>
        private static Document Invoice(string cuk, string number)
        {
            return new Document
            {
                DocumentDef = "Invoice",
                CustomerUniqueKey = cuk,
                Keys = new Dictionary<string, object> { { "InvoiceNumber", number }, { "Total", 12.5m } },
                LineItems = new List<IDictionary<string, object>> { new Dictionary<string, object> { { "ItemName", "Pen" } } }
            };
        }

        [Fact]
        public void DocumentIsCreatedReadUpdatedAndItsLineItemsRead()
        {
            var client = _pool.Borrow();
            var documents = new DocumentResource(client);

            // The file bytes and the "pdf" extension travel with the create call; a new document
            // starts at revision 1, and FileOf(id, revision).Item1 holds the bytes the server
            // stored.
            var key = documents.Create(Invoice("api-1", "A-1"), new DocumentOptionals { File = new DocumentFile { Data = new byte[] { 0, 1, 255 }, Extension = "pdf" } });
            Assert.Equal(1, key.Revision);
            Assert.Equal(new byte[] { 0, 1, 255 }, _dm.Server.FileOf(key.Id, 1).Item1);

            var byId = documents.GetDocument(key.Id, null);
            Assert.Equal("A-1", byId.Keys["InvoiceNumber"]);
            // The string overload finds the same document by its CUK instead of its id.
            Assert.Equal(key.Id, documents.GetDocument("api-1").Properties.Id);

            byId.Keys["InvoiceNumber"] = "A-2";
            // The update sends the document just read back, changed in memory, and produces
            // revision 2.
            var updated = documents.Update(byId, null);
            // Revision is cast to long so the id and the revision compare in one long array.
            Assert.Equal(new[] { key.Id, 2L }, new[] { updated.Id, (long)updated.Revision });
            // Revision 1 still holds "A-1" after the update, so older revisions stay readable.
            Assert.Equal("A-1", documents.GetDocument(key.Id, 1).Keys["InvoiceNumber"]);
            Assert.Equal("Pen", documents.GetLineItems(key.Id, 1).Single()["ItemName"]);
            _pool.Release(client);
        }

        [Fact]
        public void DefinitionsAndSystemInfoAreRead()
        {
            var client = _pool.Borrow();
            var definition = new DocumentDefinitionResource(client).GetDocumentDefinition("Invoice");
            // ItemName is the line-item key here, so it has MULTIPLE cardinality; InvoiceDate is
            // typed DATE.
            Assert.Equal(Cardinality.MULTIPLE, definition.KeyDefinitions.Single(k => k.Name == "ItemName").Cardinality);
            Assert.Equal(KeyValueType.DATE, definition.KeyDefinitions.Single(k => k.Name == "InvoiceDate").ValueType);
            // An unknown definition comes back as null rather than as an exception.
            Assert.Null(new DocumentDefinitionResource(client).GetDocumentDefinition("Unknown"));
            Assert.Contains(new KeyDefinitionResource(client).GetKeyDefinitions(), k => k.Name == "ContractNumber");
            // The fixture server reports "3.0.0"; ModuleTests relies on the same value for its Ok
            // version status.
            Assert.Equal("3.0.0", new SystemInfoResource(client).Get().Version);
        }

        [Fact]
        public void UploadAsFirstCallLogsInAndReplaysWithTheSessionsXsrfToken()
        {
            // Built outside the pool so that no earlier call has logged this client in, which
            // makes the upload its first request.
            var client = new RestClientFacadeFactory(_dm.Configuration(), "tests").Create();
            Assert.Equal(1, new DocumentResource(client).Create(Invoice(null, "X-1"), null).Revision);
            client.Logout();
            // The session is gone on the server: the next call logs in again.
            Assert.NotNull(new DocumentResource(client).GetDocument(1, null));
        }

        [Fact]
        public void WrongCredentialsFailTheLogin()
        {
            // The configuration built with "wrong" must fail at login, and the message is compared
            // word for word.
            var client = new RestClientFacadeFactory(_dm.Configuration("wrong"), "tests").Create();
            var e = Assert.Throws<ResourceException>(() => new SystemInfoResource(client).Get());
            Assert.Equal("Could not login - DM credentials incorrect", e.Message);
        }

        [Fact]
        public void DuplicateCukAndOutOfDateRevisionAreRefusedWithTheirMessages()
        {
            var documents = new DocumentResource(_pool.Borrow());
            var key = documents.Create(Invoice("dup", "D-1"), null);
            // The second create reuses CUK "dup" and is refused although its invoice number
            // differs.
            var duplicate = Assert.Throws<ResourceException>(() => documents.Create(Invoice("dup", "D-2"), null));
            Assert.Equal("Failed document upload due to duplicate CUK: dup", duplicate.Message);

            // The copy read here stays at revision 1 while the next line moves the document to
            // revision 2, so updating the copy is refused as out of date.
            var stale = documents.GetDocument(key.Id, null);
            documents.Update(documents.GetDocument(key.Id, null), null);
            var outOfDate = Assert.Throws<ResourceException>(() => documents.Update(stale, null));
            Assert.Equal($"Failed document upload as it is out of date; ID: {key.Id}, Revision: 1", outOfDate.Message);
        }

        [Fact]
        public void NotFoundIsAnAnswerOnlyWithDmsOwnJsonError()
        {
            // The checker reads DM's errors with the lowercase names that the client facade sets.
            new RestClientFacadeFactory(_dm.Configuration(), "tests").Create();
            // Builds 404 responses with a chosen content type and body and passes them to the
            // checker.
            Func<string, string, ResponseResult> check = (contentType, content) =>
                ResponseChecker.check(new RestResponse { StatusCode = HttpStatusCode.NotFound, ContentType = contentType, Content = content });

            // A 404 carrying DM's own JSON errorCode 404 counts as a success. Other JSON error
            // codes and HTML answers are marked for retry, and the HTML case explains that DM may
            // not be deployed.
            Assert.True(check("application/json", "{\"errorCode\":404}").Success);
            var other = check("application/json", "{\"errorCode\":500}");
            Assert.True(other.Retry && !other.Success);
            var html = check("text/html", "<html/>");
            Assert.True(html.Retry && !html.Success);
            Assert.Contains("looks like DM is not deployed", html.Exception.Message);
        }

        [Fact]
        public void ServerErrorsAreRetriedThenReported()
        {
            // The server is expected to answer 503, 500 and then 200. With RetryCount 2 the client
            // makes 1 + 2 = 3 requests, and the third one returns version "3.1.0".
            using (var server = new ScriptedServer(503, 500, 200))
            {
                var configuration = new ServerConfiguration { BaseUrl = server.BaseUrl, RetryCount = 2, RetryDelayMs = 1 };
                Assert.Equal("3.1.0", new SystemInfoResource(new RestClientFacadeFactory(configuration, "tests").Create()).Get().Version);
                Assert.Equal(3, server.Requests);
            }
            // With RetryCount 1 both requests get 500, so the retries run out. Assert.Throws
            // demands the exact type Exception, which wraps the ResourceException.
            using (var server = new ScriptedServer(500, 500))
            {
                var configuration = new ServerConfiguration { BaseUrl = server.BaseUrl, RetryCount = 1, RetryDelayMs = 1 };
                var e = Assert.Throws<Exception>(() => new SystemInfoResource(new RestClientFacadeFactory(configuration, "tests").Create()).Get());
                Assert.IsType<ResourceException>(e.InnerException);
                Assert.StartsWith("General error in DM", e.InnerException.Message);
            }
        }

        [Fact]
        public void PoolHandsBackReleasedClientsAndLogsAllOutOnShutdown()
        {
            // Created keeps every client the factory made, so logouts can be counted after
            // shutdown.
            var factory = new CountingFactory();
            var pool = new RestClientPool(factory);
            var first = pool.Borrow();
            pool.Release(first);
            // A released client comes back on the next Borrow.
            Assert.Same(first, pool.Borrow());
            // first is still borrowed at this point, so the pool creates a second client.
            var second = pool.Borrow();
            pool.Release(second);

            pool.Shutdown();
            // Each of the two clients was logged out once, including first, which was never
            // released again. Shutdown therefore logs out borrowed clients as well as idle ones.
            Assert.Equal(new[] { 1, 1 }, factory.Created.Select(c => c.Logouts));
            // After shutdown the pool hands out a newly created client.
            Assert.NotSame(first, pool.Borrow());
        }

        private class CountingFactory : IRestClientFacadeFactory
        {
            public readonly List<CountingClient> Created = new List<CountingClient>();

            public IRestClientFacade Create()
            {
                var client = new CountingClient();
                Created.Add(client);
                return client;
            }
        }

        /// <summary>
        /// Execute throws, so the pool test passes only if the pool itself never sends a request.
        /// </summary>
        private class CountingClient : IRestClientFacade
        {
            public int Logouts;
            public IRestResponse Execute(IRestRequest request) { throw new NotSupportedException(); }
            public IRestResponse<T> Execute<T>(IRestRequest request) where T : new() { throw new NotSupportedException(); }
            public void Logout() { Logouts++; }
        }
    }
}
