/*
 * Checks wrappers that pass requests to native entry points and hand the reply back. The replies
 * seen here name the entry point and echo the forwarded parameters and payload, so each test shows
 * which entry point a call reaches and what it forwards. Empty input fails with a non-zero code.
 * Most of these wrappers clear their output on failure, but Browse leaves it. One-way messages are
 * appended to requests.log only when accepted.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace AppMgrCppSharp.Tests
{
    public class RequestTests
    {
        public RequestTests()
        {
            // Client 5, named fs01, is the known client for one-way messages. Policy 1's contents
            // is a semicolon-separated path list.
            StandIn.Write("[Client 5]\nname=fs01\n[MonitoringPolicy 1]\ncontents=/data/ünï;/data/home\n");
        }

        [Fact]
        public void StoredProceduresReachTheirOwnEntryPoints()
        {
            var sp = new App_ExecuteSPExternCppSharp();
            string output = null;
            // The message id goes into the reply attribute and the payload is carried verbatim,
            // non-ASCII included.
            Assert.Equal(0, sp.executeStoredProcedure(5, "<Q>ä</Q>", ref output));
            Assert.Equal("<Reply entryPoint=\"App_ExecuteSPexecuteStoredProcedure\" messageId=\"5\"><Q>ä</Q></Reply>", output);
            Assert.Equal(0, sp.executeGetStoredProcedure(6, "<G/>", ref output));
            Assert.Equal("<Reply entryPoint=\"App_ExecuteSPexecuteGetStoredProcedure\" messageId=\"6\"><G/></Reply>", output);
            Assert.Equal(0, sp.executeSetStoredProcedure(7, "<S/>", ref output));
            Assert.Equal("<Reply entryPoint=\"App_ExecuteSPexecuteSetStoredProcedure\" messageId=\"7\"><S/></Reply>", output);
            // Empty input fails and clears the output.
            Assert.NotEqual(0, sp.executeStoredProcedure(5, "", ref output));
            Assert.Equal("", output);
            // Disposing twice must not throw.
            sp.Dispose();
            sp.Dispose();
        }

        [Fact]
        public void QapiRequestsReachTheirOwnEntryPoints()
        {
            var qapi = new QAPICommandCppSharp();
            string output = null;
            Assert.Equal(0, qapi.handleQAPIReq("<pi user=\"ü\"/>", "<req>ü</req>", ref output));
            // piInfo is attribute-escaped (<, > and " become &lt;, &gt; and &quot;), while the
            // request body is embedded unescaped.
            Assert.Equal("<Reply entryPoint=\"QAPICommandExecuteQAPI\" piInfo=\"&lt;pi user=&quot;ü&quot;/&gt;\"><req>ü</req></Reply>", output);
            Assert.Equal(0, qapi.handleQAPIReq_Service("", "<req/>", ref output));
            Assert.Equal("<Reply entryPoint=\"QAPICommandExecuteQAPI_Service\" piInfo=\"\"><req/></Reply>", output);
            // The service variant fails with a negative code on an empty request and clears the
            // output.
            Assert.True(qapi.handleQAPIReq_Service("", "", ref output) < 0);
            Assert.Equal("", output);
        }

        [Fact]
        public void XmlRequestsReachTheirOwnEntryPoints()
        {
            var handler = new XMLHandlerCppSharp();
            string xml = "<App_GetClientPropertiesRequest name=\"Ω\"/>", error = null;
            // xml carries the request in and the reply out, replacing the string. error is "" on
            // success.
            Assert.Equal(0, handler.handleXMLRequest(1, 2, 3, ref xml, ref error));
            Assert.Equal("<Reply entryPoint=\"xmlHandlerHandleXMLRequest\" userId=\"1\" localeId=\"2\" messageType=\"3\" xmlFeature=\"\">" +
                         "<App_GetClientPropertiesRequest name=\"Ω\"/></Reply>", xml);
            Assert.Equal("", error);
            xml = "<r/>";
            // The optional last argument becomes xmlFeature; without it the attribute is empty.
            Assert.Equal(0, handler.handleXMLRequest(1, 0, 0, ref xml, ref error, "feature"));
            Assert.Contains("xmlFeature=\"feature\"", xml);
            xml = "<r/>";
            Assert.Equal(0, handler.handleXMLRequest_Service(4, 0, 0, ref xml, ref error));
            Assert.StartsWith("<Reply entryPoint=\"xmlHandlerHandleXMLRequest_Service\" userId=\"4\"", xml);
            xml = "<r/>";
            Assert.Equal(0, handler.handleXMLRequest_Service(4, 0, 0, ref xml, ref error, "svc"));
            Assert.Contains("xmlFeature=\"svc\"><r/>", xml);
            handler.Dispose();
            handler.Dispose();
        }

        [Fact]
        public void EmptyXmlRequestGivesAnErrorText()
        {
            var handler = new XMLHandlerCppSharp();
            string xml = "", error = null;
            // An empty request fails, leaves xml empty and fills error with text.
            Assert.NotEqual(0, handler.handleXMLRequest(1, 0, 0, ref xml, ref error));
            Assert.Equal("", xml);
            Assert.NotEqual("", error);
            Assert.NotEqual(0, handler.handleXMLRequest_Service(1, 0, 0, ref xml, ref error, "svc"));
            Assert.NotEqual("", error);
        }

        [Fact]
        public void BrowseCarriesTheTimeoutAndLeavesTheOutputOnFailure()
        {
            var cache = new IdxBrowseClientCacheCppSharp();
            // The timeout is kept by the cache and forwarded with each Browse.
            cache.SetTimeout(30);
            string output = "as given";
            Assert.Equal(0, cache.Browse("<browse path=\"/ß\"/>", ref output));
            Assert.Equal("<Reply entryPoint=\"IdxBrowseClientCache_Browse\" timeout=\"30\"><browse path=\"/ß\"/></Reply>", output);
            output = "as given";
            // Unlike the other wrappers, a failed Browse leaves output as given.
            Assert.NotEqual(0, cache.Browse("", ref output));
            Assert.Equal("as given", output);
        }

        [Fact]
        public void OneWayMessagesAreLoggedForKnownClientsOnly()
        {
            string input = "<idx/>", policy = "Policy Ä", file = "/data/f.txt", client = "fs01";
            int errorCode = -1;
            // Results come back through errorCode. Each log line holds the entry name, then the
            // arguments tab-separated in order; CacheUploadHelperManaged logs as
            // ProcessCachedFiles.
            CVClientCppSharp.OnDemandDataIndexing(ref input, ref policy, ref file, ref client, 1, ref errorCode);
            Assert.Equal(0, errorCode);
            Assert.Equal(0, CVClientCppSharp.CacheUploadHelperManaged("req-1"));
            Assert.Equal(0, CVClientCppSharp.SendMQInitializerMessage(5, 2));
            string expected = "onDemandDataIndexing\t<idx/>\tPolicy Ä\t/data/f.txt\tfs01\t1\nProcessCachedFiles\treq-1\nSendMQInitializerMessage\t5\t2\n";
            Assert.Equal(expected, StandIn.Log("requests.log"));

            // An unknown client name, an empty request id and client 77 are all refused, and the
            // log is unchanged, so refused messages write nothing.
            client = "unknown";
            CVClientCppSharp.OnDemandDataIndexing(ref input, ref policy, ref file, ref client, 1, ref errorCode);
            Assert.NotEqual(0, errorCode);
            Assert.NotEqual(0, CVClientCppSharp.CacheUploadHelperManaged(""));
            Assert.NotEqual(0, CVClientCppSharp.SendMQInitializerMessage(77, 2));
            Assert.Equal(expected, StandIn.Log("requests.log"));
        }

        [Fact]
        public void MonitoringPolicyFirstPathOrThePathAsGiven()
        {
            string path = "";
            // Policy 1 yields the first path before the semicolon. Policy 9 has no section, so
            // path is left as given.
            CVClientCppSharp.GetMonitoringPolicyContentsFirstpath(ref path, 1);
            Assert.Equal("/data/ünï", path);
            path = "/as/given";
            CVClientCppSharp.GetMonitoringPolicyContentsFirstpath(ref path, 9);
            Assert.Equal("/as/given", path);
        }

        [Fact]
        public void IndexingAndAdDiscoveryReplies()
        {
            string output = null;
            CVClientCppSharp.IndexCollectedDataCVS(5, "<i>é</i>", 1, 30, ref output);
            Assert.Equal("<Reply entryPoint=\"indexCollectedDataCVS\" clientId=\"5\" flags=\"1\" timeoutSec=\"30\"><i>é</i></Reply>", output);
            uint size = 0;
            output = CVClientCppSharp.SendADContentDiscoveryMessage(5, "OU=Sales,DC=ö", ref size);
            Assert.Equal("<Reply entryPoint=\"SendADContentDiscoveryMessage\" clientId=\"5\">OU=Sales,DC=ö</Reply>", output);
            // size is the reply's UTF-8 byte count, not its character count; ö counts as two
            // bytes.
            Assert.Equal((uint)Encoding.UTF8.GetByteCount(output), size);
        }

        [Fact]
        public void ChangedFilesAreThoseModifiedAfterTheTime()
        {
            string folder = Directory.CreateTempSubdirectory("changed").FullName;
            try
            {
                Directory.CreateDirectory(Path.Combine(folder, "sub"));
                string older = Path.Combine(folder, "older.txt"), newer = Path.Combine(folder, "sub", "néwer.txt");
                File.WriteAllText(older, "o");
                File.WriteAllText(newer, "n");
                // The older file is dated far before the cutoff; the newer one was just written,
                // after the cutoff of now minus one hour.
                File.SetLastWriteTimeUtc(older, new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc));
                long since = DateTimeOffset.UtcNow.AddHours(-1).ToUnixTimeSeconds();

                // time is in Unix seconds. The newer file sits in a subfolder, so the walk must
                // recurse.
                string xml = $"<CollectChangedFiles folder=\"{folder}\" time=\"{since}\"/>", error = null;
                Assert.Equal(0, new CollectChangedFilesCppSharp().GetModifiedFileList2(ref xml, ref error));
                Assert.Contains($"path=\"{newer}\"", xml);
                Assert.DoesNotContain("older.txt", xml);

                xml = $"<CollectChangedFiles folder=\"{folder}/missing\" time=\"0\"/>";
                // A missing folder fails and clears xml to "".
                Assert.NotEqual(0, new CollectChangedFilesCppSharp().GetModifiedFileList2(ref xml, ref error));
                Assert.Equal("", xml);
            }
            finally
            {
                // Recursive delete removes the subfolder and both files even when an assertion
                // fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
