/*
 * Runs the upload module from start to finish. Jobs are built in memory through NativeHost from
 * name/value job infos and run through DMUploadModule in one job context against the fixture's DM
 * server. Their outcomes, failure reasons and the job infos written back are then checked against
 * documents read back over REST. Further tests cover the configuration page, the connection
 * tester, typed key values, line-item and document merging, cache expiry, and environment and
 * encrypted settings. The server's documents persist across tests, so each test uses its own CUKs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DM.API;
using DM.API.Exception;
using DM.API.Model;
using DM.API.Resources;
using DM.Upload.Module;
using DM.Upload.Module.Configuration;
using DM.Upload.Module.Logic;
using DM.Upload.Module.Repositories;
using DM.Upload.Module.Repositories.Model;
using DM.Upload.Module.UI;
using NativeState;
using QuaviLix.LaserNet;
using Xunit;

namespace DmUpload.Tests
{
    using Job = QuaviLix.LaserNet.Job;
    using JobEngine = QuaviLix.LaserNet.JobEngine;

    public class ModuleTests : IClassFixture<DmServerFixture>
    {
        /// <summary>
        /// Comma-separated key names handed to the module as its "keys" setting. They include the
        /// line-item keys ItemName and ItemAmount.
        /// </summary>
        private const string Keys = "InvoiceNumber,Customer,InvoiceDate,Total,Paid,ItemName,ItemAmount";
        private readonly DmServerFixture _dm;

        public ModuleTests(DmServerFixture dm)
        {
            _dm = dm;
        }

        /// <summary>
        /// Returns a new dictionary on each call, so a test can add entries (as at 537) without
        /// touching the others. retryCount 1 and retryDelayMs 10 keep failing runs short.
        /// </summary>
        private Dictionary<string, string> Settings()
        {
            return new Dictionary<string, string>
            {
                { "baseUrl", _dm.BaseUrl }, { "username", DmServerFixture.User }, { "password", DmServerFixture.Password },
                { "retryCount", "1" }, { "retryDelayMs", "10" }, { "keys", Keys }
            };
        }

        /// <summary>
        /// infos is a flat list of name, value pairs; an odd count would make infos[i + 1] run past
        /// the end. replace is false, so a repeated name such as ItemName gains a second value
        /// instead of overwriting the first.
        /// </summary>
        private static Job NewJob(byte[] data, params string[] infos)
        {
            var job = NativeHost.NewJob(Guid.NewGuid().ToString(), data);
            for (int i = 0; i < infos.Length; i += 2)
                job.AddJobInfo(infos[i], infos[i + 1], false, false);
            return job;
        }

        /// <summary>Runs the jobs through the module as the engine does, in one job context.</summary>
        private List<JobState> Run(params Job[] jobs)
        {
            // Each run gets a new module, which receives all jobs in one call and is then stopped
            // and disposed. The states come back in job order, so callers index them by position.
            var module = new DMUploadModule(new JobModuleInitData(new JobEngine(), new ModuleLicense(), JobModuleType.OutputMapping, ModuleMetadata.ModuleName));
            module.OnJobsReceived(NativeHost.NewModuleConfiguration(Settings()), QuaviLixTests.Context(jobs));
            module.OnStopProcessing();
            module.Dispose();
            return jobs.Select(NativeHost.StateOf).ToList();
        }

        /// <summary>
        /// Uses a fresh client and sets LineItems from the separate line-item call for the given
        /// revision.
        /// </summary>
        private Document Read(long id, int revision)
        {
            var client = new RestClientFacadeFactory(_dm.Configuration(), "tests").Create();
            var document = new DocumentResource(client).GetDocument(id, revision);
            document.LineItems = new DocumentResource(client).GetLineItems(id, revision);
            return document;
        }

        [Fact]
        public void NewJobUploadsADocumentWithKeysLineItemsAndFile()
        {
            // The job data becomes the file, with extension "pdf" taken from FileName.
            // DocumentDateFormat turns "31.01.2026" into "2026-01-31", "10.50" becomes 10.5 and
            // "false" becomes false. Two ItemName values and one ItemAmount give two rows, and
            // only the first row has an amount.
            var job = NewJob(new byte[] { 37, 80, 68, 70 }, "DocumentDefinition", "Invoice", "DocumentCUK", "new-1", "DocumentDateFormat", "dd.MM.yyyy",
                "InvoiceNumber", "N-1", "InvoiceDate", "31.01.2026", "Total", "10.50", "Paid", "false",
                "ItemName", "Pen", "ItemName", "Ink", "ItemAmount", "1", "FileName", "invoice.pdf", "Ignored", "x");
            var state = Run(job).Single();

            Assert.Equal("committed", state.Outcome);
            // The module writes DocumentID and DocumentRevision back onto the job as job infos.
            var id = long.Parse(job.GetJobInfo("DocumentID"));
            Assert.Equal("1", job.GetJobInfo("DocumentRevision"));
            var document = Read(id, 1);
            // A number read back as double is cast to decimal so that 10.5 compares equal to
            // 10.5m.
            Assert.Equal(new object[] { "N-1", "2026-01-31", 10.5m, false }, new[] { "InvoiceNumber", "InvoiceDate", "Total", "Paid" }.Select(k => document.Keys[k] is double d ? (decimal)d : document.Keys[k]));
            Assert.Equal(new object[] { "Pen", 1L, "Ink" }, new object[] { document.LineItems[0]["ItemName"], document.LineItems[0]["ItemAmount"], document.LineItems[1]["ItemName"] });
            Assert.False(document.LineItems[1].ContainsKey("ItemAmount"));
            Assert.Equal(Tuple.Create(new byte[] { 37, 80, 68, 70 }, "pdf"), _dm.Server.FileOf(id, 1), new FileComparer());
            // EngineLog is static and collects lines from every run, so only the presence of the
            // line is checked.
            Assert.Contains(EngineLog.Lines, l => l.Key == JobModule.EventType.LnMdlEvtInfo && l.Value.Contains("Received 1 jobs"));
        }

        [Fact]
        public void UpdatesByCukAndByIdMergeKeysAndLineItemsIntoNewRevisions()
        {
            // Revision 1 has rows Pen:1 and Ink:2 and the one-byte file stored as "txt".
            var created = NewJob(new byte[] { 1 }, "DocumentDefinition", "Invoice", "DocumentCUK", "upd-1", "InvoiceNumber", "U-1",
                "ItemName", "Pen", "ItemName", "Ink", "ItemAmount", "1", "ItemAmount", "2", "FileName", "a.txt");
            Run(created);
            var id = created.GetJobInfo("DocumentID");

            // Three updates in one context, each producing the next revision. byCuk finds the
            // document by CUK, adds Customer and sets the first row's amount to 3 (revision 2).
            // byId adds Paid (revision 3). An empty DocumentID falls back to the CUK (revision 4).
            var byCuk = NewJob(null, "DocumentDefinition", "Invoice", "DocumentUpdate", "true", "DocumentAttach", "false", "DocumentCUK", "upd-1",
                "Customer", "ACME", "ItemAmount", "3");
            var byId = NewJob(null, "DocumentDefinition", "Invoice", "DocumentUpdate", "true", "DocumentAttach", "false", "DocumentID", id,
                "DocumentCUK", "upd-1", "Paid", "true");
            var byCukWithEmptyId = NewJob(null, "DocumentDefinition", "Invoice", "DocumentUpdate", "true", "DocumentAttach", "false", "DocumentID", "",
                "DocumentCUK", "upd-1");
            Assert.Equal(new[] { "committed", "committed", "committed" }, Run(byCuk, byId, byCukWithEmptyId).Select(s => s.Outcome));

            Assert.Equal(new[] { id, "2" }, new[] { byCuk.GetJobInfo("DocumentID"), byCuk.GetJobInfo("DocumentRevision") });
            Assert.Equal("3", byId.GetJobInfo("DocumentRevision"));
            Assert.Equal(new[] { id, "4" }, new[] { byCukWithEmptyId.GetJobInfo("DocumentID"), byCukWithEmptyId.GetJobInfo("DocumentRevision") });
            // Revision 3 keeps "U-1" from revision 1 and "ACME" from revision 2, and adds Paid.
            // Only the first row's amount changed. With DocumentAttach false, the file of revision
            // 1 carries on.
            var document = Read(long.Parse(id), 3);
            Assert.Equal(new object[] { "U-1", "ACME", true }, new[] { "InvoiceNumber", "Customer", "Paid" }.Select(k => document.Keys[k]));
            Assert.Equal(new[] { "Pen:3", "Ink:2" }, document.LineItems.Select(l => l["ItemName"] + ":" + l["ItemAmount"]));
            Assert.Equal(new byte[] { 1 }, _dm.Server.FileOf(long.Parse(id), 3).Item1);
        }

        [Fact]
        public void JobsWithMistakesAreFailedWithTheirReasonsBesideCommittedOnes()
        {
            // Takes CUK "taken" in an earlier run, so the eighth job below fails as a duplicate.
            Run(NewJob(null, "DocumentDefinition", "Invoice", "DocumentAttach", "false", "DocumentCUK", "taken"));
            // Each of the first eight jobs has one mistake, matched in order by the reasons below.
            // A failed job does not stop the others, so the ninth, valid job is still committed.
            var states = Run(
                NewJob(null, "DocumentAttach", "false"),
                NewJob(null, "DocumentDefinition", "Invoice label", "DocumentAttach", "false"),
                NewJob(null, "DocumentDefinition", "Unknown", "DocumentAttach", "false"),
                NewJob(new byte[] { 1 }, "DocumentDefinition", "Invoice", "FileName", "invoice"),
                NewJob(null, "DocumentDefinition", "Invoice", "DocumentAttach", "false", "DocumentID", "1"),
                NewJob(null, "DocumentDefinition", "Invoice", "DocumentUpdate", "true", "DocumentAttach", "false"),
                NewJob(null, "DocumentDefinition", "Invoice", "DocumentAttach", "false", "Total", "ten"),
                NewJob(null, "DocumentDefinition", "Invoice", "DocumentAttach", "false", "DocumentCUK", "taken"),
                NewJob(null, "DocumentDefinition", "Invoice", "DocumentAttach", "false", "InvoiceNumber", "ok"));

            var reasons = new[]
            {
                "JobInfo 'DocumentDefinition' not specified",
                "DocumentDefinition name 'Invoice label' is not valid",
                "Unknown DocumentDefinition 'Unknown'",
                "JobInfo 'FileName' does not contain a valid extension",
                "DocumentUpdate is disabled, but a DocumentID has been specified",
                "DocumentUpdate is enabled, but neither DocumentID nor DocumentCUK have values",
                "value 'ten' of key 'Total' is not a number",
                "duplicate CUK: taken"
            };
            for (int i = 0; i < reasons.Length; i++)
            {
                Assert.Equal("failed", states[i].Outcome);
                // Contains is used because each reason appears as part of a longer failure text.
                Assert.Contains(reasons[i], states[i].Reason);
            }
            Assert.Equal("committed", states.Last().Outcome);
        }

        [Fact]
        public void ConfigurationPageShowsStoredSettingsAndAppliesThemBack()
        {
            // The proxy entries are added to check that they survive the round trip as well.
            var stored = Settings();
            stored["useProxy"] = "true";
            stored["proxyHost"] = "proxy.local";
            stored["proxyPort"] = "3128";
            var ui = new DMUploadModuleUI(new JobModuleUIInitData());
            var pages = ui.CreatePages(NativeHost.NewModuleConfiguration(stored));
            Assert.Single(pages);
            Assert.True(ui.ValidateChanges(null));

            var applied = NativeHost.NewModuleConfiguration(new Dictionary<string, string>());
            ui.ApplyChanges(applied);
            // Applying to an empty configuration writes back exactly the stored pairs, no more and
            // no fewer. Sorting ignores the dictionaries' order.
            Assert.Equal(stored.OrderBy(p => p.Key), NativeHost.ValuesOf(applied).OrderBy(p => p.Key));
            Assert.NotNull(ui.GetIcon());
        }

        [Fact]
        public void ConnectionTestReportsTheServersVersionStatus()
        {
            Assert.Equal(VersionStatus.Ok, ConnectionTester.Test(_dm.Configuration()));
            // The server is shared with the other tests, so the finally block puts "3.0.0" back
            // even when the assertion fails.
            _dm.Server.Version = "4.0.1";
            try
            {
                Assert.Equal(VersionStatus.WrongVersion, ConnectionTester.Test(_dm.Configuration()));
            }
            finally
            {
                _dm.Server.Version = "3.0.0";
            }
            // FreePort gives a port where nothing listens. The tester reports Unknown, and a
            // direct lookup throws InvalidServerVersionException.
            var unreachable = new ServerConfiguration { BaseUrl = "http://127.0.0.1:" + DmServerFixture.FreePort() + "/" };
            Assert.Equal(VersionStatus.Unknown, ConnectionTester.Test(unreachable));
            var facade = new ServerFacadeFactory().Build(new RestClientFacadeFactory(unreachable, "tests").Create());
            Assert.Throws<InvalidServerVersionException>(() => new VersionLookup().Lookup(facade));
        }

        [Fact]
        public void TypedValuesFollowTheKeysValueType()
        {
            // Every conversion uses the date format dd/MM/yyyy. For example, "1,234.5" reads as
            // 1234.5 with the comma as a group separator, and "28/02/2026" becomes "2026-02-28".
            Func<KeyValueType, string, object> typed = (type, value) => new KeyDefinition { Name = "K", ValueType = type }.GetTypedValue(value, "dd/MM/yyyy");
            Assert.Equal(1234.5m, typed(KeyValueType.NUMBER, "1,234.5"));
            Assert.Equal("2026-02-28", typed(KeyValueType.DATE, "28/02/2026"));
            Assert.Equal(true, typed(KeyValueType.BOOLEAN, "True"));
            Assert.Equal("a b", typed(KeyValueType.STRING, "a b"));
            // An empty value becomes null. A date in another format and a boolean other than
            // true/false throw LogicException.
            Assert.Null(typed(KeyValueType.NUMBER, ""));
            Assert.Throws<LogicException>(() => typed(KeyValueType.DATE, "2026-02-28"));
            Assert.Throws<LogicException>(() => typed(KeyValueType.BOOLEAN, "yes"));
        }

        [Fact]
        public void LineItemsMergeRowByRowAndNullsRemoveValues()
        {
            // Leaves out null values, so row(3, null) is {A=3}.
            Func<object, object, IDictionary<string, object>> row = (a, b) =>
                new Dictionary<string, object> { { "A", a }, { "B", b } }.Where(p => p.Value != null).ToDictionary(p => p.Key, p => p.Value);
            var original = new List<IDictionary<string, object>> { row(1, 2), row(3, null) };
            // With no updates, Merge returns the original list object itself.
            Assert.Same(original, LineItemCombiner.Merge(original, new List<IDictionary<string, object>>()));

            // Row 1 {A=1,B=2} takes B=9. Row 2 {A=3} loses A, is left empty and is dropped. The
            // third update has no original row and is appended as {A=5}.
            var updates = new List<IDictionary<string, object>> { new Dictionary<string, object> { { "B", 9 } }, new Dictionary<string, object> { { "A", null } }, row(5, null) };
            var merged = LineItemCombiner.Merge(original, updates);
            Assert.Equal(new[] { "A=1,B=9", "A=5" }, merged.Select(r => string.Join(",", r.Select(p => p.Key + "=" + p.Value))));
        }

        [Fact]
        public void ChangingTheDefinitionDropsKeysTheNewOneDoesNotBind()
        {
            // The combiner gets a server facade built from the fixture configuration.
            var server = new ServerFacadeFactory().Build(new RestClientFacadeFactory(_dm.Configuration(), "tests").Create());
            var existing = new Document
            {
                DocumentDef = "Invoice",
                Keys = new Dictionary<string, object> { { "Customer", "ACME" }, { "InvoiceNumber", "I-1" } },
                LineItems = new List<IDictionary<string, object>> { new Dictionary<string, object> { { "ItemName", "Pen" } } }
            };
            var newDocument = new Document { DocumentDef = "Contract", CustomerUniqueKey = "c", Keys = new Dictionary<string, object> { { "ContractNumber", "C-1" } } };
            var merged = new DocumentCombiner(server).Merge(existing, newDocument);
            // Moving from Invoice to Contract keeps Customer, drops InvoiceNumber and adds
            // ContractNumber. The definition and CUK come from the new document.
            Assert.Equal(new[] { "Customer=ACME", "ContractNumber=C-1" }, merged.Keys.Select(p => p.Key + "=" + p.Value));
            Assert.Equal(new[] { "Contract", "c" }, new[] { merged.DocumentDef, merged.CustomerUniqueKey });
            // ItemName is dropped from the only line item, which leaves one empty row.
            Assert.Empty(merged.LineItems.Single());
        }

        [Fact]
        public void CacheKeepsAValueUntilItExpires()
        {
            var calls = 0;
            // The factory counts its calls. The 600 ms sleep below outlives the 500 given here, so
            // the third Get runs the factory again.
            var cache = new Cache<string, int>(500);
            Func<string, int> factory = key => ++calls;
            Assert.Equal(new[] { 1, 1 }, new[] { cache.Get("k", factory), cache.Get("k", factory) });
            System.Threading.Thread.Sleep(600);
            Assert.Equal(2, cache.Get("k", factory));
        }

        [Fact]
        public void ReifyResolvesEnvironmentAndEncryptedValues()
        {
            // Environment variables are process-wide, so the finally block clears both of them.
            Environment.SetEnvironmentVariable("DM_TEST_URL", "http://dm.local/");
            Environment.SetEnvironmentVariable("EFS_LN_UPLOAD_MODULE_PASSPHRASE", "phrase");
            try
            {
                // ENV[NAME] is replaced by the variable's value and ENC[...] is decrypted with the
                // passphrase variable. Plain values pass through unchanged.
                var configuration = ConfigurationContextualisation.Reify(new ServerConfiguration
                {
                    BaseUrl = "ENV[DM_TEST_URL]", Username = "plain", Password = "ENC[" + CryptoUtil.Encrypt("pa55", "phrase") + "]"
                });
                Assert.Equal(new[] { "http://dm.local/", "plain", "pa55" }, new[] { configuration.BaseUrl, configuration.Username, configuration.Password });
                // A missing variable, or an ENC value with no passphrase set, throws
                // ConfigurationException.
                Assert.Throws<ConfigurationException>(() => ConfigurationContextualisation.Reify(new ServerConfiguration { BaseUrl = "ENV[DM_TEST_MISSING]" }));
                Environment.SetEnvironmentVariable("EFS_LN_UPLOAD_MODULE_PASSPHRASE", null);
                Assert.Throws<ConfigurationException>(() => ConfigurationContextualisation.Reify(new ServerConfiguration { Password = "ENC[abc]" }));
            }
            finally
            {
                Environment.SetEnvironmentVariable("DM_TEST_URL", null);
                Environment.SetEnvironmentVariable("EFS_LN_UPLOAD_MODULE_PASSPHRASE", null);
            }
        }

        /// <summary>
        /// Compares the file bytes by content, since arrays otherwise compare by reference. The
        /// constant hash leaves every decision to Equals.
        /// </summary>
        private class FileComparer : IEqualityComparer<Tuple<byte[], string>>
        {
            public bool Equals(Tuple<byte[], string> x, Tuple<byte[], string> y) { return x.Item1.SequenceEqual(y.Item1) && x.Item2 == y.Item2; }
            public int GetHashCode(Tuple<byte[], string> obj) { return 0; }
        }
    }
}
