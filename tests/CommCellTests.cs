/*
 * Checks the client, subclient, application-id, AD-user, app-group and operating-system wrappers
 * against a commcell.ini written before each test. Client lookups are scoped to a CommCell: client
 * 5 sits in CommCell 2 and client 6 in CommCell 3, and lookups by id, name or network host name
 * fail across that boundary. The failing getters shown return a non-zero code, clear string
 * outputs to "" and leave numeric outputs as they were. Client 6's hostName is this machine's
 * name, which is what makes it the local client.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using Xunit;

namespace AppMgrCppSharp.Tests
{
    public class CommCellTests
    {
        // The stand-in's own create entry point, playing the native caller that hands a client object in.
        [DllImport("libCVAppMgrExtern.so")]
        static extern IntPtr createCVClientObjectWithClientId(uint id);

        /// <summary>
        /// Read once for the class; it is written as client 6's hostName so that the local-host
        /// lookups land on client 6.
        /// </summary>
        static readonly string Host = Dns.GetHostName();

        /// <summary>
        /// xUnit builds a new instance for each test, so this constructor rewrites commcell.ini
        /// every time, undoing the overwrite done in the local-client test.
        /// </summary>
        public CommCellTests()
        {
            // The DataAccessNodes key is the six ApplicationIdCppSharp arguments joined by
            // slashes, and its value lists client ids. AppTypeGroups puts type 1 only under
            // FileSystem and 2 only under Database. Non-ASCII values check that text survives the
            // round trip unchanged.
            StandIn.Write(
                "[CommCell 2]\nname=cc-main\ncsHostName=cs.example.test\ncsInstallDirectory2=/opt/product\n" +
                "[CommCell 3]\nname=cc-other\n" +
                "[Client 5]\ncommCellId=2\nname=fs01.example.test\ndisplayName=Dateiserver Ü\nhostName=fs01-net.example.test\n" +
                "hostNameMangled=fs01*fs01*8400\nosId=2\nstatus=1\nreleaseId=16\ndescription=Files\njobResultDirectory=/var/jobs\n" +
                "guid=1B4E28BA-2FA1-11D2-883F-0016D3CCA427\ndeleted=0\nadUserName=EXAMPLE\\bäckup\nwebServerUrl=https://fs01/web\n" +
                "[Client 6]\ncommCellId=3\nname=db01\nhostName=" + Host + "\ndeleted=1\n" +
                "[Subclient 9]\nname=défaut\nedgeWebServerClientId=5\n" +
                "[DataAccessNodes]\n2/5/29/1/defaultBackupSet/Ünicode=5,6\n" +
                "[AppTypeGroups]\nFileSystem=1,29\nDatabase=2,4\n" +
                "[OperatingSystems]\n1=Windows Server 2019\n2=Linux\n");
        }

        [Fact]
        public void ClientPropertiesComeFromItsSectionAndCommCell()
        {
            // The ini has no short-name key; the expected "fs01" is the first label of the
            // client's name.
            var client = new CVClientCppSharp(5u);
            uint id = 0, commCellId = 0, status = 0, releaseId = 0;
            int osId = 0;
            string text = null;
            Assert.Equal(0, client.getClientId(ref id));
            Assert.Equal(5u, id);
            Assert.Equal(0, client.getCommCellId(ref commCellId));
            Assert.Equal(2u, commCellId);
            Assert.Equal(0, client.getOperatingSystemId(ref osId));
            Assert.Equal(2, osId);
            Assert.Equal(0, client.getStatus(ref status));
            Assert.Equal(1u, status);
            Assert.Equal(0, client.getReleaseId(ref releaseId));
            Assert.Equal(16u, releaseId);
            Assert.Equal(0, client.getShortName(ref text));
            Assert.Equal("fs01", text);
            Assert.Equal(0, client.getName(ref text));
            Assert.Equal("fs01.example.test", text);
            Assert.Equal(0, client.getDisplayName(ref text));
            Assert.Equal("Dateiserver Ü", text);
            Assert.Equal(0, client.getNetworkHostname(ref text));
            Assert.Equal("fs01-net.example.test", text);
            Assert.Equal(0, client.getNetworkHostnameMangled(ref text));
            Assert.Equal("fs01*fs01*8400", text);
            Assert.Equal(0, client.getClientDescription(ref text));
            Assert.Equal("Files", text);
            Assert.Equal(0, client.getjobResultDirectory(ref text));
            Assert.Equal("/var/jobs", text);
            Assert.Equal(0, client.getGUIDStr(ref text));
            Assert.Equal("1B4E28BA-2FA1-11D2-883F-0016D3CCA427", text);
            // CommCell name and CS host name are not in the client section; they come from
            // [CommCell 2], the section named by the client's commCellId.
            Assert.Equal(0, client.getCommcellName(ref text));
            Assert.Equal("cc-main", text);
            Assert.Equal(0, client.getCSHostname(ref text));
            Assert.Equal("cs.example.test", text);
            // The second argument picks the csInstallDirectoryN key: 2 reads csInstallDirectory2,
            // while 1 has no key, so the call fails and clears text.
            Assert.Equal(0, client.getCSInstallDirectory(ref text, 2));
            Assert.Equal("/opt/product", text);
            Assert.NotEqual(0, client.getCSInstallDirectory(ref text, 1));
            Assert.Equal("", text);
            // getIsDeleted follows the deleted key: 0 for client 5, 1 for client 6.
            Assert.False(client.getIsDeleted());
            Assert.True(new CVClientCppSharp(6u).getIsDeleted());
        }

        [Fact]
        public void ClientIsFoundByNameOrHostNameWithinItsCommCellOnly()
        {
            // Constructor forms used: (commCellId, clientId), (name, flag) and (commCellId, name,
            // flag). The flag picks whether the string is matched against hostName (true) or name
            // (false), as the mismatched pairs below show.
            uint id = 0;
            Assert.Equal(0, new CVClientCppSharp(2u, 5u).getClientId(ref id));
            Assert.Equal(0, new CVClientCppSharp("fs01.example.test", false).getClientId(ref id));
            Assert.Equal(0, new CVClientCppSharp("fs01-net.example.test", true).getClientId(ref id));
            Assert.Equal(0, new CVClientCppSharp(2u, "fs01-net.example.test", true).getClientId(ref id));
            Assert.Equal(5u, id);
            Assert.NotEqual(0, new CVClientCppSharp("fs01.example.test", true).getClientId(ref id));
            Assert.NotEqual(0, new CVClientCppSharp("fs01-net.example.test", false).getClientId(ref id));
            // CommCell 3 does not hold client 5, so both the id lookup and the name lookup scoped
            // to it fail.
            Assert.NotEqual(0, new CVClientCppSharp(3u, 5u).getClientId(ref id));
            Assert.NotEqual(0, new CVClientCppSharp(3u, "fs01.example.test", false).getClientId(ref id));
            // Still 5 after four failing calls, so a failed getClientId never writes its output.
            Assert.Equal(5u, id);
        }

        [Fact]
        public void UnknownClientGivesNonZeroCodesAndEmptyValues()
        {
            // Client 77 has no section; the preset values show that failures keep numbers but
            // clear strings.
            var client = new CVClientCppSharp(77u);
            uint number = 3;
            string text = "before";
            Assert.NotEqual(0, client.getClientId(ref number));
            Assert.NotEqual(0, client.getStatus(ref number));
            Assert.Equal(3u, number);
            Assert.NotEqual(0, client.getName(ref text));
            Assert.Equal("", text);
            Assert.NotEqual(0, client.getShortName(ref text));
            Assert.NotEqual(0, client.getCommcellName(ref text));
            Assert.Equal("", text);
            // An unknown client reports false here rather than an error code.
            Assert.False(client.getIsDeleted());
        }

        [Fact]
        public void ClientObjectHandedInByTheNativeCallerIsWrapped()
        {
            // Wraps a native client object built for id 5; the name read through the wrapper comes
            // from the same [Client 5] section.
            var client = CVClientCppSharp.GetCVClientCppSharpFromCVClientObjHelper(createCVClientObjectWithClientId(5));
            string name = null;
            Assert.Equal(0, client.getName(ref name));
            Assert.Equal("fs01.example.test", name);
        }

        [Fact]
        public void LocalClientIsTheOneOnThisHost()
        {
            string host = null;
            uint id = 0, helperId = 0;
            Assert.Equal(0, CVClientCppSharp.getLocalNetHostName(ref host));
            Assert.Equal(Host, host);
            // Client 6 matches even though it has deleted=1 and belongs to CommCell 3, so the
            // local lookup checks only the host name.
            Assert.Equal(0, CVClientCppSharp.GetLocalClientId(ref id));
            Assert.Equal(6u, id);
            // The helper variant must agree with GetLocalClientId.
            Assert.Equal(0, CVClientCppSharp.GetLocalClientIdHelper(ref helperId));
            Assert.Equal(6u, helperId);
            // Replaces the whole ini, so no client carries this host any more and the lookup
            // fails; if Write appended, client 6 would still match.
            StandIn.Write("[Client 5]\nhostName=elsewhere\n");
            Assert.NotEqual(0, CVClientCppSharp.GetLocalClientId(ref id));
        }

        [Fact]
        public void SubclientNameAndEdgeWebServer()
        {
            // Subclient 9's edgeWebServerClientId is 5, so the URL is client 5's webServerUrl.
            var subclient = new SubclientCppSharp(9);
            string name = null, url = null;
            Assert.Equal(0, subclient.getSubclientName(ref name));
            Assert.Equal("défaut", name);
            Assert.Equal(0, subclient.getEdgeWebServerUrl(ref url));
            Assert.Equal("https://fs01/web", url);
            // The details give client 5's hostName, its network name, not its name key.
            Assert.Equal(0, subclient.getEdgeWebServerDetails(out int clientId, out string hostName, out string detailUrl));
            Assert.Equal((5, "fs01-net.example.test", "https://fs01/web"), (clientId, hostName, detailUrl));
            // Subclient 10 has no section; the call fails and clears url.
            Assert.NotEqual(0, new SubclientCppSharp(10).getEdgeWebServerUrl(ref url));
            Assert.Equal("", url);
        }

        [Fact]
        public void DataAccessNodesOfAHierarchyComeAsXml()
        {
            // Both constructors must run without throwing; getDataAccessNodes itself is static and
            // needs no instance.
            new ApplicationIdCppSharp();
            new ApplicationIdCppSharp(2, 5, 29, 1, "defaultBackupSet", "Ünicode");
            uint size = 0;
            int retVal = -1;
            // Builds the key "2/5/29/1/defaultBackupSet/Ünicode". The value "5,6" becomes one Node
            // per id, in listed order, each with that client's name. Client 6 appears although it
            // is marked deleted.
            string nodes = ApplicationIdCppSharp.getDataAccessNodes(2, 5, 29, 1, "defaultBackupSet", "Ünicode", ref size, ref retVal);
            Assert.Equal(0, retVal);
            Assert.Equal("<DataAccessNodes><Node clientId=\"5\" clientName=\"fs01.example.test\"/><Node clientId=\"6\" clientName=\"db01\"/></DataAccessNodes>", nodes);
            // Changing the fourth part from 1 to 2 gives a key the ini lacks, so retVal is
            // non-zero and the result is "".
            nodes = ApplicationIdCppSharp.getDataAccessNodes(2, 5, 29, 2, "defaultBackupSet", "Ünicode", ref size, ref retVal);
            Assert.NotEqual(0, retVal);
            Assert.Equal("", nodes);
        }

        [Fact]
        public void AdUserNameOfAClientInItsCommCell()
        {
            string user = null;
            // Arguments are client id then CommCell id. Client 5 lies in CommCell 2, so it is
            // found; paired with 3 the lookup fails and clears user.
            Assert.Equal(0, new ApplicationTypeGranADManagedCppSharp(5, 2).getADUserName(ref user));
            Assert.Equal("EXAMPLE\\bäckup", user);
            Assert.NotEqual(0, new ApplicationTypeGranADManagedCppSharp(5, 3).getADUserName(ref user));
            Assert.Equal("", user);
        }

        [Fact]
        public void AppTypeGroupsComeFromTheIni()
        {
            // Both the enum-based checks and the raw-number checks read the [AppTypeGroups] lists
            // in the ini.
            Assert.True(CvAppGroupCppSharp.isFileSystemAppType((int)CvAppType.APP_TYPE_LINUX_FS));
            Assert.False(CvAppGroupCppSharp.isFileSystemAppType((int)CvAppType.APP_TYPE_SQL));
            Assert.True(CvAppGroupCppSharp.isDBAppType((int)CvAppType.APP_TYPE_SQL));
            Assert.True(CVAppGroupExtern.IsFileSystemAppType(1));
            Assert.False(CVAppGroupExtern.IsDBAppType(1));
            Assert.True(CVAppGroupExtern.IsDBAppType(2));
        }

        [Fact]
        public void WindowsIsTheOsNameStartingWithWindows()
        {
            // IsWindows looks the id up in [OperatingSystems] and tests the name, so "Windows
            // Server 2019" gives true and "Linux" false.
            var os = new CVSimOperatingSystemCppSharp();
            int windows = 1, linux = 2, unknown = 99;
            bool isWindows = false;
            Assert.Equal(0, os.IsWindows(ref windows, ref isWindows));
            Assert.True(isWindows);
            Assert.Equal(0, os.IsWindows(ref linux, ref isWindows));
            Assert.False(isWindows);
            // Id 99 has no entry, so the call fails rather than answering false.
            Assert.NotEqual(0, os.IsWindows(ref unknown, ref isWindows));
        }
    }
}
