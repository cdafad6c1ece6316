/*
 * Declares the Unix bindings to the native QAPI command entry points that QAPICommandCppSharp
 * calls. Both execute functions take the participant info string and the request as a UTF-8 byte
 * array. They report the reply's byte length and a status code through ref parameters, and the
 * reply buffer they return is released through delete_qcommand_output.
 */
using System;
using System.Runtime.InteropServices;

namespace AppMgrCppSharp
{
    class QAPICommand_Nix
    {
        const string libPath = "../Base/libCVAppMgrExtern.so";

        [DllImport(libPath, EntryPoint = "QAPICommandExecuteQAPI")]
        public static extern IntPtr QAPICommandExecuteQAPI(string piInfo,
                                                            byte[] inputXMLStr,
                                                            ref uint outputSize,
                                                            ref int retVal);

        [DllImport(libPath, EntryPoint = "QAPICommandExecuteQAPI_Service")]
        public static extern IntPtr QAPICommandExecuteQAPI_Service(string piInfo,
                                                    byte[] inputXMLStr,
                                                    ref uint outputSize,
                                                    ref int retVal);


        [DllImport(libPath, EntryPoint = "delete_qcommand_output")]
        public static extern void delete_qcommand_output(IntPtr strPtr);
    }
}
