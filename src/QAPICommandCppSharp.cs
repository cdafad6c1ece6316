using System;

namespace AppMgrCppSharp
{
    // Wrapper class
    /// <summary>
    /// Handles QAPI requests. 
    /// Provides methods for operations that require a single
    /// command-response interaction.
    /// </summary>
    public class QAPICommandCppSharp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QAPICommandCppSharp"/> class.
        /// </summary>
        public QAPICommandCppSharp()
        {
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="QAPICommandCppSharp"/> class.
        /// </summary>
        ~QAPICommandCppSharp()
        {
        }

        /// <summary>
        /// Handles a QAPI request (or requests). Similar to ExecuteQAPI method but it
        /// takes an additional parameter for PIInfo. A QAPI request contains the command string and
        /// values that define the operation to be performed.
        /// For more information about QAPI, see the Contex Awareness SDK documentation.
        /// </summary>
        /// <param name="pInfoxmlStr">Xml string Participant Info</param>
        /// <param name="iXmlStr">Xml string of the QAPI request.</param>
        /// <param name="oXmlStr">Xml string of the QAPI response.</param>
        /// <returns>Returns a value less than 0 if there was an error; Otherwise, it returns zero.</returns>
        public int handleQAPIReq(string pInfoxmlStr, string iXmlStr, ref string oXmlStr)
        {
            // The native call writes the status into retval, which is returned as is.
            int retval = 0;
            IntPtr out_str;
            uint out_size = 0;
            // The request is converted to UTF-8 bytes up front so that non-ASCII XML reaches the
            // native side without going through default string marshalling.
            byte[] xmlByteArray = Util.ManagedStrToUTF8ByteArray(iXmlStr);

            if (Util.IsWindows())
                out_str = QAPICommand_Win.QAPICommandExecuteQAPI(pInfoxmlStr, xmlByteArray,
                                                        ref out_size, ref retval);
            else
                out_str = QAPICommand_Nix.QAPICommandExecuteQAPI(pInfoxmlStr, xmlByteArray,
                                                    ref out_size, ref retval);

            // The response is copied into a managed string for out_size bytes before the native
            // buffer is freed. This happens whatever retval is.
            oXmlStr = Util.UTF8PtrToManagedStr(out_str, out_size);

            // Calls delete [] out_str;
            if (Util.IsWindows())
            {
                // Must come after the copy above; the pointer is not used again.
                QAPICommand_Win.delete_qcommand_output(out_str);
            }
            else
            {
                QAPICommand_Nix.delete_qcommand_output(out_str);
            }
            return retval;
        }

        /// <summary>
        /// Processes the participant info and input QAPI string and handles the QAPI request
        /// </summary>
        /// <param name="pInfoxmlStr">Participant Information is in Xml string.</param>
        /// <param name="iXmlStr">Qapi Input Xml string.</param>
        /// <param name="oXmlStr">Response qapi request in Xml string.</param>
        /// <returns>Returns a value less than 0 if there was an error; Otherwise, it returns zero.</returns>
        public int handleQAPIReq_Service(string pInfoxmlStr, string iXmlStr, ref string oXmlStr)
        {
            // Same flow as handleQAPIReq: UTF-8 request in, native status returned.
            int retval = 0;
            IntPtr out_str;
            uint out_size = 0;
            byte[] xmlByteArray = Util.ManagedStrToUTF8ByteArray(iXmlStr);

            // Calls the service variant of the native entry point.
            if (Util.IsWindows())
                out_str = QAPICommand_Win.QAPICommandExecuteQAPI_Service(pInfoxmlStr, xmlByteArray,
                                                        ref out_size, ref retval);
            else
                out_str = QAPICommand_Nix.QAPICommandExecuteQAPI_Service(pInfoxmlStr, xmlByteArray,
                                                    ref out_size, ref retval);

            // The response is copied before its native buffer is released below.
            oXmlStr = Util.UTF8PtrToManagedStr(out_str, out_size);

            // Calls delete [] out_str;
            if (Util.IsWindows())
            {
                // Frees the native response buffer once it has been copied.
                QAPICommand_Win.delete_qcommand_output(out_str);
            }
            else
            {
                QAPICommand_Nix.delete_qcommand_output(out_str);
            }
            return retval;
        }
    }
}
