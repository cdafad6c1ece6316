/*
 * Holds a native object obtained for a clientId and commcellId and reads a user name from it into
 * a managed string, using a fixed 256-character buffer that the native call fills and returning
 * that call's status code.
 */
using System;
using System.Text;

namespace AppMgrCppSharp
{
    public class ApplicationTypeGranADManagedCppSharp
    {
        IntPtr m_ApplicationTypeGranADManagedPtr;

        public ApplicationTypeGranADManagedCppSharp(uint clientId, uint commcellId)
        {
            if (Util.IsWindows())
                m_ApplicationTypeGranADManagedPtr = ApplicationTypeGranAd_Win.getApplicationTypeGranAD(clientId, commcellId);
            else
                m_ApplicationTypeGranADManagedPtr = ApplicationTypeGranAd_Nix.getApplicationTypeGranAD(clientId, commcellId);
        }

        /// <summary>
        /// The same 256 sets the StringBuilder capacity and the len argument, so the native side is
        /// told exactly how much room it has. uADName is set from the buffer whatever retval
        /// reports.
        /// </summary>
        public int getADUserName(ref string uADName)
        {
            uint len = 256;
            var bufferToGetUserName = new StringBuilder((int)len);

            int retval;

            if (Util.IsWindows())
                retval = ApplicationTypeGranAd_Win.applicationTypeGranADgetADUserName(m_ApplicationTypeGranADManagedPtr, bufferToGetUserName, len);
            else
                retval = ApplicationTypeGranAd_Nix.applicationTypeGranADgetADUserName(m_ApplicationTypeGranADManagedPtr, bufferToGetUserName, len);

            GC.KeepAlive(this);

            uADName = bufferToGetUserName.ToString();

            return retval;
        }
    }
}
