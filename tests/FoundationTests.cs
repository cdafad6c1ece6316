/*
 * Checks the global-parameter store, platform-info sections, the Galaxy directory and the instance
 * focus against an ini written before each test. Global parameters live in [GlobalParams]; integer
 * reads accept decimal or 0x-prefixed hex and reject malformed hex with a code distinct from the
 * missing-key code. Platform info reads and writes any section and key, creates a section on first
 * write, and reports failure as false.
 */
using System.IO;
using Xunit;

namespace AppMgrCppSharp.Tests
{
    public class FoundationTests
    {
        public FoundationTests()
        {
            // badHex holds a non-hex digit. nBig exceeds the uint range, so it is read through the
            // ulong overload.
            StandIn.Write("[GlobalParams]\nnRetries=4\nnMask=0x101\nbadHex=0x1G\nsName=Zürich\n\n[Platform]\nsPath=/opt/x\nnBig=8589934592\n");
        }

        [Fact]
        public void GlobalParametersAreReadWrittenAndRemoved()
        {
            var param = new CVGlobalParamCppSharp();
            string text = null;
            int number = 0;
            Assert.Equal(0, param.get("sName", ref text));
            Assert.Equal("Zürich", text);
            Assert.Equal(0, param.set("sNew", "grün"));
            Assert.Equal(0, param.set("nNew", 42));
            Assert.Equal(0, param.get("nNew", ref number));
            Assert.Equal(42, number);
            Assert.Equal(0, param.get("sNew", ref text));
            Assert.Equal("grün", text);
            Assert.Equal(0, param.remove("sNew"));
            // StandIn.Ini returns the file text, so this shows remove deletes the key from the
            // file itself.
            Assert.DoesNotContain("sNew", StandIn.Ini());
        }

        [Fact]
        public void IntParameterIsDecimalOrHex()
        {
            var param = new CVGlobalParamCppSharp();
            int number = 0;
            Assert.Equal(0, param.get("nRetries", ref number));
            Assert.Equal(4, number);
            Assert.Equal(0, param.get("nMask", ref number));
            // 0x101 is 1×256 + 1 = 257.
            Assert.Equal(257, number);
        }

        [Fact]
        public void MissingParameterAndBadHexGiveTheirCodes()
        {
            var param = new CVGlobalParamCppSharp();
            string text = "before";
            int number = 7;
            // A missing key clears the string output.
            int missing = param.get("nothing", ref text);
            Assert.NotEqual(0, missing);
            Assert.Equal("", text);
            // The int overload and remove report the same missing-key code.
            Assert.Equal(missing, param.get("nothing", ref number));
            Assert.Equal(missing, param.remove("nothing"));
            int badHex = param.get("badHex", ref number);
            Assert.NotEqual(0, badHex);
            Assert.NotEqual(missing, badHex);
            // The failed hex parse leaves number at 7.
            Assert.Equal(7, number);
        }

        [Fact]
        public void PlatformInfoFieldsAreReadWrittenAndDeleted()
        {
            var info = new CVPlatformInfoCppSharp();
            string text = null;
            ulong big = 0;
            uint number = 0;
            Assert.True(info.getValue("Platform", "sPath", ref text));
            Assert.Equal("/opt/x", text);
            Assert.True(info.getValue("Platform", "nBig", ref big));
            Assert.Equal(8589934592UL, big);
            Assert.True(info.setValue("Platform", "nSmall", 12u));
            Assert.True(info.getValue("Platform", "nSmall", ref number));
            Assert.Equal(12u, number);
            // The section does not exist yet; setValue creates it.
            Assert.True(info.setValue("New Section", "sName", "ñandú"));
            Assert.True(info.getValue("New Section", "sName", ref text));
            Assert.Equal("ñandú", text);
            Assert.True(info.deleteField("Platform", "sPath"));
            // After deleteField the same read fails.
            Assert.False(info.getValue("Platform", "sPath", ref text));
        }

        [Fact]
        public void MissingPlatformInfoFieldGivesFalse()
        {
            var info = new CVPlatformInfoCppSharp();
            string text = null;
            ulong big = 0;
            uint number = 0;
            Assert.False(info.getValue("Platform", "none", ref text));
            // A missing section also gives false rather than an error.
            Assert.False(info.getValue("Nowhere", "nBig", ref big));
            Assert.False(info.getValue("Platform", "none", ref number));
            Assert.False(info.deleteField("Platform", "none"));
        }

        [Fact]
        public void GalaxyDirectoryIsTheFolderAboveBase()
        {
            // The Galaxy directory is the parent of the folder holding commcell.ini; for
            // root/Base/commcell.ini it would be root.
            string expected = Directory.GetParent(Path.GetDirectoryName(StandIn.Path("commcell.ini"))).FullName;
            Assert.Equal(expected, new CVPI_PlatformBaseCppSharp().getGalaxyDirectory());
        }

        [Fact]
        public void InstanceFocusIsKept()
        {
            // The focus is static and shared by every test in the process, so the test restores
            // Instance001 at the end.
            Assert.Equal("Instance001", CVFocusCppSharp.getInstanceFocus());
            CVFocusCppSharp.setInstanceFocus("Instance002");
            Assert.Equal("Instance002", CVFocusCppSharp.getInstanceFocus());
            CVFocusCppSharp.setInstanceFocus("Instance001");
        }
    }
}
